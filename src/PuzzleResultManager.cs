/*
 * Runs the puzzle result dialog. Start shows the score, sets the localized labels and starts
 * setStarGrade. setStarGrade pays the coin reward, reveals the stars, stamp or fail panel, then
 * either opens the bonus popup or releases the input blocker, and may show an interstitial.
 * Facebook login state decides whether a friend ranking is requested. createFriendRankingObject
 * turns the ranking JSON into scroll rows. BTN_Modal is a shared input blocker that is switched on
 * during animations and waits, and off when they end. The close, retry and next actions tween the
 * dialog away, update the start level in GameStateManager and destroy this object after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.MiniJSON;
using Facebook.Unity;
using SimpleJSON;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PuzzleResultManager : MonoBehaviour {

	/// <summary>
	/// setStarGrade reads indices 0, 1 and 2, so this needs at least three entries, in
	/// left-to-right star order.
	/// </summary>
	public GameObject[] StarGrade;
	
	public GameObject BTN_Retry;
	public GameObject BTN_Next;
	/// <summary>
	/// Indexed by the language number from GameStateManager.getLang(). setLangauge loops over this
	/// array's length and uses the same index on Title_Fail, so Title_Fail must be at least as
	/// long.
	/// </summary>
	public GameObject[] Title_Success;
	public GameObject[] Title_Fail;
	
	public UILabel LB_Title;
	public UILabel LB_Score;
	public UILabel LB_Reward;
	public UILabel LB_TipStarCoin1;
	public UILabel LB_TipStarCoin2;
	public UILabel LB_TScore;
	public UILabel LB_TReward;
	public UILabel LB_Retry;
	public UILabel LB_Next;
	public UILabel LB_Ranks;
	public UILabel LB_No1;
	public UILabel LB_Me;
	public UILabel LB_NoRanks;
	public UILabel LB_Invite;

	public GameObject UI_TipStarCoin;
	public GameObject UI_Stamp;
	public GameObject UI_Success;
	public GameObject UI_SuccessEffect;
	public GameObject UI_Fail;
	public GameObject UI_FailEffect;
	public GameObject UI_HeartPlus;

	/// <summary>
	/// Input blocker: switched on before animations, popups and network waits, and off again when
	/// each path finishes.
	/// </summary>
	public GameObject BTN_Modal;
	public GameObject BTN_Rank;
	public GameObject BTN_Me;
	public GameObject BTN_FBLogin;

	public GameObject UI_NoRanks;
	public UIScrollView RankingScrollView;
	public UIGrid RankingGrid;
	public UICenterOnChild MyCenterOnChildObject;

	/// <summary>
	/// Rows that showMyRank and showRankOrder center the list on. createFriendRankingObject
	/// replaces them with rows it creates.
	/// </summary>
	public GameObject SORankMe;
	public GameObject SORankGold;
	public GameObject RankingScrollObject;
	public GameObject PopUpMessageConfirm;

	public GameObject UI_Processing;
	public GameObject UI_RankProcessing;
	/// <summary>
	/// Number of entries in the server's friends_ranking, including entries skipped because the
	/// friend is not in the local friend list.
	/// </summary>
	private int rankFriendsCount;

	private Dictionary<string, string[]> myFriendList = new Dictionary<string, string[]>();

	/// <summary>
	/// Set by setStarGrade from getMyPuzzleRecords for the level before the start level (column 3),
	/// but only when the start level is below the current puzzle level.
	/// </summary>
	private int bonusQSuccess;

	internal GameObject FObjectToHeart;
	/// <summary>
	/// Target of a heart send: CallHeartSendFBUI uses friendFBID and onSendMessageComplete uses
	/// friendMemID.
	/// </summary>
	internal string friendMemID;
	internal string friendFBID;

	// Use this for initialization
	void Start () {
		// Block input from the start; setStarGrade turns the blocker off when its animation
		// sequence ends, except on the bonus-popup path.
		BTN_Modal.SetActive(true);
		// The cast truncates before formatting, so 12345.8 becomes 12345 and shows as "12,345"
		// with group separators.
		LB_Score.text = ((int)PuzzleUIManager.instance._ScrPo).ToString("N0");
		setLangauge();
		// The 1.7 s delay holds the star reveal until the result panel's punch animation, delayed
		// by 1 s, is under way.
		StartCoroutine(setStarGrade(1.7f));

		// When logged out, the ranking spinner is hidden and the login button shown instead; when
		// logged in, the ranking request starts at once.
		if(!FacebookManager.instance.isFBLogin()){
			UI_RankProcessing.SetActive(false);
			BTN_FBLogin.SetActive(true);
		}else{
			BTN_FBLogin.SetActive(false);
			StartCoroutine(getFBFriendPuzzleRanking());
		}
	}//-----------------------------------------------------------------------------

	/// <summary>
	/// The first loop shows both titles for the current language; the isSuccess block then hides
	/// whichever one does not apply. A language index at or beyond the array length leaves every
	/// title hidden.
	/// </summary>
	private void setLangauge(){
		for(int i=0; i<Title_Success.Length; i++){
			if(GameStateManager.instance.getLang() == i){
				Title_Success[i].SetActive(true);
				Title_Fail[i].SetActive(true);
			}else{
				Title_Success[i].SetActive(false);
				Title_Fail[i].SetActive(false);
			}
		}

		if (PuzzleUIManager.instance.isSuccess){
			for(int i=0; i<Title_Success.Length; i++){
				if(GameStateManager.instance.getLang() == i){
					Title_Success[i].SetActive(true);
					Title_Fail[i].SetActive(false);
				}else{
					Title_Success[i].SetActive(false);
					Title_Fail[i].SetActive(false);
				}
			}
		}else{
			for(int i=0; i<Title_Success.Length; i++){
				if(GameStateManager.instance.getLang() == i){
					Title_Success[i].SetActive(false);
					Title_Fail[i].SetActive(true);
				}else{
					Title_Success[i].SetActive(false);
					Title_Fail[i].SetActive(false);
				}
			}
		}

		// All label texts come from the "Sheet1" table of the language lookup, keyed by these
		// fixed IDs.
		LB_TipStarCoin1.text = Language.Get("T_STARTIP1", "Sheet1");
		LB_TipStarCoin2.text = Language.Get("T_STARTIP2", "Sheet1");
		LB_TScore.text = Language.Get("T_SCORE", "Sheet1");
		LB_TReward.text = Language.Get("T_REWARD", "Sheet1");
		LB_Retry.text = Language.Get("T_RETRY", "Sheet1");
		LB_Next.text = Language.Get("T_NEXT", "Sheet1");
		LB_Ranks.text = Language.Get("T_RANKS", "Sheet1");
		LB_No1.text = Language.Get("T_NO1", "Sheet1");
		LB_Me.text = Language.Get("T_ME", "Sheet1");
		LB_NoRanks.text = Language.Get("T_NORANKS", "Sheet1");
		LB_Invite.text = Language.Get("T_INVITE2", "Sheet1");
	}//-----------------------------------------------------------------------------

	#region FACEBOOK_START_AND_LOGIN
	/// <summary>
	/// Puts the panel into a waiting state (blocker on, spinner on, login button hidden).
	/// onFBLoggedin and onFBNeedLogin are the two ways back out of it.
	/// </summary>
	public void callFBLogin(){
		BTN_Modal.SetActive(true);
		UI_RankProcessing.SetActive(true);
		BTN_FBLogin.SetActive(false);
		
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
		
	}//---------------------------------------------------------
	
	/// <summary>
	/// The spinner hidden here is switched on again by getFBFriendPuzzleRanking as soon as the
	/// ranking request starts.
	/// </summary>
	public void onFBLoggedin(){
		UI_RankProcessing.SetActive(false);
		BTN_FBLogin.SetActive(false);
		BTN_Modal.SetActive(false);
		StartCoroutine(getFBFriendPuzzleRanking());
	}//---------------------------------------------------------
	
	public void onFBNeedLogin(){
		UI_RankProcessing.SetActive(false);
		BTN_Modal.SetActive(false);
		BTN_FBLogin.SetActive(true);
	}//---------------------------------------------------------

	#endregion

	#region FACEBOOK_HEART_SEND
	/// <summary>
	/// The send dialog gets a one-element list holding only friendFBID, so friendFBID must be set
	/// before this is called.
	/// </summary>
	public void CallHeartSendFBUI(){
		BTN_Modal.SetActive(true);
		UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
		UI_Processing.SetActive(true);
		List<string> friendsList = new List<string>();
		friendsList.Add(friendFBID);
		FacebookManager.instance.CallHeartSendFBUI(friendsList);
	}//---------------------------------------------------------

	#endregion
	
	#region GET_FRIENDS_PUZZLE_RANK_DATA
	/// <summary>
	/// The server coroutine is hosted on this component, so it stops if this dialog is destroyed
	/// before it completes.
	/// </summary>
	private IEnumerator getFBFriendPuzzleRanking(){
		UI_RankProcessing.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(ServerDataManager.instance.getFBFriendPuzzleRanking(true));
	}//-----------------------------------------------------------------------------
	#endregion
	
	#region GET_FRIENDS_PUZZLE_RANK_DATA_RESULT
	/// <summary>
	/// Expects friends_ranking to be keyed "1", "2", … in rank order, each entry holding friend_id,
	/// score and send_timediff. Friend list arrays are read as [0] name, [1] profile image URL, [3]
	/// Facebook ID, matching the order of myParam below. Entries whose friend_id is not in the list
	/// are skipped, but i still advances, so medals and row names follow the server rank: if rank 1
	/// is skipped, no gold medal appears and rank 2 still shows silver.
	/// </summary>
	public void createFriendRankingObject(string JSONData){
		JSONNode N = JSONNode.Parse(JSONData); 

		rankFriendsCount = N["friends_ranking"].Count;
		Dictionary<string, string[]> myFriendList = GameStateManager.instance.getMyFriendList();
		
		string[] myParam = {GameStateManager.instance.getFBName(), GameStateManager.instance.getFBProfileImageUrl(), 
			GameStateManager.instance.getMyPuzzleLevel().ToString(), GameStateManager.instance.getFBUserID()};
		
		// Adds the player under their own ID so that their own ranking entry passes the membership
		// check below.
		if(!myFriendList.ContainsKey(GameStateManager.instance.getKakaoUserID())){
			myFriendList.Add(GameStateManager.instance.getKakaoUserID(), myParam);		
		}

		if(rankFriendsCount > 0 && myFriendList.Count > 0){
			// The loop is 1-based because the JSON keys start at "1"; it reads each entry by its
			// rank as a string key.
			for(int i=1; i<=N["friends_ranking"].Count; i++){
				string friendId = N["friends_ranking"][i.ToString()]["friend_id"].Value;
				if(!myFriendList.ContainsKey(friendId)){
					continue;
				}
				
				GameObject instance = Instantiate(RankingScrollObject) as GameObject;
				instance.transform.parent = RankingGrid.gameObject.transform;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale = Vector3.one;
				// Lets dragging on a row scroll the shared ranking view.
				instance.GetComponent<UIDragScrollView>().scrollView = RankingScrollView;
				// Zero-padded so that names sort in rank order as text: 7 becomes "007", which
				// sorts before "010".
				instance.name = "RankingScrollObject" + i.ToString("D3");
				instance.GetComponent<ScrollObjectRankingFriend>().StartOrResult = 2;
				instance.GetComponent<ScrollObjectRankingFriend>().friendMemID = friendId;
				instance.GetComponent<ScrollObjectRankingFriend>().friendFBID = myFriendList[friendId][3];
				instance.GetComponent<ScrollObjectRankingFriend>().friendNickname = myFriendList[friendId][0];

				// Score is read as an integer and shown with group separators, for example 1500 as
				// "1,500".
				instance.GetComponent<ScrollObjectRankingFriend>().LB_Score.text = N["friends_ranking"][i.ToString()]["score"].AsInt.ToString("N0");
				instance.GetComponent<ScrollObjectRankingFriend>().LB_Nickname.text = myFriendList[friendId][0];
				instance.GetComponent<ScrollObjectRankingFriend>().profileImg.url = myFriendList[friendId][1];
				instance.GetComponent<ScrollObjectRankingFriend>().profileImg.showImgProfile();
				
				if(i == 1){
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-gold";
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				}else if(i == 2){
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-silver";
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				}else if(i == 3){
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.spriteName = "PU1-sub-bronze";
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(true);
				}else{
					instance.GetComponent<ScrollObjectRankingFriend>().RankingMedal.gameObject.SetActive(false);
				}
				
				// The player's own row shows no heart button. Otherwise, a nonzero send_timediff
				// shows the disabled heart, and zero shows the active send button.
				if(friendId == GameStateManager.instance.getKakaoUserID()){
					SORankMe = instance;
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(false);
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(false);
				}else if(N["friends_ranking"][i.ToString()]["send_timediff"].AsInt != 0){
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(false);
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(true);
				}else{
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartSend.SetActive(true);
					instance.GetComponent<ScrollObjectRankingFriend>().BTN_HeartDisable.SetActive(false);
				}
				
				// The second-ranked row becomes the target for showRankOrder; when a player row
				// has already been recorded, SORankMe is also set to this row.
				if(i == 2){
					SORankGold = instance;
					if(SORankMe != null){
						SORankMe = instance;
					}
				}
			}
			
			// Once rows exist, BTN_Me is offered so the next tap jumps to the player's row.
			BTN_Rank.SetActive(false);
			BTN_Me.SetActive(true);
			
		}else{
			UI_NoRanks.SetActive(true);
		}


		// The centering component is kept disabled except for brief moments, so it does not pull
		// the list back while the player scrolls freely.
		MyCenterOnChildObject.enabled = true;
		MyCenterOnChildObject.enabled = false;

		// Lays out the new rows first and then resets the scroll, so the scroll position is
		// computed over the full content.
		RankingGrid.Reposition();
		RankingScrollView.ResetPosition();
		
		UI_RankProcessing.SetActive(false);
	}//-----------------------------------------------------------------------------
	
	private void onFriendsError(string status, string message){
	}

	#endregion

	/// <summary>
	/// Builds the error text from whichever parts are non-null: code "-1" and message "x" give
	/// "Error Code : -1\nError Message : x", and a null message gives only the code line.
	/// </summary>
	protected void showAlertErrorMessage(string code, string message) {
		string messageText = string.Empty;
		
		if (code != null) {
			messageText += "Error Code : " + code;
		}
		
		if (message != null) {
			messageText += "\n";
			messageText += "Error Message : " + message;
		}
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Centers only when a player row exists and the server returned at least two entries. The
	/// buttons toggle either way, so BTN_Rank becomes the way back.
	/// </summary>
	public void showMyRank(){
		SoundManager.instance.playCommonSound(2);
		
		if(SORankMe != null && rankFriendsCount >= 2){
			MyCenterOnChildObject.enabled = true;
			MyCenterOnChildObject.CenterOn(SORankMe.transform);
			MyCenterOnChildObject.enabled = false;
		}
		
		BTN_Rank.SetActive(true);
		BTN_Me.SetActive(false);
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Mirror of showMyRank: centers on SORankGold if it was set, then offers BTN_Me again.
	/// </summary>
	public void showRankOrder(){
		SoundManager.instance.playCommonSound(2);
		
		if(SORankGold != null){
			MyCenterOnChildObject.enabled = true;
			MyCenterOnChildObject.CenterOn(SORankGold.transform);
			MyCenterOnChildObject.enabled = false;
		}
		
		BTN_Rank.SetActive(false);
		BTN_Me.SetActive(true);
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Picks the GUI controller for the current scene name and opens its friend menu in mode 1. For
	/// any other scene name, only the blocker is switched on.
	/// </summary>
	public void showFriendInvitePopUp(){
		BTN_Modal.SetActive(true);
		if (GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.ShowFriendMenu(1);	
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.ShowFriendMenu(1);
		}else if(GameStateManager.instance.getCurrentScene() == "PUZZLE"){
			PuzzleGUIControl.instance.popUpContainerOpen = false;
			PuzzleGUIControl.instance.ShowFriendMenu(1);
		}
	}//-----------------------------------------------------------------------------
	
	public void sendMessageHeartSend(string friend_id){
		Dictionary<string, string> a = new Dictionary<string, string>();
		
		a.Add("sender_name", "Joy Planet");
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Records the heart on the server for friendMemID, the member ID of the row the send started
	/// from.
	/// </summary>
	private void onSendMessageComplete(){
		StartCoroutine(ServerDataManager.instance.sendFriendHeart(friendMemID, true));
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Status is trimmed before comparing; "-16" and "-17" both open popup type -16. Any other
	/// status builds the alert text and releases the blocker.
	/// </summary>
	private void onSendMessageError(string status, string message){
		if(status.Trim() == "-16" || status.Trim() == "-17"){
			showHeartCompletePopUp(-16);
		}else{
			showAlertErrorMessage(status, message);
			BTN_Modal.SetActive(false);
		}
	}//-----------------------------------------------------------------------------
	
	public GameObject PopUpKakaoConfirm;
	
	/// <summary>
	/// The popup is parented to the object named "UI Root". It starts at zero scale and grows to
	/// full size over 0.3 s after a 0.2 s delay, with an overshooting ease. The blocker stays on
	/// for the popup to release.
	/// </summary>
	public void showHeartCompletePopUp(int msgType){
		BTN_Modal.SetActive(true);
		GameObject instance = (Instantiate(PopUpMessageConfirm)) as GameObject;
		instance.GetComponent<PopUpMessageConfirm>().msgType = msgType;
		instance.transform.parent = GameObject.Find("UI Root").transform;
		instance.transform.localScale = new Vector3(0,0,0);
		instance.transform.localPosition = Vector3.zero;
		HOTween.To(instance.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}//-----------------------------------------------------------------------------
	
	private IEnumerator setStarGrade(float delay=0){
		// Runs only when the start level lags the current level, which reads the record of the
		// level before the start level.
		if(GameStateManager.instance.getMyPuzzleStartAt() < GameStateManager.instance.getMyPuzzleLevel()){
			bonusQSuccess = GameStateManager.instance.getMyPuzzleRecords((GameStateManager.instance.getMyPuzzleStartAt()-1), 3);
		}
		
		if (PuzzleUIManager.instance.isSuccess == true){
			SoundManager.instance.playPuzzleSound(41);
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(21, 0.1f));
			
			// A first clear is detected when the current level is exactly one past the start
			// level; it pays puzzleRewardCoin for the star grade. A grade outside 1–3 leaves the
			// label unset and pays nothing.
			if(GameStateManager.instance.getMyPuzzleStartAt()+1 == GameStateManager.instance.getMyPuzzleLevel()){
				if(PuzzleUIManager.instance._nowStarGrade == 1){
					LB_Reward.text = AppConfig.puzzleRewardCoin[0].ToString("N0");
					GameStateManager.instance.addCoin(AppConfig.puzzleRewardCoin[0]);
				}else if(PuzzleUIManager.instance._nowStarGrade == 2){
					LB_Reward.text = AppConfig.puzzleRewardCoin[1].ToString("N0");
					GameStateManager.instance.addCoin(AppConfig.puzzleRewardCoin[1]);
				}else if(PuzzleUIManager.instance._nowStarGrade == 3){
					LB_Reward.text = AppConfig.puzzleRewardCoin[2].ToString("N0");
					GameStateManager.instance.addCoin(AppConfig.puzzleRewardCoin[2]);
				}
			}else{
				// Replays pay the difference between the new grade's reward and the old one. With
				// puzzleRewardCoin {10, 20, 30}: gap 1 at grade 2 pays 10, gap 1 at grade 3 pays
				// 10, and gap 2 pays 20 whatever the grade. Any other gap, or gap 1 at grade 1,
				// pays puzzleRewardReplayCoin.
				int oldStarGap = GameStateManager.instance.getReplayOldStarGap();
				int REWARD_COIN = AppConfig.puzzleRewardReplayCoin;
				if(oldStarGap == 1){
					if(PuzzleUIManager.instance._nowStarGrade == 2){
						REWARD_COIN = AppConfig.puzzleRewardCoin[1] - AppConfig.puzzleRewardCoin[0];
					}else if(PuzzleUIManager.instance._nowStarGrade == 3){
						REWARD_COIN = AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[1];
					}
				}else if(oldStarGap == 2){
					REWARD_COIN = AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[0];
				}
				LB_Reward.text = REWARD_COIN.ToString();
				GameStateManager.instance.addCoin(REWARD_COIN);
			}
			
			if(GameStateManager.instance.getCarrierMoveForward()){
				UI_HeartPlus.SetActive(true);
			}
			
			UI_Success.SetActive(true);
			iTween.PunchScale(UI_Success, iTween.Hash("time", 1.7f, "amount", new Vector3(1f,1f,1f), "delay", 1f));
			
			// This wait is the delay from Start; stars begin only after it.
			yield return new WaitForSeconds(delay);
			
			// Stars are revealed one at a time, 0.5 s apart, each with a burst effect and a punch
			// scale. Stars beyond the grade are hidden, so grade 3 takes about 1 s of waits and
			// grade 1 takes none.
			if(PuzzleUIManager.instance._nowStarGrade == 1){
				StarGrade[0].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[0].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[0].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
				
				StarGrade[1].SetActive(false);	
				StarGrade[2].SetActive(false);					
			}else if (PuzzleUIManager.instance._nowStarGrade == 2){
				StarGrade[0].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[0].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[0].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
				
				yield return new WaitForSeconds(0.5f);
				
				StarGrade[1].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[1].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[1].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
				
				StarGrade[2].SetActive(false);		
				SoundManager.instance.playPuzzleSound(14);				
			}else if (PuzzleUIManager.instance._nowStarGrade == 3){
				StarGrade[0].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[0].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[0].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
				
				yield return new WaitForSeconds(0.5f);
				
				StarGrade[1].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[1].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[1].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
				
				yield return new WaitForSeconds(0.5f);
				
				StarGrade[2].SetActive(true);
				Instantiate(GamePrefabs.instance.effectUIStarBurst[1], StarGrade[2].transform.position, Quaternion.identity);
				iTween.PunchScale(StarGrade[2].gameObject, iTween.Hash("time", 1f, "amount", new Vector3(1.2f,1.2f,1.2f), "delay", 0.1F));
				SoundManager.instance.playPuzzleSound(14);
			}
			
			yield return new WaitForSeconds(0.7f);

			// The star-coin tip is shown only when the grade is below 3 and the current level is
			// 11 through 60. Tip 1 is used when the start level equals the current level.
			// Otherwise tip 2 is used, when the replay gap is not negative and the grade is 1 or
			// 2.
			if(PuzzleUIManager.instance._nowStarGrade != 3 && GameStateManager.instance.getMyPuzzleLevel() > 10 && GameStateManager.instance.getMyPuzzleLevel() <= 60){
				if(GameStateManager.instance.getMyPuzzleStartAt() == GameStateManager.instance.getMyPuzzleLevel()){
					UI_TipStarCoin.SetActive(true);
					LB_TipStarCoin1.gameObject.SetActive(true);
					LB_TipStarCoin2.gameObject.SetActive(false);
				}else if(GameStateManager.instance.getReplayOldStarGap() >= 0){
					if(PuzzleUIManager.instance._nowStarGrade == 2 || PuzzleUIManager.instance._nowStarGrade == 1){
						UI_TipStarCoin.SetActive(true);
						LB_TipStarCoin1.gameObject.SetActive(false);
						LB_TipStarCoin2.gameObject.SetActive(true);
					}
				}
			}

			// The stamp starts at 3.3 times its size and bounces down to normal over 0.45 s.
			UI_Stamp.SetActive(true);
			UI_Stamp.transform.localScale = new Vector3(3.3f, 3.3f, 3.3f);
			HOTween.To(UI_Stamp.transform, 0.45f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBounce));
			SoundManager.instance.playPuzzleSound(15);
			
			yield return new WaitForSeconds(0.5f);
			
			SoundManager.instance.playPuzzleSound(16);
		}else{
			// On failure, all stars are hidden and the fixed fail coin is paid. Next is hidden and
			// Retry is moved to the center at y −350 to take its place.
			SoundManager.instance.playPuzzleSound(22);
			
			StarGrade[0].SetActive(false);
			StarGrade[1].SetActive(false);
			StarGrade[2].SetActive(false);
			LB_Reward.text = AppConfig.puzzleRewardFailCoin.ToString();
			GameStateManager.instance.addCoin(AppConfig.puzzleRewardFailCoin);
			
			UI_Fail.SetActive(true);
			iTween.PunchScale(UI_Fail, iTween.Hash("time", 1.5f, "amount", new Vector3(0.95f,0.95f,0.95f), "delay", 0.8f));
			BTN_Next.SetActive(false);
			BTN_Retry.transform.localPosition = new Vector3(0f, -350f, 0f);
			
			yield return new WaitForSeconds(0.7f);
		}
		
		//bonus q 없으면 skip
		if(PuzzleUIManager.instance.isBonusQPass != 0){
			// A failed attempt at the start level skips the bonus popup and just releases the
			// blocker. Every other case opens the popup over the sub modal, and BTN_Modal stays on
			// here.
			if(!PuzzleUIManager.instance.isSuccess && GameStateManager.instance.getMyPuzzleLevel() == GameStateManager.instance.getMyPuzzleStartAt()){
				yield return new WaitForSeconds(0.3f);
				BTN_Modal.SetActive(false);
			}else{
				yield return new WaitForSeconds(0.7f);
				PuzzleGUIControl.instance.Container_Modal_Sub.SetActive(true);
				// 보너스q 노출
				StartCoroutine(PuzzleGUIControl.instance.openBonusQPopUp());
			}
		}else{
			yield return new WaitForSeconds(0.3f);	
			BTN_Modal.SetActive(false);		
		}
		
		
		// The interstitial is shown only after a forward move, above level 20, when the ad is
		// ready and the level is a multiple of 3: level 21 shows it, 22 does not. Input is blocked
		// for 2.5 s around it.
		if(GameStateManager.instance.getCarrierMoveForward() && GameStateManager.instance.getMyPuzzleLevel() > 20){
			if(FGLManager.instance.IsInterstitialReady()){
				if(GameStateManager.instance.getMyPuzzleLevel()%3 == 0){
					BTN_Modal.SetActive(true);
					FGLManager.instance.ShowInterstitialAd();
					yield return new WaitForSeconds(2.5f);
					BTN_Modal.SetActive(false);
				}
			}
		}
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// The order of steps matters: the map load runs after 0.35 s as a coroutine on this object,
	/// and the object is destroyed after 0.5 s. A shorter destroy delay would stop the coroutine
	/// before the map loads.
	/// </summary>
	public void closeResultDialog(){
		HOTween.To(this.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack));
		
		UI_SuccessEffect.SetActive(false);
		UI_FailEffect.SetActive(false);
		//인벤이 오픈되었건, puzzle worldmap에 도착했건 다음 레벨로 증가.
		if(GameStateManager.instance.getCarrierMoveForward()){
			GameStateManager.instance.setMyPuzzleStartAt(GameStateManager.instance.getMyPuzzleStartAt() + 1);
		}

		GameStateManager.instance.setNextStartingPopup(true);
		
		SoundManager.instance.playCommonSound(0);
		
		StartCoroutine(backToPuzzleMap(0.35f));
		
		//메모리 해제
		Destroy(gameObject, 0.5f);
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// openPuzzleStarting is started on this component, so it runs as this object's coroutine until
	/// the 2.3 s destroy stops it.
	/// </summary>
	public void retryPuzzle(){
		BTN_Modal.SetActive(true);
		
		
		HOTween.To(this.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack));
		
		UI_SuccessEffect.SetActive(false);
		UI_FailEffect.SetActive(false);
		//Puzzle 다시 Slide...
		SoundManager.instance.playCommonSound(0);
		StartCoroutine(PuzzleGUIControl.instance.openPuzzleStarting(0.45f));
		
		//메모리 해제
		Destroy(gameObject, 2.3f);
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// The start level always advances by one here. After a forward move the map reloads; otherwise
	/// the next puzzle's starting panel opens in place. Both coroutines run on this object until
	/// the 2.5 s destroy.
	/// </summary>
	public void nextPuzzle(){
		BTN_Modal.SetActive(true);
		
		HOTween.To(this.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack));
		
		UI_SuccessEffect.SetActive(false);
		UI_FailEffect.SetActive(false);
		
		GameStateManager.instance.setMyPuzzleStartAt(GameStateManager.instance.getMyPuzzleStartAt() + 1);
		SoundManager.instance.playCommonSound(0);
		if(GameStateManager.instance.getCarrierMoveForward()){
			GameStateManager.instance.setNextStartingPopup(true);
			StartCoroutine(backToPuzzleMap(0.35f));
		}else{
			StartCoroutine(PuzzleGUIControl.instance.openPuzzleStarting(0.3f));
		}
		
		//메모리 해제
		Destroy(gameObject, 2.5f);
	}//-----------------------------------------------------------------------------
	
	/// <summary>
	/// Waits for the dialog's shrink tween (0.3 s) to mostly finish before the map loads.
	/// </summary>
	private IEnumerator backToPuzzleMap(float delay=0){
		yield return new WaitForSeconds(delay);
		PuzzleGUIControl.instance.loadMainMap();
	}//-----------------------------------------------------------------------------

}
