/*
 * Shows a popup after a puzzle level is cleared, telling the player about a new landmark, a new
 * character and new items. Start fills the labels and reads the stage table to decide which of the
 * two panels appear. goPlanetAndDeploy stores NEW_LM_ID and loads the planet scene.
 * keepPuzzlePlaying and closeAlarmDialog clear the landmark ID, shrink the popup and fade the map
 * modal. They then run setRollingMapPosition, which may scroll the rolling map and start
 * animateCarrier. animateCarrier moves the carrier, restores the modal and opens the puzzle-start
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpAlarmLMDeploy : MonoBehaviour {
	
	/// <summary>
	/// Landmark ID handed to GameStateManager when the player picks deploy; if nothing assigns it,
	/// an empty string is stored.
	/// </summary>
	public string NEW_LM_ID = string.Empty;
	public GameObject characterBG;
	public GameObject newItemBG;
	public tk2dSprite characterFlag;
	public UILabel characterName;
	public UILabel itemCount;
	public UISprite UICharacter;
	
	public UILabel LB_Title, LB_BTNConfirm, LB_BTNCancel;
	public UILabel LB_DescMain, LB_DescSub;
	public UILabel LB_TitleCharacter, LB_DescCharacter;
	
	
	private void Start(){
		
		setLangauge();
		
		int intMyLevel = GameStateManager.instance.getMyPuzzleLevel ();
		int intMaxLvl = 0;
		bool booleanNewCharacter = false;
		
		TextAsset stageInfoJsonFile = (TextAsset)Resources.Load("GameInfo/PlanetInfoByStage", typeof(TextAsset));
		JSONNode stageInfoJson = JSONNode.Parse(stageInfoJsonFile.text);
		
		// Level 1 has no previous stage to compare against, so it never shows a new character.
		if (intMyLevel > 1) {
			// A character is new when entry 2 of the current level is greater than that of the
			// previous level. Example: level 5 with "4"[2] = 1 and "5"[2] = 2 makes the character
			// panel appear, with intMaxLvl = 1.
			if (stageInfoJson[(intMyLevel-1).ToString()][2].AsInt < stageInfoJson[intMyLevel.ToString()][2].AsInt) {
				booleanNewCharacter = true;
				// intMaxLvl takes the previous level's value, not the current one, and keys both
				// the character table and the sprite name below.
				intMaxLvl = stageInfoJson[(intMyLevel-1).ToString()][2].AsInt;
			}
		}
		
		if (booleanNewCharacter) {
			
			TextAsset characterInfoJsonFile = null;
			
			string CHARACTER_LANG_STRING = "EN";
			// Language index 0 to 4 picks the character file suffix; any other index falls back to
			// the English file.
			if (GameStateManager.instance.getLang () == 0) {
				CHARACTER_LANG_STRING = "EN";
			} else if (GameStateManager.instance.getLang () == 1) {
				CHARACTER_LANG_STRING = "KO";
			} else if (GameStateManager.instance.getLang () == 2) {
				CHARACTER_LANG_STRING = "ZS";
			} else if (GameStateManager.instance.getLang () == 3) {
				CHARACTER_LANG_STRING = "ZT";
			} else if (GameStateManager.instance.getLang () == 4) {
				CHARACTER_LANG_STRING = "JA";
			} else {
				CHARACTER_LANG_STRING = "EN";
			}
			
			characterInfoJsonFile = (TextAsset)Resources.Load("GameInfo/CharacterInfo_" + CHARACTER_LANG_STRING, typeof(TextAsset));
			JSONNode characterInfoJson = JSONNode.Parse(characterInfoJsonFile.text);
			
			characterBG.SetActive(true);
			// In the character entry, element 0 is the display name and element 1 is the flag
			// sprite name.
			characterName.text = characterInfoJson[intMaxLvl.ToString()][0].Value;
			characterFlag.SetSprite((string)characterInfoJson[intMaxLvl.ToString()][1]);
			// "D2" pads to two digits, so intMaxLvl 3 gives "character_03".
			UICharacter.spriteName = "character_" + intMaxLvl.ToString("D2");
			
		} else {
			
			characterBG.SetActive(false);
			
		}
		
		// Entry 3 of the current level's stage row is the count of new items; zero hides the item
		// panel.
		int intNewItemCount = stageInfoJson[intMyLevel.ToString()][3].AsInt;
		
		if (intNewItemCount != 0) {
			newItemBG.SetActive(true);
			itemCount.text = Language.Get("LMDEPLOY_NEW_ITEM", "Sheet1").Replace("{x}", intNewItemCount.ToString());
			
			// When the character panel is visible, the item panel sits lower (-520 instead of
			// -260) so the two don't overlap.
			if (booleanNewCharacter) {
				newItemBG.transform.localPosition = new Vector3(0f, -520f, 0f);
			} else {
				newItemBG.transform.localPosition = new Vector3(0f, -260f, 0f);
			}
			
		} else {
			newItemBG.SetActive(false);
		}

	}
	
	void setLangauge() {
		
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		LB_DescMain.text = Language.Get("LANDMARK_DEPLOY1", "Sheet1");
		LB_DescSub.text = Language.Get("LANDMARK_DEPLOY2", "Sheet1");
		
		LB_TitleCharacter.text = Language.Get("CHARACTER_NEWT", "Sheet1");
		LB_DescCharacter.text = Language.Get("CHARACTER_NEWD", "Sheet1");
		
	}
	
	public void goPlanetAndDeploy(){
		
		// The ID is stored before the scene load starts, because this object goes away with the
		// current scene.
		GameStateManager.instance.setNewLandmarkID (NEW_LM_ID);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		SoundManager.instance.playCommonSound (0);
		
		// Resets the opened rolling map ID to 0 before "myPlanet" is loaded.
		GameStateManager.instance.setOpenedRollingMapID(0);
		StartCoroutine (SceneCallManager.instance.LoadALevel ("myPlanet", false));
	}
	
	public void keepPuzzlePlaying(){
		
		// Clears any pending landmark; keepPuzzlePlaying and closeAlarmDialog run identical steps.
		GameStateManager.instance.setNewLandmarkID (string.Empty);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		SoundManager.instance.playCommonSound (0);
		// The modal fades at 0.2 s, before the 0.3 s shrink ends, and the map roll starts at 0.4
		// s, after it.
		StartCoroutine(hideMapModal(0.2f));
		StartCoroutine(setRollingMapPosition(0.4f));
	}
	
	public void closeAlarmDialog(){
		
		GameStateManager.instance.setNewLandmarkID (string.Empty);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		SoundManager.instance.playCommonSound (0);
		StartCoroutine(hideMapModal(0.2f));
		StartCoroutine(setRollingMapPosition(0.4f));
	}
	
	IEnumerator setRollingMapPosition(float delay){
		
		yield return new WaitForSeconds(delay);
		
		int currentMyLevel = GameStateManager.instance.getMyPuzzleLevel();
		// Maps the level to a position 1 to 20 within its map: level 26 gives 6, level 40 gives 20
		// and level 21 gives 1.
		int uniqueLevelInMap = currentMyLevel % 20 == 0 ? 20 : currentMyLevel % 20;
		
		print ("========= setRollingMapPosition currentMyLevel:" + currentMyLevel + ", uniqueLevelInMap:" + uniqueLevelInMap);
		
		// Positions 6, 11 and 16 pick PassportsAfterLM elements 0, 1 and 2, and animateCarrier
		// uses carrierMovePoints elements 5, 10 and 15. Any other position than these and 1 ends
		// the coroutine without further action.
		if (uniqueLevelInMap == 6) {
			
			// Tweens a value from 0 to -700 over 0.5 s after a 0.05 s delay, feeding each step to
			// moveRollingMap, which sets the scroll object's x position.
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", -700f, "time", 0.5f, "easetype", "linear", "onupdate", "moveRollingMap", "delay", 0.05f));
			StartCoroutine (RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager> ().PassportsAfterLM [0].GetComponent<PassportManager> ().animateNewLevel (0.8f));
			// The carrier starts 2.1 s (0.5 + 1.6) after this point.
			StartCoroutine (animateCarrier (0.5f+1.6f, uniqueLevelInMap));
			
		} else if (uniqueLevelInMap == 11) {
			
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", -700f, "time", 0.5f, "easetype", "linear", "onupdate", "moveRollingMap", "delay", 0.05f));
			StartCoroutine (RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager> ().PassportsAfterLM [1].GetComponent<PassportManager> ().animateNewLevel (0.8f));
			StartCoroutine (animateCarrier (0.5f+1.6f, uniqueLevelInMap));
			
		} else if (uniqueLevelInMap == 16) {
			
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0, "to", -700f, "time", 0.5f, "easetype", "linear", "onupdate", "moveRollingMap", "delay", 0.05f));
			StartCoroutine (RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager> ().PassportsAfterLM [2].GetComponent<PassportManager> ().animateNewLevel (0.8f));
			StartCoroutine (animateCarrier (0.5f+1.6f, uniqueLevelInMap));
			
		} else if (uniqueLevelInMap == 1) {
			
			// At the first position of a map, the ticket request popup opens, and this popup is
			// destroyed half a second later.
			StartCoroutine (MapGUIControl.instance.openPopupTicketRequest(0f));
			Destroy(this.gameObject, 0.5f);
			
		}
		
	}
	
	IEnumerator animateCarrier(float delay, int LevelInMap){
		
		yield return new WaitForSeconds(delay);
		
		// LevelInMap is 1-based, so position 6 reads carrierMovePoints[5].
		Transform TransMovePosition = RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager>().carrierMovePoints[LevelInMap-1].transform;
		
		iTween.MoveTo(RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager>().carrierObject, iTween.Hash("time", 2.3f, "position", TransMovePosition.localPosition, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
		
		// The 2.5 s wait outlasts the 2.3 s move, so the bobbing loop that follows starts only
		// after the carrier arrives.
		yield return new WaitForSeconds(2.5f);
		
		// 마지막 둥둥
		iTween.MoveBy(RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager>().carrierObject, iTween.Hash("time", 1f, "y", -0.05f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		
		yield return new WaitForSeconds(0.2f);
		
		// Raises the modal back from the 0.01 set by hideMapModal to 0.8 before the puzzle-start
		// popup opens over it.
		MapGUIControl.instance.Container_Modal.GetComponent<UIPanel>().alpha = 0.8f;
		StartCoroutine (PuzzleGUIControl.instance.openPuzzleStarting (0f));
		GameStateManager.instance.setNextStartingPopup(false);
		
		Destroy(this.gameObject, 0.5f);
		
	}
	
	IEnumerator hideMapModal(float delay) {
		
		yield return new WaitForSeconds(delay);
		// Fades the modal to near-invisible instead of deactivating it, which lets animateCarrier
		// bring it back by changing alpha alone.
		MapGUIControl.instance.Container_Modal.GetComponent<UIPanel>().alpha = 0.01f;
	}
	
	/// <summary>
	/// Receives every value from the iTween ValueTo above; y and z are pinned to 0 on each step.
	/// </summary>
	void moveRollingMap(float newPosition){
		RollingMapManager.instance.scrollingObject.transform.localPosition = new Vector3(newPosition, 0f, 0f);
	}
	
	
}
