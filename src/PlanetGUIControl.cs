/*
 * Runs the planet scene's NGUI overlay. It shows the titles and menu labels for the chosen
 * language, keeps the mileage and gem gauges and the bonus-quest badge up to date, and opens and
 * animates each popup window: shop, friends, bag, settings, messages, bonus quests, fortune wheel,
 * alarms and the puzzle start screen. A static instance lets popups and other managers call back
 * into it. Most openers follow one pattern: show the modal GUI layer, hide the gauge and button
 * groups, turn off RotateZoomPlanetAxis, then instantiate a prefab under "UI Root" and tween it
 * into view. hidePlanetModal undoes this. isMyPlanet switches every step between the player's own
 * planet and a visited friend's planet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using SimpleJSON;

/// <summary>
/// Scene-level controller that other scripts reach through the static instance. Windows it opens
/// are given fixed GameObject names, and later code finds and destroys them by those names, so the
/// names set here must stay in step with those lookups.
/// </summary>
public class PlanetGUIControl : MonoBehaviour
{
	// manager
	public static PlanetGUIControl instance;
	
	// camera //
	public bool isMyPlanet;
	/// <summary>
	/// Neither camera field is read by the code below; popup placement uses the "UI Root" transform
	/// instead.
	/// </summary>
	public Camera PlanetCamera;
	public Camera GUICamera;
	
	// object //
	public GameObject CameraContainer;
	/// <summary>
	/// Its activeHeight is the scale showMileageTrailEffect uses to turn screen pixels into UI
	/// units.
	/// </summary>
	public UIRoot nguiRoot;
	/// <summary>
	/// ArrowShowHideMenu rotates this menu between z 0 and z 115 degrees; the Up and Down arrow
	/// objects are swapped at the same time so only one is visible.
	/// </summary>
	public GameObject SpinningMenu;
	public GameObject SpinningMenuUp;
	public GameObject SpinningMenuDown;
	/// <summary>
	/// These four info panels are handled as mutually exclusive: each Show method for one of them
	/// hides or refuses to open over the others.
	/// </summary>
	public GameObject LandmarkInfo;
	public GameObject TourAgencyInfo;
	public GameObject CasinoInfo;
	public GameObject PlanetStatInfo;
	
	/// <summary>
	/// These three buttons are hidden while an info panel is shown and made visible again by
	/// hidePlanetModal.
	/// </summary>
	public GameObject BTN_MainMap;
	public GameObject BTN_PuzzleShortCut;
	public GameObject BTN_Mileage;
	
	/// <summary>
	/// Start shows this badge only when the current stage's shop is open and GameStateManager
	/// reports a new-item level of 0.
	/// </summary>
	public GameObject Icon_ShopNew;
	/// <summary>
	/// Must carry a BonusQuestManager; setBonusQCount writes the quest count into its UI_BGCount
	/// and LB_Count.
	/// </summary>
	public GameObject Icon_BonusQ;
	
	/// <summary>
	/// Its BackgroundManager component's LM_Editable flag is checked by nearly every opener, which
	/// then calls showEditTilesAll before the window appears.
	/// </summary>
	public GameObject BackgroundManager;
	
	// mileage gauge
	public GameObject MGauge_BTNGet;
	/// <summary>
	/// MGauge_NowCount is shown below the maximum; MGauge_Full and MGauge_BTNGet are shown in its
	/// place once the maximum is reached.
	/// </summary>
	public GameObject MGauge_NowCount;
	/// <summary>
	/// Also the target of the mileage trail tween and the spawn point of the fill effect, both
	/// taken from its world position.
	/// </summary>
	public UISprite MGauge_Full;
	/// <summary>
	/// Its fillAmount tops out at 0.8 rather than 1, as computed in setMileageGauge.
	/// </summary>
	public UISprite MGauge_UIProgress;
	public UILabel MGauge_LBCount;
	
	/// <summary>
	/// Set once in Start on the player's own planet, formatted with thousands separators ("N0").
	/// </summary>
	public UILabel GemGauge_LBCount;
	
	// prefab //
	public GameObject ShopWindowPrefab;
	/// <summary>
	/// Each prefab is instantiated on every open and renamed (for example "Container_Friend"),
	/// which is how openPopUpMoveToMap later finds and removes the window.
	/// </summary>
	public GameObject FriendWindowPrefab;
	public GameObject BagWindowPrefab;
	public GameObject SettingWindowPrefab;
	public GameObject BonusQWindowPrefab;
	public GameObject MessageWindowPrefab;
	public GameObject FortuneWheelPrefab;
	
	/// <summary>
	/// Popup prefabs; some are created at zero scale and grown in, others at full scale and
	/// animated with HOTween.From.
	/// </summary>
	public GameObject Popup_DeployComplete;
	public GameObject Popup_TicketRequest;
	public GameObject Popup_Alarm_Upgrade;
	public GameObject Popup_Alarm_ToBag;
	public GameObject Popup_Alarm_Resell;
	public GameObject Popup_Alarm_NotEnough;
	public GameObject Popup_TicketConfirm;
	public GameObject Popup_MileageReward;
	public GameObject Popup_LackOfBagSlot;
	public GameObject Popup_PlanetSectorAdd;
	
	public GameObject PopUp_FriendVisit;
	public GameObject PopUp_HelpDone;
	
	public GameObject PuzzleStarting;
	public GameObject Popup_HowToPlay;
	public GameObject Popup_MoveToMap;
	public GameObject Popup_ADReward;
	
	// multiLanguageSet
	public GameObject[] Title_Puzzle;
	public GameObject[] Title_Planet;
	public GameObject[] Title_Friends;
	public GameObject[] Title_Get;
	
	// mamin Hide Objects //
	public GameObject Container_Guage;
	/// <summary>
	/// Groups hidden while a modal window is open. Planet_Modal_GUI is the layer shown behind
	/// windows; UI_Processing is the busy indicator whose IndicatorManager.TitleIndex is set before
	/// it is shown.
	/// </summary>
	public GameObject Container_HideGroup;
	public GameObject Planet_Modal;
	public GameObject Planet_Modal_GUI;
	/// <summary>
	/// hidePlanetModal hides only this sub-container, and leaves the rest of the modal state alone,
	/// when puzzleShortCut is set.
	/// </summary>
	public GameObject Container_Modal_Sub;
	public GameObject UI_Processing;
	
	// MessageNotify
	public GameObject Icon_MessageComeup;
	
	// Help Friend
	public UILabel LB_FriendNickName;
	/// <summary>
	/// Help labels for the friend-visit view; LB_FriendHelp shows friendHelpCount, and
	/// LB_FriendHelpDesc and LB_FriendHelpDone are swapped once the count reaches 3.
	/// </summary>
	public UILabel LB_FriendPuzzleNo;
	public UILabel LB_FriendLandmark;
	public UILabel LB_FriendHelp;
	public UILabel LB_FriendHelpDesc;
	public UILabel LB_FriendHelpDone;
	/// <summary>
	/// These five menu labels are reused on the friend planet with different text keys; see
	/// setLangauge.
	/// </summary>
	public UILabel LB_Friends;
	public UILabel LB_Bag;
	public UILabel LB_Shop;
	public UILabel LB_Edit;
	public UILabel LB_Setting;
	
	/// <summary>
	/// Shown only when the visited friend's ID equals AppConfig.FriendJoyMEMID.
	/// </summary>
	public GameObject FriendJoyProfile;
	
	/// <summary>
	/// Effect prefabs; the trail and help-done effects are parented under "UI Root" and positioned
	/// in its local space.
	/// </summary>
	public GameObject effectHelpDone;
	public GameObject effectMileageTrail;
	public GameObject effectMileageFill;
	
	// tutorial
	public GameObject Tutorial_Modal;
	
	/// <summary>
	/// True while the spinning menu is in its raised state; ArrowShowHideMenu flips it on each
	/// call.
	/// </summary>
	internal bool ButtonUpShow = true;
	internal GameObject popupAlarmUpgrade;
	
	internal GameObject selectedLandmark;

	/// <summary>
	/// Set by every window opener and cleared only in hidePlanetModal; while true, most Show
	/// methods skip creating another window.
	/// </summary>
	internal bool popUpContainerOpen;
	/// <summary>
	/// Selects the partial restore in hidePlanetModal; this class reads it but never sets it.
	/// </summary>
	internal bool puzzleShortCut;
	/// <summary>
	/// Set in Start for the first-time player. It disables the Escape shortcut and sends several
	/// openers into tutorial steps instead of their normal timing.
	/// </summary>
	internal bool isTutorial;
	
	/// <summary>
	/// Denominator of the mileage gauge. Awake computes it only when isMyPlanet is set; on a
	/// friend's planet it keeps its default of 0.
	/// </summary>
	internal int mileageMaxLevel;
	
	// friend help
	internal Dictionary<string, string[]> myFriendList = new Dictionary<string, string[]> ();
	
	// friend visit
	internal List<string[]> myFriendVisitList = new List<string[]>();
	/// <summary>
	/// Number of landmark helps given on the visited planet during this visit; setFriendHelpInfo
	/// treats 3 as the limit.
	/// </summary>
	internal int friendHelpCount;
	internal int friendVisitCount;
	
	bool mileageGetPressed;
	
	/// <summary>
	/// Runs before any Start in the scene, so instance and mileageMaxLevel are ready when other
	/// components first read them.
	/// </summary>
	void Awake()
	{
		// Each new planet scene replaces the previous instance here.
		instance = this;
		
		// Forces a garbage collection and releases unreferenced assets as the scene loads, before
		// this scene's own resources are loaded.
		System.GC.Collect ();
		Resources.UnloadUnusedAssets ();
		
		// Turns off physics gravity for the whole scene.
		Physics.gravity = new Vector3(0, 0, 0);
		
		if( isMyPlanet )
		{
			// Picks the row of AppConfig.mileageMaxLevel from the map level at index 0, one lower
			// when a puzzle is in progress. Example: map level 4 with a nonzero puzzle status
			// reads index 3; with status 0 it reads index 4.
			int pl = GameStateManager.instance.getMyMapLevel(0);
			
			if(GameStateManager.instance.getMyPuzzleStatus() != 0)
				pl--;
			
			mileageMaxLevel = AppConfig.mileageMaxLevel[pl];
			
			// A zero entry in the table falls back to the table's last entry, so the gauge always
			// has a nonzero maximum on the player's own planet when that last entry is nonzero.
			if(mileageMaxLevel == 0)
				mileageMaxLevel = AppConfig.mileageMaxLevel[AppConfig.mileageMaxLevel.Length-1];
		}
		else
		{
		}
	}
		
	// Use this for initialization
	void Start() 
	{	
		// language set //
		setLangauge();
		
		// Records this scene as "PLANET" in GameStateManager before any window can open.
		GameStateManager.instance.setCurrentScene("PLANET");
		
		LevelMusicManager.instance.PlayActionMusic (0);
		
		// The tutorial runs only on the player's own planet, at puzzle level 1, while the stored
		// tutorial step is 1 or lower.
		if (isMyPlanet && GameStateManager.instance.getMyPuzzleLevel() == 1 && GameStateManager.instance.getTutorialStep() <= 1) {
			isTutorial = true;
			
			showTutorialModal();
		}
		
		// On a friend's planet the help counter starts from zero; visit info index 1 gives the
		// nickname and index 0 gives the ID compared against the special profile.
		if( !isMyPlanet )
		{
			friendHelpCount = 0;
			
			LB_FriendNickName.text = GameStateManager.instance.getVisitFriendInfo(1);
			
			if( GameStateManager.instance.getVisitFriendInfo(0) == AppConfig.FriendJoyMEMID )
				FriendJoyProfile.SetActive(true);
			else
				FriendJoyProfile.SetActive(false);
		}
		
		// load stage landmark json file //
		TextAsset txtAsset = Resources.Load("GameInfo/PlanetInfoByStage", typeof(TextAsset)) as TextAsset;
		// The JSON is keyed by puzzle level as a string; element [3] of each entry decides whether
		// the stage's shop is open.
		JSONNode json = JSONNode.Parse( txtAsset.text );
					
		// new item 확인 //
		if( isMyPlanet ) 
		{
			// Uses puzzle level rather than map level, so the badge follows the player's current
			// stage.
			int puzzleLevel = GameStateManager.instance.getMyPuzzleLevel();
			
			// 개설 후 인지
			if(json[puzzleLevel.ToString()][3].AsInt != 0)
			{
				// After opening, the new-item badge shows only while the stored new-item level is
				// 0.
				if(GameStateManager.instance.getShopNewItemLevel() == 0)
					Icon_ShopNew.SetActive(true);
				else
					Icon_ShopNew.SetActive(false);
			}
			// 개설 전
			else
			{
				// Before opening, the new-item level is reset to 0 so that the badge appears once
				// the shop opens at a later stage.
				GameStateManager.instance.setShopNewItemLevel(0);
				Icon_ShopNew.SetActive(false);
			}
			
			// bonus Q
			StartCoroutine (setBonusQCount());
			
			// init gem //						
			GemGauge_LBCount.text = GameStateManager.instance.getGem().ToString("N0");			
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// The name check matches the name openPopUpMoveToMap gives its popup, so pressing Escape
		// again while that popup is up does not stack a second one.
		if( Input.GetKeyDown (KeyCode.Escape) && !isTutorial && !GameObject.Find("PopupMoveToMap") )
		{
			// active move to map
			openPopUpMoveToMap();
		}
	}
	
	/// <summary>
	/// Activates only the title objects whose index equals the current language and sets the five
	/// menu labels from the "Sheet1" language table. Own planet shows the Get, Puzzle and Planet
	/// titles; friend planet shows the Friends and Planet titles.
	/// </summary>
	private void setLangauge()
	{
		// basic setting
		for(int i=0; i<Title_Planet.Length; i++)
		{
			if( isMyPlanet )
			{
				// Only one index matches the language, so exactly one title of each kind stays
				// active when the language is within the array range, and none when it is outside.
				if(GameStateManager.instance.getLang() == i)
				{
					Title_Get[i].SetActive(true);
					Title_Puzzle[i].SetActive(true);
					Title_Planet[i].SetActive(true);
				}
				else
				{
					Title_Get[i].SetActive(false);
					Title_Puzzle[i].SetActive(false);
					Title_Planet[i].SetActive(false);
				}
			}
			else
			{
				if(GameStateManager.instance.getLang() == i)
				{
					Title_Friends[i].SetActive(true);
					Title_Planet[i].SetActive(true);
				}
				else
				{
					Title_Friends[i].SetActive(false);
					Title_Planet[i].SetActive(false);
				}
			}
		}
		
		// member info
		if( isMyPlanet )
		{
			// Menu captions for the player's own planet.
			LB_Friends.text = Language.Get("T_MNFRIEND", "Sheet1");
			LB_Bag.text		= Language.Get("T_MNBAG", "Sheet1");
			LB_Shop.text	= Language.Get("T_MNSHOP", "Sheet1");
			LB_Edit.text	= Language.Get("T_MNEDIT", "Sheet1");
			LB_Setting.text	= Language.Get("T_MNSETTING", "Sheet1");
		}
		else
		{
			// On a friend's planet the same labels show stage, landmark and help texts instead, so
			// their meaning depends on isMyPlanet.
			LB_Friends.text	= Language.Get("PUZZLE_STATGE", "Sheet1");
			LB_Bag.text		= Language.Get("T_LANDMARK", "Sheet1");
			LB_Shop.text	= Language.Get("FRIEND_HELP_GUIDE", "Sheet1");
			LB_Edit.text	= Language.Get("FRIEND_HELP_DONE", "Sheet1");
			LB_Setting.text	= Language.Get("TODAY_HELP", "Sheet1");
		}
	}

	/// <summary>
	/// Counts bonus-quest keys the player can collect, from the puzzle table and the planet table,
	/// and shows that count on the bonus-quest badge. Waits 0.3 s first, then loads both JSON
	/// resources on every call.
	/// </summary>
	public IEnumerator setBonusQCount()
	{
		yield return new WaitForSeconds(0.3f);
		
		int myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel ();
		
		TextAsset txtAsset = Resources.Load("GameInfo/BonusQPuzzleInfo", typeof(TextAsset)) as TextAsset;
		JSONNode NodeBonusQ = JSONNode.Parse(txtAsset.text);
		
		TextAsset txtAsset2 = Resources.Load("GameInfo/BonusQPlanetInfo", typeof(TextAsset)) as TextAsset;
		JSONNode NodeBonusQPlanet = JSONNode.Parse(txtAsset2.text);
		
		// myKeyList maps a quest key to its stored state; the puzzle table treats state 1 as
		// already collected and the planet table treats state 2 as already collected.
		Dictionary<int, int> myKeyList = GameStateManager.instance.getMyQuestRecords();
		Dictionary<string,int>myPlanetLMDecoList = GameStateManager.instance.getMyQuestPlanetLMDeco();
		
		int getKeyCount = 0;
		for(int i=0; i< NodeBonusQ.Count; i++)
		{
			// Puzzle entries are considered only once the player's puzzle level reaches the
			// entry's unlock level in element [3].
			if(NodeBonusQ[i][3].AsInt <= myPuzzleLevel)
			{
				// warehouse 확인
				if(myKeyList.ContainsKey(NodeBonusQ[i][0].AsInt) && myKeyList[NodeBonusQ[i][0].AsInt] == 1)
					continue;
				
				// Counted when the puzzle ID in [0] is reached, is not the puzzle currently in
				// progress, and field 3 of that puzzle's record (row ID-1) is nonzero. Example: ID
				// 5 at level 6 with status 0 reads record row 4, field 3.
				if(NodeBonusQ[i][0].AsInt <= myPuzzleLevel && NodeBonusQ[i][0].AsInt != GameStateManager.instance.getMyPuzzleStatus() 
							&& GameStateManager.instance.getMyPuzzleRecords(NodeBonusQ[i][0].AsInt-1, 3) != 0)
					getKeyCount ++;
			}
		}
		
		for(int i=0; i< NodeBonusQPlanet.Count; i++)
		{		
			// Planet entries unlock by the level in element [1]; element [2] picks the check and
			// element [3] is the landmark or decoration key looked up in the player's planet list.
			if(NodeBonusQPlanet[i][1].AsInt <= myPuzzleLevel)
			{
				// warehouse 확인
				if(myKeyList.ContainsKey(NodeBonusQPlanet[i][0].AsInt) && myKeyList[NodeBonusQPlanet[i][0].AsInt] == 2)
					continue;
				
				// 오브젝트 타입 체크
				if(NodeBonusQPlanet[i][2].AsInt == 1)
				{
					// Type 1 counts as soon as the object is present in the player's list.
					if(myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[i][3].Value))
						getKeyCount ++;
				}
				else if (NodeBonusQPlanet[i][2].AsInt == 2)
				{
					// Type 2 additionally needs a nonzero stored value for that object.
					if(myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[i][3].Value) && myPlanetLMDecoList[NodeBonusQPlanet[i][3].Value] != 0)
						getKeyCount ++;
				}
			}
		}
		
		// A zero count hides the badge background rather than showing "0".
		if( getKeyCount > 0 )
		{
			Icon_BonusQ.GetComponent<BonusQuestManager>().UI_BGCount.SetActive(true);
			Icon_BonusQ.GetComponent<BonusQuestManager>().LB_Count.text = getKeyCount.ToString();
		}
		else
			Icon_BonusQ.GetComponent<BonusQuestManager>().UI_BGCount.SetActive(false);
	}
	
	/// <summary>
	/// Spawns a trail effect at a screen tap and flies it to the full-gauge sprite, then schedules
	/// the fill effect. Screen coordinates are centred and scaled by activeHeight / Screen.height,
	/// then doubled. Example: 1920x1080 screen, activeHeight 540, tap (1440,810): gab 0.5, TOX
	/// (1440-960)*0.5*2 = 480, TOY (810-540)*0.5*2 = 270.
	/// </summary>
	public void showMileageTrailEffect(float tapX, float tapY)
	{
		//convert position nguiRoot(427,240) -> GUICamera (960,540)
		float gab = (float)nguiRoot.activeHeight / (float)Screen.height;
		float TOX = (tapX - Screen.width/2)*gab*2;
		float TOY = (tapY - Screen.height/2)*gab*2;
		
		// The instance is parented under "UI Root" before its local position is set, so the
		// computed values are in that root's local units.
		GameObject effectInstance = Instantiate( effectMileageTrail ) as GameObject;
		effectInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		effectInstance.transform.localScale = Vector3.one;
		effectInstance.transform.localPosition = new Vector3(TOX, TOY, 0);
		
		// Tweens the world position after a 0.05 s delay over 0.55 s with ease-out, so the path
		// ends about 0.6 s after the tap.
		HOTween.To( effectInstance.transform , 0.55f, new TweenParms ()
		          .Prop ("position", MGauge_Full.gameObject.transform.position)
		          .Ease (EaseType.EaseOutSine)
		          .Delay(0.05f));
		
		StartCoroutine(showMileageStuckEffect());
		// The trail object is removed 0.57 s after creation, regardless of the tween.
		Destroy(effectInstance, 0.57f);
	}
	
	/// <summary>
	/// After 0.6 s, places one fill effect on the full-gauge sprite's world position; this method
	/// does not destroy it.
	/// </summary>
	public IEnumerator showMileageStuckEffect()
	{
		yield return new WaitForSeconds(0.6f);
		
		GameObject effectInstance = Instantiate( effectMileageFill ) as GameObject;
		effectInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		effectInstance.transform.localScale = Vector3.one;
		effectInstance.transform.position = MGauge_Full.gameObject.transform.position;
	}

	/// <summary>
	/// Plays the tap sound, starts the async load of "mainMapSelect", and disables the
	/// BTN_MapSelect collider so a second tap cannot start another load.
	/// </summary>
	public void LoadMainMapSelect()
	{
		SoundManager.instance.playCommonSound(0);
		
		StartCoroutine(SceneCallManager.instance.LoadALevel("mainMapSelect", false));
		
		GameObject.Find("BTN_MapSelect").GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Adds one help, refreshes the counter and effects through setFriendHelpInfo, then records the
	/// visit on the server with the visited friend's ID (visit info index 0).
	/// </summary>
	public void helpFriendLandmark()
	{
		instance.friendHelpCount ++;
		
		instance.setFriendHelpInfo();
		
		StartCoroutine(ServerDataManager.instance.insertMemberFriendVisit(GameStateManager.instance.getVisitFriendInfo(0)));
	}
	
	/// <summary>
	/// Two paths. With fromLoading, the stored count is capped at 3 and the done label is shown in
	/// every case. Otherwise the counter is shown, and reaching 3 or more triggers the finish
	/// sequence: a done effect, removal of help markers, a toast and a sound.
	/// </summary>
	public void setFriendHelpInfo(bool fromLoading = false)
	{
		if(fromLoading) 
		{
			if( friendHelpCount >= 3 )
				friendHelpCount = 3;
			
			LB_FriendHelpDesc.gameObject.SetActive(false);
			LB_FriendHelpDone.gameObject.SetActive(true);
			
			LB_FriendHelp.text = friendHelpCount.ToString();
		}
		else
		{
			LB_FriendHelp.text = friendHelpCount.ToString();
			
			if( friendHelpCount >= 3 )
			{
				// Spawned at the label's world position, then parented and moved 18 units down in
				// the root's local space.
				GameObject effectInstance = Instantiate(effectHelpDone, LB_FriendHelp.transform.position, Quaternion.identity) as GameObject;
				effectInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
				effectInstance.transform.localPosition -= new Vector3(0,18,0);
				
				LB_FriendHelpDesc.gameObject.SetActive(false);
				LB_FriendHelpDone.gameObject.SetActive(true);
				
				// hide effect
				LandmarkManager.instance.destoryAllFriendHelpObject();
				
				StartCoroutine(showHelpDoneToast(0.7f));
				
				SoundManager.instance.playCommonSound(11);
			}
		}
	}
	
	/// <summary>
	/// Drops a toast in from y 600 to 500, holds it, slides it back out, then destroys it. Timeline
	/// after the initial 0.3 s wait: slide in 0–0.7 s, slide out 1.5–2.2 s, destroyed at 2.5 s.
	/// </summary>
	public IEnumerator showHelpDoneToast(float delay=0)
	{
		yield return new WaitForSeconds(delay);
		
		GameObject WindowObject = Instantiate(PopUp_HelpDone) as GameObject;
	    WindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		WindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3(0,600,0);
		
		yield return new WaitForSeconds(0.3f);
		
		HOTween.To( WindowObject.transform , 0.7f, new TweenParms ()
          .Prop ("localPosition", new Vector3(0,500,0))
          .Ease (EaseType.EaseOutSine));
		
		HOTween.To( WindowObject.transform , 0.7f, new TweenParms ()
          .Prop ("localPosition", new Vector3(0,600,0))
          .Ease (EaseType.EaseInSine)
          .Delay(1.5f));
		
		Destroy(WindowObject, 2.5f);
	}
	
	/// <summary>
	/// Opens the visit popup for the entry at friendIndex in myFriendVisitList. The index must be
	/// in range, and element [1] must parse as an int or int.Parse throws before the popup is
	/// filled.
	/// </summary>
	public IEnumerator showFriendVisitPopUp(int friendIndex)
	{
		Planet_Modal_GUI.SetActive(true);
		
		Container_Guage.SetActive(false);
		Container_HideGroup.SetActive(false);
		
		LandmarkInfo.SetActive(false);
		
		// Camera rotation and zoom are turned off while the popup is open, as in the other modal
		// openers.
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		LandmarkManager.instance.LoadingModal.SetActive(false);
		
		// instance
		GameObject PopUpObject = Instantiate( PopUp_FriendVisit ) as GameObject;
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		PopUpObject.transform.localPosition = new Vector3(0,800,0);
		
		PopUpObject.GetComponent<PopUpFriendHelpManager>().friendIndex = friendIndex;
		PopUpObject.GetComponent<PopUpFriendHelpManager>().friendID = myFriendVisitList[ friendIndex ][0];
		PopUpObject.GetComponent<PopUpFriendHelpManager>().mileage = int.Parse(myFriendVisitList[ friendIndex ][1]);
		
		// setFriendVisitInfo is called only after friendIndex, friendID and mileage are assigned,
		// since it reads those fields.
		PopUpObject.GetComponent<PopUpFriendHelpManager>().setFriendVisitInfo();
		
		yield return new WaitForSeconds(0.1f);
		
		SoundManager.instance.playPlanetSound(1);
		
		// Waits 0.1 s after creation, plays the sound, then drops the popup from y 800 to centre
		// with an overshoot ease.
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localPosition", new Vector3(0,0,0))
          .Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Starts hiding the loading modal, then marks in GameStateManager that the visit popup should
	/// open, before requesting visit data from the server.
	/// </summary>
	public void loadFriendInfo()
	{
		// hide window indicator
		StartCoroutine(LandmarkManager.instance.hideLoadingModal());
		
		// open popup friend visit
		GameStateManager.instance.setOpenFriendVisitPopup(true);
		StartCoroutine(ServerDataManager.instance.getMemberFriendVisitData());
	}
	
	/// <summary>
	/// Joins an error code and message into one string, adding each part only when it is non-null;
	/// the message line is preceded by a newline.
	/// </summary>
	protected void showAlertErrorMessage(string code, string message)
    {
        string errorString = string.Empty;
               
        if(code != null) 
            errorString += "Error Code : " + code;
        
        if(message != null) {
            errorString += "\n";
            errorString += "Error Message : " + message;
        }
    }
	
	/// <summary>
	/// Forwards to the server coroutine, run on this component so it lives as long as the scene.
	/// </summary>
	public void updateMemberMileage(int lm_key, int mileage, int coin)
	{
		StartCoroutine(ServerDataManager.instance.updateMemberMileage(lm_key, mileage, coin));
	}
	
	/// <summary>
	/// Updates the mileage gauge from the stored mileage, capped at mileageMaxLevel. At the cap,
	/// the full sprite and get button appear 0.6 s later. Below it, the count view is shown. A
	/// nonzero preValue animates the label up from that value; 0 sets the label at once.
	/// </summary>
	public void setMileageGauge(int preValue = 0)
	{
		int nowMileage = GameStateManager.instance.getMileage ();
		if( nowMileage > mileageMaxLevel ) 
			nowMileage = mileageMaxLevel;
		
		// Invoke calls setFullMileageGauge by its string name, so renaming that method breaks this
		// call without a compile error.
		if(nowMileage >= mileageMaxLevel)
			Invoke ("setFullMileageGauge", 0.6f);
		else
		{
			MGauge_NowCount.SetActive (true);
			MGauge_Full.gameObject.SetActive (false);
			MGauge_BTNGet.SetActive (false);
		}
		
		// The bar fills to 80% at the maximum. Example: 30 of 60 gives 0.5 * 0.8 = 0.4.
		MGauge_UIProgress.fillAmount = (float)nowMileage / (float)mileageMaxLevel * 0.8f;
		if (preValue != 0) 
		{
			increaseGaugeCount (preValue, nowMileage);
		} 
		else 
		{
				// Because 0 means "no previous value", a gauge cannot be animated up from exactly
				// zero.
				MGauge_LBCount.text = nowMileage + "/" + mileageMaxLevel;
		}
	}
	
	/// <summary>
	/// iTween interpolates from fromAmount to fillAmount over 0.3 s after a 0.5 s delay, sending
	/// each value to setMCountIncrease through the "onupdate" message name.
	/// </summary>
	private void increaseGaugeCount(float fromAmount, float fillAmount) {
		iTween.ValueTo (gameObject, iTween.Hash (
				"from",  fromAmount,
				"to", fillAmount,
				"time", 0.3f,
				"easetype", iTween.EaseType.linear,
				"onupdate", "setMCountIncrease",
				"delay", 0.5f));
	}
	
	/// <summary>
	/// Called by name from iTween; the float is truncated to int before display.
	/// </summary>
	private void setMCountIncrease( float newNumber ) {
		MGauge_LBCount.text = (int)newNumber + "/" + mileageMaxLevel;
	}
	
	/// <summary>
	/// Switches the gauge to its full state, with the full sprite and the get button in place of
	/// the running count.
	/// </summary>
	private void setFullMileageGauge()
	{
		MGauge_NowCount.SetActive (false);
		
		MGauge_Full.gameObject.SetActive (true);
		
		MGauge_BTNGet.SetActive( true );
	}
	
	/// <summary>
	/// Claims the mileage reward. It blocks the planet view, hides the get button so it cannot be
	/// pressed twice, shows the processing indicator with title index 1, and starts the server
	/// reset. resetMileageGauge later hides that indicator.
	/// </summary>
	public void getMileageReward()
	{
		mileageGetPressed = true;
		
		SoundManager.instance.playCommonSound (5);
		
		popUpContainerOpen = true;
		Planet_Modal_GUI.SetActive(true);
		
		MGauge_BTNGet.SetActive (false);

		Container_HideGroup.SetActive(false);
		Container_Guage.SetActive(false);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
		UI_Processing.SetActive(true);
		
		StartCoroutine (ServerDataManager.instance.initMemberMileage());
		mileageGetPressed = false;
	}
	
	/// <summary>
	/// Returns the gauge to count mode with the now-stored mileage, hides the indicator, pops the
	/// reward window in from zero scale, then refreshes the gauge with no animation.
	/// </summary>
	public void resetMileageGauge()
	{
		MGauge_NowCount.SetActive(true);
		MGauge_Full.gameObject.SetActive(false);
		MGauge_BTNGet.SetActive(false);
		MGauge_LBCount.text = GameStateManager.instance.getMileage () + "/" + mileageMaxLevel;
		
		UI_Processing.SetActive(false);
		
		GameObject WindowObject = Instantiate (Popup_MileageReward) as GameObject;
		WindowObject.transform.parent = GameObject.Find ("UI Root").transform;
		WindowObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3 (0, 0, 0);
		
		HOTween.From (WindowObject.transform, 0.3f, new TweenParms ()
		             .Prop ("localScale", new Vector3 (0, 0, 0))
		             .Ease (EaseType.EaseOutBack));
		
		setMileageGauge ();
	}
	
	public void updateMemberGem(int gemType, int gemLevel)
	{
		StartCoroutine(ServerDataManager.instance.updateMemberGem(gemType, gemLevel));	
	}
	
	/// <summary>
	/// Toggles the spinning menu. Lowering it rotates to 0° with a spring ease and, in the
	/// tutorial, advances to gauge tutorial step 3. Raising it rotates to 115° and reopens the edit
	/// menu if landmark editing is active.
	/// </summary>
	public void ArrowShowHideMenu()
	{
		if(ButtonUpShow)
		{
			SpinningMenuUp.SetActive(false);
			SpinningMenuDown.SetActive(true);
			iTween.RotateTo(SpinningMenu, iTween.Hash("z", 0f, "time", 0.4f, "easetype", iTween.EaseType.spring));
			
			ButtonUpShow = false;
			
			if(isTutorial)
				StartCoroutine( GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial3() );	// last step
		}
		else
		{
			SpinningMenuUp.SetActive(true);
			SpinningMenuDown.SetActive(false);
			iTween.RotateTo(SpinningMenu, iTween.Hash("z", 115f, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
			
			ButtonUpShow = true;
			
			if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
				ShowEditMenu();
		}
		
		SoundManager.instance.playCommonSound (3);
	}
	
	/// <summary>
	/// Opens the shop from the puzzle-start screen without checking popUpContainerOpen. After 0.2 s
	/// it hides that screen's own processing indicator, so an object named "PuzzleStartingUI" must
	/// still exist at that time.
	/// </summary>
	public IEnumerator ShowShopMenuPuzzleStart(int openMenu=0)
	{
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		StartCoroutine (creatShopWindow(openMenu));
		
		popUpContainerOpen = true;	
		
		yield return new WaitForSeconds( 0.2f );
		
		GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive( false );
	}
	
	// 상점
	public void ShowShopMenu(int openMenu=0)
	{	
		// landmark info hide
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		// Both branches do the same work. The second lets the shop open even while
		// popUpContainerOpen is set, as long as the puzzle-start screen is present.
		if( !popUpContainerOpen )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			// Title index 0 of the processing indicator is the one used for the shop.
			UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 0;
			UI_Processing.SetActive(true);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			StartCoroutine (creatShopWindow(openMenu));
			
			popUpContainerOpen = true;	
		}
		else if( GameObject.Find("PuzzleStartingUI") )	// PuzzleStarting 열려있는 상태에서 바로 버튼 클릭을 허용
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 0;
			UI_Processing.SetActive(true);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			StartCoroutine (creatShopWindow(openMenu));
			
			popUpContainerOpen = true;
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	/// <summary>
	/// Builds the shop window after a 0.02 s wait. It is named "Container_Shop" for later lookup,
	/// starts 1500 units above centre, and slides in after another 0.05 s. openMenu is passed
	/// through as fromGuagePopupOpen.
	/// </summary>
	public IEnumerator creatShopWindow( int openMenu=0 )
	{
		yield return new WaitForSeconds(0.02f);
		
		GameObject ShopWindowObject = Instantiate( ShopWindowPrefab ) as GameObject;
		ShopWindowObject.name = "Container_Shop";
		
		ShopWindowObject.GetComponent<PopUpShopController>().fromGuagePopupOpen = openMenu;
		
	    ShopWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		ShopWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ShopWindowObject.transform.localPosition = new Vector3(0,1500,0);
		
		yield return new WaitForSeconds(0.05f);
		
		// In the tutorial, the shop slide-in is delayed 0.8 s and tutorial step 15 is started
		// first.
		if( isTutorial ) // shop
		{
			GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial15();
			
			HOTween.To( ShopWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack)
	          .Delay (0.8f));
		}
		else
		{
			HOTween.To( ShopWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack));
		}
	}
	
	/// <summary>
	/// Opens the fortune wheel over the modal layer. The wheel is not parented under "UI Root", so
	/// its scale and position set here are world values, and it is not tweened in.
	/// </summary>
	public void ShowFortuneWheel()
	{
		Planet_Modal_GUI.SetActive(true);
		Container_HideGroup.SetActive(false);
		Container_Guage.SetActive(false);
		popUpContainerOpen = true;
		
	    GameObject FortuneWheelObject = Instantiate( FortuneWheelPrefab ) as GameObject;
		FortuneWheelObject.name = "Container_FortuneWheel";
		
		FortuneWheelObject.transform.localScale = new Vector3(10.0f, 50.0f, 0.0f);
		FortuneWheelObject.transform.localPosition = new Vector3(0,20,0);
		
        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
        
        SoundManager.instance.playCommonSound(0);
	}
	
	// 지인
	public void ShowFriendMenu(int openMenu=0)
	{
		if( isMyPlanet )
		{
			if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
				CloseLandmarkInfo();
		}
		
		if( !popUpContainerOpen )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			GameObject FriendWindowObject = Instantiate( FriendWindowPrefab ) as GameObject;
			FriendWindowObject.GetComponent<PopUpFriendController>().openMenu = openMenu;
			FriendWindowObject.name = "Container_Friend";
			
			FriendWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			FriendWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			FriendWindowObject.transform.localPosition = new Vector3(0,1500,0);
			
	        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
	        
	        // Every sliding window uses the same 0.4 s overshoot ease with a 0.15 s delay, after
	        // the camera control has been turned off.
	        HOTween.To(  FriendWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack)
	          .Delay(0.15f));
	        
			popUpContainerOpen = true;
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	// 인벤토리
	public void ShowBagMenu()
	{
		// landmark info hide
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		if( !popUpContainerOpen )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			GameObject BagWindowObject = Instantiate( BagWindowPrefab ) as GameObject;
			BagWindowObject.name = "Container_Bag";
			
			BagWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			BagWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			BagWindowObject.transform.localPosition = new Vector3(0,1500,0);
			
	        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
	        
	        HOTween.To(  BagWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack)
	          .Delay(0.15f));
	        
			popUpContainerOpen = true;
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	// 설정
	public void ShowSettingMenu()
	{	
		// landmark info hide
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		if( !popUpContainerOpen )
		{		
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			GameObject SettingWindowObject = Instantiate( SettingWindowPrefab ) as GameObject;
			SettingWindowObject.name = "Container_Setting";
			
			SettingWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			SettingWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			SettingWindowObject.transform.localPosition = new Vector3(0,1500,0);
			
	        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
	        
	        HOTween.To(  SettingWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack)
	          .Delay(0.15f));
			
			popUpContainerOpen = true;			
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	// Q 퀘스트
	public void ShowBonusQMenu()
	{
		// landmark info hide
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		if( !popUpContainerOpen )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);

			GameObject BonusQWindowObject = Instantiate( BonusQWindowPrefab ) as GameObject;
			BonusQWindowObject.name = "Container_BonusQ";
			
			BonusQWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			BonusQWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			BonusQWindowObject.transform.localPosition = new Vector3(0,1500,0);
			
	        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			// The flag is set before the tutorial call so the tutorial cannot open a second window
			// on top.
			popUpContainerOpen = true;
	        
	        if( isTutorial )
	        {
				GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial11();
				
				HOTween.To( BonusQWindowObject.transform , 0.4f, new TweenParms ()
		          .Prop ("localPosition", new Vector3(0,0,0))
		          .Ease (EaseType.EaseOutBack)
		          .Delay (0.8f));
	        }
	        else
	        {
		        HOTween.To( BonusQWindowObject.transform , 0.4f, new TweenParms ()
		          .Prop ("localPosition", new Vector3(0,0,0))
		          .Ease (EaseType.EaseOutBack)
		          .Delay(0.15f));
	        }
		}
				
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	// 메시지
	public void ShowMessageMenu()
	{
		// landmark info hide
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || PlanetStatInfo.activeSelf)
			CloseLandmarkInfo();
		
		if( !popUpContainerOpen )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			GameObject MessageWindowObject = Instantiate( MessageWindowPrefab ) as GameObject;
			MessageWindowObject.name = "Container_Message";
			
			MessageWindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			MessageWindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			MessageWindowObject.transform.localPosition = new Vector3(0,1500,0);
			
	        CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
	        
	        HOTween.To(  MessageWindowObject.transform , 0.4f, new TweenParms ()
	          .Prop ("localPosition", new Vector3(0,0,0))
	          .Ease (EaseType.EaseOutBack)
	          .Delay(0.15f));
			
			popUpContainerOpen = true;
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}

	// LandmarkInfo Popup
	public void showUpgradeAlarm(string SELECTED_LM_ID, string SELECTED_LM_NAME, int UPGRADE_COSTYPE, int UPGRADE_COST, 
	                             int UPGRADE_REWARDYPE, int UPGRADE_REWARD, int SELECTED_LM_UNIT, int SELECTED_GRADE, int SELECTED_LM_KEY )
	{	
		Planet_Modal_GUI.SetActive(true);
		Container_Guage.SetActive(false);
		Container_HideGroup.SetActive(false);
		
		LandmarkInfo.SetActive(false);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		// instance
		GameObject WindowObject = Instantiate( Popup_Alarm_Upgrade ) as GameObject;
		WindowObject.name = "Popup_Alarm_Upgrade";
		WindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		WindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3(0,0,0);
		
		WindowObject.GetComponent<PopUpAlarmUpgrade>().SELECTED_LM_KEY 		= SELECTED_LM_KEY;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().SELECTED_LM_ID 		= SELECTED_LM_ID;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().SELECTED_LM_NAME 	= SELECTED_LM_NAME;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().SELECTED_LM_UNIT 	= SELECTED_LM_UNIT;
		
		WindowObject.GetComponent<PopUpAlarmUpgrade>().SELECTED_GRADE 		= SELECTED_GRADE;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().UPGRADE_COSTYPE 		= UPGRADE_COSTYPE;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().UPGRADE_COST 		= UPGRADE_COST;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().UPGRADE_REWARDYPE 	= UPGRADE_REWARDYPE;
		WindowObject.GetComponent<PopUpAlarmUpgrade>().UPGRADE_REWARD 		= UPGRADE_REWARD;
		
		HOTween.From( WindowObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(0, 0, 0))
          .Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Shows the move-to-bag confirmation for one landmark. LMSelf and the ID, name and upgrade
	/// fields are assigned before setToBagText, which builds the popup text from them.
	/// </summary>
	public void showToBagAlarm(string SELECTED_LM_ID, string SELECTED_LM_NAME, int SELECTED_GRADE, GameObject LMSelfObj)
	{
		Planet_Modal_GUI.SetActive(true);
		Container_Guage.SetActive(false);
		Container_HideGroup.SetActive(false);
		
		LandmarkInfo.SetActive(false);
		
		GameObject WindowObject = Instantiate( Popup_Alarm_ToBag ) as GameObject;
		WindowObject.name = "PopUp_Alarm_ToBag";
		WindowObject.GetComponent<PopUpAlarmToBag>().LMSelf = LMSelfObj;
		WindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		WindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3(0,0,0);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		WindowObject.GetComponent<PopUpAlarmToBag>().SELECTED_LM_ID 			= SELECTED_LM_ID;
		WindowObject.GetComponent<PopUpAlarmToBag>().SELECTED_LM_NAME 		= SELECTED_LM_NAME;
		WindowObject.GetComponent<PopUpAlarmToBag>().SELECTED_LM_UPGRADE 	= SELECTED_GRADE;
		
		WindowObject.GetComponent<PopUpAlarmToBag>().setToBagText();
		
		HOTween.From( WindowObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(0, 0, 0))
          .Ease (EaseType.EaseOutBack));
	}
	
	// 배치 완료 POPUP
	public IEnumerator openPopupDeployComplete(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		SoundManager.instance.playPlanetSound(3);
		
		GameObject PopUpObject = Instantiate( Popup_DeployComplete ) as GameObject;
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack));
	}
	
	// 가방공간부족 POPUP
	public void openLackOfBagSlot()
	{
		// instance
		GameObject PopUpObject = Instantiate( Popup_LackOfBagSlot ) as GameObject;
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack)
          .Delay(0.2f));
	}
	
	/// <summary>
	/// Shows the ticket confirmation with openType passed to PopUpAlarmTicketing (default 1). It is
	/// named "PopUpTicketConfirm" so openPopUpMoveToMap can remove it.
	/// </summary>
	public void openPopUpTicketingConfirm(int openType=1)
	{
		popUpContainerOpen = true;
		Planet_Modal_GUI.SetActive(true);
		
		GameObject PopUpObject = Instantiate( Popup_TicketConfirm ) as GameObject;
		PopUpObject.GetComponent<PopUpAlarmTicketing>().Open_Type = openType;
		PopUpObject.name = "PopUpTicketConfirm";
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Shows the not-enough notice for COST_TYPE, growing it from zero over 0.2 s after a 0.1 s
	/// delay; popUpContainerOpen is left unchanged.
	/// </summary>
	public void showNotEnoughAlarm(int COST_TYPE)
	{
		Planet_Modal_GUI.SetActive(true);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		GameObject WindowObject = Instantiate( Popup_Alarm_NotEnough ) as GameObject;
        WindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		WindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3(0,0,0);
		
		WindowObject.GetComponent<PopUpAlarmNotEnough>().COST_TYPE = COST_TYPE;
		
		HOTween.From( WindowObject.transform , 0.2f, new TweenParms ()
          .Prop ("localScale", new Vector3(0, 0, 0))
          .Ease (EaseType.EaseOutBack)
          .Delay(0.1f));
	}
	
	/// <summary>
	/// Shows the resell confirmation with the landmark reference, ID, name and price copied onto
	/// PopUpAlarmResell; named "PopUp_Alarm_Resell" for later removal.
	/// </summary>
	public void showResellAlarm(string SELECTED_LM_ID, string SELECTED_LM_NAME, int RESELL_COST, GameObject LMSelfObj)
	{
		Planet_Modal_GUI.SetActive(true);
		Container_Guage.SetActive(false);
		Container_HideGroup.SetActive(false);
		
		LandmarkInfo.SetActive(false);
		
		GameObject WindowObject = Instantiate( Popup_Alarm_Resell ) as GameObject;
		WindowObject.name = "PopUp_Alarm_Resell";
		WindowObject.GetComponent<PopUpAlarmResell>().LMSelf = LMSelfObj;
		WindowObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		WindowObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		WindowObject.transform.localPosition = new Vector3(0,0,0);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		WindowObject.GetComponent<PopUpAlarmResell>().SELECTED_LM_ID 			= SELECTED_LM_ID;
		WindowObject.GetComponent<PopUpAlarmResell>().SELECTED_LM_NAME 		= SELECTED_LM_NAME;
		WindowObject.GetComponent<PopUpAlarmResell>().RESELL_COST 			= RESELL_COST;

		HOTween.From( WindowObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(0, 0, 0))
          .Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Shows the sector-added popup at zero scale, waits 0.2 s, then grows it in, and finally
	/// refreshes the edit tiles if editing is active.
	/// </summary>
	public IEnumerator showPlanetSectorAdd()
	{
		Container_Guage.SetActive(false);
		Container_HideGroup.SetActive(false);
		
		LandmarkInfo.SetActive(false);
		
		Planet_Modal_GUI.SetActive(true);
		
		GameObject PopUpObject = Instantiate( Popup_PlanetSectorAdd ) as GameObject;
		PopUpObject.name = "PopUp_PlanetSectorAdd";
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		// hide and show camera rotation
		yield return new WaitForSeconds( 0.2f ); 
		
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack));
		
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
	}
	
	#region Landmark Infomation
	/// <summary>
	/// Opens the info panel for a tapped landmark. Nothing happens while the stat, agency or casino
	/// panel is open. The two named objects route to the agency and casino panels; anything else
	/// fills LandmarkInfo, which may already be open, and pops it in from 0.9 scale.
	/// </summary>
	public void ShowLandmarkInfo(GameObject LM_Obj)
	{
		if( PlanetStatInfo.activeSelf || TourAgencyInfo.activeSelf || CasinoInfo.activeSelf )
			return;
		
		if( LM_Obj.name == "CM_002_01A" )
			showTravelAgencyInfo();
		else if( LM_Obj.name == "CM_002_02A" )
			showCasinoInfo();
		else
		{
			LandmarkInfo.SetActive(true);
			
			// LM_Obj is stored on the panel before getLandmarkInfo is called with the same object.
			LandmarkInfo.GetComponent<LandmarkInfoControl>().LM_Obj = LM_Obj;
			LandmarkInfo.GetComponent<LandmarkInfoControl>().getLandmarkInfo(LM_Obj);
			
			// setLandmarkInfoDefault runs on completion to leave the panel at scale 1 after the
			// From tween.
			HOTween.From( LandmarkInfo.transform, 0.35f, new TweenParms ()
	          .Prop ("localScale", new Vector3(0.9f,0.9f,0.9f))
	          .Ease (EaseType.EaseOutBack)
	          .OnComplete (setLandmarkInfoDefault)
	          .Delay(0.01f));
		}
		
		// Main map, puzzle shortcut and mileage buttons stay hidden until hidePlanetModal restores
		// them.
		BTN_MainMap.SetActive(false);
		BTN_PuzzleShortCut.SetActive(false);
		
		BTN_Mileage.SetActive(false);
			
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
	}
	
	/// <summary>
	/// Opens the planet stat panel, first hiding the other three panels directly with SetActive
	/// rather than through CloseLandmarkInfo.
	/// </summary>
	public void ShowPlanetStatInfo()
	{
		// 열려있으면 액션 취소
		if(LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf || CasinoInfo.activeSelf)
		{			
			LandmarkInfo.SetActive(false);
			TourAgencyInfo.SetActive(false);
			CasinoInfo.SetActive(false);
		}
		
		PlanetStatInfo.SetActive(true);
		PlanetStatInfo.GetComponent<PlanetStatInfoControl>().setPlanetStatInfo();
		
			
		HOTween.From( PlanetStatInfo.transform, 0.35f, new TweenParms ()
          .Prop ("localScale", new Vector3(0.9f,0.9f,0.9f))
          .Ease (EaseType.EaseOutBack)
          .OnComplete (setLandmarkInfoDefault)
          .Delay(0.01f));
		
		BTN_MainMap.SetActive(false);
		BTN_PuzzleShortCut.SetActive(false);
		
		BTN_Mileage.SetActive(false);
		
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
	}
	
	// trigger scale to 1
	private void setLandmarkInfoDefault()
	{
		if(TourAgencyInfo.activeSelf) TourAgencyInfo.transform.localScale = Vector3.one;
		if(LandmarkInfo.activeSelf) LandmarkInfo.transform.localScale = Vector3.one;
		if(PlanetStatInfo.activeSelf) PlanetStatInfo.transform.localScale = Vector3.one;
		if(CasinoInfo.activeSelf) CasinoInfo.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Opens the travel agency panel after closing the other three. The panel's data is refreshed
	/// before it is activated.
	/// </summary>
	public void showTravelAgencyInfo()
	{
		// 열려있으면 액션 취소
		if(PlanetStatInfo.activeSelf || LandmarkInfo.activeSelf || CasinoInfo.activeSelf)
		{			
			PlanetStatInfo.SetActive(false);
			LandmarkInfo.SetActive(false);
			CasinoInfo.SetActive(false);
		}
		
		TourAgencyInfo.GetComponent<TravelAgencyInfoControl>().setTravelAgencyInfo();
		TourAgencyInfo.SetActive(true);
		
		HOTween.From( TourAgencyInfo.transform, 0.35f, new TweenParms ()
          .Prop ("localScale", new Vector3(0.9f,0.9f,0.9f))
          .Ease (EaseType.EaseOutBack)
          .OnComplete (setLandmarkInfoDefault)
          .Delay(0.01f));
		
		BTN_MainMap.SetActive(false);
		BTN_PuzzleShortCut.SetActive(false);
		
		BTN_Mileage.SetActive(false);
		
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	
	/// <summary>
	/// Opens the casino panel after closing the other three; unlike the agency panel it is shown
	/// without a data refresh call.
	/// </summary>
	public void showCasinoInfo()
	{
		// 열려있으면 액션 취소
		if(PlanetStatInfo.activeSelf || LandmarkInfo.activeSelf || TourAgencyInfo.activeSelf)
		{			
			PlanetStatInfo.SetActive(false);
			LandmarkInfo.SetActive(false);
			TourAgencyInfo.SetActive(false);
		}
		
		CasinoInfo.SetActive(true);
		
		HOTween.From( CasinoInfo.transform, 0.35f, new TweenParms ()
          .Prop ("localScale", new Vector3(0.9f,0.9f,0.9f))
          .Ease (EaseType.EaseOutBack)
          .OnComplete (setLandmarkInfoDefault)
          .Delay(0.01f));
		
		BTN_MainMap.SetActive(false);
		BTN_PuzzleShortCut.SetActive(false);
		
		BTN_Mileage.SetActive(false);
		
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
	}
	#endregion
	
	/// <summary>
	/// Same pattern as LoadMainMapSelect: sound, async load of "myPlanet", then the "BTN_MyPlanet"
	/// collider is disabled to stop repeat taps.
	/// </summary>
	public void LoadMyPlanet()
	{
		SoundManager.instance.playCommonSound(0);
		StartCoroutine(SceneCallManager.instance.LoadALevel("myPlanet", false));
		GameObject.Find("BTN_MyPlanet").GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Lets LandmarkInfoControl close the panel; the button variant below also plays the tap sound.
	/// </summary>
	public void CloseLandmarkInfo()
	{
		LandmarkInfo.GetComponent<LandmarkInfoControl>().CloseLandmarkInfo();
	}
	
	public void CloseLandmarkInfoBTN()
	{
		SoundManager.instance.playCommonSound(0);
		LandmarkInfo.GetComponent<LandmarkInfoControl>().CloseLandmarkInfo();
	}
	
	/// <summary>
	/// Shows the landmark edit tiles after closing any open info panel. In the tutorial, Tut_Step 4
	/// starts gauge tutorial step 4 and Tut_Step 5 starts step 8; other steps do nothing extra.
	/// </summary>
	public void ShowEditMenu()
	{
		// landmark info hide
		if(LandmarkInfo.activeSelf || PlanetStatInfo.activeSelf || TourAgencyInfo.activeSelf ) 
			CloseLandmarkInfo();
		
		BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(0);
		
		
		if(isTutorial)
		{
			if (GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 4)
				StartCoroutine( GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial4() );
			else if (GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 5)
				StartCoroutine( GameObject.Find ("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial8() );
		}
	}

	/// <summary>
	/// Puzzle shortcut. With a puzzle in progress at level 100 or below, the ticket request popup
	/// opens. Otherwise the start level is stored and the puzzle-start screen, named
	/// "PuzzleStartingUI", grows in. Levels above 100 start one lower: level 101 starts at 100.
	/// </summary>
	public void openShortCutPuzzleStarting()
	{
		// Set before either branch, so any Show method called afterwards skips opening a window
		// until hidePlanetModal clears it.
		popUpContainerOpen = true;
		
		if( GameStateManager.instance.getMyPuzzleStatus() != 0 && GameStateManager.instance.getMyPuzzleLevel() <= 100 )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			StartCoroutine (openPopupTicketRequest());
		}
		else
		{
			// stage start at setting
			int nowLv = GameStateManager.instance.getMyPuzzleLevel();
			if( nowLv > 100 ) nowLv--; 
			GameStateManager.instance.setMyPuzzleStartAt( nowLv );
			
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			GameObject PopUpObject = Instantiate( PuzzleStarting ) as GameObject;
			PopUpObject.name = "PuzzleStartingUI";
	        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
			PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			PopUpObject.transform.localPosition = new Vector3(0,-85,-200);
			
			HOTween.To( PopUpObject.transform , 0.5f, new TweenParms ()
	          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
	          .Ease (EaseType.EaseOutBack));
		}
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(4);
	}
	
	/// <summary>
	/// Opens the puzzle-start screen directly, without the status and level checks or setting a
	/// start level.
	/// </summary>
	public void openPuzzleStartingGUI()
	{
		popUpContainerOpen = true;
		
		Planet_Modal_GUI.SetActive(true);
		Container_HideGroup.SetActive(false);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		GameObject PopUpObject = Instantiate( PuzzleStarting ) as GameObject;
		PopUpObject.name = "PuzzleStartingUI";
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,-85,-200);
		
		HOTween.To( PopUpObject.transform , 0.5f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack));
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		SoundManager.instance.playCommonSound(4);
	}
	
	/// <summary>
	/// After the given delay, grows the ticket request popup in from zero and refreshes the edit
	/// tiles if editing is active.
	/// </summary>
	public IEnumerator openPopupTicketRequest(float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		
		GameObject PopUpObject = Instantiate( Popup_TicketRequest ) as GameObject;
        PopUpObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopUpObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopUpObject.transform , 0.3f, new TweenParms ()
          .Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f))
          .Ease (EaseType.EaseOutBack));
		
		// hide landmark edit menu //
		if( BackgroundManager.GetComponent<BackgroundManager>().LM_Editable )
			BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
	}
	
	/// <summary>
	/// Opens the "PopupMoveToMap" confirmation. It first destroys at most one open window (the
	/// first found in this else-if order) and, for some, at most one of that window's sub-popups.
	/// Other open windows stay in the scene.
	/// </summary>
	public void openPopUpMoveToMap()
	{
		popUpContainerOpen = true;
		
		Planet_Modal_GUI.SetActive(true);
		Container_HideGroup.SetActive(false);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		Container_Guage.SetActive(false);
		
		// The puzzle-start screen is checked first, so if it and the shop are both open only the
		// puzzle-start screen is removed.
		if( GameObject.Find("PuzzleStartingUI") )
			Destroy( GameObject.Find("PuzzleStartingUI") );
		else if( GameObject.Find ("PopUp_PlanetSectorAdd") )
			Destroy ( GameObject.Find ("PopUp_PlanetSectorAdd") );
		else if( GameObject.Find ("Container_Shop") )
		{
			Destroy( GameObject.Find ("Container_Shop") );
			
			if( GameObject.Find ("Popup_ShopBuyConfirm") )
				Destroy( GameObject.Find ("Popup_ShopBuyConfirm") );
			else if( GameObject.Find ("Popup_CouponAlarm") )
				Destroy( GameObject.Find ("Popup_CouponAlarm") );
			else if( GameObject.Find ("PopUp_FriendGift") )
				Destroy( GameObject.Find ("PopUp_FriendGift") );
			else if( GameObject.Find ("Popup_BuyConfirm") )
				Destroy( GameObject.Find ("Popup_BuyConfirm") );
			else if( GameObject.Find ("Popup_BuyInfo") )
				Destroy( GameObject.Find ("Popup_BuyInfo") );
		}
		else if( GameObject.Find ("Container_FortuneWheel") )
		{
			Destroy( GameObject.Find ("Container_FortuneWheel") );
			
			if( GameObject.Find ("Popup_WinItem") )
				Destroy( GameObject.Find ("Popup_WinItem") );
			else if( GameObject.Find ("Popup_NoInfo") )
				Destroy( GameObject.Find ("Popup_NoInfo") );
		}
		else if( GameObject.Find("Container_Friend") )
		{
			Destroy( GameObject.Find ("Container_Friend") );
			
			if( GameObject.Find ("Popup_FriendCofirm") )
				Destroy( GameObject.Find ("Popup_FriendCofirm") );
		}
		else if( GameObject.Find("Container_Bag") )
		{
			Destroy( GameObject.Find ("Container_Bag") );
			
			if( GameObject.Find ("Popup_BagEmptySector") )
				Destroy( GameObject.Find ("Popup_BagEmptySector") );
			else if( GameObject.Find ("Popup_BagBuySlot") )
				Destroy( GameObject.Find ("Popup_BagBuySlot") );
			else if( GameObject.Find ("Popup_BagSlotLimit") )
				Destroy( GameObject.Find ("Popup_BagSlotLimit") );
			else if( GameObject.Find ("Popup_BagNotEnoughMoney") )
				Destroy( GameObject.Find ("Popup_BagNotEnoughMoney") );
		}
		else if( GameObject.Find("Container_Setting") )
		{
			Destroy( GameObject.Find ("Container_Setting") );
			
			if( GameObject.Find ("Popup_SettingConfrim") )
				Destroy( GameObject.Find ("Popup_SettingConfrim") );
		}
		else if( GameObject.Find("Container_BonusQ") )
		{
			Destroy( GameObject.Find ("Container_BonusQ") );
		}
		else if( GameObject.Find("Container_Message") )
		{
			Destroy( GameObject.Find ("Container_Message") );
			
			if( GameObject.Find ("Poupup_MessageConfirm") )
				Destroy( GameObject.Find ("Poupup_MessageConfirm") );
		}
		else if( GameObject.Find ("PopUp_Alarm_ToBag") )
		{
			Destroy( GameObject.Find ("PopUp_Alarm_ToBag") );
		}
		else if( GameObject.Find ("Popup_Alarm_Upgrade") )
		{
			Destroy( GameObject.Find ("Popup_Alarm_Upgrade") );
		}
		else if( GameObject.Find ("PopUp_Alarm_Resell") )
		{
			Destroy( GameObject.Find ("PopUp_Alarm_Resell") );
		}
		else if( GameObject.Find ("PopUpTicketConfirm") )
		{
			Destroy( GameObject.Find ("PopUpTicketConfirm") );
		}
		else if( GameObject.Find ("PopUPHowToPlay") )
		{
			Destroy( GameObject.Find ("PopUPHowToPlay") );
		}
			
		// The name set here is what Update checks to block a second Escape popup.
		GameObject PopupInstance = Instantiate( Popup_MoveToMap ) as GameObject;
		PopupInstance.name = "PopupMoveToMap";
		PopupInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopupInstance.transform.localScale = new Vector3(0,0,0);
		PopupInstance.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopupInstance.transform , 0.3f, new TweenParms ().Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Shows the ad reward popup, removing "PopUp_OutOfHeart" first if present. popupID (default
	/// 801) is passed to PopUpCommon.
	/// </summary>
	public void openPopUpADReward( int popupID=801 )
	{
		if( GameObject.Find( "PopUp_OutOfHeart" ) )
			Destroy( GameObject.Find( "PopUp_OutOfHeart" ) );

		Planet_Modal_GUI.SetActive(true);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		SoundManager.instance.playCommonSound(11);
		
		GameObject PopupInstance = Instantiate( Popup_ADReward ) as GameObject;
		
		PopupInstance.GetComponent<PopUpCommon>().popupID = popupID;
	
		PopupInstance.name = "PopupADReward";
		PopupInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopupInstance.transform.localScale = new Vector3(0,0,0);
		PopupInstance.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopupInstance.transform , 0.3f, new TweenParms ().Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Opens the how-to-play popup unless one named "PopUPHowToPlay" already exists, and hides the
	/// gauge and button groups behind it.
	/// </summary>
	public void openPopUpHowToPlay()
	{
		if( GameObject.Find ("PopUPHowToPlay") )
			return;
		
		Planet_Modal_GUI.SetActive(true);
		Container_HideGroup.SetActive(false);
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		Container_Guage.SetActive(false);
		
		GameObject PopupInstance = Instantiate( Popup_HowToPlay ) as GameObject;
		PopupInstance.name = "PopUPHowToPlay";
		PopupInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopupInstance.transform.localScale = new Vector3(0, 0, 0);
		PopupInstance.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopupInstance.transform , 0.3f, new TweenParms ().Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease (EaseType.EaseOutBack));
	}

	/// <summary>
	/// Opens the how-to-play popup with show_type 30. It has no duplicate check and leaves the
	/// modal layer and camera control unchanged.
	/// </summary>
	public void openPopUpHowToPlayRoy()
	{
		GameObject PopupInstance = Instantiate( Popup_HowToPlay ) as GameObject;
		PopupInstance.GetComponent<PopUpHowToPlay>().show_type = 30;
		
		PopupInstance.name = "PopUPHowToPlay";
		PopupInstance.transform.parent = GameObject.Find( "UI Root" ).transform;
		PopupInstance.transform.localScale = new Vector3(0, 0, 0);
		PopupInstance.transform.localPosition = new Vector3(0,0,0);
		
		HOTween.To( PopupInstance.transform , 0.3f, new TweenParms ().Prop ("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Starts agency ticketing only while a puzzle is in progress. It blocks the view with the
	/// processing indicator (title 1), sets the travel ticket status to 2, then starts the server
	/// request.
	/// </summary>
	public void startAgencyTicketing()
	{
		if( GameStateManager.instance.getMyPuzzleStatus() != 0 )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			Container_Guage.SetActive(false);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			UI_Processing.SetActive(true);
			
			GameStateManager.instance.setTravelTicketStatus(2);
			StartCoroutine (ServerDataManager.instance.agencyTicketingStart());
		}
	}
	
	/// <summary>
	/// Same guard and blocking as startAgencyTicketing, but runs the finish request and leaves the
	/// ticket status for the server step.
	/// </summary>
	public void finishAgencyTicketing()
	{
		if( GameStateManager.instance.getMyPuzzleStatus() != 0 )
		{
			Planet_Modal_GUI.SetActive(true);
			Container_HideGroup.SetActive(false);
			Container_Guage.SetActive(false);
			
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
			UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			UI_Processing.SetActive(true);
			
			StartCoroutine (ServerDataManager.instance.agencyTicketingFinish());
		}
	}
	
	/// <summary>
	/// Undoes the ticketing block: hides the indicator and modal layer, restores the gauge and
	/// hidden groups and camera control, then refreshes the agency panel and the "CM_002_01A"
	/// object's TravelAgencyManager.
	/// </summary>
	public void resetTravelAgency()
	{
		UI_Processing.SetActive(false);
		Planet_Modal_GUI.SetActive(false);
		
		Container_HideGroup.SetActive(true);
		Container_Guage.SetActive(true);
		
		CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
		TourAgencyInfo.GetComponent<TravelAgencyInfoControl>().setTravelAgencyInfo ();
		
		GameObject.Find("CM_002_01A").GetComponent<TravelAgencyManager> ().setTravelAgency (true);
	}
	
	// Tutorial
	public void showTutorialModal()
	{
		GameObject TutorialObject = Instantiate( Tutorial_Modal ) as GameObject;
		TutorialObject.name = "Tutorial_Planet";
	    TutorialObject.transform.parent = GameObject.Find( "UI Root" ).transform;
		TutorialObject.transform.localScale = Vector3.one;
		TutorialObject.transform.localPosition = new Vector3(0,0,-50);
	}

	/// <summary>
	/// After the delay, clears popUpContainerOpen. With puzzleShortCut set, only
	/// Container_Modal_Sub is hidden. Otherwise the whole planet view is restored: indicator and
	/// modal layers off, hidden groups, gauge and three buttons on, camera control re-enabled.
	/// </summary>
	public IEnumerator hidePlanetModal ( float delay = 0 )
	{
		yield return new WaitForSeconds(delay);
		
		popUpContainerOpen = false;
		
		if( puzzleShortCut )
			Container_Modal_Sub.SetActive(false);
		else
		{
			UI_Processing.SetActive(false);
			
			Planet_Modal.SetActive(false);
			Planet_Modal_GUI.SetActive(false);
			Container_HideGroup.SetActive(true);
			Container_Guage.SetActive(true);
			BTN_MainMap.SetActive(true);
			BTN_PuzzleShortCut.SetActive(true);
			BTN_Mileage.SetActive(true);
			CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		}
	}
}
