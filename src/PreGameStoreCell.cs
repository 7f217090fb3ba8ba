using UnityEngine;

/// <summary>
/// Store cell component with no behaviour yet.
/// </summary>
public class PreGameStoreCell : MonoBehaviour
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
