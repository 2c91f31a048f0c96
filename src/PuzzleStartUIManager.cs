/*
 * Builds and drives the start panel shown before a puzzle stage. Start reads the chosen stage from
 * GameStateManager and loads that map's level JSON from Resources. It then lays out the main
 * quest, the optional bonus quest and the starting-item slots, and begins the Facebook friend
 * ranking fetch. The ranking comes back asynchronously: getFBFriendPuzzleRanking asks
 * ServerDataManager, and createFriendRankingObject fills the grid when it is later called with the
 * server JSON. The remaining handlers toggle starting items, open shop, invite and message popups
 * through whichever scene controller (PLANET, MAP or PUZZLE) is current, and either start play or
 * close and destroy the panel, using BTN_Modal as a blocking overlay while something is pending.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using SimpleJSON;
using System.Collections.Generic;
using Facebook.Unity;

public class PuzzleStartUIManager : MonoBehaviour {
	public UILabel LB_LevelNo;

	public GameObject MainQGroup;
	public GameObject[] UI_StarGrade;
	public UILabel LB_MainQDesc;
	public UILabel LB_MainQDesc2;
	public GameObject BadgeObject;
	public GameObject UI_Clock;

	public GameObject CollectGroupN;
	public UISprite[] UI_CollectSpriteN;
	public UILabel[] LB_CollectCountN;

	public GameObject BonusQGroup;
	public UILabel LB_BonusQDesc;
	public UISprite UI_BonusQCollect;
	public UILabel LB_BonusQCount;
	public UILabel LB_KeyCount;

	public GameObject ItemHelp;
	public GameObject[] ItemHelpQuestType;

	public GameObject ItemGroup;
	public GameObject[] ItemActive;
	public GameObject[] ItemLock;
	public UISprite[] Item_TurnTime;
	public UISprite[] UI_StartingItem;
	public UISprite[] UI_ItemBG;
	public GameObject[] ItemBuy;
	public GameObject[] ItemCount;
	public UILabel[] LB_ItemCount;

	public GameObject BTN_Rank;
	public GameObject BTN_Me;
	public GameObject UI_NoRanks;
	public GameObject BTN_FBLogin;

	public UILabel LB_Mission;
	public UILabel LB_MissionBG;
	public UILabel LB_Play;
	public UILabel LB_Ranks;
	public UILabel LB_No1;
	public UILabel LB_Me;
	public UILabel LB_NoRanks;
	public UILabel LB_Invite;

	public UIScrollView RankingScrollView;
	public UIGrid RankingGrid;
	public UICenterOnChild MyCenterOnChildObject;
	public GameObject SORankMe;
	public GameObject SORankGold;

	public GameObject RankingScrollObject;

	public GameObject BTN_Modal;
	public GameObject UI_Stamp;
	public GameObject UI_Processing;
	public GameObject UI_RankProcessing;

	/// <summary>
	/// Zero-based index of the stage inside its map's level file, kept in 0 to 19 by the modulo in
	/// Start.
	/// </summary>
	private int LevelNo=1;
	private JSONNode NData;
	/// <summary>
	/// One-based map number, used both for the resource file name "puzzleLevel" + id and for
	/// setNowRollingMapID when play begins.
	/// </summary>
	private int nowStartMapID;

	private int questType;
	private int questLimit;
	private int questGoalType;
	private int questGoalValue;
	/// <summary>
	/// Each row is one collect goal: column 0 is the item id, column 1 the quantity to clear.
	/// </summary>
	private int[,] questCollectRemoveItem;
	private int questCollectGroupCount;

	/// <summary>
	/// Stored bonus record for an already-cleared stage; a nonzero value hides the bonus quest
	/// group.
	/// </summary>
	private int bonusQSuccess=0;
	private int bonusType;
	private int bonusLimit;
	internal int[,] bonusQCollectRemoveItem;
	internal int bonusQCollectGroupCount;
	/// <summary>
	/// Number of entries the server returned in friends_ranking, counting ones later skipped
	/// because they are not in the friend list.
	/// </summary>
	private int rankFriendsCount=0;

	internal GameObject FObjectToHeart;
	/// <summary>
	/// Both are assigned from outside the class; CallHeartSendFBUI sends to friendFBID and
	/// onSendMessageComplete reports friendMemID to the server.
	/// </summary>
	internal string friendMemID;
	internal string friendFBID;

	public GameObject PopUpKakaoConfirm;
	public GameObject PopUpMessageConfirm;
	public GameObject PopUp_OutOfHeart;

	private Dictionary<string, string[]> myFriendList = new Dictionary<string, string[]>();


	// Use this for initialization
	void Start () {
		/* Load Language */
		setLangauge();

		/* Puzzle Level */
		LB_LevelNo.text = "Stage "+GameStateManager.instance.getMyPuzzleStartAt();

		// Start first sets localized labels, then maps the stage to its map. getMyMapLevel is
		// zero-based here, so the +1 makes the id used in the resource path, e.g. map level 1
		// loads "PuzzleLevel/puzzleLevel2".
		nowStartMapID = GameStateManager.instance.getMyMapLevel(GameStateManager.instance.getMyPuzzleStartAt())+1;
		// Only a stage below the player's current level has a record to read, and records are
		// indexed by stage minus one, column 3 holding the bonus result.
		if (GameStateManager.instance.getMyPuzzleStartAt()<GameStateManager.instance.getMyPuzzleLevel())
		{
			bonusQSuccess = GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1, 3);
		}
		
		// Each level file holds 20 stages, so stage 27 becomes 26 and then 26 % 20 = 6, the
		// seventh entry of its file.
		LevelNo = GameStateManager.instance.getMyPuzzleStartAt();
		LevelNo--;
		LevelNo = LevelNo % 20;

		/* Stamp Group Setting */
		if (GameStateManager.instance.getMyPuzzleStartAt() == GameStateManager.instance.getMyPuzzleLevel())
		{
			// Starting the current, uncleared stage shows neither stamp nor stars; the else branch
			// shows the earned stars from record column 1.
			UI_Stamp.SetActive(false);
			for (int i = 0 ; i < UI_StarGrade.Length ; i++)
			{
				UI_StarGrade[i].SetActive(false);
			}
		} 
		else 
		{
			UI_Stamp.SetActive(true);
			for (int i = 0 ; i < UI_StarGrade.Length ; i++)
			{
				// Star i is shown when i is below the stored star count; with 2 stars, i <= 1
				// lights stars 0 and 1 and hides the rest.
				if (i<=GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1, 1)-1)
				{
					UI_StarGrade[i].SetActive(true);
				}
				else 
				{
					UI_StarGrade[i].SetActive(false);
				}
			}
		} 

		// The level file must exist and parse, since its text is read straight away and every
		// later lookup indexes NData[LevelNo].
		TextAsset nData = (TextAsset) Resources.Load ("PuzzleLevel/puzzleLevel"+nowStartMapID, typeof(TextAsset));
		NData = JSON.Parse(nData.text);

		// QuestType and BonusType are two-element arrays: a type code followed by its limit or,
		// for collect bonuses, a list of pairs.
		questType = NData[LevelNo]["QuestType"][0].AsInt;	//1=Moves, 2=Clock
		questLimit = NData[LevelNo]["QuestType"][1].AsInt;
		questGoalType = NData[LevelNo]["QuestGoalType"][0].AsInt; //1=Score, 2=Collect, 3=Badge

		bonusType = NData[LevelNo]["BonusType"][0].AsInt; 
		bonusLimit = NData[LevelNo]["BonusType"][1].AsInt;

		// Each goal type sets which description label, collect group and badge are visible and
		// where the description sits, then picks the moves or clock sprite.
		if (questGoalType == 1)
		{
			/* Main Quest Type 1 : Score */
			LB_MainQDesc.gameObject.SetActive(true);
			LB_MainQDesc2.gameObject.SetActive(false);
			// The score layout centers the description at x 0; the badge layout shifts it to x 45
			// to leave room for the badge icon.
			LB_MainQDesc.gameObject.transform.localPosition = new Vector3(0f, 60f, 0f);
			CollectGroupN.SetActive(false);
			BadgeObject.SetActive(false);

			questGoalValue = NData[LevelNo]["QuestGoalType"][1].AsInt; 
			// Slot 0 of UI_StartingItem is replaced by the moves or time sprite, so the first
			// starting item matches the stage's limit type.
			if (questType == 1)
			{
				/* Main Quest Type1-1 : Score with Moves */
				UI_Clock.SetActive(false);
				// N0 formatting adds group separators, e.g. 25000 becomes "25,000" in an English
				// culture.
				LB_MainQDesc.text = Language.Get("PUZZLE_MAINQ_DESC1", "Sheet1").Replace("{x}", questGoalValue.ToString("N0"));
				
				Item_TurnTime[0].gameObject.SetActive(true); //Moves
				Item_TurnTime[1].gameObject.SetActive(false);
				UI_StartingItem[0] = Item_TurnTime[0];
			} 
			else if (questType == 2)
			{
				/* Main Quest Type1-2 : Score with Time */
				UI_Clock.SetActive(true);
				LB_MainQDesc.text = Language.Get("PUZZLE_MAINQ_DESC1_T", "Sheet1").Replace("{x}", questGoalValue.ToString("N0"));
				
				Item_TurnTime[0].gameObject.SetActive(false); 
				Item_TurnTime[1].gameObject.SetActive(true); //Time
				UI_StartingItem[0] = Item_TurnTime[1];
			}
		} 
		else if (questGoalType == 2) 
		{
			/* Main Quest Type 2 : Collect */
			LB_MainQDesc.gameObject.SetActive(false);
			LB_MainQDesc2.gameObject.SetActive(true);
			LB_MainQDesc.gameObject.transform.localPosition = new Vector3(0f, 60f, 0f);
			CollectGroupN.SetActive(true);
			BadgeObject.SetActive(false);

			// QuestGoalType[1] is an array of [item id, quantity] pairs; its length sizes the
			// table and sets how many collect icons are shown.
			questCollectRemoveItem = new int [NData[LevelNo]["QuestGoalType"][1].Count, 2]; 
			questCollectGroupCount = NData[LevelNo]["QuestGoalType"][1].Count; 
			for(int i = 0 ; i < questCollectGroupCount ; i++)
			{
				questCollectRemoveItem [i, 0] = NData[LevelNo]["QuestGoalType"][1][i][0].AsInt;
				questCollectRemoveItem [i, 1] = NData[LevelNo]["QuestGoalType"][1][i][1].AsInt;
			}

			for (int i = 0 ; i < UI_CollectSpriteN.Length ; i++)
			{
				if (i < questCollectGroupCount)
				{
					UI_CollectSpriteN[i].gameObject.SetActive(true);
					LB_CollectCountN[i].gameObject.SetActive(true);

					// Item id 101 uses a sprite with an "A" suffix, e.g. "UIP_101A", while any
					// other id maps directly, e.g. 7 gives "UIP_7".
					if (questCollectRemoveItem [i, 0] == 101) 
					{
						UI_CollectSpriteN[i].spriteName = "UIP_" + questCollectRemoveItem [i, 0] +"A";
					} 
					else 
					{
						UI_CollectSpriteN[i].spriteName = "UIP_" + questCollectRemoveItem [i, 0];
					}

					// Only the quantity is shown next to each icon; icons beyond the goal count
					// are hidden by the else branch.
					LB_CollectCountN[i].text = questCollectRemoveItem [i, 1].ToString();
				}
				else 
				{
					UI_CollectSpriteN[i].gameObject.SetActive(false);
					LB_CollectCountN[i].gameObject.SetActive(false);
				}
			}

			// The group is shifted left as more icons are shown so the row stays centered; counts
			// above 4 keep the prefab's position.
			if (questCollectGroupCount == 1)
			{
				CollectGroupN.transform.localPosition = new Vector3(225f, 50f, 0f);
			} 
			else if (questCollectGroupCount == 2)
			{
				CollectGroupN.transform.localPosition = new Vector3(140f, 50f, 0f);
			} 
			else if (questCollectGroupCount == 3)
			{
				CollectGroupN.transform.localPosition = new Vector3(65f, 50f, 0f);
			} 
			else if (questCollectGroupCount == 4)
			{
				CollectGroupN.transform.localPosition = new Vector3(-30f, 50f, 0f);
			}

			if (questType == 1)
			{
				Item_TurnTime[0].gameObject.SetActive(true); //Moves
				Item_TurnTime[1].gameObject.SetActive(false);
				UI_StartingItem[0] = Item_TurnTime[0];
			} 
			else if (questType == 2)
			{
				Item_TurnTime[0].gameObject.SetActive(false); 
				Item_TurnTime[1].gameObject.SetActive(true); //Time
				UI_StartingItem[0] = Item_TurnTime[1];
			}

			// The collect description carries no number because the quantities are already shown
			// beside each icon.
			LB_MainQDesc2.text = Language.Get("PUZZLE_MAINQ_DESC2", "Sheet1"); //Hide number display
		} 
		else if (questGoalType == 3) 
		{
			/* Main Quest Type 3 : Badge */
			LB_MainQDesc.gameObject.SetActive(true);
			LB_MainQDesc2.gameObject.SetActive(false);
			LB_MainQDesc.gameObject.transform.localPosition = new Vector3(45f, 60f, 0f);
			CollectGroupN.SetActive(false);
			BadgeObject.SetActive(true);

			if (questType == 1)
			{
				Item_TurnTime[0].gameObject.SetActive(true); //Moves
				Item_TurnTime[1].gameObject.SetActive(false);
				UI_StartingItem[0] = Item_TurnTime[0];
			} 
			else if (questType == 2)
			{
				Item_TurnTime[0].gameObject.SetActive(false); 
				Item_TurnTime[1].gameObject.SetActive(true); //Time
				UI_StartingItem[0] = Item_TurnTime[1];
			}

			// The badge goal count is shown without N0 grouping, unlike the score goal.
			questGoalValue = NData[LevelNo]["QuestGoalType"][1].AsInt;
			LB_MainQDesc.text  = Language.Get("PUZZLE_MAINQ_DESC3", "Sheet1").Replace("{x}", questGoalValue.ToString());
		}

		/* Bonus Quest Type : 0=None, 5=Collect */
		if (bonusType == 0 || bonusQSuccess != 0 || GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt() - 1, 3) != 0 )
		{
			// This branch runs when the stage has no bonus (type 0) or a bonus result is already
			// recorded; the main quest and items move to fill the space the bonus group would use.
			MainQGroup.transform.localPosition = new Vector3 (0f, -30f, 0f);
			ItemGroup.transform.localPosition = new Vector3 (-11f, -170f, 0f);
			BonusQGroup.SetActive (false);
		} 
		else 
		{
			MainQGroup.transform.localPosition = new Vector3 (0f, 10f, 0f);
			ItemGroup.transform.localPosition = new Vector3 (-11f, -193f, 0f);
			BonusQGroup.SetActive (true);

			// Types 1 to 4 put the limit into a localized sentence through the {x} placeholder;
			// type 3 is formatted with grouping, and type 5 shows a collect icon instead.
			if (bonusType == 1) 
			{
				UI_BonusQCollect.gameObject.SetActive(false);
				LB_BonusQDesc.text 	= Language.Get ("PUZZLE_BONUSQ_DESC1", "Sheet1").Replace ("{x}", bonusLimit.ToString ());
			} 
			else if (bonusType == 2) 
			{
				UI_BonusQCollect.gameObject.SetActive(false);
				LB_BonusQDesc.text 	= Language.Get ("PUZZLE_BONUSQ_DESC2", "Sheet1").Replace ("{x}", bonusLimit.ToString ());
			} 
			else if (bonusType == 3) 
			{
				UI_BonusQCollect.gameObject.SetActive(false);
				LB_BonusQDesc.text 	= Language.Get ("PUZZLE_BONUSQ_DESC3", "Sheet1").Replace ("{x}", bonusLimit.ToString ("N0"));
			} 
			else if (bonusType == 4) 
			{
				UI_BonusQCollect.gameObject.SetActive(false);
				LB_BonusQDesc.text 	= Language.Get ("PUZZLE_BONUSQ_DESC4", "Sheet1").Replace ("{x}", bonusLimit.ToString ());
			}
			else if (bonusType == 5) 
			{
				UI_BonusQCollect.gameObject.SetActive(true);
				LB_BonusQDesc.text 	= Language.Get ("PUZZLE_BONUSQ_DESC5", "Sheet1"); //Hide number display

				// Every [item id, quantity] pair is stored, but the icon and count shown come from
				// the first pair only.
				bonusQCollectRemoveItem = new int [NData[LevelNo]["BonusType"][1].Count, 2]; //0=Item index, 1=Quantity
				bonusQCollectGroupCount = NData[LevelNo]["BonusType"][1].Count; 
				for(int i = 0 ; i < bonusQCollectGroupCount ; i++)
				{
					bonusQCollectRemoveItem [i, 0] = NData[LevelNo]["BonusType"][1][i][0].AsInt;
					bonusQCollectRemoveItem [i, 1] = NData[LevelNo]["BonusType"][1][i][1].AsInt;
				}
				UI_BonusQCollect.spriteName = "UIP_" + bonusQCollectRemoveItem[0, 0] ;
				LB_BonusQCount.text = bonusQCollectRemoveItem [0, 1].ToString();
			}

			// The key reward is looked up in BonusQPuzzleInfo by the stage number as a string key,
			// taking element 1 of that entry, e.g. "x3".
			TextAsset bqData = (TextAsset) Resources.Load ("GameInfo/BonusQPuzzleInfo", typeof(TextAsset));
			JSONNode bqJSONData = JSON.Parse(bqData.text);

			LB_KeyCount.text = "x" + bqJSONData[GameStateManager.instance.getMyPuzzleStartAt().ToString()][1].AsInt;
		}

		/* Item Select */
		for (int i = 0 ; i < NData[LevelNo]["StartupItems"].Count ; i++)
		{
            // A StartupItems flag of 1 unlocks slot i; the UI arrays are indexed by the same i, so
            // each must be at least as long as the StartupItems list.
            if (NData[LevelNo]["StartupItems"][i].AsInt == 1)
			{
				ItemActive[i].SetActive(true);
				ItemLock[i].SetActive(false);

				// An unlocked slot with none owned shows the buy button in place of the count, and
				// selectStartingItems opens the shop for it.
				if (GameStateManager.instance.getMyPuzzleItem(i) == 0 )
				{
					/* Can't play StartingItems : It's "Buy" */
					ItemBuy[i].SetActive(true);
					ItemCount[i].SetActive(false);
				}
				else 
				{
					ItemBuy[i].SetActive(false);
					ItemCount[i].SetActive(true);
					LB_ItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i).ToString();
				}

			} 
			else 
			{
				ItemActive[i].SetActive(false);
				ItemLock[i].SetActive(true);
			}
		}
		// Runs after every slot has been configured and before the player can toggle any item with
		// selectStartingItems.
		GameStateManager.instance.setInitPuzzleStartupItems();

		// Without a Facebook login, the ranking spinner is hidden and the login button offered;
		// onFBLoggedin later starts the same fetch.
		if (!FacebookManager.instance.isFBLogin()) 
		{
			UI_RankProcessing.SetActive(false);
			BTN_FBLogin.SetActive(true);
		}
		else 
		{
			BTN_FBLogin.SetActive(false);
			StartCoroutine(getFBFriendPuzzleRanking());
		}

		BTN_Modal.SetActive (false);
		// The stage 8 and 10 tutorial modals appear only from the MAP scene, and the tutorial
		// progress is raised first so each shows once.
		if (GameStateManager.instance.getCurrentScene () == "MAP") 
		{
			if (GameStateManager.instance.getMyPuzzleLevel () == 8 && GameStateManager.instance.getPuzzleTutorial () < 8) {
				GameStateManager.instance.setPuzzleTutorial (8);
				MapGUIControl.instance.showTutorialModal2 (8);
				BTN_Modal.SetActive (true);
			}
			else if (GameStateManager.instance.getMyPuzzleLevel () == 10 && GameStateManager.instance.getPuzzleTutorial () < 10) {
				GameStateManager.instance.setPuzzleTutorial (10);
				MapGUIControl.instance.showTutorialModal2 (10);
				BTN_Modal.SetActive (true);
			}
		}
	}

	//--------------------------------------------
	// Language
	//--------------------------------------------
	void setLangauge()
	{
		// Mission appears in two labels, likely a text and its backdrop, so both receive the same
		// string.
		LB_Mission.text = Language.Get ("T_MISSION", "Sheet1");
		LB_MissionBG.text = Language.Get ("T_MISSION", "Sheet1");
		LB_Play.text = Language.Get ("T_PLAY", "Sheet1");
		LB_Ranks.text = Language.Get ("T_RANKS", "Sheet1");
		LB_No1.text = Language.Get ("T_NO1", "Sheet1");
		LB_Me.text = Language.Get ("T_ME", "Sheet1");
		LB_NoRanks.text = Language.Get ("T_NORANKS", "Sheet1");
		LB_Invite.text = Language.Get ("T_INVITE2", "Sheet1");
	}



	//--------------------------------------------
	// FB Login
	//--------------------------------------------
	public void callFBLogin()
	{
		// Blocks input and shows the ranking spinner during login; onFBLoggedin and onFBNeedLogin
		// both clear the overlay and spinner again.
		BTN_Modal.SetActive (true);
		UI_RankProcessing.SetActive(true);
		BTN_FBLogin.SetActive(false);
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
	}

	public void onFBLoggedin()
	{
		UI_RankProcessing.SetActive(false);
		BTN_FBLogin.SetActive(false);
		BTN_Modal.SetActive (false);
		StartCoroutine(getFBFriendPuzzleRanking());
	}

	public void onFBNeedLogin()
	{
		UI_RankProcessing.SetActive(false);
		BTN_Modal.SetActive (false);
		BTN_FBLogin.SetActive(true);
	}



	//--------------------------------------------
	// FB Friend Manager
	//--------------------------------------------
	public void CallHeartSendFBUI()
	{
		BTN_Modal.SetActive (true);
		// TitleIndex 1 is set for heart sending, while the invite and shop paths set 0.
		UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
		UI_Processing.SetActive(true);
		
		// The heart request goes to a single recipient, friendFBID, which must be set before this
		// is called.
		List<string> _toUsers = new List<string>();
		_toUsers.Add(friendFBID);
		FacebookManager.instance.CallHeartSendFBUI( _toUsers );
	}

	IEnumerator getFBFriendPuzzleRanking()
	{
		UI_RankProcessing.SetActive(true);
		// The spinner set here stays up until createFriendRankingObject hides it after building
		// the rows.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( ServerDataManager.instance.getFBFriendPuzzleRanking(false) );
	}

	public void createFriendRankingObject(string JSONData)
	{
        // friends_ranking is an object keyed by rank strings "1" to "n", which is why the loop
        // below runs from 1 and looks entries up with i.ToString().
        JSONNode ranking = JSON.Parse (JSONData);
		rankFriendsCount = ranking["friends_ranking"].Count;
		
		/* Add my own entry */
		Dictionary<string, string[]> initFriendsData = GameStateManager.instance.getMyFriendList();
		// Own entry uses the same layout as friend entries: name, profile image url, level,
		// Facebook id, the last being read as index 3 below.
		string[] myInfo = { GameStateManager.instance.getFBName(), GameStateManager.instance.getFBProfileImageUrl(), GameStateManager.instance.getMyPuzzleLevel().ToString(), GameStateManager.instance.getFBUserID() };

		// Adding self, keyed by the Kakao user id, lets the player's own ranking row pass the
		// friend-list filter.
		if (!initFriendsData.ContainsKey(GameStateManager.instance.getKakaoUserID()))
		{
			initFriendsData.Add(GameStateManager.instance.getKakaoUserID(), myInfo);
		}

		// After adding self the friend list always has at least one entry, so the else path in
		// practice means an empty ranking.
		if (rankFriendsCount > 0 && initFriendsData.Count > 0)
		{
			for (int i = 1; i <= ranking["friends_ranking"].Count; i++)
			{
                string friend_id = ranking["friends_ranking"][i.ToString()]["friend_id"].Value;

				// Entries not in the friend list are skipped but still use up their rank number i,
				// so names, medals and order follow server rank.
				if (!initFriendsData.ContainsKey(friend_id)) { continue; }

				// Each row is parented to the grid with its transform reset, and its drag is
				// routed to RankingScrollView so it can scroll the list.
				GameObject ObjectRanking = (GameObject) Instantiate(RankingScrollObject);
				ObjectRanking.transform.parent = RankingGrid.gameObject.transform;
				ObjectRanking.transform.localPosition = Vector3.zero;
				ObjectRanking.transform.localScale = Vector3.one;
				ObjectRanking.GetComponent<UIDragScrollView>().scrollView = RankingScrollView;
				// Zero-padded names, e.g. "RankingScrollObject007", keep rows in rank order under
				// alphabetical sorting.
				ObjectRanking.name = "RankingScrollObject"+i.ToString("D3");

				ObjectRanking.GetComponent<ScrollObjectRankingFriend>().friendMemID = friend_id;
				ObjectRanking.GetComponent<ScrollObjectRankingFriend>().friendFBID = initFriendsData[friend_id][3];
				ObjectRanking.GetComponent<ScrollObjectRankingFriend>().friendNickname = initFriendsData[friend_id][0];
                ObjectRanking.GetComponent<ScrollObjectRankingFriend>().LB_Score.text = ranking["friends_ranking"][i.ToString()]["score"].AsInt.ToString("N0");
				ObjectRanking.GetComponent<ScrollObjectRankingFriend>().LB_Nickname.text = initFriendsData[friend_id][0];
                ObjectRanking.GetComponent<ScrollObjectRankingFriend>().profileImg.url = initFriendsData[friend_id][1];
				ObjectRanking.GetComponent<ScrollObjectRankingFriend>().profileImg.showImgProfile();

                // Medals go by server rank: 1 gold, 2 silver, 3 bronze; every other row hides the
                // medal.
                if (i == 1)
				{
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-gold";
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				} 
                else if (i == 2)
				{
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-silver";
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				}
                else if (i == 3)
				{
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-bronze";
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				} 
                else 
				{
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(false);
				}

                // Own row gets no heart buttons and is remembered as SORankMe for showMyRank;
                // other rows show a disabled heart when send_timediff is nonzero.
                if (friend_id == GameStateManager.instance.getKakaoUserID()) 
				{
					SORankMe = ObjectRanking;
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(false);
                    ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(false);
				} 
                else if (ranking["friends_ranking"][i.ToString()]["send_timediff"].AsInt != 0)
                {
                    ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(false);
                    ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(true);
                }
                else 
				{
                    ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(true);
					ObjectRanking.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(false);
				}

				if (i == 2)
				{
					SORankGold = ObjectRanking;
					if (SORankMe != null)
					{
						SORankMe = ObjectRanking;
					}
				}
			}

			// With rows present the Me button is offered first, and showMyRank and showRankOrder
			// swap the two buttons back and forth.
			BTN_Rank.SetActive(false);
			BTN_Me.SetActive(true);
            
		} 
        else 
		{
			UI_NoRanks.SetActive(true);
		}

		// Reposition lays out the newly added rows, then ResetPosition moves the scroll view back
		// to its start.
		MyCenterOnChildObject.enabled = true;
		MyCenterOnChildObject.enabled = false;
		RankingGrid.Reposition();
		RankingScrollView.ResetPosition();

		UI_RankProcessing.SetActive(false);
	}

	private void onFriendsError(string status, string message)
	{
	}

	protected void showAlertErrorMessage(string code, string message) {
		// Code and message are each added only when non-null, so two nulls leave an empty string.
		string  msg = string.Empty;
		if (code != null) {
			msg += "Error Code : " + code;
		}

		if (message != null) {
			msg += "\n";
			msg += "Error Message : " + message;
		}
	}



	//--------------------------------------------
	// Ranking GUI
	//--------------------------------------------
	public void showMyRank()
	{
		SoundManager.instance.playCommonSound(2);
		// Centering needs the own row to exist and at least two ranking entries; the buttons swap
		// either way.
		if(SORankMe != null && rankFriendsCount >= 2) {
			MyCenterOnChildObject.enabled = true;
			MyCenterOnChildObject.CenterOn(SORankMe.transform);
			MyCenterOnChildObject.enabled = false;
		}

		BTN_Rank.SetActive(true);
		BTN_Me.SetActive(false);
	}

	public void showRankOrder()
	{
		SoundManager.instance.playCommonSound(2);
		// Centers the list on SORankGold when set, then restores the Me button.
		if (SORankGold != null) 
		{
			MyCenterOnChildObject.enabled = true;
			MyCenterOnChildObject.CenterOn (SORankGold.transform);
			MyCenterOnChildObject.enabled = false;
		}

		BTN_Rank.SetActive(false);
		BTN_Me.SetActive(true);
	}


	//--------------------------------------------
	// Heart PopUP
	//--------------------------------------------
	private void onSendMessageComplete()
	{
		// Called after the Facebook heart message succeeds, reporting the gift to the server for
		// friendMemID.
		StartCoroutine( ServerDataManager.instance.sendFriendHeart(friendMemID, true) );
	}

	private void onSendMessageError(string status, string message)
	{
		// Status -16 and -17 both show the -16 message popup, with surrounding whitespace ignored;
		// any other status builds the error text and lifts the overlay.
		if ( status.Trim() == "-16" || status.Trim() == "-17" ) 
		{ 
			showHeartCompletePopUp(-16);
		} 
		else 
		{
			showAlertErrorMessage(status, message);
			BTN_Modal.SetActive (false);
		}
	}

	public void showHeartCompletePopUp(int msgType)
	{
		// The popup is created under "UI Root" at scale zero and grows to full size over 0.3 s
		// with an overshoot ease after a 0.2 s delay.
		BTN_Modal.SetActive (true);
		GameObject WindowObject = (GameObject) Instantiate(this.PopUpMessageConfirm);
		WindowObject.GetComponent<PopUpMessageConfirm>().msgType = msgType;
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = new Vector3(0, 0, 0);
		WindowObject.transform.localPosition = Vector3.zero;
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}

	
	//--------------------------------------------
	// FrinedInvite PopUP
	//--------------------------------------------
	public void showFriendInvitePopUp()
	{
		BTN_Modal.SetActive (true);
		UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 0;
		UI_Processing.SetActive(true);

		// The friend menu opens through the current scene's controller after its
		// popUpContainerOpen flag is cleared; other scenes open nothing.
		if (GameStateManager.instance.getCurrentScene()=="PLANET") 
		{
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.ShowFriendMenu(1);
		}
        else if (GameStateManager.instance.getCurrentScene() == "MAP")
        {
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.ShowFriendMenu(1);
		}
        else if (GameStateManager.instance.getCurrentScene() == "PUZZLE")
        {
			PuzzleGUIControl.instance.popUpContainerOpen = false;
			PuzzleGUIControl.instance.ShowFriendMenu(1);
		}
	}


	
	//--------------------------------------------
	// Shop PopUP
	//--------------------------------------------
	public void showPuzzleShopPopUp()
	{
		BTN_Modal.SetActive (true);
		UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 0;
		UI_Processing.SetActive(true);

		// Each scene opens its shop with argument 4; the PUZZLE controller takes an extra 0.
		if (GameStateManager.instance.getCurrentScene()=="PLANET") 
		{
			StartCoroutine(PlanetGUIControl.instance.ShowShopMenuPuzzleStart(4));
		}
        else if (GameStateManager.instance.getCurrentScene() == "MAP")
        {
			StartCoroutine(MapGUIControl.instance.ShowShopMenuPuzzleStart(4));
		}
        else if (GameStateManager.instance.getCurrentScene() == "PUZZLE")
        {
			StartCoroutine(PuzzleGUIControl.instance.ShowShopMenuPuzzleStart(4, 0));
		}
	}


	//--------------------------------------------
	// Kakao PopUP
	//--------------------------------------------
	public void showKakaoConfirmPopUp(int msgType, string friendName)
	{
		// Same grow-in popup as showHeartCompletePopUp, with the friend's name passed to the
		// popup.
		BTN_Modal.SetActive (true);
		GameObject WindowObject = (GameObject) Instantiate(this.PopUpKakaoConfirm);
		WindowObject.GetComponent<PopUpKakaoConfirm>().msgType = msgType;
		WindowObject.GetComponent<PopUpKakaoConfirm>().friendName = friendName;
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = new Vector3(0, 0, 0);
		WindowObject.transform.localPosition = Vector3.zero;
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}



	//--------------------------------------------
	// Item Selects
	//--------------------------------------------
	public void selectStartingItems(int index)
	{
		// With none owned the tap opens the shop; otherwise it toggles the slot's highlight and
		// the selection in GameStateManager.
		if (GameStateManager.instance.getMyPuzzleItem(index) == 0 )
		{
			showPuzzleShopPopUp();
		} 
		else 
		{
			if ( UI_ItemBG[index].gameObject.activeSelf )
			{
				UI_ItemBG[index].gameObject.SetActive(false);
				GameStateManager.instance.setPuzzleStartupItems(index, false);
				LB_ItemCount[index].text = GameStateManager.instance.getMyPuzzleItem(index).ToString();
			}
			else 
			{
				UI_ItemBG[index].gameObject.SetActive(true);
				GameStateManager.instance.setPuzzleStartupItems(index, true);
				// A selected item shows one fewer than owned, e.g. owning 3 shows "2" when
				// selected and "3" again when deselected.
				LB_ItemCount[index].text = (GameStateManager.instance.getMyPuzzleItem(index) - 1).ToString();
			}
		}

		SoundManager.instance.playCommonSound(2);
	}

	public void updateStartingItems()
	{
		// Always walks four slots, refreshing buy or count visibility from current stock and
		// keeping the minus-one display for selected slots.
		for (int i = 0 ; i < 4 ; i++)
		{
			if (GameStateManager.instance.getMyPuzzleItem(i) == 0 )
			{
				ItemBuy[i].SetActive(true);
				ItemCount[i].SetActive(false);
			} 
			else 
			{
				ItemBuy[i].SetActive(false);
				ItemCount[i].SetActive(true);
				if  ( UI_ItemBG[i].gameObject.activeSelf )
				{
					LB_ItemCount[i].text = (GameStateManager.instance.getMyPuzzleItem(i) - 1).ToString();
				}
				else 
				{
					LB_ItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i).ToString();
				}

			}
		}
	}




	//--------------------------------------------
	// Exit/Enter PuzzleMain
	//--------------------------------------------
	public void checkHeartAndPlay()
	{
		int heartNowCheckTicket = GameStateManager.instance.getHeartDayTicket();
		// A day-ticket value of 1, 2, 24 or 48 starts play through useDayTicket without checking
		// the heart count.
		if ( heartNowCheckTicket == 1 || heartNowCheckTicket == 2 || heartNowCheckTicket == 24 || heartNowCheckTicket == 48 ) 
		{ 
			SoundManager.instance.playCommonSound(5);
			GameStateManager.instance.setNowRollingMapID(nowStartMapID);
			// The panel slides up to y 1100 after 0.3 s while the scene's gauge is hidden and the
			// loading screen starts.
			HOTween.To(base.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f)).Ease(EaseType.EaseInBack).Delay(0.3f));
			StartCoroutine(ServerDataManager.instance.useDayTicket());
			if (GameStateManager.instance.getCurrentScene () == "PUZZLE") 
			{
				PuzzleGUIControl.instance.Container_Guage.SetActive (false);
			}
			else if (GameStateManager.instance.getCurrentScene () == "PLANET")
			{
				PlanetGUIControl.instance.Container_Guage.SetActive(false);
			}
            else if (GameStateManager.instance.getCurrentScene() == "MAP")
            {
				MapGUIControl.instance.Container_Guage.SetActive(false);
			}
			StartCoroutine(SceneCallManager.instance.showLoadingGUI(1.5f));
		} 
		else if (GameStateManager.instance.getHeartNowCount() <= 0) 
		{
			// Out of hearts: the panel shrinks, the popup opens after 0.2 s, and the object is
			// destroyed after 1 s, leaving time for the popup coroutine on this object to finish.
			SoundManager.instance.playCommonSound(0);
			HOTween.To(base.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack));
			StartCoroutine(openOutOfHeartPopUp(0.2f));
			Destroy(gameObject, 1f);
		} 
		else 
		{
			// Normal play: same exit animation and loading as the ticket path, but the server call
			// is getCurrenPuzzleHeartCount.
			SoundManager.instance.playCommonSound(5);
			GameStateManager.instance.setNowRollingMapID(nowStartMapID);
			HOTween.To(base.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f)).Ease(EaseType.EaseInBack).Delay(0.3f));
			StartCoroutine(ServerDataManager.instance.getCurrenPuzzleHeartCount());
			if (GameStateManager.instance.getCurrentScene () == "PUZZLE") 
			{
				PuzzleGUIControl.instance.Container_Guage.SetActive (false);
			}
			else if (GameStateManager.instance.getCurrentScene () == "PLANET")
			{
				PlanetGUIControl.instance.Container_Guage.SetActive(false);
			}
			else if (GameStateManager.instance.getCurrentScene () == "MAP")
			{
				MapGUIControl.instance.Container_Guage.SetActive(false);
			}
			StartCoroutine(SceneCallManager.instance.showLoadingGUI(1.5f));
		}
	}

	public IEnumerator openOutOfHeartPopUp(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject WindowObject = (GameObject) Instantiate(PopUp_OutOfHeart);
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = new Vector3(0, 0, 0);
		WindowObject.transform.localPosition = new Vector3(0, 0, 0);
        // The fixed name lets other code find this popup by name.
        WindowObject.name = "PopUp_OutOfHeart";
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
	}

	public void ClosePuzzleStarting()
	{
        // Each scene's branch restores its own modal and gauge; GameObject.Find only returns
        // active objects, so the middle branch runs only while the bonus container is showing.
        if (GameStateManager.instance.getCurrentScene () == "PLANET")
        {
            if (PlanetGUIControl.instance.puzzleShortCut)
            {
				// When the panel was opened as a shortcut, the planet modal is hidden and the
				// shortcut flag cleared so the next opening takes the normal path.
				StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0.0f));
				PlanetGUIControl.instance.popUpContainerOpen = false;
                PlanetGUIControl.instance.puzzleShortCut = false;
                PlanetGUIControl.instance.Container_Guage.SetActive (true);
            }
            else if (GameObject.Find("Container_BonusQ"))
            {
				PlanetGUIControl.instance.Container_Guage.SetActive (true);
				PlanetGUIControl.instance.Container_Modal_Sub.SetActive (false);
            }
            else 
            {
				PlanetGUIControl.instance.popUpContainerOpen = false;
				StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0.0f));
            }
        }
        else if (GameStateManager.instance.getCurrentScene () == "MAP")
        {
            if (MapGUIControl.instance.puzzleShortCut)
            {
				// Map containers are hidden at once here and again 0.3 s later by CloseMapModal,
				// and the gallery is re-enabled.
				StartCoroutine(CloseMapModal(0.3f));
                MapGUIControl.instance.puzzleShortCut = false;
                MapGUIControl.instance.popUpContainerOpen = false;
				MapGUIControl.instance.Container_Guage.SetActive (true);
				MapGUIControl.instance.Container_Modal.SetActive (false);
				MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
				MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
            }
            else if (GameObject.Find("Container_BonusQ"))
            {
				MapGUIControl.instance.Container_Guage.SetActive (true);
				MapGUIControl.instance.Container_Modal_Sub.SetActive (false);
            }
            else 
            {
				// In the plain map case the gauge is hidden, not restored.
				MapGUIControl.instance.Container_Guage.SetActive (false);
				MapGUIControl.instance.Container_Modal.SetActive (false);
				MapGUIControl.instance.popUpContainerOpen = false;
            }
        }
        else if (GameStateManager.instance.getCurrentScene () == "PUZZLE")
        {
			// Closing from inside a puzzle goes back to the main map.
			PuzzleGUIControl.instance.popUpContainerOpen = false;
			PuzzleGUIControl.instance.Container_Guage.SetActive (false);
			PuzzleGUIControl.instance.loadMainMap();
        }

		SoundManager.instance.playCommonSound(0);
		// The shrink tween lasts 0.3 s and the object is destroyed at 0.45 s, after the tween
		// ends.
		HOTween.To(base.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack));
		Destroy(gameObject, 0.45f);
	}


	public void showItemHelp()
	{
		// questType 1 shows the moves help page and 2 the time page; other values leave both pages
		// as they are.
		if (questType == 1) 
		{
			ItemHelpQuestType[0].gameObject.SetActive(true);
			ItemHelpQuestType[1].gameObject.SetActive(false);
		}
		else if (questType == 2)
		{
			ItemHelpQuestType[0].gameObject.SetActive(false);
			ItemHelpQuestType[1].gameObject.SetActive(true);
		}
		ItemHelp.SetActive(true);
		BTN_Modal.SetActive(true);
	}

	public void hideItemHelp()
	{
		ItemHelp.SetActive(false);
		BTN_Modal.SetActive(false);
	}


	private IEnumerator CloseMapModal(float delay)
	{
		// Hides both map modal containers once the delay has passed.
		yield return new WaitForSeconds(delay);
		MapGUIControl.instance.Container_Modal.SetActive (false);
		MapGUIControl.instance.Container_Modal_Sub.SetActive (false);
	}
}
