using UnityEngine;

/// <summary>
/// Runs in the editor too, so OutputString refreshes as InputString is edited; each carriage return
/// becomes a comma.
/// </summary>
[ExecuteInEditMode]
public class CSChanging : MonoBehaviour {
    public string InputString;
    public string OutputString;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        OutputString = InputString.Replace("\r", ",");
	}
}
