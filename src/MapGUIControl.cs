/*
 * Runs the map scene's UI. Start builds the screen in a fixed order: it localizes the titles and
 * restores the rolling map after a return from a puzzle. It handles the early tutorial and picks
 * at most one startup popup (notice, daily check, friend-make or friend invite) from
 * GameStateManager state. It then sets the badge icons and counts open bonus quests from JSON
 * resources. Every popup opener instantiates a prefab under "UI Root" and tweens it into view.
 * Most of them also block the map by turning on the gallery's mapModal, disabling UniflowGallery,
 * showing Container_Modal and setting popUpContainerOpen, which this class only ever sets to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
 
using Holoville.HOTween;
 
public class MapGUIControl : MonoBehaviour
{
	//---------------------------------------------- 
	// UIManager Instnace
	//---------------------------------------------- 
	public static MapGUIControl instance;
	
	//---------------------------------------------- 
	// Prefabs
	//---------------------------------------------- 
	
	public GameObject ShopWindowPrefab;
	
	/// <summary>
	/// Used by both ShowFriendInvite, which always opens it on menu 1, and ShowFriendMenu, which
	/// passes the caller's menu index.
	/// </summary>
	public GameObject FriendWindowPrefab;
	
	public GameObject SettingWindowPrefab;
	
	public GameObject BonusQWindowPrefab;
	
	public GameObject MessageWindowPrefab;
	
	public GameObject DailyCheckWindowPrefab;
	
	public GameObject FriendMakeWindowPrefab;
 	
	//---------------------------------------------- 
	// POPUPS
	//---------------------------------------------- 	
	public GameObject Popup_LMDeploy;
	/// <summary>
	/// Instantiated by openPopupTicketRequest, which Start and openShortCutPuzzleStarting both
	/// call.
	/// </summary>
	public GameObject Popup_TicketRequest;
	public GameObject Popup_TicketFriend;
	public GameObject Popup_Alarm_NotEnough;
	public GameObject Popup_HowToPlay;
	public GameObject Popup_Overtake;
	public GameObject Popup_Notice;
	public GameObject Popup_PackageEvent;
	/// <summary>
	/// Opened from Update on the Escape key; the instance is named "PopupToQuit" so that Update can
	/// detect it and not open a second one.
	/// </summary>
	public GameObject Popup_QuitGame;
	public GameObject Popup_ADReward;
	
	//---------------------------------------------- 
	// Comeup UI
	//---------------------------------------------- 
	
	public GameObject Icon_MessageComeup;
	
	/// <summary>
	/// Placed in Start at y -148 when the message icon is visible and at y 5 when it is not, so it
	/// takes the message icon's slot if that slot is empty.
	/// </summary>
	public GameObject Icon_ChipComeup;
	
	public GameObject Icon_ShopNew;
	
	/// <summary>
	/// Must carry a BonusQuestManager; setBonusQCount writes the open-quest count into its LB_Count
	/// label and toggles its UI_BGCount.
	/// </summary>
	public GameObject Icon_BonusQ;
	
	public GameObject Icon_PackageEvent;
	
	public GameObject Icon_FriendMake;
	
	public GameObject Icon_FriendMakeEvent;
	
	public UILabel LB_PackageEvent;

	//---------------------------------------------- 
	// MODAL CONTAINERS
	//---------------------------------------------- 
	
	public GameObject UI_Processing;
	
	/// <summary>
	/// Dark modal layer behind windows; shown together with the gallery's mapModal whenever a
	/// window should block the map, and hidden by closeMapModal and quitApplication.
	/// </summary>
	public GameObject Container_Modal;
	
	public GameObject Container_Modal_Sub;
	
	public GameObject Container_MainUI;
	/// <summary>
	/// Gauge bar; hidden after a return from a puzzle and for most startup popups, but shown by
	/// both puzzle-starting openers.
	/// </summary>
	public GameObject Container_Guage;

	//---------------------------------------------- 
	// MENU CONTAINERS
	//---------------------------------------------- 
	
	public GameObject PuzzleStarting;
	public GameObject SubMenu_BTN;
	public GameObject SubMenu_SlideBG;
	/// <summary>
	/// Must carry a UniflowGallery. Its mapModal being active while the component is disabled is
	/// the state this class uses for "map blocked by a window".
	/// </summary>
	public GameObject UniFlowGalleryObj;



	//---------------------------------------------- 
	// Friend rendering prefab
	//---------------------------------------------- 
	
	public GameObject friendFrameTk2dPrefab;
	public GameObject friendFrameNguiPrefab;


	//---------------------------------------------- 
	// TITLES
	//---------------------------------------------- 
    
	public GameObject[]           Title_Quest;
	/// <summary>
	/// Each title array is indexed by language number; setLangauge loops up to Title_Planet.Length
	/// and reads the same index from all five arrays.
	/// </summary>
	public GameObject[]           Title_Puzzle;
	public GameObject[]           Title_Planet;
	public GameObject[]           Title_SaleEvent;
	public GameObject[]           Title_FriendMake;

	//---------------------------------------------- 
	// EFFECTS
	//---------------------------------------------- 
	public GameObject   effectNowPosition;
	
	public GameObject   effectStarBurst;
	
	public GameObject   effectLandmarkComeOut;
	
	public GameObject   effectNewPlanetOpen;
	
	
	//---------------------------------------------- 
	// TUTORIAL
	//---------------------------------------------- 

	public GameObject LB_MenuSlide;
	public GameObject Tutorial_Modal;
	public GameObject Tutorial_Modal2;
	public GameObject Episode_Modal;
	
	internal int nowStartMapID;

	/// <summary>
	/// Reset to false in Start and set to true only by openShortCutPuzzleStarting when it opens the
	/// puzzle-starting window itself.
	/// </summary>
	internal bool puzzleShortCut;
	
	/// <summary>
	/// Guard against stacking windows: the menu openers do nothing while it is true. Nothing in
	/// this class sets it back to false.
	/// </summary>
	internal bool popUpContainerOpen;
	
	/// <summary>
	/// Starts false (closed); flipped only by OpenCloseSubMenu.
	/// </summary>
	private bool subMenuOpen;
	
	//---------------------------------------------- 
	// TEMP for DB and move World.
	//---------------------------------------------- 
	public string 	overtakeLevel 				= string.Empty;
	/// <summary>
	/// Both fields are written by sendOvertakeMassage. The friend name is only replaced when the id
	/// is in the friend list, so otherwise it keeps the earlier value, initially empty.
	/// </summary>
	public string 	overtakeFriendName 			= string.Empty;
	
	//---------------------------------------------- 
	// UI flow system
	//---------------------------------------------- 	
	
	public UILabel LB_Message;
	public UILabel LB_Friends;
	public UILabel LB_Shop;
	public UILabel LB_Setting;
	
	/// <summary>
	/// Hidden in Start for players at puzzle level 1.
	/// </summary>
	public GameObject BTN_AdFreeCharge;
	
	/// <summary>
	/// Sets the singleton in Awake so that other objects can use MapGUIControl.instance from their
	/// own Start, which Unity runs after every Awake.
	/// </summary>
	void Awake()
	{
		instance = this;
		// A full collection plus Resources.UnloadUnusedAssets releases memory left over from the
		// previous scene. UnloadUnusedAssets runs asynchronously, so the memory may only be freed
		// a little later.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	
	/// <summary>
	/// The order matters: language, scene name and music first, then tutorial handling, then the
	/// map restore after a puzzle, then at most one startup popup, and finally the badge icons and
	/// bonus count.
	/// </summary>
	void Start()
	{

		setLangauge();
		
		GameStateManager.instance.setCurrentScene("MAP");
		
		LevelMusicManager.instance.PlayActionMusic(0);	

		// Players still at puzzle level 1 get the tutorial route. Tutorial step 0 or 1 opens the
		// tutorial modal; step 3 with the puzzle tutorial not yet at 1 opens the episode modal
		// instead.
		if(GameStateManager.instance.getMyPuzzleLevel() == 1)
		{
			BTN_AdFreeCharge.SetActive(false);
			
			if(GameStateManager.instance.getTutorialStep() <= 1)
			{
				showTutorialModal();
			}else if(GameStateManager.instance.getTutorialStep() == 3 && GameStateManager.instance.getPuzzleTutorial() != 1)
			{
				// Sends tutorial step 99 to the server before the episode modal appears. The
				// tutorial step checked later in Start is read again from GameStateManager.
				StartCoroutine(ServerDataManager.instance.updateMemberTutorial(99));
				showEpisodeModal();
			}else if(GameStateManager.instance.getOperationProperty(6) != 99)
			{
			}
		}else{
			if(GameStateManager.instance.getOperationProperty(6) != 99)
			{
			}
			
		}

		// Runs only when the map was loaded on return from a puzzle; the flag is cleared at the
		// end so that the restore happens once.
		if(GameStateManager.instance.getMapLoadFromPuzzle())
		{
			
			int openedRollingMapID = GameStateManager.instance.getMyMapLevel(GameStateManager.instance.getMyPuzzleStartAt());
			
			// If the status equals the level and the carrier is moving forward, the map one index
			// lower is shown. Example: getMyMapLevel gives 3, so map 2 is opened.
			if(GameStateManager.instance.getMyPuzzleStatus() == GameStateManager.instance.getMyPuzzleLevel() && GameStateManager.instance.getCarrierMoveForward()){
				openedRollingMapID--;
			}
			
			GameStateManager.instance.setOpenedRollingMapID(openedRollingMapID);
			
			// Activates the chosen rolling map and hands its scroll object and scroll view to
			// RollingMapManager before setScrollPosition is called for that index.
			UniFlowGalleryObj.GetComponent<UniflowGallery>().rollingMapList[openedRollingMapID].SetActive(true);
			
			RollingMapManager.instance.scrollingObject = UniFlowGalleryObj.GetComponent<UniflowGallery>().rollMapScrollObject[openedRollingMapID];
			RollingMapManager.instance.scrollingView = UniFlowGalleryObj.GetComponent<UniflowGallery>().rollMapScrollView[openedRollingMapID];
			
			Container_MainUI.SetActive(false);
			Container_Guage.SetActive(false);
			
			// The last argument of setScrollPosition follows the carrier-forward flag. The flag is
			// cleared right after, so a later map load passes false.
			if(GameStateManager.instance.getCarrierMoveForward()){
				RollingMapManager.instance.setScrollPosition(openedRollingMapID, GameStateManager.instance.getMyPuzzleStartAt(), true);
				GameStateManager.instance.setCarrierMoveForward(false);
			}else{
				RollingMapManager.instance.setScrollPosition(openedRollingMapID, GameStateManager.instance.getMyPuzzleStartAt(), false);
			}
			
			// The map stays blocked after a return from a puzzle; the main UI and gauge were
			// hidden just above.
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			
			GameStateManager.instance.setMapLoadFromPuzzle(false);
			
		}
		// A pending ticket request from another scene opens once here, and the flag is cleared so
		// that it does not reopen.
		if(GameStateManager.instance.getOpenTicketFromAgency())
		{
			StartCoroutine(openPopupTicketRequest(0));
			GameStateManager.instance.setOpenTicketFromAgency(false);
		}
		
		// The message badge is shown and its count reset only when messages exist; otherwise it is
		// hidden.
		if(GameStateManager.instance.getMessageCount() > 0)
		{
			Icon_MessageComeup.SetActive(true);
			Icon_MessageComeup.GetComponent<MessageComeupManager>().resetCount();
		}else{
			Icon_MessageComeup.SetActive(false);
		}

		// With free chips but puzzle level 4 or lower, SetActive is not called, so the chip icon
		// keeps whatever state the scene gave it.
		if(GameStateManager.instance.getCasinoFreeChip() > 0){
		
				if(GameStateManager.instance.getMessageCount() > 0){
					Icon_ChipComeup.transform.localPosition = new Vector3(0f,-148f,0f);
				}else{
					Icon_ChipComeup.transform.localPosition = new Vector3(0f, 5f,0f);
				}
				
				if(GameStateManager.instance.getMyPuzzleLevel() > 4){
					Icon_ChipComeup.SetActive(true);
				}
			
		}else{
			Icon_ChipComeup.SetActive(false);
		}
		
		puzzleShortCut = false;


		// Startup popups only appear from tutorial step 90 on. Notices win first. Then, if
		// operation property 0 is nonzero, the daily check comes first, followed by friend-make
		// and then friend invite. Otherwise only friend-make or friend invite is tried. Each
		// branch blocks the map and hides the gauge.
		if(GameStateManager.instance.getTutorialStep() >= 90)
		{

			if(GameStateManager.instance.getInitialLoading()){
				GameStateManager.instance.checkInitialLoading();
			}			

			// Notice records must be non-null and non-empty; the first notice (index 0) slides in
			// after 0.8 seconds.
			if(GameStateManager.instance.getNoticeRecords() != null && GameStateManager.instance.getNoticeRecords().Count > 0)
			{
					
				StartCoroutine(showMapModal());
				Container_Guage.SetActive(false);
				
				showPopupNotice(0, 0.8f);
				
			}else if(GameStateManager.instance.getOperationProperty(0) != 0)
			{

				// Example: a check count of 9, today "N" and a nonzero until-date open the daily
				// check; a count of 10 skips it.
				if(GameStateManager.instance.getDailyCheckCount() < 10 && GameStateManager.instance.getDailyCheckToday() == "N" && GameStateManager.instance.getDailyCheckUntilDate() != 0)
				{
					StartCoroutine(showMapModal());
					
					Container_Guage.SetActive(false);
					StartCoroutine(showPopupDailyCheck(0.5f));

				}else if(GameStateManager.instance.getOperationProperty(5) != 0 && !GameStateManager.instance.getfriendMakeEvent()
				&& GameStateManager.instance.getMakeFriendOpenPopupDate() >= int.Parse(GameStateManager.instance.getNowDate())
				&& int.Parse(GameStateManager.instance.getNowDate()) > int.Parse(GameStateManager.instance.getMakeFriendNoShow()) 
				)
				{
					StartCoroutine(showMapModal());
					Container_Guage.SetActive(false);
					StartCoroutine(creatFriendMakeMenu(0.5f));
				
				}else if(GameStateManager.instance.getOperationProperty(1) != 0 && !GameStateManager.instance.getfriendInviteEvent())
				{
					StartCoroutine(showMapModal());
					Container_Guage.SetActive(false);
					StartCoroutine(ShowFriendInvite(0.5f));
				}					
			
			}else if(GameStateManager.instance.getOperationProperty(5) != 0 && !GameStateManager.instance.getfriendMakeEvent()
			&& GameStateManager.instance.getMakeFriendOpenPopupDate() >= int.Parse(GameStateManager.instance.getNowDate())
			&& int.Parse(GameStateManager.instance.getNowDate()) > int.Parse(GameStateManager.instance.getMakeFriendNoShow()) 
			)
			{
				StartCoroutine(showMapModal());
				Container_Guage.SetActive(false);
				StartCoroutine(creatFriendMakeMenu(0.5f));
			
			}else if(GameStateManager.instance.getOperationProperty(1) != 0 && !GameStateManager.instance.getfriendInviteEvent())
			{
				StartCoroutine(showMapModal());
				Container_Guage.SetActive(false);
				StartCoroutine(ShowFriendInvite(0.5f));
			}
			
			
			// The package icon appears whenever operation property 3 is nonzero. The label is
			// built from the last four digits of an 8-digit value: for example 12345678 gives
			// "(~56.78)". Any other length leaves the label empty.
			if(GameStateManager.instance.getOperationProperty(3) != 0){
				
				string initialPackageTime = GameStateManager.instance.getOperationProperty(3).ToString();
				
				Icon_PackageEvent.SetActive(true);
				
				if(initialPackageTime.Length == 8){
					LB_PackageEvent.text = "(~"+initialPackageTime.Substring(4, 2)+"."+initialPackageTime.Substring(6, 2)+")";
				}else{
					LB_PackageEvent.text = string.Empty;
				}
				
			}

			// The friend-make icon shows whenever property 5 is nonzero; its event badge shows
			// only while property 5, read as a number, is at or after today's date number.
			if(GameStateManager.instance.getOperationProperty(5) != 0){
				
				Icon_FriendMake.SetActive(true);
				
				if(GameStateManager.instance.getOperationProperty(5) >= int.Parse(GameStateManager.instance.getNowDate())){
					Icon_FriendMakeEvent.SetActive(true);
				}else{
					Icon_FriendMakeEvent.SetActive(false);
				}
				
				
				// When both icons are shown, the package icon is moved to (1, -410, 0).
				if(GameStateManager.instance.getOperationProperty(3) != 0){		
					Icon_PackageEvent.transform.localPosition = new Vector3(1f, -410f, 0f);
				}

				
			}

		}

		//Icon_ShopNew 
		
		TextAsset planetData = (TextAsset)Resources.Load( "GameInfo/PlanetInfoByStage", typeof(TextAsset) );				 
		// Row lookup uses the puzzle level as a string key. If the resource is missing,
		// Resources.Load returns null and reading .text throws. A nonzero element 3 enables the
		// shop's new badge, which shows only while the shop-new item level is 0; otherwise that
		// level is reset to 0.
		JSONNode planetNode = JSONNode.Parse( planetData.text );				
				
		if(planetNode[GameStateManager.instance.getMyPuzzleLevel().ToString()][3].AsInt != 0)
		{
			
			if(GameStateManager.instance.getShopNewItemLevel() == 0){
				Icon_ShopNew.SetActive(true);
			}else{
				Icon_ShopNew.SetActive(false);
			}
			
		}else{
		
			GameStateManager.instance.setShopNewItemLevel(0);
			Icon_ShopNew.SetActive(false);
		 
		}

		// Runs as a coroutine because setBonusQCount first waits 0.3 seconds.
		StartCoroutine(setBonusQCount());

		// The device token is sent to the server only when it is non-empty.
		if(SceneCallManager.instance.GCM_REGID != string.Empty)
		{
			StartCoroutine(ServerDataManager.instance.updateAccountDeviceToken(SceneCallManager.instance.GCM_REGID));
		}

	}
	
	/// <summary>
	/// Escape is what Unity reports for the Android back key. It only acts from tutorial step 3 on,
	/// and GameObject.Find, which only sees active objects, stops a second quit popup from opening.
	/// </summary>
	void Update(){

		// Esc -> KEYCODE_BACK (Android)
		if(Input.GetKeyDown(KeyCode.Escape) && GameStateManager.instance.getTutorialStep() >= 3)
		{
			if(!GameObject.Find("PopupToQuit")){
				openPopUpQuitGame();
			}
		}			

	}
	
	// SET LANGUAGE
	void setLangauge(){
	
		
		// Exactly one index, the current language, is activated in all five title arrays. Every
		// array must be at least as long as Title_Planet, or indexing throws an
		// IndexOutOfRangeException. A language number outside the range hides every title.
		for(int i=0; i<Title_Planet.Length; i++)
		{
			if(GameStateManager.instance.getLang() == i)
			{
				Title_Quest[i].SetActive(true);
				Title_Puzzle[i].SetActive(true);
				Title_Planet[i].SetActive(true);
				Title_FriendMake[i].SetActive(true);
				Title_SaleEvent[i].SetActive(true);
			}else{
				Title_Quest[i].SetActive(false);
				Title_Puzzle[i].SetActive(false);
				Title_Planet[i].SetActive(false);
				Title_FriendMake[i].SetActive(false);
				Title_SaleEvent[i].SetActive(false);
			}
		}
		
		// Bottom menu labels come from the "Sheet1" language table.
		LB_Message.text 	= Language.Get("T_MESSAGE" , "Sheet1");
		LB_Friends.text 	= Language.Get("T_FRIEND" , "Sheet1");
		LB_Shop.text 		= Language.Get("T_SHOP" , "Sheet1");
		LB_Setting.text 	= Language.Get("T_SETTING" , "Sheet1");
		
	}
	
	// bonus q counter
	public IEnumerator setBonusQCount(){
		
		// After a 0.3 second delay, counts bonus quests that can be claimed now. It uses two
		// tables: puzzle rows ([0] quest level, [3] unlock level) and planet rows ([0] key, [1]
		// unlock level, [2] type, [3] deco key). The total drives the badge on Icon_BonusQ.
		yield return new WaitForSeconds(0.3f);
		
		int myPuzzleLevel		= GameStateManager.instance.getMyPuzzleLevel();
		
		TextAsset bonusQText 	= (TextAsset)Resources.Load( "GameInfo/BonusQPuzzleInfo", typeof(TextAsset) );				 
		JSONNode NodeBonusQ  	= JSONNode.Parse( bonusQText.text );			

		TextAsset bonusQTextPlanet 	= (TextAsset)Resources.Load( "GameInfo/BonusQPlanetInfo", typeof(TextAsset) );				 
		JSONNode NodeBonusQPlanet   	= JSONNode.Parse( bonusQTextPlanet.text );		

		Dictionary<int, int> myKeyList 				= GameStateManager.instance.getMyQuestRecords();						
		Dictionary<string, int> myPlanetLMDecoList 	= GameStateManager.instance.getMyQuestPlanetLMDeco();						
				
		int getKeyCount = 0;	
				
		// A puzzle row counts when it is unlocked, its record is not already 1, its level is
		// reached but is not the current status level, and the puzzle record at level-1, field 3,
		// is nonzero. Example: row level 5, unlock 4, my level 10, status 10, record(4,3)=2 and no
		// key entry for 5 gives +1.
		for(int i=0; i<NodeBonusQ.Count; i++)
		{
			if(NodeBonusQ[i][3].AsInt <= myPuzzleLevel)
			{
				if(myKeyList.ContainsKey(NodeBonusQ[i][0].AsInt) && myKeyList[NodeBonusQ[i][0].AsInt] == 1){
					continue;
				}else{
					
					if(NodeBonusQ[i][0].AsInt <= myPuzzleLevel && NodeBonusQ[i][0].AsInt != GameStateManager.instance.getMyPuzzleStatus() && GameStateManager.instance.getMyPuzzleRecords(NodeBonusQ[i][0].AsInt-1, 3) != 0){
						getKeyCount++;
					}
					
				}
				
			}
		}
		
		for(int i=0; i<NodeBonusQPlanet.Count; i++)
		{
				
			if(NodeBonusQPlanet[i][1].AsInt <= myPuzzleLevel)
			{								
				
				// Planet rows use 2, not 1, as their done marker in the same key list, so a planet
				// key recorded as 1 is still counted.
				if(myKeyList.ContainsKey(NodeBonusQPlanet[i][0].AsInt) && myKeyList[NodeBonusQPlanet[i][0].AsInt] == 2){
					continue;
				}else{
					
					// COMPLETE
					if(NodeBonusQPlanet[i][2].AsInt == 1)
					{
						
						if(myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[i][3].Value)){
							getKeyCount++;
						}
						
						//HALF
					}else if(NodeBonusQPlanet[i][2].AsInt == 2){
					
						// Half type: counted once the deco key is present with a value other than 0;
						// a missing key is not placed yet. Complete type needs the key to exist.
						if(!myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[i][3].Value) || myPlanetLMDecoList[NodeBonusQPlanet[i][3].Value] == 0){
						
						}else{
							getKeyCount++;
						}
						
					}
					
				}
				
			}
		}
		
		// The count background is hidden at zero; the label text is only updated when the count is
		// positive.
		if(getKeyCount > 0){
			Icon_BonusQ.GetComponent<BonusQuestManager>().UI_BGCount.SetActive(true);
			Icon_BonusQ.GetComponent<BonusQuestManager>().LB_Count.text = getKeyCount.ToString();
			
		}else{
			Icon_BonusQ.GetComponent<BonusQuestManager>().UI_BGCount.SetActive(false);
		}
		
		
	}
	
	//-----------------------------------------
	// Load My Planet 
	//-----------------------------------------
	public void LoadMyPlanet()
	{
		
		// Plays the click sound and starts the scene load. The button's collider is then disabled
		// so that repeated taps cannot start more loads.
		SoundManager.instance.playCommonSound(0);
		
		StartCoroutine(SceneCallManager.instance.LoadALevel("myPlanet"));
		GameObject.Find("BTN_MyPlanet").GetComponent<BoxCollider>().enabled = false;
	}
	
	public void LoadMyPlanetCasinoOpen()
	{
		SoundManager.instance.playCommonSound(0);
		
		// The casino flag is set before the scene load starts, so it is already stored when the
		// planet scene loads.
		GameStateManager.instance.setPlanetCasinoOpen(true);
		StartCoroutine(SceneCallManager.instance.LoadALevel("myPlanet"));
		GameObject.Find("UI_ChipUp").GetComponent<BoxCollider>().enabled = false;
	}
	
	//-----------------------------------------
	// Open/Close Slide Menu
	//-----------------------------------------
	
	public void OpenCloseSubMenu()
	{
		// RotateBy takes whole turns, so 0.5 spins the button half a turn each toggle. The slide
		// panel moves in local x to -210 when closing and to 310 when opening. The hint label only
		// follows the menu while the tutorial step is 0.
		if(subMenuOpen)
		{
			SubMenu_BTN.GetComponent<UISprite>().spriteName = "main-UI-bar button1";
			subMenuOpen = false;
			
			iTween.RotateBy  ( SubMenu_BTN, iTween.Hash ( "time" , 0.4f , "z" , 0.5 , "easetype" , iTween.EaseType.easeInBack ) );
			iTween.MoveTo  ( SubMenu_SlideBG, iTween.Hash ( "time" , 0.4f , "x" , -210 ,  "islocal" , true , "easetype" , iTween.EaseType.easeInBack ) );
			
			if(GameStateManager.instance.getTutorialStep() == 0)
			{
				LB_MenuSlide.SetActive(false);
			}
			
		}else{
			
			SubMenu_BTN.GetComponent<UISprite>().spriteName = "main-UI-bar button2";
			subMenuOpen = true;
			
			
			iTween.RotateBy  ( SubMenu_BTN, iTween.Hash ( "time" , 0.4f , "z" , 0.5 , "easetype" , iTween.EaseType.easeOutBack ) );
			iTween.MoveTo  ( SubMenu_SlideBG, iTween.Hash ( "time" , 0.4f , "x" , 310 ,  "islocal" , true , "easetype" , iTween.EaseType.easeOutBack ) );

			if(GameStateManager.instance.getTutorialStep() == 0)
			{
				LB_MenuSlide.SetActive(true);
			}
			
		}	
		
		SoundManager.instance.playCommonSound(3);
	}

	//-----------------------------------------
	// Show Shop Menu with Puzzle Start
	//-----------------------------------------
	public IEnumerator ShowShopMenuPuzzleStart(int openMenu = 0){
		
		// Opens the shop on top of the puzzle-starting window without touching the modal layers.
		// After 0.2 seconds it hides that window's processing overlay, so a "PuzzleStartingUI"
		// object must exist by then.
		StartCoroutine(creatShopWindow(openMenu));
		popUpContainerOpen = true;
		yield return new WaitForSeconds(0.2f);
		GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
		

	}
	
	//-----------------------------------------
	// Show Shop Menu 
	//-----------------------------------------  
	public void ShowShopMenu(int openMenu = 0){
	
		// Opens when no window is open, or when the puzzle-starting window is present even though
		// it already set the flag. The click sound plays either way.
		if(!popUpContainerOpen)
		{
		
			Container_Modal.SetActive(true);
			UI_Processing.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		
			StartCoroutine(creatShopWindow(openMenu));
			popUpContainerOpen = true;
		
		}else if(GameObject.Find("PuzzleStartingUI"))
		{
			
			Container_Modal.SetActive(true);
			UI_Processing.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		
			StartCoroutine(creatShopWindow(openMenu));
			popUpContainerOpen = true;
			
		}
		
		SoundManager.instance.playCommonSound(0);

	}
	
	/// <summary>
	/// The shop is named "Container_Shop", which openPopUpQuitGame looks for. It starts offscreen
	/// at y 1500 and then slides to the origin over 0.4 seconds. openMenu reaches the shop as
	/// fromGuagePopupOpen.
	/// </summary>
	public IEnumerator creatShopWindow(int openMenu = 0){
		
		yield return new WaitForSeconds(0.02f);
		
		GameObject ShopWindowObject 		= Instantiate(ShopWindowPrefab) as GameObject;
		ShopWindowObject.name 				= "Container_Shop";
		ShopWindowObject.GetComponent<PopUpShopController>().fromGuagePopupOpen = openMenu;
		ShopWindowObject.transform.parent   = GameObject.Find("UI Root").transform;
		ShopWindowObject.transform.localScale    = new Vector3(1f,1f,1f);			
		ShopWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
		
		yield return new WaitForSeconds(0.03f);
		
		HOTween.To(ShopWindowObject.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseOutBack));	
		
	}
	//-----------------------------------------
	// Show Freind Invite Menu 
	//-----------------------------------------
	public IEnumerator ShowFriendInvite(float delay = 0){
	
			// The invite event is marked as checked before the delay. This opener ignores and does
			// not set popUpContainerOpen; the window opens on menu 1.
			GameStateManager.instance.checkfriendInviteEvent();
		
			yield return new WaitForSeconds(delay);

			GameObject FriendWindowObject = Instantiate(FriendWindowPrefab) as GameObject;
			FriendWindowObject.GetComponent<PopUpFriendController>().openMenu = 1;
			FriendWindowObject.name = "Container_Friend";
			FriendWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			FriendWindowObject.transform.localScale = new Vector3(1f,1f,1f);				
			FriendWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(FriendWindowObject.transform	, 0.4f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			
	}

	//-----------------------------------------
	// Show Freind Menu 
	//-----------------------------------------
	public void ShowFriendMenu(int openMenu = 0){
		
		// Same pattern as the other menu openers: block the map, name the window so that
		// openPopUpQuitGame can find it, start it at y 1500 and slide it to the origin after 0.15
		// seconds. The flag is set last.
		if(!popUpContainerOpen)
		{
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			Container_Modal.SetActive(true);
						
			GameObject FriendWindowObject = Instantiate(FriendWindowPrefab) as GameObject;
			FriendWindowObject.GetComponent<PopUpFriendController>().openMenu = openMenu;
			FriendWindowObject.name = "Container_Friend";
			FriendWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			FriendWindowObject.transform.localScale = new Vector3(1f,1f,1f);				
			FriendWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(FriendWindowObject.transform	, 0.4f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			popUpContainerOpen = true;
		}
		
		SoundManager.instance.playCommonSound(0);
	}
	
	//-----------------------------------------
	// Show Setting Menu 
	//-----------------------------------------
	public void ShowSettingMenu(){

		// The setting window is named "Container_Setting"; openPopUpQuitGame destroys it, together
		// with its confirm popup if present.
		if(!popUpContainerOpen)
		{
			
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			Container_Modal.SetActive(true);
			
			GameObject SettingWindowObject = Instantiate(SettingWindowPrefab) as GameObject;
			SettingWindowObject.name = "Container_Setting";
			SettingWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			SettingWindowObject.transform.localScale = new Vector3(1f,1f,1f);				
			SettingWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(SettingWindowObject.transform	, 0.4f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			popUpContainerOpen = true;
		}
		
		SoundManager.instance.playCommonSound(0);
	}
	
	
	//-----------------------------------------
	// Show BonusQ Menu 
	//-----------------------------------------
	public void ShowBonusQMenu(){
		
		// The BonusQ window carries no parameters; it is named "Container_BonusQ" so that
		// openPopUpQuitGame can find it.
		if(!popUpContainerOpen)
		{
		
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			Container_Modal.SetActive(true);
		
			GameObject BonusQWindowObject = Instantiate(BonusQWindowPrefab) as GameObject;
			BonusQWindowObject.name = "Container_BonusQ";
			BonusQWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			BonusQWindowObject.transform.localScale = new Vector3(1f,1f,1f);				
			BonusQWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(BonusQWindowObject.transform , 0.4f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			popUpContainerOpen = true;
			
		}
		
		SoundManager.instance.playCommonSound(0);
		
		
		
		
	}
	
	//-----------------------------------------
	// Show Message Menu 
	//-----------------------------------------
	public void ShowMessageMenu(){

		// Opens the message window under the name "Container_Message", using the same guard and
		// slide-in as the other menus.
		if(!popUpContainerOpen)
		{
		
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			Container_Modal.SetActive(true);
		
			GameObject MessageWindowObject = Instantiate(MessageWindowPrefab) as GameObject;
			MessageWindowObject.name = "Container_Message";
			MessageWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			MessageWindowObject.transform.localScale = new Vector3(1f,1f,1f);				
			MessageWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(MessageWindowObject.transform 	, 0.4f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			popUpContainerOpen = true;
			
		}
		
		SoundManager.instance.playCommonSound(0);
	}
	
	
	//-----------------------------------------
	// Show Friend Make Menu 
	//-----------------------------------------
	public IEnumerator creatFriendMakeMenu(float delay = 0){

		// Called from Start with a 0.5 second delay; passing true suppresses the click sound on
		// this automatic open.
		yield return new WaitForSeconds(delay);
		ShowFriendMakeMenu(true);
		
	}

	public void ShowFriendMakeMenu(bool initload = false){
	
		// The click sound plays only for user taps, and the friend-make event is marked as checked
		// even when the guard below blocks the window.
		if(!initload){
			SoundManager.instance.playCommonSound(0);
		}
		
		GameStateManager.instance.checkfriendMakeEvent();
		
		if(!popUpContainerOpen)
		{		
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			Container_Modal.SetActive(true);
			// The flag is set before instantiation here, unlike the other menu openers; the
			// window's slide-in is shorter, at 0.3 seconds.
			popUpContainerOpen = true;
			
			GameObject FriendMakeWindowObject 		= Instantiate(FriendMakeWindowPrefab) as GameObject;
			FriendMakeWindowObject.name 			= "Container_FriendMake";
			FriendMakeWindowObject.transform.parent = GameObject.Find("UI Root").transform;
			FriendMakeWindowObject.transform.localScale    = new Vector3(1f,1f,1f);			
			FriendMakeWindowObject.transform.localPosition = new Vector3(0, 1500, 0);
			
			HOTween.To(FriendMakeWindowObject.transform , 0.3f, new TweenParms().Prop("localPosition" , new Vector3(0 , 0  ,  0)).Ease(EaseType.EaseOutBack).Delay(0.15f));	
			
		}
		
		
	}
	
	//-----------------------------------------
	// Modal Container Show/Hide
	//-----------------------------------------
	public IEnumerator showMapModal(float delay = 0){
	
		// Blocks the map after an optional delay without touching popUpContainerOpen;
		// closeMapModal below reverses exactly these three changes.
		yield return new WaitForSeconds(delay);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Modal.SetActive(true);
	}
	
	public IEnumerator closeMapModal(float delay = 0){
		
		yield return new WaitForSeconds(delay);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		Container_Modal.SetActive(false);
	}

	//-----------------------------------------
	// Popup Alarm
	//-----------------------------------------

	public void showNotEnoughAlarm(int COST_TYPE)
	{
		// No modal or flag: the alarm sits at the origin and HOTween.From grows it from scale 0 to
		// its current scale of 1. COST_TYPE is passed to the alarm as is.
		GameObject AlarmWindowObject 		= Instantiate(Popup_Alarm_NotEnough) as GameObject;
		AlarmWindowObject.transform.parent   = GameObject.Find("UI Root").transform;
		AlarmWindowObject.transform.localScale    = new Vector3(1f,1f,1f);			
		AlarmWindowObject.transform.localPosition = new Vector3(0, 0, 0);
		AlarmWindowObject.GetComponent<PopUpAlarmNotEnough>().COST_TYPE = COST_TYPE;	
		HOTween.From(AlarmWindowObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)).Ease(EaseType.EaseOutBack).Delay(0.1f));
	}

	public IEnumerator openPopupLMDeploy( float delay , string LM_ID) {
	
		yield return new WaitForSeconds(delay);
		
		// Created at scale 0 and grown to 1 over 0.3 seconds; the new landmark id is passed to the
		// popup before it appears.
		GameObject PopUpObject                  = Instantiate(Popup_LMDeploy) as GameObject;
		PopUpObject.transform.parent            = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale        = new Vector3(0f,0f,0f);	
		PopUpObject.transform.localPosition     = new Vector3(0,0,0);
		PopUpObject.GetComponent<PopUpAlarmLMDeploy>().NEW_LM_ID = LM_ID;
		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		SoundManager.instance.playMapSound(6);
		
	}
	
	public IEnumerator openPopupTicketRequest( float delay = 0) {
		
		// The map is blocked at once but the popup appears only after the delay.
		// popUpContainerOpen is set only after instantiation, so menu openers can still run during
		// the delay.
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Modal.SetActive(true);
		
	
		yield return new WaitForSeconds(delay);
		
		GameObject PopUpObject                  = Instantiate(Popup_TicketRequest) as GameObject;
		PopUpObject.name                        = "PopUp_TicketRequest";
		PopUpObject.transform.parent            = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale        = new Vector3(0f,0f,0f);	
		PopUpObject.transform.localPosition 	= new Vector3(0,0,0);
		
		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		
		popUpContainerOpen = true;
	}
	
	public IEnumerator openPopupFriendTicket( float delay = 0) {
		
		yield return new WaitForSeconds(delay);
		
		// Slides down from y 1500 after 0.05 seconds; it does not change the modal layers or the
		// flag.
		GameObject PopUpObject                  = Instantiate(Popup_TicketFriend) as GameObject;
		PopUpObject.name                        = "PopUp_TicketFriends";
		PopUpObject.transform.parent            = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale        = new Vector3(1f,1f,1f);	
		PopUpObject.transform.localPosition 	= new Vector3(0,1500,0);
		
		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0,0,0)).Ease(EaseType.EaseOutBack).Delay(0.05f));
	}
	
	public void openPopupOvertake(string[] friendInfo, string NEW_LM_ID = "" ) {
		
		// Friend info and the landmark id (empty by default) are handed to PopUpOvertake before
		// the popup is parented.
		GameObject PopUpObject                  = Instantiate(Popup_Overtake) as GameObject;
		PopUpObject.GetComponent<PopUpOvertake>().NEW_LM_ID = NEW_LM_ID;
		PopUpObject.GetComponent<PopUpOvertake>().friendInfo = friendInfo;
		PopUpObject.name                        = "PopUp_Overtake";
		PopUpObject.transform.parent            = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale        = new Vector3(1f,1f,1f);	
		PopUpObject.transform.localPosition 	= new Vector3(0,0,0);
		
		HOTween.From(PopUpObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0,0,0)).Ease(EaseType.EaseOutBack).Delay(0.05f));
	}

	/****************************************************
		SEND OVERTAKE MSG
	****************************************************/
	
	public void sendOvertakeMassage(string level , string friend_id)
	{
	
		// The level is stored and sent as an overtake reward request. int.Parse(level) throws a
		// FormatException if the level is not numeric.
		Dictionary<string, string[]> myFriendList = GameStateManager.instance.getMyFriendList();

		overtakeLevel 			= level;
		
		if(myFriendList.ContainsKey(friend_id))
		{
		 	overtakeFriendName 		= myFriendList[friend_id][0];
		}
		
		StartCoroutine(ServerDataManager.instance.insertOvertakeReward(level));

	 	Dictionary<string, string> argument = new Dictionary<string, string>();
		int levelReward 					= int.Parse(level) - 1;

		argument.Clear();
	 	argument.Add("sender_name", GameStateManager.instance.getKakaoNickName());
	 
	}
		
	
	private void onSendMessageComplete() {
	}
	
	private void onSendMessageError(string status, string message) {
	    // Forwards the error status and message to showAlertErrorMessage.
	    showAlertErrorMessage(status, message);
	}
	
	protected void showAlertErrorMessage(string code, string message)
	{
		// Adds only the parts that are non-null. Example: code "E1" with a null message gives
		// "Error Code : E1"; with both set, the message follows on a new line.
		string body = string.Empty;
		if (code != null)  body += "Error Code : " + code;		
		if (message != null) { 
	        body += "\n"; 
			body += "Error Message : " + message;
		}	
	}
	
