using UnityEngine;

/// <summary>
/// Tutorial hint trigger (tag tutorialHint) in a tutorial level: StrTutorialHint holds the hint
/// fields the ninja reads on touching it, TrTutorialHint the marker he hides.
/// </summary>
public class CSEndObject : MonoBehaviour {
	public string[] StrTutorialHint;
	public Transform TrTutorialHint;
	public bool isTutorialHintTrigger;
}
