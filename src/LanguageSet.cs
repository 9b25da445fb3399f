/*
 * Interface texts and text images in every language, looked up by EnumWords key for the language
 * chosen with SetLanguaje.
 */
using UnityEngine;

public class LanguageSet : MonoBehaviour {

	public static void SetLanguaje(SystemLanguage language) {
		throw new System.NotImplementedException();
	}

	public static string GetText(EnumWords word) {
		throw new System.NotImplementedException();
	}

	public static Sprite GetImage(EnumWords word) {
		throw new System.NotImplementedException();
	}
}
