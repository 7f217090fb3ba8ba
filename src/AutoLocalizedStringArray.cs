/*
 * Holds a serializable array of AutoLocalizedString elements and returns each element's text in
 * the current language when it is read through the indexer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AutoLocalizedStringArray : object
{
	public AutoLocalizedString[] array = new AutoLocalizedString[0] ;
	public AutoLocalizedStringArray()
	{
		array = new AutoLocalizedString[0];
	}
	
	public AutoLocalizedStringArray(params AutoLocalizedString[] elements)
	{
		array = elements;
	}
	
	public AutoLocalizedStringArray(string keyPrefix, string sheet, int count)
	{
		array = new AutoLocalizedString[count];
		for (int i = 0; i < count; i++)
		{
			// Keys get a three-digit number: keyPrefix "tip" with count 3 gives tip_000, tip_001
			// and tip_002, all on one sheet. A count of 0 gives an empty array.
			array[i] = new AutoLocalizedString(keyPrefix + "_" + i.ToString("000"), sheet);
		}
	}

	public string this[int index]
	{
		get { return array[index].LocalizedValue; }
	}

	public int Length
	{
		get { return array.Length; }
	}
}
