using UnityEngine;

/// <summary>
/// Store scroll list component with no behaviour yet.
/// </summary>
public class PreGameStoreScrollList : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