//-----------------------------------------
// EVENT METHODS
//-----------------------------------------

	public void openShortCutPuzzleStarting() {

		// The flag is set first, so menus stay blocked whichever branch runs. A nonzero puzzle
		// status at level 100 or below opens the ticket request instead of the puzzle-starting
		// window.
		popUpContainerOpen = true;
		
		if(GameStateManager.instance.getMyPuzzleStatus() != 0 && GameStateManager.instance.getMyPuzzleLevel() <= 100){
		
			StartCoroutine(openPopupTicketRequest(0));
		
		}else{

			puzzleShortCut = true;

			int openStageOne = GameStateManager.instance.getMyPuzzleLevel();
			
			// Above level 100 the start level is one lower: level 101 starts at 100, while level
			// 50 with status 0 starts at 50.
			if(openStageOne > 100){
				openStageOne -= 1;
			}
			
			GameStateManager.instance.setMyPuzzleStartAt(openStageOne);

			Container_Modal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
			UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			// Unlike most openers, the gauge is shown alongside the puzzle-starting window.
			Container_Guage.SetActive(true);

			// Named "PuzzleStartingUI", which ShowShopMenu, ShowShopMenuPuzzleStart and
			// openPopUpQuitGame all look up; it grows from scale 0 at z -200.
			GameObject PuzzleStartingWindow = Instantiate(PuzzleStarting) as GameObject;
			PuzzleStartingWindow.name = "PuzzleStartingUI";
			PuzzleStartingWindow.transform.parent = GameObject.Find("UI Root").transform;
			PuzzleStartingWindow.transform.localScale = new Vector3(0f,0f,0f);				
			PuzzleStartingWindow.transform.localPosition = new Vector3(0, -85, -200);
		
			HOTween.To(PuzzleStartingWindow.transform  	, 0.5f, new TweenParms().Prop("localScale" , new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
		
		}
		
		SoundManager.instance.playCommonSound(4);
		
		
	}
	
	public void openPuzzleStartingGUI() {
		
		// Same window as the shortcut, but it keeps the start level already stored in
		// GameStateManager and leaves puzzleShortCut unchanged; it grows in over 0.4 seconds
		// instead of 0.5.
		popUpContainerOpen = true;
		Container_Modal.SetActive(true);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Guage.SetActive(true);

		GameObject PuzzleStartingWindow = Instantiate(PuzzleStarting) as GameObject;
		PuzzleStartingWindow.name = "PuzzleStartingUI";
		PuzzleStartingWindow.transform.parent = GameObject.Find("UI Root").transform;
		PuzzleStartingWindow.transform.localScale = new Vector3(0f,0f,0f);				
		PuzzleStartingWindow.transform.localPosition = new Vector3(0, -85, -200);
	
		HOTween.To(PuzzleStartingWindow.transform  	, 0.4f, new TweenParms().Prop("localScale" , new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
		
		SoundManager.instance.playCommonSound(4);
		
	}
	
	public void openPopUpADReward( int popupID = 801 ) {
		
		// An open out-of-heart popup is destroyed first, so the reward popup replaces it. This
		// opener does not set popUpContainerOpen.
		if(GameObject.Find("PopUp_OutOfHeart")){
			Destroy(GameObject.Find("PopUp_OutOfHeart"));
		}
		
		Container_Modal.SetActive(true);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		SoundManager.instance.playCommonSound(11);
		
		GameObject PopUpObject 					= Instantiate(Popup_ADReward) as GameObject;
		PopUpObject.GetComponent<PopUpCommon>().popupID = popupID;
		PopUpObject.name = "PopupADReward";
		PopUpObject.transform.parent 			= GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale 		= new Vector3(0f,0f,0f);
		PopUpObject.transform.localPosition		= new Vector3(0,0,0);

		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		
	}
	
	public void openPopUpHowToPlay() {
		
		// Returns early if the pop-up is already open, the bonus and Roy variants included.
		if(GameObject.Find("PopUPHowToPlay"))
		  return;
		  
		Container_Modal.SetActive(true);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Guage.SetActive(false);
		
		GameObject HowToPlayWindow = Instantiate(Popup_HowToPlay) as GameObject;
		HowToPlayWindow.name = "PopUPHowToPlay";
		HowToPlayWindow.transform.parent = GameObject.Find("UI Root").transform;
		HowToPlayWindow.transform.localScale = new Vector3(0f,0f,0f);				
		HowToPlayWindow.transform.localPosition = new Vector3(0, 0, 0);
		HOTween.To(HowToPlayWindow.transform  	, 0.3f, new TweenParms().Prop("localScale" , new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
		
	}
	
	/// <summary>
	/// Waits 0.5 seconds before blocking the map, then opens the same how-to-play prefab with the
	/// given show type and landmark id.
	/// </summary>
	public IEnumerator openPopUpHowToPlayBonus(int show_type , string NEW_LM_ID) {
		
		
		yield return new WaitForSeconds(0.5f);
		
		Container_Modal.SetActive(true);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Guage.SetActive(false);
		
		GameObject HowToPlayWindow 							= Instantiate(Popup_HowToPlay) as GameObject;
		HowToPlayWindow.GetComponent<PopUpHowToPlay>().show_type = show_type;
		HowToPlayWindow.GetComponent<PopUpHowToPlay>().NEW_LM_ID = NEW_LM_ID;
		HowToPlayWindow.name = "PopUPHowToPlay";
		HowToPlayWindow.transform.parent = GameObject.Find("UI Root").transform;
		HowToPlayWindow.transform.localScale = new Vector3(0f,0f,0f);				
		HowToPlayWindow.transform.localPosition = new Vector3(0, 0, 0);
		HOTween.To(HowToPlayWindow.transform  	, 0.3f, new TweenParms().Prop("localScale" , new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
		
	}
	
	public void openPopUpHowToPlayRoy() {
		
		// Opens the how-to-play prefab with show type 30 and no modal or map block.
		GameObject HowToPlayWindow = Instantiate(Popup_HowToPlay) as GameObject;
		HowToPlayWindow.GetComponent<PopUpHowToPlay>().show_type = 30;
		HowToPlayWindow.name = "PopUPHowToPlay";
		HowToPlayWindow.transform.parent = GameObject.Find("UI Root").transform;
		HowToPlayWindow.transform.localScale = new Vector3(0f,0f,0f);				
		HowToPlayWindow.transform.localPosition = new Vector3(0, 0, 0);
		HOTween.To(HowToPlayWindow.transform  	, 0.3f, new TweenParms().Prop("localScale" , new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
		
	}
	
	public void showPopupNotice(int index, float delay = 0.1f){
		
		// The index picks which notice the popup shows. It starts at y 1100 and slides to the
		// origin after the given delay.
		GameObject PopUpObject 								= Instantiate(Popup_Notice) as GameObject;
		PopUpObject.transform.parent   						= GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale    				= new Vector3(1f,1f,1f);			
		PopUpObject.transform.localPosition 				= new Vector3(0,1100,0);
		PopUpObject.GetComponent<PopupNoticeManager>().noticeIndex 	= index;
		HOTween.To(PopUpObject.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseOutBack).Delay(delay));
		
	}
	
	public void showPackageEvent(){
				
		// Blocks the map and hides the gauge. The package popup appears at the origin at full
		// scale with no tween.
		SoundManager.instance.playCommonSound(4);
		popUpContainerOpen = true;
		
		Container_Modal.SetActive(true);		
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		Container_Guage.SetActive(false);
		
		GameObject PopUpObject 			= Instantiate(Popup_PackageEvent) as GameObject;
		PopUpObject.name 				= "Poup_PackageEvent";
		PopUpObject.transform.parent 	= GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale    = new Vector3(1f,1f,1f);			
		PopUpObject.transform.localPosition = new Vector3(0,0,0);
		
	}
	
	public IEnumerator showPopupDailyCheck(float delay = 0.1f){
		
		yield return new WaitForSeconds(delay);
					
		GameObject PopUpObject 						= Instantiate(DailyCheckWindowPrefab) as GameObject;
		PopUpObject.name 							= "Container_DailyCheck";
		// The reward index is the current check count, so a count of 3 opens the popup on reward
		// index 3. The slide adds 0.1 seconds on top of the coroutine's own delay.
		PopUpObject.GetComponent<PopUpDailyCheckController>().RewardIndex 	= GameStateManager.instance.getDailyCheckCount();
		PopUpObject.transform.parent   				= GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale    		= new Vector3(1f,1f,1f);			
		PopUpObject.transform.localPosition 		= new Vector3(0,1100,0);
		
		HOTween.To(PopUpObject.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseOutBack).Delay(0.1f));
		
	}
	
	public void changePlanetTicketStatus(){
		
		int mapIndex = 0;
		
		// Map index is status / 20 - 1 using integer division, only for status above 20. Examples:
		// 21 gives 0, 45 gives 1, 60 gives 2; 20 or lower stays 0.
		if(GameStateManager.instance.getMyPuzzleStatus() > 20){
			mapIndex = GameStateManager.instance.getMyPuzzleStatus() / 20 - 1;
			if(mapIndex < 0){
				mapIndex = 0;
			}
		}
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().objectSubList[mapIndex].GetComponent<MainMapControl>().showTicketUse();
	
	}
	
	//-----------------------------------------
	// TUTORIAL Modal
	//-----------------------------------------
	
	public void showTutorialModal()
	{
		// Named "Tutorial_Map", which selectCharacter looks up; z -50 places it in front, and only
		// the map gallery is blocked, not Container_Modal.
		GameObject Object 				= Instantiate(Tutorial_Modal) as GameObject;
		Object.name				= "Tutorial_Map";
		Object.transform.parent   			= GameObject.Find("UI Root").transform;
		Object.transform.localScale    		= Vector3.one;			
		Object.transform.localPosition 		= new Vector3(0f,0f,-50f);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
	}
	
	public void showTutorialModal2(int TutLevel)
	{
		GameObject Object 								= Instantiate(Tutorial_Modal2) as GameObject;
		// The tutorial level is handed to the popup controller; this opener leaves the map and
		// modal layers as they are.
		Object.GetComponent<TutorialMapPopupController>().Tut_Level = TutLevel;
		Object.name										= "Tutorial_MapPopup";
		Object.transform.parent   						= GameObject.Find("UI Root").transform;
		Object.transform.localScale    					= Vector3.one;			
		Object.transform.localPosition 					= new Vector3(0f,0f,-50f);
		
	}
	
	public void showEpisodeModal()
	{
		// Named "Episode_Map" and placed at z 0; it blocks the map gallery the same way as the
		// tutorial modal.
		GameObject Object 				= Instantiate(Episode_Modal) as GameObject;
		Object.name				= "Episode_Map";
		Object.transform.parent   			= GameObject.Find("UI Root").transform;
		Object.transform.localScale    		= Vector3.one;			
		Object.transform.localPosition 		= new Vector3(0f,0f,0f);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		
	}
	
	public void showBonusTutModal(int Bonus_Step , string NEW_LM_ID)
	{
	
		SoundManager.instance.playMapSound(6);
		
		// Reuses the episode prefab with Tut_Type 2, the bonus step and the landmark id, under the
		// name "Bonus_Map".
		GameObject Object 				= Instantiate(Episode_Modal) as GameObject;
		Object.GetComponent<EpisodeController>().Tut_Type = 2;
		Object.GetComponent<EpisodeController>().Episode_Step = Bonus_Step;
		Object.GetComponent<EpisodeController>().NEW_LM_ID = NEW_LM_ID;
		
		Object.name				= "Bonus_Map";
		Object.transform.parent   			= GameObject.Find("UI Root").transform;
		Object.transform.localScale    		= Vector3.one;			
		Object.transform.localPosition 		= new Vector3(0f,0f,0f);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		
	}
	
	public void selectCharacter(int characterIndex)
	{
	
		// The server is updated when 2 is chosen, or when 1 is chosen while 2 is stored. Choosing
		// 1 while 1 is stored changes nothing on the server, but the local value and the tutorial
		// continue in every case.
		if(characterIndex == 2 || (characterIndex == 1 && GameStateManager.instance.getMyMainCharacters() == 2))
		{
		 	StartCoroutine(ServerDataManager.instance.updatMainCharacter(characterIndex));
		}
	
		// A "Tutorial_Map" object must be active; its controller continues the scene tutorial
		// after the character is stored.
		TutorialMapController tutCon =  GameObject.Find("Tutorial_Map").GetComponent<TutorialMapController>();
		GameStateManager.instance.setMyMainCharacters(characterIndex);
		StartCoroutine(tutCon.startSceneTutorial());
	}
	
	//-----------------------------------------
	// Quit Game
	//-----------------------------------------

	public void openPopUpQuitGame()
	{
	
		popUpContainerOpen = true;
		Container_Modal.SetActive(true);
		
		UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(true);
		UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		
		//거의 모든 모달 Container 띄어놨기때문에 기본 모달창은 끄고 모달 Container에서는 퀴트게임 하나만 등장하고 다 꺼지도록 수정
		if(GameObject.Find("PuzzleStartingUI")){
			// Only the first window found in this order is destroyed, and in the shop branch only
			// the first matching sub-popup.
			Destroy(GameObject.Find("PuzzleStartingUI"));
		}else if(GameObject.Find("Container_Shop")){
			Destroy(GameObject.Find("Container_Shop"));
			if(GameObject.Find("Popup_ShopBuyConfirm")){
				Destroy(GameObject.Find("Popup_ShopBuyConfirm"));
			}else if(GameObject.Find("Popup_CouponAlarm")){
				Destroy(GameObject.Find("Popup_CouponAlarm"));
			}else if(GameObject.Find("PopUp_FriendGift")){
				Destroy(GameObject.Find("PopUp_FriendGift"));
			}else if(GameObject.Find("Popup_BuyConfirm")){
				Destroy(GameObject.Find("Popup_BuyConfirm"));
			}else if(GameObject.Find("Popup_BuyInfo")){
				Destroy(GameObject.Find("Popup_BuyInfo"));
			}
			
		}else if(GameObject.Find("Container_Friend")){
			Destroy(GameObject.Find("Container_Friend"));
			if(GameObject.Find("Popup_FriendCofirm")){
				Destroy(GameObject.Find("Popup_FriendCofirm"));
			}
		}else if(GameObject.Find("Container_Setting")){
			Destroy(GameObject.Find("Container_Setting"));
			if(GameObject.Find("Popup_SettingConfrim")){
				Destroy(GameObject.Find("Popup_SettingConfrim"));
			}
		}else if(GameObject.Find("Container_BonusQ")){
			Destroy(GameObject.Find("Container_BonusQ"));
		}else if(GameObject.Find("Container_Message")){
			Destroy(GameObject.Find("Container_Message"));
			if(GameObject.Find("Poupup_MessageConfirm")){
				Destroy(GameObject.Find("Poupup_MessageConfirm"));
			}
		}else if(GameObject.Find("PopUPHowToPlay")){
			Destroy(GameObject.Find("PopUPHowToPlay"));
		}
		
		// The quit popup gets the name "PopupToQuit" that Update checks, and it grows in from
		// scale 0.
		GameObject PopUpObject 					= Instantiate(Popup_QuitGame) as GameObject;
		PopUpObject.name 						= "PopupToQuit";
		PopUpObject.transform.parent 			= GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale 		= new Vector3(0f,0f,0f);
		PopUpObject.transform.localPosition		= new Vector3(0,0,0);

		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutBack));
		
	}
	
	public IEnumerator quitApplication()
	{
		// The short waits let the modal hide before Application.Quit, which Unity ignores when
		// running in the editor.
		yield return new WaitForSeconds(0.18f);
		
		Container_Modal.SetActive(false);
		
		yield return new WaitForSeconds(0.03f);
		
		Application.Quit();
	}

	/** PLANET **/
	public void loadFriendPlanet()
	{
		// Stores a fixed three-element info array as the friend to visit, then loads the friend
		// planet scene.
		string[] imsi_info = new string[]{"10000000000000001","TestFriend",""};
		GameStateManager.instance.setVisitFriendInfo (imsi_info);
		
	    StartCoroutine(SceneCallManager.instance.LoadALevel("friendPlanet"));		
	}
 
}
