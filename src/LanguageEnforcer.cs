/*
 * On enable, deletes a saved PlayerPrefs key, then switches the language to English.
 */
using UnityEngine;

public class LanguageEnforcer : MonoBehaviour 
{
	void OnEnable()
	{
		PlayerPrefs.DeleteKey("M2H_lastLanguage") ;

		Language.SwitchLanguage(LanguageCode.EN);
		
		Debug.Log("Language set to EN.");
	}
}
