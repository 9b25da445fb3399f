/*
 * Interface texts and text images in every language, looked up by EnumWords key for the language
 * chosen with SetLanguaje. The texts come from Languages.txt (embedded): one line a key,
 * "EnumWordsName|English|Spanish". Spanish for a Spanish system, English for any other.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LanguageSet : MonoBehaviour {

	private static Dictionary<EnumWords, string[]> texts;
	private static int column = 0; // 0 English, 1 Spanish
	private static string languageName = "English";

	public static void SetLanguaje(SystemLanguage language) {
		column = language == SystemLanguage.Spanish ? 1 : 0;
		languageName = column == 1 ? "Spanish" : "English";
	}

	public static string GetText(EnumWords word) {
		if (texts == null) {
			LoadTexts();
		}
		string[] line;
		if (texts.TryGetValue(word, out line) && column < line.Length) {
			return line[column];
		}
		return word.ToString();
	}

	public static Sprite GetImage(EnumWords word) {
		return Resources.Load<Sprite>("Languages/" + languageName + "/" + word);
	}

	// Lee la tabla de textos una sola vez
	private static void LoadTexts() {
		texts = new Dictionary<EnumWords, string[]>();
		using (Stream stream = typeof(LanguageSet).Assembly.GetManifestResourceStream("Languages.txt"))
		using (StreamReader reader = new StreamReader(stream)) {
			string row;
			while ((row = reader.ReadLine()) != null) {
				string[] parts = row.Split('|');
				EnumWords word;
				if (parts.Length > 1 && System.Enum.TryParse(parts[0], out word)) {
					texts[word] = new string[] { parts[1], parts.Length > 2 ? parts[2] : parts[1] };
				}
			}
		}
	}
}
