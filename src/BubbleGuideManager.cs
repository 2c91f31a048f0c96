/*
 * Fills the speech bubble with one random greeting from the JSON file for the current language.
 */
using UnityEngine;
using SimpleJSON;

public class BubbleGuideManager : MonoBehaviour 
{
	public tk2dSprite BubbleBG;
	public TextMesh CharacterName, CharacterTips;

	public void setBubbleTips () 
	{
		// Language indices 0–4 map to file suffixes; any other index falls back to EN.
		string lang = "EN";
		if(GameStateManager.instance.getLang() == 0){
			lang = "EN";
		}else if(GameStateManager.instance.getLang() == 1){
			lang = "KO";
		}else if(GameStateManager.instance.getLang() == 2){
			lang = "ZS";
		}else if(GameStateManager.instance.getLang() == 3){
			lang = "ZT";
        }else if(GameStateManager.instance.getLang() == 4){
            lang = "JA";
        }else{
			lang = "EN";
		}
		TextAsset jsonFile = (TextAsset)Resources.Load ("LandmarkInfo/characterGreeting_" + lang, typeof(TextAsset));
		JSONNode tipsList = JSONNode.Parse (jsonFile.text);

		// The int overload of Random.Range excludes its upper bound, so with 5 entries the index
		// is 0 to 3.
		int tips = Random.Range (0, tipsList["C_1000_1"].Count-1);
		string tipstxt = tipsList["C_1000_1"][tips][0].Value;
		CharacterTips.text = tipstxt;
	}
}
