/*
 * In Awake, fills this object's UI Text and/or Image with the localized text or sprite for its
 * word.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageUpdater : MonoBehaviour
{
	public EnumWords word;

	void Awake()
	{
		if (GetComponent<Text>() != null)
		{
			GetComponent<Text>().text = LanguageSet.GetText(word);
		}
		if (GetComponent<Image>() != null)
		{
			GetComponent<Image>().sprite = LanguageSet.GetImage(word);
		}
	}
}
