using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Texts by key from Resources/Language/&lt;sheet&gt;.json: key → [EN, KO, ZS, ZT, JA]. A language
/// without a text for a key gives the English one; an unknown key gives the key itself.
/// </summary>
public static class Language
{
	public enum enumLang { ENG, KOR, ZHS, ZHT, JPN }

	static LanguageCode currentLang = LanguageCode.EN;
	static Dictionary<string, JSONNode> sheets = new Dictionary<string, JSONNode>();

	public static void SwitchLanguage(LanguageCode code){
		currentLang = code;
	}

	public static string Get(string key){
		return Get(key, "Sheet1");
	}

	public static string Get(string key, string sheet){
		JSONNode texts;
		if(!sheets.TryGetValue(sheet, out texts)){
			TextAsset asset = (TextAsset)Resources.Load("Language/" + sheet, typeof(TextAsset));
			texts = JSON.Parse(asset.text);
			sheets[sheet] = texts;
		}
		string text = texts[key][(int)currentLang].Value;
		if(text == string.Empty) text = texts[key][0].Value;
		if(text == string.Empty) text = key;
		return text;
	}
}
