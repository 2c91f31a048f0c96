/*
 * Fills a speech bubble with one character's name, flag sprite and a random greeting, then sizes
 * the bubble and schedules its removal. The data comes from per-language JSON text assets under
 * Resources. setBubbleHello is the only entry point. It reads the current language from
 * GameStateManager, picks a file suffix, loads two tables and writes the results into the
 * serialized sprite and text fields. Those fields must be assigned before it is called.
 */
using UnityEngine;

public class BubbleHelloManager : MonoBehaviour {

	public tk2dSprite BubbleBG;
	public tk2dSprite Flag;
	public TextMesh CharacterName;
	public TextMesh CharacterHello;


	// Use this for initialization
	void Start () {
	}
	
	public void setBubbleHello(int CharacterIndex) {

		// Each supported language maps to a two-letter file suffix. Any other value falls back to
		// "EN".
		string currentLang = "EN";
		
		if(GameStateManager.instance.getLang() == (int)Language.enumLang.ENG) {
			currentLang = "EN";
		} else if(GameStateManager.instance.getLang() == (int)Language.enumLang.KOR) {
			currentLang = "KO";
		} else if(GameStateManager.instance.getLang() == (int)Language.enumLang.ZHS) {
			currentLang = "ZS";
		} else if(GameStateManager.instance.getLang() == (int)Language.enumLang.ZHT) {
			currentLang = "ZT";
		} else if(GameStateManager.instance.getLang() == (int)Language.enumLang.JPN) {
			currentLang = "JA";
		} else {
			currentLang = "EN";
		}


		
		// If no asset exists for the suffix, the cast gives null and reading .text below throws.
		TextAsset CharacterInfoJsonFile = (TextAsset)Resources.Load("GameInfo/CharacterInfo_" + currentLang, typeof(TextAsset)); 
		
		TextAsset GreetingJsonFile = (TextAsset)Resources.Load("LandmarkInfo/characterGreeting_" + currentLang, typeof(TextAsset)); 
		
		// Parse the JSON
		SimpleJSON.JSONNode dataGreeting = SimpleJSON.JSONNode.Parse(GreetingJsonFile.text);
		SimpleJSON.JSONNode dataInfo = SimpleJSON.JSONNode.Parse(CharacterInfoJsonFile.text);
		
		// Each character entry is an array. Slot 0 is the display name. Slot 1 is both the flag
		// sprite name and the first half of the greeting key, and slot 2 is the second half.
		CharacterName.text = dataInfo[CharacterIndex][0].Value;
		Flag.SetSprite((string)dataInfo[CharacterIndex][1]);
		
		// Example: an entry ["Name","US","NY"] selects the greeting group "C_US_NY".
		string USNatKey = dataInfo[CharacterIndex][1].Value + "_" + dataInfo[CharacterIndex][2].Value;
		// Random Greeting Select
		
		int randomSelect = UnityEngine.Random.Range(0, dataGreeting["C_" + USNatKey].Count-1);
		
		// Each greeting entry holds the greeting text in slot 0, the country in slot 1 and the
		// city in slot 2.
		string Greeting = dataGreeting["C_" + USNatKey][randomSelect][0].Value;
		string Country = dataGreeting["C_" + USNatKey][randomSelect][1].Value;
		string City = dataGreeting["C_" + USNatKey][randomSelect][2].Value;
		
		CharacterHello.text = Country + "\n" + City + "\n" + Greeting;	


		// Set Balloon's Background
		float planet_scaleYpos = 4f;
		float balloon_scaleXpos = 6.5f;
		
		// Bubble width follows the longer of City and Greeting; Country is not measured. Example:
		// lengths 12 and 25 give 25, which falls in the 20–27 band and yields an x scale of 4.5.
		int stringLength = (City.Length > Greeting.Length) ? City.Length : Greeting.Length;
		if(stringLength < 14)
			balloon_scaleXpos = 2.5f;
		else if(stringLength >= 14 && stringLength < 20)
			balloon_scaleXpos = 3.5f;
		else if(stringLength >= 20 && stringLength < 28)
			balloon_scaleXpos = 4.5f;
		else if(stringLength >= 28 && stringLength < 35) {
			balloon_scaleXpos = 5.1f;
			planet_scaleYpos = 6f;
		} else if(stringLength >= 35 && stringLength < 43) {
			balloon_scaleXpos = 5.8f;
			planet_scaleYpos = 7f;
		} else if(stringLength >= 43 && stringLength < 51) {
			balloon_scaleXpos = 6.5f;
			planet_scaleYpos = 8f;
		} else if(stringLength >= 51 && stringLength < 60) {
			balloon_scaleXpos = 7f;
			planet_scaleYpos = 9f;
		} else if(stringLength >= 60) {
			balloon_scaleXpos = 7.5f;
			planet_scaleYpos = 10f;
		}

		// Only the x scale varies with text length; y stays at 4.5.
		BubbleBG.scale = new Vector3(balloon_scaleXpos, 4.5f, 1.0f);

		// The bubble removes itself after 4 seconds, so callers never need to destroy it.
		Destroy(this.gameObject, 4.0f);
	}
}
