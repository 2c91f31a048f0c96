/*
 * Runs the puzzle scene's on-screen layer. It plays the opening sequence when the scene starts,
 * spawns and animates the scene's popups (toasts, shuffle, out-of-turn, result, shop, friend,
 * pause, ad reward, how-to-play) and handles the in-game item bar. Popups are prefab instances
 * parented under the object named "UI Root" and animated with HOTween or iTween. Several are later
 * found again with GameObject.Find by the names set here, so those names must stay in step. The
 * popUpContainerOpen flag is the shared guard: the pause and friend windows check it before
 * opening and ShowShopMenu checks it too, while the result, shop and starting popups set it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

using Random = UnityEngine.Random;

using Holoville.HOTween;
using SmoothMoves;

/// <summary>
/// Expects one instance per scene. Awake stores it in the static instance field, which this class's
/// own methods also use.
/// </summary>
public class PuzzleGUIControl : MonoBehaviour {
	// Single-Instance
	public static PuzzleGUIControl instance;	
	//
	public bool isGuestPlay = false;
	/// <summary>
	/// Container_Loding is hidden as soon as Start runs.
	/// </summary>
	public GameObject Container_Loding;	
	public GameObject Container_Modal;
	public GameObject Container_Modal_Sub;
	public GameObject ItemUse_Panel;
	public GameObject BonusQ_Panel;
	public GameObject BTN_BonusQ;
	public GameObject BG_Joymode;
	public GameObject Game_Modal;
	public GameObject BTN_Pause;	
	public GameObject UI_Processing;

	public UILabel LB_PauseTitle;
	public UILabel LB_Continue;
	public UILabel LB_Retry;
	public UILabel LB_Quit;
	public UILabel LB_Music;
	public UILabel LB_Sound;
	public UILabel LB_ItemDiscount;

	// Popup
	public GameObject PopUp_Starting;
	public GameObject PopUp_ToastMSG;
	public GameObject PopUp_Shuffle;	
	public GameObject PopUp_Pause;
	public GameObject PopUp_OutOfTurn;
	public GameObject PopUp_Result;
	public GameObject PopUp_RetryResult;
	public GameObject PopUp_BonusQ;
	public GameObject PopUp_BonusQToast;
	public GameObject PopUp_NotEnough;
	public GameObject Popup_HowToPlay;
	public GameObject Popup_PauseConfirm;
	public GameObject PopUp_GuestFinish;
	public GameObject Popup_ADReward;
	public GameObject Alarm_Character;		
	public GameObject ShopWindowPrefab;
	public GameObject FriendWindowPrefab;
	//
	public GameObject Container_Guage;

	//
	public GameObject[] LandmarkIslandA;
	/// <summary>
	/// LandmarkIslandA and LandmarkIslandB are both indexed by level group ((startAt − 1) / 5).
	/// Start activates exactly one entry from one of the two arrays.
	/// </summary>
	public GameObject[] LandmarkIslandB;

	//
	public GameObject UI_CheckMusic;
	public GameObject UI_CheckSound;

	//
	public GameObject Tutorial_Modal;

	//
	internal bool popUpContainerOpen = false;
	/// <summary>
	/// popUpContainerOpen, above, blocks the pause and friend windows and most shop openings while
	/// any full popup is up. popUpItemPanelOpen instead tracks whether an in-game item is currently
	/// selected in the item bar.
	/// </summary>
	internal bool popUpItemPanelOpen = false;
	//
	internal bool isTutorial = false;
	//
	internal int AdRewardType = 0;

	#region Unity Function

	/// <summary>
	/// Runs before Start, so other scripts can reach PuzzleGUIControl.instance from their own
	/// Start.
	/// </summary>
	void Awake(){
		instance = this;	
		// Recycle Memory
		GC.Collect();
		// Physics.gravity is a global setting, so assigning it here fixes the value for this scene
		// whatever an earlier scene left behind.
		Resources.UnloadUnusedAssets();
		// Custom Gravity Setting
		Physics.gravity = new Vector3(0,-9.81f,0);
	}

    /// <summary>
    /// Start is a coroutine, so its opening sequence is spread over about 4 seconds: the modal
    /// cover goes at 3.8 s, the startup item effect at 2 s, the tutorial check at 3 s and the pause
    /// button unlock at 4 s.
    /// </summary>
    IEnumerator Start() {
		setLangauge();
		//
		GameStateManager.instance.setCurrentScene("PUZZLE");
        // Labels are localised first so the pause popup never shows untranslated text.
        Container_Loding.SetActive(false);
		//
		BTN_Pause.GetComponent<BoxCollider>().enabled = false;
		// Sound
        LevelMusicManager.instance.PlayActionMusic(0); 
        // The check marks mirror the stored settings, where only the value 1 counts as on.
        if(GameStateManager.instance.getSettingMusic() == 1)
        {
         UI_CheckMusic.SetActive(true);
        }
        else
        {
         UI_CheckMusic.SetActive(false);
        }
		//
        if(GameStateManager.instance.getSettingSound() == 1)
        {
         UI_CheckSound.SetActive(true);
        }
        else
        {
         UI_CheckSound.SetActive(false);
        }
		//
		showPuzzleModal();
		// The modal from showPuzzleModal covers the board during the intro toast. Its alpha is
		// faded out by the toast's setAlpha tween at 2.6 s to 3.1 s, and it is deactivated here at
		// 3.8 s.
		StartCoroutine(hidePuzzleModal(3.8f));
		StartCoroutine(showToastPopUp(1));

		//
		int currentPuzzleLevel = GameStateManager.instance.getMyPuzzleStartAt();
		// getMyPuzzleStartAt is the level being played, and getMyPuzzleLevel is the furthest level
		// the player has reached.
		int myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel();

		//
        int LMIslandIndex = (currentPuzzleLevel - 1) / 5;
		//
		if(LMIslandIndex < (myPuzzleLevel-1)/5){
			// Integer division groups levels in fives. For example, playing level 7 with a
			// furthest level of 12 gives (7−1)/5 = 1 < (12−1)/5 = 2, so entry A[1] is shown.
			// Playing level 7 as the furthest level gives 1 < 1, which is false, so entry B[1] is
			// shown.
			LandmarkIslandA[LMIslandIndex].SetActive(true);
		}else{
			LandmarkIslandB[LMIslandIndex].SetActive(true);
		}

		// BonusQ
		if(LevelStructure.instance.bonusType == 0 || GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1, 3) != 0){
			// The bonus-quest button appears only when the level has a bonus type and the record
			// at column 3 for this level (indexed from zero) is still 0.
			BTN_BonusQ.SetActive(false);
		}else{
			BTN_BonusQ.SetActive(true);
		}

		// Waits until the intro toast has slid into view before the startup item effect plays.
		yield return new WaitForSeconds(2f);

		// Item
		if(LevelStructure.instance.startupitemObject.Count > 0){
			StartCoroutine(this.startupItemEffect());
		}

		// Show Tutorial
		yield return new WaitForSeconds(1f);
		// A tutorial is shown only when playing the furthest level reached and the stored tutorial
		// progress is below it. setPuzzleTutorial then raises that progress, so each tutorial
		// appears once.
		if(myPuzzleLevel == currentPuzzleLevel && GameStateManager.instance.getPuzzleTutorial() < currentPuzzleLevel){
			// Because myPuzzleLevel equals currentPuzzleLevel inside this block, testing
			// myPuzzleLevel here selects by the current level.
			if(myPuzzleLevel <= 19){
				// From levels 1 to 19, every level except 8, 9, 10, 14 and 18 gets a tutorial.
				// Above 19, only the levels in the list below do.
				if(currentPuzzleLevel != 8 && currentPuzzleLevel != 9 && currentPuzzleLevel != 10 && currentPuzzleLevel != 14 && currentPuzzleLevel != 18){
					Game_Modal.SetActive(true);
					GameStateManager.instance.setPuzzleTutorial(currentPuzzleLevel);
					showTutorialModal();
					isTutorial = true;
				}
			}else{
				if(currentPuzzleLevel == 21 || currentPuzzleLevel == 23 || currentPuzzleLevel == 25  || currentPuzzleLevel == 28  || currentPuzzleLevel == 41  || currentPuzzleLevel == 81  || currentPuzzleLevel == 101  || currentPuzzleLevel == 201){
					Game_Modal.SetActive(true);
					//			
					GameStateManager.instance.setPuzzleTutorial(currentPuzzleLevel);
					showTutorialModal();
					isTutorial = true;
				}
			}
		}
		//
		yield return new WaitForSeconds(1f);
		// On level 1 with a tutorial running, the pause button stays disabled. Otherwise it is
		// enabled here, about 4 s after the scene starts.
		if(myPuzzleLevel == 1 && isTutorial){
			// Pending
			BTN_Pause.GetComponent<BoxCollider>().enabled = false;
		}else{
			BTN_Pause.GetComponent<BoxCollider>().enabled = true;
		}
	}

	/// <summary>
	/// The Escape key (the Android back button in Unity) routes through openPauseDialog, so its
	/// popUpContainerOpen guard also ignores the key while another popup is open.
	/// </summary>
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			openPauseDialog();
		}
	}

	#endregion

	/// <summary>
	/// Looks up each pause-menu label and the item-discount label by key in the sheet named
	/// "Sheet1".
	/// </summary>
	private void setLangauge(){
		LB_PauseTitle.text = Language.Get("T_PAUSE","Sheet1");
		LB_Continue.text = Language.Get("T_CONTINUE","Sheet1");
		LB_Retry.text = Language.Get("T_RETRY","Sheet1");
		LB_Quit.text = Language.Get("T_QUIT","Sheet1");
		LB_Music.text = Language.Get("T_MUSIC","Sheet1");
		LB_Sound.text = Language.Get("T_SOUND","Sheet1");
		//
		LB_ItemDiscount.text = Language.Get("PUZZLE_ITEM_DISCOUNT","Sheet1");
	}

	/// <summary>
	/// The instance is named "Tutorial_Puzzle" so that selectPlayingItems can find it and dismiss
	/// it. It is parented to the object named "UIBG" rather than "UI Root".
	/// </summary>
	public void showTutorialModal(){
		GameObject InstTutorialPopup = Instantiate(Tutorial_Modal) as GameObject;
		InstTutorialPopup.name = "Tutorial_Puzzle";
		InstTutorialPopup.transform.parent = GameObject.Find("UIBG").transform;
		InstTutorialPopup.transform.localScale = Vector3.one;
		InstTutorialPopup.transform.localPosition = new Vector3(0f,0f,0f);
	}

	/**************************************************************/
	#region StartUp
	public IEnumerator startupItemEffect(){
		// Waits a short moment before spawning the effects.
		yield return new WaitForSeconds(0.1f);
		//
		GameObject[] effectInstance = new GameObject[LevelStructure.instance.startupitemObject.Count];
		// Spawns one effect at the world position of each startup item object and keeps each
		// effect in an array with the same indexing.
		for(int i=0; i<LevelStructure.instance.startupitemObject.Count; i++){
				effectInstance[i] = Instantiate(GamePrefabs.instance.effectStartupItem, LevelStructure.instance.startupitemObject[i].transform.position, Quaternion.identity) as GameObject;
		}
		for(int i=0; i<LevelStructure.instance.startupitemObject.Count; i++){
			// Each effect is scheduled to be destroyed 3 s after it spawns. Nothing else keeps
			// track of them.
			Destroy(effectInstance[i],3.0f);
		}
	}
	#endregion
	/**************************************************************/

	/**************************************************************/
	#region ScoreObject Display
	public void showScoreObject(int score, Vector3 scoringPosition, bool worldPosition = false){
		// Pops up a floating score number. Because score is an int parameter, doubling it for joy
		// mode changes only the displayed number, not the caller's value.
		GameObject scorePrefab;
		if(PuzzleUIManager.instance.isJoyMode){
			score = score * 2;
			scorePrefab = Instantiate(GamePrefabs.instance.scoreJoyObject) as GameObject;
		}else{
			scorePrefab = Instantiate(GamePrefabs.instance.scoreObject) as GameObject;
		}
		// The number is parented to the column manager, so a local scoringPosition is read in that
		// object's space. worldPosition = true places it in world space instead.
		scorePrefab.transform.parent = ScreenManager.instance.ColumnManager.transform;
		if(worldPosition){
			scorePrefab.transform.position = scoringPosition;
		}else{
			scorePrefab.transform.localPosition = scoringPosition;
		}
		scorePrefab.GetComponent<tk2dTextMesh>().text = score.ToString();
		// HOTween.From animates from the given scale to the prefab's own scale over 0.5 s, giving
		// a pop-in with overshoot.
		HOTween.From(scorePrefab.transform,0.5f, new TweenParms().Prop("localScale",new Vector3(0.1f,0.3f,0.3f)).Ease(GameManager.instance.customEaseOutBack));
		if(worldPosition){
			// The number rises 0.4 units over 0.6 s after a 0.1 s delay, in the same space as its
			// placement, so the rise ends at 0.7 s.
			HOTween.To(scorePrefab.transform, 0.6f,new TweenParms().Prop("position", scoringPosition+new Vector3(0,0.4f,0)).Ease(EaseType.EaseOutCirc).Delay(0.1f));
		}else{
			HOTween.To(scorePrefab.transform, 0.6f,new TweenParms().Prop("localPosition", scoringPosition+new Vector3(0,0.4f,0)).Ease(EaseType.EaseOutCirc).Delay(0.1f));												
		}
		// The number shrinks to zero from 0.5 s to 0.7 s, matching the end of the rise.
		HOTween.To(scorePrefab.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0,0,0)).Ease(EaseType.EaseInBack).Delay(0.5f));										
		if(PuzzleUIManager.instance.isJoyMode){
			Instantiate(GamePrefabs.instance.effectJoyScore, scorePrefab.transform.position, Quaternion.identity);						
		}
		// The object is destroyed at 0.705 s, just after all three tweens have finished, so no
		// tween is left running on a destroyed transform.
		Destroy(scorePrefab,0.7f+0.005f);
	}
	#endregion
	/**************************************************************/

	#region Information Toast PopUp
	public IEnumerator showToastPopUp(int MSG_Type, float delay=0){
		// The value 1 is the opening goal toast sent from Start. Other types are compared with
		// ToastMessageType constants or literals, and each type picks its own sound after a 0.3 s
		// delay.
		yield return new WaitForSeconds(delay);
		// Sound
		if(MSG_Type == 1){
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(19, 0.3f));
			if(LevelStructure.instance.questType == 2){
				// For quest type 2 the opening toast schedules a second sound at 2.7 s, around
				// when the toast slides away.
				StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(42, 2.7f));
			}
		}else if(MSG_Type == ToastMessageType.Success){
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(17, 0.3f));
		}else if(MSG_Type == 3){
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(18, 0.3f));
		}else if(MSG_Type == ToastMessageType.JoyMode){
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(12, 0.3f));
		}
		// For quest type 2, any toast stops the looping puzzle sound, and any toast except the
		// opening one also stops the level music.
		if(LevelStructure.instance.questType == 2){
			SoundManager.instance.stopPuzzleSoundLoop();
		}
		if(MSG_Type != 1){
			LevelMusicManager.instance.Stop();
		}
		GameObject GoalDescPopup = Instantiate(PopUp_ToastMSG) as GameObject;
		GoalDescPopup.GetComponent<PuzzleToastMSGManager>().MSG_Type = MSG_Type;
		GoalDescPopup.transform.parent = GameObject.Find("UI Root").transform;
		GoalDescPopup.transform.localScale = new Vector3(1f,1f,1f);
		// The toast starts above the screen at y 1100. It slides to y −50 from 0.5 s to 1.0 s,
		// then back up to y 1000 from 2.0 s to 2.5 s.
		GoalDescPopup.transform.localPosition = new Vector3(0f,1100f,0f);
		HOTween.To(GoalDescPopup.transform, 0.5f,new TweenParms().Prop("localPosition",new Vector3(0f,-50f,0f)).Ease(EaseType.EaseOutBack).Delay(0.5f));
		HOTween.To(GoalDescPopup.transform, 0.5f,new TweenParms().Prop("localPosition",new Vector3(0f,1000f,0f)).Ease(EaseType.EaseInBack).Delay(2f));
		if(MSG_Type == 1){
			// Only the opening toast fades the modal cover: iTween calls setAlpha by name from 1
			// to 0 between 2.6 s and 3.1 s.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha", "delay",2.6f));				
		}else if(MSG_Type == ToastMessageType.JoyMode){
			// The joy-mode toast holds the coroutine for 3.1 s before restarting the countdown, so
			// play time does not run while it is on screen.
			yield return new WaitForSeconds(3.1f);
			PuzzleUIManager.instance.resumeTimeCountDown();
		}
		// The Destroy runs after any wait above. The opening toast is gone at 3.3 s, but the
		// joy-mode toast lasts about 6.4 s after it spawns.
		Destroy(GoalDescPopup,3.3f);
	}
	#endregion

	/**************************************************************/
	#region Shuffle PopUp
	public void openShufflePopUp(){
		// The name check ensures at most one shuffle popup exists. A repeat call plays neither the
		// popup nor the effect.
		if(!GameObject.Find("PopUp_PuzzleSuffle")){
			// Shuffle PopUp
			GameObject ShufflePopUp = Instantiate(PopUp_Shuffle) as GameObject;
			ShufflePopUp.transform.parent = GameObject.Find("UI Root").transform;
			ShufflePopUp.transform.localScale = new Vector3(0f,0f,0f);
			ShufflePopUp.transform.localPosition = new Vector3(0f,0f,0f);
			ShufflePopUp.name = "PopUp_PuzzleSuffle";
			// Shuffle Effect
			GameObject shuffleEffect = Instantiate(GamePrefabs.instance.effectShuffle) as GameObject;
			// The particle effect sits under the column manager at y −2.5, the same place useItem
			// puts its shuffle effect.
			shuffleEffect.transform.parent = LevelStructure.instance.ColumnManager.transform;
			shuffleEffect.transform.localPosition = new Vector3(0f,-2.5f,0f);
			shuffleEffect.GetComponent<ParticleSystem>().Play ();
			// The popup starts at scale zero and grows to full size over 0.3 s.
			HOTween.To(ShufflePopUp.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		}
	}
	
	/// <summary>
	/// Expects the popup opened by openShufflePopUp to still be under its name. The 0.25 s wait
	/// lets the 0.2 s shrink finish before the modal is hidden and the popup removed.
	/// </summary>
	public IEnumerator closeShuffleDialog() {
		HOTween.To(GameObject.Find("PopUp_PuzzleSuffle").transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0f,0f,0f)).Ease(EaseType.EaseInBack));
		yield return new WaitForSeconds(0.25f);
		Container_Modal.SetActive(false);
		Destroy(GameObject.Find("PopUp_PuzzleSuffle"));				
	}
	#endregion
	/**************************************************************/

	/**************************************************************/
	#region Out Of Turn
	public IEnumerator openOutOfTurnPopUp(float delay){
		// After the delay, the coroutine polls once per second until GameManager is no longer
		// busy, so the popup never opens in the middle of a board move.
		yield return new WaitForSeconds(delay);
		while(true){
			if(!GameManager.instance.isBusy){
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		showPuzzleModal();
		// When the bonus quest had counted as passed, its record is updated with 0 before the
		// out-of-turn window appears.
		if(PuzzleUIManager.instance.isBonusQPass != 0){
			PuzzleUIManager.instance.updateBonusQRecord(0f);
		}	
		GameObject OutOfTurnWindowObject = Instantiate(PopUp_OutOfTurn) as GameObject;
		OutOfTurnWindowObject.transform.parent = GameObject.Find("UI Root").transform;
		OutOfTurnWindowObject.transform.localScale = new Vector3(0f,0f,0f);
		OutOfTurnWindowObject.transform.localPosition = new Vector3(140f,0f,0f);
		// This name is looked up by ShowShopMenuPuzzleStart (openFrom 1) and by openPopUpADReward,
		// which destroys the window.
		OutOfTurnWindowObject.name = "PopUp_OutOfTurn";
		HOTween.To(OutOfTurnWindowObject.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		// Sound
		SoundManager.instance.playCommonSound(4);
	}
	#endregion
	/**************************************************************/

	/**************************************************************/
	#region Result Board
	public IEnumerator openResultPopUp(float delay) {

		//prevent double popup
		popUpContainerOpen = true;

		// popUpContainerOpen is set before this wait, so pause and friend requests are already
		// refused during the delay.
		yield return new WaitForSeconds(delay);

		// Result PopUp		
		GameObject ResultWindowObject = Instantiate(PopUp_Result) as GameObject;
		ResultWindowObject.transform.parent = GameObject.Find("UI Root").transform;
		ResultWindowObject.transform.localScale = new Vector3(1f,1f,1f);
		// The window waits above the screen at z −200, then drops to y −45 from 0.3 s to 0.6 s
		// after the delay.
		ResultWindowObject.transform.localPosition = new Vector3(0f,1100f,-200f);
		ResultWindowObject.name = "PopUp_Result";

		yield return new WaitForSeconds(0.3f);

		HOTween.To(ResultWindowObject.transform, 0.3f,new TweenParms().Prop("localPosition",new Vector3(0f,-45f,-200f)).Ease(EaseType.EaseOutBack));

		// The play-stat log is sent about 0.8 s after the delay, with a further 0.2 s delay inside
		// insertPuzzlePlayStatLog.
		yield return new WaitForSeconds(0.5f);
		// GM Logger - PlayStat for Puzzle
		StartCoroutine(PuzzleUIManager.instance.insertPuzzlePlayStatLog(0.2f));
	}

	public void openRetryResultPopUp(int puzzleLevel, int starGrade, int score, int optionQuestYN=0, string LM_ID=""){
		// The results are copied into the PopUpCommon component before the window is parented or
		// shown, so the component sees them when it starts.
		GameObject RetryResultWindowObject = Instantiate(PopUp_RetryResult) as GameObject;
		RetryResultWindowObject.GetComponent<PopUpCommon>().puzzleLevel = puzzleLevel;		
		RetryResultWindowObject.GetComponent<PopUpCommon>().starGrade = starGrade;		
		RetryResultWindowObject.GetComponent<PopUpCommon>().score = score;	
		RetryResultWindowObject.GetComponent<PopUpCommon>().optionQuestYN = optionQuestYN;
		RetryResultWindowObject.GetComponent<PopUpCommon>().LM_ID = LM_ID;
		RetryResultWindowObject.transform.parent = GameObject.Find("UI Root").transform;
		RetryResultWindowObject.transform.localScale = new Vector3(0f,0f,0f);
		RetryResultWindowObject.transform.localPosition = new Vector3(0f,0f,0f);
		RetryResultWindowObject.name = "PopUp_RetryResult";
		// The window stays invisible at scale zero for 0.3 s, then grows to full size.
		HOTween.To(RetryResultWindowObject.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack).Delay(0.3f));
	}
	#endregion
	/**************************************************************/

	#region BonusQ
	public IEnumerator showBonusQToast(float delay=0){
		// No Popup about BonusQ in Latest Stage
		if(GameStateManager.instance.getMyPuzzleLevel() > GameStateManager.instance.getMyPuzzleStartAt()){
			yield return new WaitForSeconds(delay);
			PuzzleUIManager.instance.updateBonusQRecord(0f);
			//
			GameObject WindowObject = Instantiate(PopUp_BonusQToast) as GameObject;
			WindowObject.transform.parent = GameObject.Find("UI Root").transform;
			WindowObject.transform.localScale = new Vector3(1f,1f,1f);
			// The strip starts below view at y −600. After a 0.3 s wait it rises to y −495 over
			// 0.7 s, drops back from 1.5 s to 2.2 s, and is destroyed at 2.5 s, all counted from
			// that wait.
			WindowObject.transform.localPosition = new Vector3(0f,-600f,0f);
			WindowObject.name = "PopUp_BonusQToast";
			yield return new WaitForSeconds(0.3f);
			HOTween.To(WindowObject.transform, 0.7f,new TweenParms().Prop("localPosition",new Vector3(0f,-495f,0f)).Ease(EaseType.EaseOutSine));
			HOTween.To(WindowObject.transform, 0.7f,new TweenParms().Prop("localPosition",new Vector3(0f,-600f,0f)).Ease(EaseType.EaseInSine).Delay(1.5f));
			//
			Destroy(WindowObject,2.5f);
		}
	}

	public IEnumerator openBonusQPopUp(float delay=0f){
		yield return new WaitForSeconds(delay);
		////
		GameObject WindowObject = Instantiate(PopUp_BonusQ) as GameObject;
		// Unlike the other popups, this one is placed by world position and is not parented under
		// "UI Root".
		WindowObject.transform.position = new Vector3(0f,-5f,0f);
		WindowObject.name = "PopUp_BonusQ";
	}
	#endregion

	#region in Guage Zero
	/// <summary>
	/// Opens the shop from another popup. openFrom 0 clears the processing indicator on the
	/// "PuzzleStartingUI" popup, and openFrom 1 clears the one on the "PopUp_OutOfTurn" popup and
	/// also shows the gauge. Any other value does neither.
	/// </summary>
	public IEnumerator ShowShopMenuPuzzleStart(int openMenu=0, int openFrom=0){
		SoundManager.instance.playCommonSound(1);
		//
		StartCoroutine( creatShopWindow(openMenu) );
		//
		popUpContainerOpen = true;
		// The 0.2 s wait gives creatShopWindow, which takes about 0.05 s, time to place the shop
		// before the caller's indicator is cleared.
		yield return new WaitForSeconds(0.2f);	
		if(openFrom == 0){
			GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
		}else if(openFrom == 1){
			//
			Container_Guage.SetActive(true);
			// From Alarm Popup
			GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().UI_Processing.SetActive(false);
		}
	}

	/// <summary>
	/// Opens shop menu 3 unconditionally, without checking popUpContainerOpen, after raising the
	/// modal cover and the processing indicator.
	/// </summary>
	public void ShowShopMenuHeartGuage(){
		SoundManager.instance.playCommonSound(1);
		//
		Container_Modal.SetActive(true);
		Container_Modal.GetComponent<UIPanel>().alpha = 1f;
		//
		Container_Guage.SetActive(true);
		Game_Modal.SetActive(true);
		UI_Processing.SetActive(true);		
		//
		StartCoroutine( creatShopWindow(3) );
		//
		popUpContainerOpen = true;
	}
	#endregion

	#region Common Shop
	/// <summary>
	/// Both branches do the same work. The shop opens when no popup is open, or when one is open
	/// but the "PuzzleStartingUI" popup exists, so the shop can appear over the starting popup.
	/// Otherwise only the sound plays and the discount info is hidden.
	/// </summary>
	public void ShowShopMenu(int openMenu=0, bool fromOutOfHeart=false){
		SoundManager.instance.playCommonSound(1);		
		// Check Discount Period	
		PuzzleUIManager.instance.UI_DiscountInfo.SetActive(false);
		if (!popUpContainerOpen) {
			//
			Container_Modal.SetActive(true);
			// The alpha is reset to 1 because setAlpha fades may have left the panel transparent.
			Container_Modal.GetComponent<UIPanel>().alpha = 1f;
			//
			Container_Guage.SetActive(true);
			Game_Modal.SetActive(true);
			UI_Processing.SetActive(true);
			//
			StartCoroutine( creatShopWindow(openMenu, fromOutOfHeart) );
			//
			popUpContainerOpen = true;
		} else if (GameObject.Find("PuzzleStartingUI")) {
			//
			Container_Modal.SetActive(true);
			Container_Modal.GetComponent<UIPanel>().alpha = 1f;
			//
			Container_Guage.SetActive(true);
			Game_Modal.SetActive(true);
			UI_Processing.SetActive(true);
			//
			StartCoroutine( creatShopWindow(openMenu, fromOutOfHeart) );
			//
			popUpContainerOpen = true;
		}
	}
	
	/// <summary>
	/// Builds the shop window: it passes openMenu to fromGuagePopupOpen and passes fromOutOfHeart
	/// through, then parks the window above the screen at y 1500.
	/// </summary>
	public IEnumerator creatShopWindow(int openMenu = 0, bool fromOutOfHeart=false) {
		yield return new WaitForSeconds(0.01f);
		//
		GameObject ShopWindowObject = Instantiate(ShopWindowPrefab) as GameObject;
		ShopWindowObject.name = "Container_Shop";

		ShopWindowObject.GetComponent<PopUpShopController>().fromGuagePopupOpen = openMenu;
		ShopWindowObject.GetComponent<PopUpShopController>().fromOutOfHeart = fromOutOfHeart;
		ShopWindowObject.transform.parent = GameObject.Find("UI Root").transform;
		ShopWindowObject.transform.localScale = new Vector3(1f,1f,1f);
		ShopWindowObject.transform.localPosition = new Vector3(0f,1500f,0f);
		// After 0.04 s the processing indicator is turned off and the window slides down to the
		// centre over 0.4 s.
		yield return new WaitForSeconds(0.04f);
		UI_Processing.SetActive(false);
		HOTween.To(ShopWindowObject.transform, 0.4f,new TweenParms().Prop("localPosition",new Vector3(0f,0f,0f)).Ease(EaseType.EaseOutBack));
		//
		popUpContainerOpen = true;
	}

	//FREND
	public void ShowFriendMenu(int openMenu=0){
		SoundManager.instance.playCommonSound(1);		
		// Unlike the shop, the friend window has no exception for the starting popup. It opens
		// only when popUpContainerOpen is false.
		if (!popUpContainerOpen) {
			GameObject FriendWindowObject = Instantiate(FriendWindowPrefab) as GameObject;
			FriendWindowObject.GetComponent<PopUpFriendController>().openMenu = openMenu;
			FriendWindowObject.name = "Container_Friend";
			FriendWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			FriendWindowObject.transform.localScale = new Vector3(1f,1f,1f);
			FriendWindowObject.transform.localPosition = new Vector3(0f,1500f,0f);
			// Show Animation
			HOTween.To(FriendWindowObject.transform, 0.4f,new TweenParms().Prop("localPosition",new Vector3(0f,0f,0f)).Ease(EaseType.EaseOutBack).Delay(0.15f));
			popUpContainerOpen = true;
		}
	}

	#endregion

	#region Puzzle Modal
	/// <summary>
	/// iTween drives setAlphaJoymodeBG by name, fading the background's alpha from 0 to 0.71 over
	/// 1.5 s.
	/// </summary>
	public void showJoymodeBG(){
		BG_Joymode.SetActive(true);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.71f, "time", 1.5f, "easetype", "linear", "onupdate", "setAlphaJoymodeBG"));
	}
	
	public void showItemUseBG(){
		BG_Joymode.SetActive(true);
		// The item-use fade stops at alpha 0.57, the value hideItemUseBG fades down from.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.57f, "time", 0.7f, "easetype", "linear", "onupdate", "setAlphaJoymodeBG"));
	}

	public void hideItemUseBG(){
		// Fades the alpha from 0.57 to 0 over 0.35 s. closeItemUseBG is then called by name to
		// deactivate the background, so it does not keep catching input while invisible.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.57f, "to", 0f, "time", 0.35f, "easetype", "linear", "onupdate", "setAlphaJoymodeBG", "oncompletetarget",gameObject, "oncomplete","closeItemUseBG"));
	}

	public void closeItemUseBG(){
		BG_Joymode.SetActive(false);
	}

	/// <summary>
	/// Leaves BG_Joymode alone during joy mode, so the joy-mode backdrop survives the pause menu
	/// and other modals.
	/// </summary>
	public void showPuzzleModal(){		
		Container_Modal.SetActive(true);
		Game_Modal.SetActive(true);
		if(!PuzzleUIManager.instance.isJoyMode){
			BG_Joymode.SetActive(false);
		}
		//
		Container_Modal.GetComponent<UIPanel>().alpha = 1f;		
	}
	
	/// <summary>
	/// Deactivating the panel leaves its alpha as it is, which is why showPuzzleModal resets the
	/// alpha each time.
	/// </summary>
	public IEnumerator hidePuzzleModal(float delay=0){
		yield return new WaitForSeconds(delay);
		Container_Modal.SetActive(false);
		Game_Modal.SetActive(false);
	}

	/// <summary>
	/// Called through Invoke from useItem, so the method name must stay unchanged.
	/// </summary>
	public void hideGameModal(){
		Game_Modal.SetActive(false);
	}
	#endregion

	/**************************************************************/
	#region Pause
	public void showRetryConfirmPopup() {
		// Sound
		SoundManager.instance.playCommonSound(0);		
		// Retry and quit share one confirm prefab and differ only in the popupID their PopUpCommon
		// receives: 31 here and 32 below.
		GameObject InstPopup = Instantiate(Popup_PauseConfirm) as GameObject;
		InstPopup.GetComponent<PopUpCommon>().popupID = 31;
		InstPopup.transform.parent = GameObject.Find("UI Root").transform;
		InstPopup.transform.localScale = new Vector3(0f,0f,0f);
		InstPopup.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(InstPopup.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
	}

	public void showQuitConfirmPopup() {
		// Sound
		SoundManager.instance.playCommonSound(0);		
		GameObject InstPopup = Instantiate(Popup_PauseConfirm) as GameObject;
		InstPopup.GetComponent<PopUpCommon>().popupID = 32;
		InstPopup.transform.parent = GameObject.Find("UI Root").transform;
		InstPopup.transform.localScale = new Vector3(0f,0f,0f);
		InstPopup.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(InstPopup.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Pausing happens only when no popup is open. It stops the countdown, claims
	/// popUpContainerOpen and raises the modal before showing the pause panel.
	/// </summary>
	public void openPauseDialog() {
		if (!popUpContainerOpen) {
			// Stop Time Count Down
			PuzzleUIManager.instance.pauseTimeCountDown();
			// Sound
			SoundManager.instance.playCommonSound(0);
			//
			popUpContainerOpen = true;
			showPuzzleModal();
			PopUp_Pause.SetActive(true);
			// HOTween.From grows the panel from nearly zero to its own scale.
			HOTween.From(PopUp_Pause.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(0.01f,0.01f,0.01f)).Ease(EaseType.EaseOutBack));
		}
	}
	
	/// <summary>
	/// Undoes openPauseDialog step by step, including releasing popUpContainerOpen so other popups
	/// can open again.
	/// </summary>
	public void closePauseDialog() {
		// Sound
		SoundManager.instance.playCommonSound(0);		
		popUpContainerOpen = false;
		StartCoroutine(hidePuzzleModal());
		PuzzleUIManager.instance.resumeTimeCountDown();
		PopUp_Pause.SetActive(false);
	}
	
	public void restartPauseDialog() {
		// Sound
		SoundManager.instance.playCommonSound(0);		

		// The flag is cleared here and set again at once by openPuzzleStarting, so the starting
		// popup takes over the guard.
		popUpContainerOpen = false;
		PopUp_Pause.SetActive(false);
		StartCoroutine(openPuzzleStarting(0f));		
	}
		
	/// <summary>
	/// The "PuzzleStartingUI" name given below is what ShowShopMenu and ShowShopMenuPuzzleStart
	/// look for to allow the shop over this popup.
	/// </summary>
	public IEnumerator openPuzzleStarting(float delay) {
		// Sound
		SoundManager.instance.playCommonSound(0);		

		popUpContainerOpen = true;
		yield return new WaitForSeconds(delay);
		// Result PopUp		
		GameObject StartingWindowObject = Instantiate(PopUp_Starting) as GameObject;
		StartingWindowObject.transform.parent = GameObject.Find("UI Root").transform;
		StartingWindowObject.transform.localScale = new Vector3(1f,1f,1f);
		StartingWindowObject.transform.localPosition = new Vector3(0f,1100f,-200f);
		StartingWindowObject.name = "PuzzleStartingUI";

		yield return new WaitForSeconds(0.1f);
		// The popup waits above the screen, then slides to y −85 over 0.4 s, after a 0.1 s pause.
		HOTween.To(StartingWindowObject.transform, 0.4f,new TweenParms().Prop("localPosition",new Vector3(0f,-85,-200f)).Ease(EaseType.EaseOutBack));
		//
		if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			instance.Container_Guage.SetActive(true);			
		} else if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.Container_Guage.SetActive(true);			
		} else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			MapGUIControl.instance.Container_Guage.SetActive(true);			
		}
	}
	
	public void quitPauseDialog() {
		// Sound
		SoundManager.instance.playCommonSound(0);		
		// Guest play leaves for the "postLoading" scene. Other players go back to the map, which
		// scrolls to the map after the one holding the current level.
		if(isGuestPlay){
			StartCoroutine(SceneCallManager.instance.LoadALevel("postLoading", true));
		} else {
			int currentPuzzleLevel = GameStateManager.instance.getMyPuzzleStartAt();
			GameStateManager.instance.setMapLoadFromPuzzle(true);
			
			// The map id is the map level of the level being played plus one.
			GameStateManager.instance.setNowRollingMapID(GameStateManager.instance.getMyMapLevel(currentPuzzleLevel) + 1);
			
			StartCoroutine(SceneCallManager.instance.LoadALevel("mainMapSelect", false));
			PopUp_Pause.SetActive(false);
		}
	}
	#endregion

	#region GUEST Popup
	/// <summary>
	/// is_success defaults to 1 and is passed straight to the popup's component.
	/// </summary>
	public void showGuestFinishPopup(int isSuccess=1){
		GameObject InstPopup = Instantiate(PopUp_GuestFinish) as GameObject;
		InstPopup.GetComponent<PopUpGuestFinish>().is_success = isSuccess;
		InstPopup.transform.parent = GameObject.Find("UI Root").transform;
		InstPopup.transform.localScale = new Vector3(0f,0f,0f);
		InstPopup.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(InstPopup.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
	}
	#endregion

	#region Alarm Popup
	public void openNotEnoughPopUp() {
		// Result PopUp		
		GameObject NotEnoughObject = Instantiate(PopUp_NotEnough) as GameObject;
		// Alarm Type - Gold
		NotEnoughObject.GetComponent<PopUpAlarmNotEnough>().COST_TYPE = 2;
		NotEnoughObject.transform.parent = GameObject.Find("UI Root").transform;
		NotEnoughObject.transform.localScale = new Vector3(0f,0f,0f);
		// This sits at the same x offset of 140 as the out-of-turn window.
		NotEnoughObject.transform.localPosition = new Vector3(140f,0f,0f);
		HOTween.To(NotEnoughObject.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
	}
	#endregion

	#region AdReward Popup
	public void openPopUpADReward(int popupID=801){
		// At most one popup is removed: the out-of-heart popup if it exists, otherwise the
		// out-of-turn popup.
		if(GameObject.Find("PopUp_OutOfHeart")) {
			Destroy(GameObject.Find("PopUp_OutOfHeart"));
		} else if(GameObject.Find("PopUp_OutOfTurn")) {
			Destroy(GameObject.Find("PopUp_OutOfTurn"));
		}

		Container_Modal.SetActive(true);
		Game_Modal.SetActive(true);
		
		// Sound
		SoundManager.instance.playCommonSound(11);		

		GameObject ADRewardObject = Instantiate(Popup_ADReward) as GameObject;
		// The popupID, 801 by default, is handed to PopUpCommon unchanged.
		ADRewardObject.GetComponent<PopUpCommon>().popupID = popupID;
		ADRewardObject.name = "PopupADReward";
		ADRewardObject.transform.parent = GameObject.Find("UI Root").transform;
		ADRewardObject.transform.localScale = new Vector3(0f,0f,0f);
		ADRewardObject.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(ADRewardObject.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));		
	}
	#endregion

	#region Common Popup
	public void openPopUpHowToPlay(){
		// The name check prevents a second how-to-play popup. The instance is named the same way
		// below, so the check finds it.
		if(GameObject.Find("PopUPHowToPlay")){
			return;
		}

		Container_Modal.SetActive(true);
		Game_Modal.SetActive(true);

		//
		GameObject InstPopup = Instantiate(Popup_HowToPlay) as GameObject;
		InstPopup.name = "PopUPHowToPlay";
		InstPopup.transform.parent = GameObject.Find("UI Root").transform;
		InstPopup.transform.localScale = new Vector3(0f,0f,0f);
		InstPopup.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(InstPopup.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));		
	}
	#endregion

	#region Other
	/// <summary>
	/// Performs the same steps as the non-guest branch of quitPauseDialog, without the click sound.
	/// </summary>
	public void loadMainMap(){
		int currentPuzzleLevel = GameStateManager.instance.getMyPuzzleStartAt();
		GameStateManager.instance.setMapLoadFromPuzzle(true);
		
		GameStateManager.instance.setNowRollingMapID(GameStateManager.instance.getMyMapLevel(currentPuzzleLevel) + 1);
		
		StartCoroutine(SceneCallManager.instance.LoadALevel("mainMapSelect", false));
		PopUp_Pause.SetActive(false);
	}
	#endregion

	#region Inner Game Item
	/// <summary>
	/// Resets every part of the item state: it hides the panel, clears both swap flags, sets the
	/// panel's itemType to 99, clears popUpItemPanelOpen and turns off every item highlight.
	/// </summary>
	public void closePlayingItemAll(){
		ItemUse_Panel.SetActive(false);
		SwapTwoObject.instance.InGameItemPreApply = false;
		SwapTwoObject.instance.InGameItemExchange = false;
		ItemUse_Panel.GetComponent<ItemUseManager>().itemType = 99;
		popUpItemPanelOpen = false;
		for(int a = 0; a < PuzzleUIManager.instance.UI_ItemBGA.Length; a++){
			PuzzleUIManager.instance.UI_ItemBGA[a].SetActive(false);
		}
	}
	
	/// <summary>
	/// The panel and discount info are hidden before the joy-mode or busy check, so a tap while
	/// blocked still closes them.
	/// </summary>
	public void selectPlayingItems(int index){		
		SoundManager.instance.playCommonSound(2);
		ItemUse_Panel.SetActive(false);
		PuzzleUIManager.instance.UI_DiscountInfo.SetActive(false);
		if(PuzzleUIManager.instance.isJoyMode || GameManager.instance.isBusy){			
			return;
		}
		// Only the tapped slot toggles. Every other slot is turned off, and a pending swap
		// (exchange) selection is cancelled. For example, tapping slot 2 twice first opens its
		// panel, then turns the highlight off.
		for(int i=0; i<PuzzleUIManager.instance.UI_ItemBGA.Length; i++){
			if(i == index){
				// On the deselect path the panel stays hidden, because it was already deactivated
				// above.
				if(PuzzleUIManager.instance.UI_ItemBGA[i].activeSelf){
					PuzzleUIManager.instance.UI_ItemBGA[i].SetActive(false);
					popUpItemPanelOpen = false;
					SwapTwoObject.instance.InGameItemPreApply = false;
					if(instance.BG_Joymode.activeSelf){
						instance.hideItemUseBG();
					}
					// Swap Item Cancle
					if(index == 4){	
						SwapTwoObject.instance.InGameItemExchange = false;
						Destroy(GameManager.instance.temp_Exchange);
						if(GameManager.instance.temp_ExchangeTrail1){
							Destroy(GameManager.instance.temp_ExchangeTrail1);
						}
					}
				}else{
					PuzzleUIManager.instance.UI_ItemBGA[i].SetActive(true);
					// itemType is set before the panel is shown and setItemPanelInfo runs, so the
					// panel fills in the correct item.
					ItemUse_Panel.GetComponent<ItemUseManager>().itemType = index;
					ItemUse_Panel.SetActive(true);
					ItemUse_Panel.GetComponent<ItemUseManager>().setItemPanelInfo();
					popUpItemPanelOpen = true;
				}
			}else{
				PuzzleUIManager.instance.UI_ItemBGA[i].SetActive(false);
				if(SwapTwoObject.instance.InGameItemExchange){		
					SwapTwoObject.instance.InGameItemExchange = false;
					Destroy(GameManager.instance.temp_Exchange);
					if(GameManager.instance.temp_ExchangeTrail1){
						Destroy(GameManager.instance.temp_ExchangeTrail1);
					}
				}
			}
		}
		// Any item tap dismisses the running tutorial overlay.
		if(isTutorial && GameObject.Find("Tutorial_Puzzle")){
			GameObject.Find("Tutorial_Puzzle").GetComponent<TutorialPuzzleController>().destoryTutorial();
		}
	}
	
	public void updateInGameItems(){
		// Item bar slot i shows stock for stored item i + 4, so slot 0 reads item 4. A count of 0
		// shows the buy button instead of the count label.
		for(int i=0; i<6; i++){
			if(GameStateManager.instance.getMyPuzzleItem(i+4) == 0){
				PuzzleUIManager.instance.ItemBuy[i].SetActive(true);
				PuzzleUIManager.instance.ItemCount[i].SetActive(false);
			}else{
				PuzzleUIManager.instance.ItemBuy[i].SetActive(false);
				PuzzleUIManager.instance.ItemCount[i].SetActive(true);
				PuzzleUIManager.instance.LB_ItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i+4).ToString();
			}
		}
	}
	
	public void buyItem(){
		// Sound
		SoundManager.instance.playCommonSound(0);		
		// Only quest type 2 has a countdown to pause while the shop is open.
		if(LevelStructure.instance.questType == 2){
			// Stop Time Count Down
			PuzzleUIManager.instance.pauseTimeCountDown();
		}
		// Opens shop menu 5. ShowShopMenu's popUpContainerOpen rule still applies, so the shop may
		// not open.
		instance.ShowShopMenu(5);
		ItemUse_Panel.GetComponent<ItemUseManager>().closePanel();
	}
	
	public void useItem(){
		// Only item types 0 and 1 have effects. Any other type just closes the panel.
		int itemIndex = ItemUse_Panel.GetComponent<ItemUseManager>().itemType;
		if(itemIndex == 0){
			// Server DB Update
			StartCoroutine(ServerDataManager.instance.usePuzzleExtraItemInGame(2));
			// Invoke Resume
			if(LevelStructure.instance.questType == 1){
				// Type 0 grants extra play: quest type 1 resumes with extra turns, and quest type
				// 2 pauses the countdown before extraTimeResume.
				PuzzleUIManager.instance.extraTurnResume();
			}else if(LevelStructure.instance.questType == 2){
				PuzzleUIManager.instance.pauseTimeCountDown();
				PuzzleUIManager.instance.extraTimeResume();
			}
			PuzzleUIManager.instance.inGameItemUseCount[0]++;
			GameStateManager.instance.useMyPuzzleItemByPID("PU_GITEM1");
			instance.updateInGameItems();
		}
		else if(itemIndex == 1){
			// Type 1 is a shuffle. The game modal blocks input while the board reshuffles.
			instance.Game_Modal.SetActive(true);
			if(LevelStructure.instance.questType == 2){
				// Stop Time Count Down
				PuzzleUIManager.instance.pauseTimeCountDown();
				// Invoke Resume
				PuzzleUIManager.instance.Invoke("resumeTimeCountDown",2.5f);
			}
			PuzzleUIManager.instance.inGameItemUseCount[1]++;
			GameStateManager.instance.useMyPuzzleItemByPID("PU_GITEM2");
			instance.updateInGameItems();
			// Effect
			GameObject shuffleEffect = Instantiate(GamePrefabs.instance.effectShuffle) as GameObject;
			shuffleEffect.transform.parent = LevelStructure.instance.ColumnManager.transform;
			shuffleEffect.transform.localPosition = new Vector3(0f,-2.5f,0f);
			shuffleEffect.GetComponent<ParticleSystem>().Play ();
			// The fruits are reshuffled 1.4 s into the effect, and hideGameModal lifts the cover
			// at 2.5 s.
			StartCoroutine(GameOperations.instance.ShuffleFruits(1.4f));
			instance.Invoke("hideGameModal",2.5f);
			// Server DB Update
			StartCoroutine(ServerDataManager.instance.usePuzzleItemInGame(2));
		}
		ItemUse_Panel.GetComponent<ItemUseManager>().closePanel();
	}
	#endregion

	/// <summary>
	/// Toggles the bonus-quest panel each time it is called.
	/// </summary>
	public void showBonusQPanel(){
		// Sound
		SoundManager.instance.playCommonSound(0);		
		//
		if(BonusQ_Panel.activeSelf){
			BonusQ_Panel.SetActive(false);
		}else{
			BonusQ_Panel.SetActive(true);
		}
	}
	
	#region Option
	public void setMusicOption() {
		SoundManager.instance.playCommonSound(1);
		// Any stored value other than 1 is treated as off and becomes 1. setVolume then applies
		// the new setting to the playing music.
		if(GameStateManager.instance.getSettingMusic() == 1)
		{
			GameStateManager.instance.setSettingMusic(0);
			UI_CheckMusic.SetActive(false);
		}
		else 
		{
			GameStateManager.instance.setSettingMusic(1);
			UI_CheckMusic.SetActive(true);
		}
		LevelMusicManager.instance.setVolume();
	}
	
	public void setSoundOption() {
		// Works like setMusicOption but only stores the flag and updates the check mark. It calls
		// no volume refresh.
		SoundManager.instance.playCommonSound2(1);
		if(GameStateManager.instance.getSettingSound() == 1)
		{
			GameStateManager.instance.setSettingSound(0);
			UI_CheckSound.SetActive(false);
		}
		else 
		{
			GameStateManager.instance.setSettingSound(1);
			UI_CheckSound.SetActive(true);
		}
	}
	#endregion

	#region Animation
	/// <summary>
	/// Fades the modal cover's alpha from 1 to 0 over 1.5 s, then deactivates both modal objects at
	/// 2 s, after the fade has ended.
	/// </summary>
	public IEnumerator fadeOutModal(){
		UI_Processing.SetActive(false);
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0f, "time", 1.5f, "easetype", "linear", "onupdate", "setAlpha"));
		yield return new WaitForSeconds(2f);
		Container_Modal.SetActive(false);
		Game_Modal.SetActive(false);
	}
	
	//
	void setAlpha(float newAlpha){
		// Called by name from iTween's onupdate, so its name must match the strings passed in the
		// tweens.
		Container_Modal.GetComponent<UIPanel>().alpha = newAlpha;
	}
	
	void setAlphaJoymodeBG(float newAlpha){
		// The RGB tint is fixed and only the alpha changes. Like setAlpha, iTween calls it by
		// name.
		BG_Joymode.GetComponent<tk2dSprite>().color = new Color(0f,0.04f,0.12f,newAlpha);        
	}	
	#endregion
}
