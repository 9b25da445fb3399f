/*
 * Sets the global language from the device's system language in Awake.
 */
using UnityEngine;

public class LanguageSetLoad : MonoBehaviour
{
	public LanguageSet languageSet;

	void Awake()
	{
		LanguageSet.SetLanguaje(Application.systemLanguage);
	}
}
