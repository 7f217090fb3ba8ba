/*
 * Lets a prompt close itself by destroying its own GameObject when Exit is called.
 */
using UnityEngine;

public class SimplePrompt : MonoBehaviour
{

	public void Exit()
	{	
		Destroy( gameObject );	
	}
	
}
