/*
 * On enable, resolves its AutoLocalizedString and writes the text into a Text component on the
 * same object, if one is present. The context-menu action forces English first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
	private Text _text;
	public  AutoLocalizedString localizedString = new AutoLocalizedString();
	
	[ContextMenu("Set Text")]
	public void SetText()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		
		OnEnable();
	}

	public void OnEnable()
	{
		string val = localizedString.LocalizedValue;
		_text = GetComponent<Text>();
		if (_text != null)
			_text.text = val;
	}
}
