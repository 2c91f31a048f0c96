using UnityEngine;
using System.Collections;
using Holoville.HOTween; //::: HOTween :::
using System;
using System.Collections.Generic;
using Facebook.Unity; // FB DLL

public class PopUpFriendController : MonoBehaviour {
	public GameObject[] FriendMenuUpA;
	public GameObject[] FriendContent;
	public GameObject PopUpMessageConfirm;
	public GameObject PopUpKakaoConfirm;
	
	public UILabel LB_FTitle;
    public UILabel LB_ITitle;
	public UILabel LB_ICount;
	
	public GameObject BTN_Invite;
	public GameObject BTN_SelectAll;

	public GameObject BTN_FBLogin;
	public GameObject BTN_Close;
	public UIScrollView FriendListScrollView;
	public UIScrollView FriendInviteScrollView;

	public UIGrid FriendListGrid;
	public UITable FriendInviteTable;


	public GameObject FriendJoyScrollObject; //.. 팔로잉
	public GameObject FriendListScrollObject;
	public GameObject FriendInviteScrollObject;

	public GameObject Popup_Modal;
	public GameObject Popup_Indicator;

	int FriendsCount;

	internal int openMenu;

	private bool fromStartSound = true;

    private int inviteFriendIndex = 0;
    private bool friendInviteOpened = false;
    private bool friendListOpened = false;

	// page
	private int invitepageing = 0;
	internal GameObject FObjectToDestroy;
	
	private int pagingRange = 96; 

	private float pageingScrollSize = 6830;

	internal string friendKakaoID;
	internal string friendFBName;
	internal int friendObjectCount;
	internal int friendSelectedCount;

	private Dictionary<string,string[]> friendStatus = new Dictionary<string, string[]>();
	private Dictionary<string,bool>     friendInvite = new Dictionary<string, bool>();

	// page
	private bool isNewPage = false;
	internal string inviteFBPagingBefore;	
	internal string inviteFBPagingAfter;

	public UILabel LB_Freinds;
	public UILabel LB_Freinds2;
	public UILabel LB_FList;
	public UILabel LB_FList2;
	public UILabel LB_Invite;
	public UILabel LB_Invite2;		

	public UILabel LB_BTNInvite;
	public UILabel LB_CurrentInvite;

	public UILabel LB_ItemReward0;
	public UILabel LB_ItemReward1;
	public UILabel LB_ItemReward2;
	public UILabel LB_ItemReward3;
	public UILabel LB_ItemReward4;
	public UILabel LB_ItemReward5;
	public UILabel LB_ItemReward6;
	public UILabel LB_ItemCount1;
	public UILabel LB_ItemCount2;
	public UILabel LB_ItemCount3;
	public UILabel LB_ItemCount4;
	public UILabel LB_ItemCount5;
	public UILabel LB_ItemCount6;

	public UILabel LB_SelectAll;

	public GameObject[] InviteBubble;

	public UILabel LB_EventDate;

	/// <summary>
	/// Runs once when the popup is created and expects openMenu to be set beforehand. The language
	/// labels are filled first. The tab is then opened quietly, and the friend data is loaded if a
	/// Facebook session and a user ID are present.
	/// </summary>
	void Start() {
		setLangauge();
		// init.

		fromStartSound = true;
		// showUpMenu may already mark the tab as opened and start its load. In that case the
		// opened-flag checks below fail and no second request is started.
		showUpMenu(openMenu);
		// The modal goes up here and stays until a login prompt or a list builder hides it.
		showModal();


		// A "-" user ID counts as not logged in, even while the SDK reports a session.
		if(!FB.IsLoggedIn || GameStateManager.instance.getFBUserID() == "-"){
			// FBスタート
			onFBNeedLogin();
		}else{
			// FBロジックスタート
			if(openMenu == 0 && !friendListOpened){
				friendListOpened = true;
				StartCoroutine(loadFBFriendList());
			}else if(openMenu == 1 && !friendInviteOpened){
				friendInviteOpened = true;
				StartCoroutine(loadFBFriendInvite());
			}
		}
		// Cleared after the first tab switch, so only later tab changes play the click sound in
		// showUpMenu.
		fromStartSound = false;

		if (GameStateManager.instance.getOperationProperty(1) != 0){
			InviteBubble[0].SetActive(true);
			InviteBubble[1].SetActive(false);
		}else{
			InviteBubble[0].SetActive(true);
			InviteBubble[1].SetActive(false);
		}

		// Hidden until createFBFriendObject finds at least one friend with status data.
		BTN_SelectAll.SetActive(false);
	}

	/// <summary>
	/// Polls the invite scroll position every frame while the invite tab is open, to fetch the next
	/// page.
	/// </summary>
	void Update(){
		//. ScrollViewスクロールのサイズが溜まったら次のページを要求
		if(friendInviteOpened){
			// The threshold grows by pageingScrollSize per page already requested. Page 0 triggers
			// past 6700, and page 1 past 6700 + 6830 = 13530. isNewPage blocks repeats until
			// createFBInviteFriendObject clears it.
			if(FriendInviteScrollView.transform.localPosition.y > 6700 + pageingScrollSize * invitepageing && !isNewPage){
				print(invitepageing + " :======== FriendInviteScrollView:" +FriendInviteScrollView.transform.localPosition.y + ", isNewPage:" +  isNewPage);
				isNewPage = true;
				showModal();
				invitepageing +=1;
				// The next page is requested only when the last response left a non-empty "after"
				// cursor.
				if (inviteFBPagingAfter != null && inviteFBPagingAfter != string.Empty){ 
					FacebookManager.instance.CallFBInviteFriendListPaging(inviteFBPagingAfter);
				}
			}
		}
	}

	/// <summary>
	/// Writes localized text into every label. Paired labels get the same key, and the reward
	/// counts replace {x} in one template.
	/// </summary>
	private void setLangauge(){
		LB_Freinds.text 	= Language.Get("T_FRIEND");
		LB_Freinds2.text 	= Language.Get("T_FRIEND");
		LB_FList.text 		= Language.Get("FRIENDSLIST");
		LB_FList2.text 		= Language.Get("FRIENDSLIST");
		LB_Invite.text 		= Language.Get("FRIENDSINVITE");
		LB_Invite2.text 	= Language.Get("FRIENDSINVITE");

		LB_CurrentInvite.text 	= Language.Get("POPUP_FRIEND_INVITETITLE");
		LB_BTNInvite.text 		= Language.Get("T_INVITE");

		LB_ItemReward0.text = Language.Get("FRIEND_REWARD");
		LB_ItemReward1.text = Language.Get("FRIEND_REWARD1");
		LB_ItemReward2.text = Language.Get("FRIEND_REWARD2");
		LB_ItemReward3.text = Language.Get("FRIEND_REWARD3");
		LB_ItemReward4.text = Language.Get("FRIEND_REWARD4");
		LB_ItemReward5.text = Language.Get("FRIEND_REWARD5");
		LB_ItemReward6.text = Language.Get("FRIEND_REWARD6");

		LB_ItemCount1.text = Language.Get("N_INVITENO").Replace("{x}","2");
		LB_ItemCount2.text = Language.Get("N_INVITENO").Replace("{x}","3");
		LB_ItemCount3.text = Language.Get("N_INVITENO").Replace("{x}","5");
		LB_ItemCount4.text = Language.Get("N_INVITENO").Replace("{x}","10");
		LB_ItemCount5.text = Language.Get("N_INVITENO").Replace("{x}","25");
		LB_ItemCount6.text = Language.Get("N_INVITENO").Replace("{x}","40");

		LB_SelectAll.text = Language.Get("DESELECT_ALL");

		LB_ITitle.text = Language.Get("POPUP_FRIEND_INVITETITLE");
        LB_ICount.text = "0";
    // The invite-count label is placed per language index 0 to 4. Any other index uses the same
    // position as index 0.
    if (GameStateManager.instance.getLang() == 0)
    {
      LB_ICount.transform.localPosition = new Vector3(125, 8, 0);
    }
    else if (GameStateManager.instance.getLang() == 1)
    {
      LB_ICount.transform.localPosition = new Vector3(105, 8, 0);
    }
    else if (GameStateManager.instance.getLang() == 2)
    {
      LB_ICount.transform.localPosition = new Vector3(76, 8, 0);
    }
    else if (GameStateManager.instance.getLang() == 3)
    {
      LB_ICount.transform.localPosition = new Vector3(122, 8, 0);
    }
    else if (GameStateManager.instance.getLang() == 4)
    {
      LB_ICount.transform.localPosition = new Vector3(155, 8, 0);
    }
		else {
			LB_ICount.transform.localPosition = new Vector3(125, 8, 0);
		} 
	}

	/// <summary>
	/// Starts a Facebook login that returns to the friend screen. The close button's collider stays
	/// off until onFBLoggedin or onFBNeedLogin turns it back on, so the window can't be closed
	/// mid-login.
	/// </summary>
	public void callFBLogin(){
		showModal();
		BTN_FBLogin.SetActive(false);
		BTN_Close. GetComponent< BoxCollider >().enabled = false;
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
	}

	/// <summary>
	/// Shows the login state: the header row with the visit title, the login button instead of the
	/// invite button, a usable close button, and no modal.
	/// </summary>
	public void onFBNeedLogin(){
		FriendJoyScrollObject.SetActive(true); 
		LB_FTitle.text = Language.Get("POPUP_FRIEND_VISITTITLE2"); 

		BTN_Invite.SetActive(false);
		BTN_FBLogin.SetActive(true);

		BTN_Close. GetComponent< BoxCollider >().enabled = true;
		hideModal(); 
	}

	/// <summary>
	/// Undoes the lock set by callFBLogin once login succeeds. It does not load any list.
	/// </summary>
	public void onFBLoggedin(){
		BTN_FBLogin.SetActive(false);
		BTN_Close. GetComponent< BoxCollider >().enabled = true;
		hideModal();
	}

	/// <summary>
	/// Re-lays out the friend grid and scrolls it back to the top after rows have been added, then
	/// removes the modal.
	/// </summary>
	public void onFBFriendGetComplete(){
		FriendJoyScrollObject.SetActive(true); 
		LB_FTitle.text = Language.Get("POPUP_FRIEND_VISITTITLE2");
		BTN_Invite.SetActive(false);

		BTN_FBLogin.SetActive(false);

		FriendListGrid.Reposition();
		FriendListScrollView.ResetPosition();

		hideModal();
	}	

	/// <summary>
	/// Shows the modal and waits 0.3 s before asking for registered friends. The modal stays up
	/// until createFBFriendObject or onFBFriendGetComplete hides it.
	/// </summary>
	IEnumerator loadFBFriendList() {
		showModal();
		yield return new WaitForSeconds(0.3f);
		FacebookManager.instance.CallFBFriendList(FriendListType.FLT_REGISTED);
		yield return new WaitForSeconds(0.01f);
	}

	/// <summary>
	/// Same pattern as loadFBFriendList but for the invitable list, whose rows are built by
	/// createFBInviteFriendObject.
	/// </summary>
	IEnumerator loadFBFriendInvite() {
		showModal();
		yield return new WaitForSeconds(0.3f);
		FacebookManager.instance.CallFBInviteFriendList();
		yield return new WaitForSeconds(0.01f);
	}

	/// <summary>
	/// Toggles every row's check. When every row is selected (selected count equals row count), all
	/// are cleared. Otherwise all are set. The button label always names the next action.
	/// </summary>
	public void selectAllNone(){
		SoundManager.instance.playCommonSound(2);

		// createFBFriendObject sets both counts to the friend total, so the first press after
		// loading deselects everything. This matches the initial DESELECT_ALL label.
		if(friendObjectCount == friendSelectedCount){
			friendSelectedCount = 0;
			ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
			for(int i = 0 ; i < friendObjectarry.Length ; i++){
				friendObjectarry[i].FBCallCheck = false;
				friendObjectarry[i].BTN_CheckBox.SetActive(false);
			}
			LB_SelectAll.text = Language.Get("SELECT_ALL");
		}else{
			friendSelectedCount = friendObjectCount;
			ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
			for(int i = 0 ; i < friendObjectarry.Length ; i++){
				friendObjectarry[i].FBCallCheck = true;
				friendObjectarry[i].BTN_CheckBox.SetActive(true);
			}
			LB_SelectAll.text = Language.Get("DESELECT_ALL");
		}
	}

	public void resetInviteCount(int inviteCount){
		LB_ICount.text = inviteCount.ToString();
	}

	/// <summary>
	/// Builds one friend-list row for each friend in friendInfo that also has a status entry.
	/// friendInfo values hold the name at [0] and the picture URL at [1]. Status values hold level,
	/// send timer, request timer and friendMEMID at [0] to [3].
	/// </summary>
	public void createFBFriendObject(Dictionary<string, string[]> friendInfo){

		GameObject[] lowestLevelRings = new GameObject[2];

		// The status table is re-read on each call, and its size, not friendInfo's, sets the row
		// and selection counts.
		friendStatus = GameStateManager.instance.getFriendStatus();

		int lowestLevel = 1001;
		int friendscounts = friendStatus.Count;
		friendObjectCount = friendscounts;
		friendSelectedCount = friendscounts;

        FriendJoyScrollObject.SetActive(true);
        // With any status entries the header row shows its rings and the select-all button
        // appears. With none, the rings stay hidden and the title keeps its visit text.
        if (friendscounts != 0){
            FriendJoyScrollObject.GetComponent<ScrollObjectGameFriendJoy>().RingLeft.SetActive(true);
            FriendJoyScrollObject.GetComponent<ScrollObjectGameFriendJoy>().RingRight.SetActive(true);
			BTN_SelectAll.SetActive(true);
			LB_FTitle.text = string.Empty;
		}else{
			//. visitor
			FriendJoyScrollObject.GetComponent<ScrollObjectGameFriendJoy>().RingLeft.SetActive(false);
		    FriendJoyScrollObject.GetComponent<ScrollObjectGameFriendJoy>().RingRight.SetActive(false);
		}


		foreach (KeyValuePair<string, string[]> anItem in friendInfo) {
			string friendFBID = anItem.Key.ToString();
			// Friends with no status entry are skipped, and a non-numeric level or timer makes
			// int.Parse throw.
			if(friendStatus.ContainsKey(friendFBID)){
				int friendLevel = int.Parse(friendStatus[friendFBID][0]);
				int sendTimer = int.Parse(friendStatus[friendFBID][1]);
				int requestTimer = int.Parse(friendStatus[friendFBID][2]);
				GameObject newObject = Instantiate(FriendListScrollObject) as GameObject;
				newObject. transform. parent = FriendListGrid.gameObject.transform;
				newObject.transform.localPosition = Vector3.zero;
				newObject.transform.localScale = Vector3.one;
				newObject.GetComponent<UIDragScrollView>().scrollView = FriendListScrollView;

				// The name puts 999 minus the level before the zero-padded level. Level 12 gives
				// "FB987Object012" and level 150 gives "FB849Object150", so ordering by name lists
				// higher levels first.
				newObject. name = "FB" + (999 - friendLevel).ToString("D3") + "Object" + friendLevel.ToString("D3");
				newObject.GetComponent<ScrollObjectGameFriends>().LB_puzzleLevel.text = friendLevel.ToString();
				// profileImg.
				newObject.GetComponent<ScrollObjectGameFriends>().profileImg.url =  anItem.Value[1].ToString();
				newObject.GetComponent<ScrollObjectGameFriends>().friendMEMID = friendStatus[friendFBID][3];

				newObject.GetComponent<ScrollObjectGameFriends>().friendFBID = friendFBID;
				newObject.GetComponent<ScrollObjectGameFriends>().friendFBName = anItem.Value[0].ToString();
				newObject.GetComponent<ScrollObjectGameFriends>().LB_Nickname.text = anItem.Value[0].ToString();
				
				// A timer value of zero means no countdown is started for that button.
				if(sendTimer != 0){
					newObject.GetComponent<ScrollObjectGameFriends>().enableSendTimer(sendTimer);	
				}
				if(requestTimer != 0){
					newObject.GetComponent<ScrollObjectGameFriends>().enableReqTimer(requestTimer);
				}

				// lowestLevel starts above any three-digit level and keeps the rings of the row with the
				// lowest level. Those rings are turned off after the loop, so that row shows no
				// rings.
				if(friendLevel < lowestLevel){
					lowestLevelRings[0] = newObject.GetComponent<ScrollObjectGameFriends>().RingLeft;
					lowestLevelRings[1] = newObject.GetComponent<ScrollObjectGameFriends>().RingRight;		
					lowestLevel = friendLevel;
				}
			}
		}	

		// The grid is activated and laid out once after all rows exist, then the scroll view is
		// reset to the start.
		FriendListGrid.gameObject.SetActive(true);
		FriendListGrid.Reposition();
		FriendListScrollView.ResetPosition();

		// The lowest-level row found in the loop loses its rings. This is only done when at least
		// one row was created.
		if(friendscounts > 0 && lowestLevelRings[0]!= null){
			lowestLevelRings[0].SetActive(false);
			lowestLevelRings[1].SetActive(false);
		}
		hideModal();
	}

	/// <summary>
	/// Appends one invite row per entry in friendInfo and can be called again for each page. When
	/// inviteCount is left at its default, the paging lock is released. Any other value only
	/// updates the count label.
	/// </summary>
	public void createFBInviteFriendObject(Dictionary<string, string[]> friendInfo, int inviteCount = 999999){
		if (inviteCount == 999999){
			isNewPage = false;
		} else {
			LB_ICount.text = inviteCount.ToString();
		}
		int checkfriends = pagingRange;
		
		if(FriendsCount < pagingRange){
			checkfriends = FriendsCount;
		}
		
		// Names already in the invite table get the invited button state. The lookup uses the
		// friend's name (Value[0]), not the ID key.
		friendInvite = GameStateManager.instance.getFriendInviteInfo();

		foreach (KeyValuePair<string, string[]> anItem in friendInfo) {
			GameObject newObject = Instantiate(FriendInviteScrollObject) as GameObject;
			newObject. transform. parent = FriendInviteTable.gameObject.transform;
			newObject.transform.localPosition = Vector3.zero;
			newObject.transform.localScale = Vector3.one;
			newObject.GetComponent<UIDragScrollView>().scrollView = FriendInviteScrollView;
			// inviteFriendIndex keeps growing across pages, so names stay unique and padded to
			// five digits, for example "FIScrollObject00096".
			newObject.name = "FIScrollObject" + inviteFriendIndex.ToString("D5");
			newObject.GetComponent<ScrollObjectFriendInvite>().profileImg.url =  anItem.Value[1].ToString();
			newObject.GetComponent<ScrollObjectFriendInvite>().friendFBID =   anItem.Key.ToString();
			newObject.GetComponent<ScrollObjectFriendInvite>().friendFBName =   anItem.Value[0].ToString();
			newObject.GetComponent<ScrollObjectFriendInvite>().LB_Nickname.text = anItem.Value[0].ToString();
			
			if(friendInvite.ContainsKey(anItem.Value[0].ToString())){
				newObject.GetComponent<ScrollObjectFriendInvite>().invitedBTN();
			}

			inviteFriendIndex ++;
		}

		// The table is laid out once after the whole page is added, and the modal is then removed.
		FriendInviteTable.Reposition();
		FriendListScrollView.ResetPosition();

		hideModal();
	}
	
	public void CallFriendInviteFB(string friendFBID){
		showModal();
		FacebookManager.instance.CallFBFriendInvite(0);
	}
	
	/// <summary>
	/// Wraps a single friend ID in a list because the manager's invite dialog takes a list.
	/// </summary>
	public void CallFriendInviteFBUI(string friendFBID){
		showModal();
		List<string> ifbids = new List<string>();
		ifbids.Add (friendFBID);
		FacebookManager.instance.CallFriendInviteFBUI(ifbids);
	}

	/// <summary>
	/// Collects the IDs of checked rows whose heartSendTimer is not 1 and opens the send dialog for
	/// them. The list may be empty if nothing qualifies.
	/// </summary>
	public void CallHeartSendFBUI(){
		showModal();
		ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
		
		List<string> FBids = new List<string>();
		for(int i = 0 ; i < friendObjectarry.Length ; i++){
			if(friendObjectarry[i].FBCallCheck == true && friendObjectarry[i].heartSendTimer!= 1){
				FBids.Add(friendObjectarry[i].friendFBID);
			}
		}

		FacebookManager.instance.CallHeartSendFBUI(FBids);
	}
	
	/// <summary>
	/// Same selection as CallHeartSendFBUI but filtered on heartRequestTimer.
	/// </summary>
	public void CallHeartRequestFBUI(){
		showModal();
		ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
	
		List<string> FBids = new List<string>();
		for(int i = 0 ; i < friendObjectarry.Length ; i++){
			if(friendObjectarry[i].FBCallCheck == true && friendObjectarry[i].heartRequestTimer!= 1){
				FBids.Add(friendObjectarry[i].friendFBID);
			}
		}
		FacebookManager.instance.CallHeartRequestFBUI(FBids);
	}

	/// <summary>
	/// Applies the sent state with the same filter used to build the send list. It matches those
	/// recipients only if no checks or timers changed in between.
	/// </summary>
	public void doneHeartSendFBUI(){
		ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
		for(int i = 0 ; i < friendObjectarry.Length ; i++){
			if(friendObjectarry[i].FBCallCheck == true && friendObjectarry[i].heartSendTimer!= 1){
				friendObjectarry[i].doneHeartSend();
			}
		}
	}
	
	/// <summary>
	/// Counterpart of doneHeartSendFBUI for requests, using the heartRequestTimer filter.
	/// </summary>
	public void doneHeartRequestFBUI(){
		ScrollObjectGameFriends[] friendObjectarry = FriendListGrid.GetComponentsInChildren<ScrollObjectGameFriends>();
		for(int i = 0 ; i < friendObjectarry.Length ; i++){
			if(friendObjectarry[i].FBCallCheck == true && friendObjectarry[i].heartRequestTimer!= 1){
				friendObjectarry[i].doneHeartRequest();
			}
		}
	}
	
	/// <summary>
	/// Joins the code and the message into one text. Each part is added only when it is not null,
	/// and the message goes on a new line.
	/// </summary>
	protected void showAlertErrorMessage(string code, string message)
	{
		string text = string.Empty;
		if (code != null)
		{
			text = text + "Error Code : " + code;
		}

		if (message != null)
		{
			text += "\n";
			text = text + "Error Message : " + message;
		}
	}

	/// <summary>
	/// Keeps the modal up without the spinner and locks the close button. It then adds the confirm
	/// popup under "UI Root" at scale 0 and grows it to full size over 0.3 s after a 0.2 s delay.
	/// </summary>
	public void showHeartCompletePopUp(int msgType){
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		
		GameObject Popup_FriendConfirm = (GameObject)Instantiate(PopUpMessageConfirm);
		Popup_FriendConfirm. name = "Popup_FriendCofirm";
		
		Popup_FriendConfirm.GetComponent<PopUpMessageConfirm>().msgType = msgType;
		Popup_FriendConfirm.transform.parent = GameObject.Find("UI Root").transform;
		
		Popup_FriendConfirm.transform.localScale = new Vector3(0,0,0);
		Popup_FriendConfirm.transform.localPosition = Vector3.zero;
		
		HOTween.To(Popup_FriendConfirm.transform, 0.3f,
		                               new TweenParms()
		                               .Prop("localScale", new Vector3(1, 1, 1), false)
		                               .Ease(EaseType.EaseOutBack)
		                               .Delay(0.2f)      
		                               ); 
	}

	/// <summary>
	/// Same as showHeartCompletePopUp, using the other confirm prefab, which also receives the
	/// friend's name.
	/// </summary>
	public void showKakaoConfirmPopUp(int msgType, string friendName){
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		
		GameObject Popup_FriendConfirm = (GameObject)Instantiate(PopUpKakaoConfirm);
		Popup_FriendConfirm. name = "Popup_FriendCofirm";
		
		Popup_FriendConfirm.GetComponent<PopUpKakaoConfirm>().msgType = msgType;
		Popup_FriendConfirm.GetComponent<PopUpKakaoConfirm>().friendName = friendName;

		Popup_FriendConfirm.transform.parent = GameObject.Find("UI Root").transform;
		
		Popup_FriendConfirm.transform.localScale = new Vector3(0,0,0);
		Popup_FriendConfirm.transform.localPosition = Vector3.zero;
		
		HOTween.To(Popup_FriendConfirm.transform, 0.3f,
		                               new TweenParms()
		                               .Prop("localScale", new Vector3(1, 1, 1), false)
		                               .Ease(EaseType.EaseOutBack)
		                               .Delay(0.2f)      
		                               ); 
	}

	/// <summary>
	/// The modal blocks input behind it and the indicator shows that work is pending. Both are
	/// always toggled together.
	/// </summary>
	public void showModal(){
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(true);
	}

	public void hideModal(){
		Popup_Indicator.SetActive(false);
		Popup_Modal.SetActive(false);
	}	

	/// <summary>
	/// Waits 0.05 s before laying out the invite table again, for use as a coroutine after rows
	/// change.
	/// </summary>
	public IEnumerator gridReposition(){
		yield return new WaitForSeconds(0.05f);
		FriendInviteTable.Reposition();
	}

	/// <summary>
	/// Shows only the tab header and content at the given index and hides the rest. The first visit
	/// to each tab starts its load.
	/// </summary>
	public void showUpMenu(int index){
		if(!fromStartSound)
			SoundManager.instance.playCommonSound(1);

		for(int i = 0 ; i < FriendMenuUpA.Length ; i++){
			if(i == index){
				FriendMenuUpA[i].SetActive(true);
				FriendContent[i].SetActive(true);
			}else{
				FriendMenuUpA[i].SetActive(false);
				FriendContent[i].SetActive(false);
			}
			
			// This check sits inside the loop, but the opened flags make each load start at most
			// once per popup.
			if(index == 0 && !friendListOpened){
				friendListOpened = true;
				StartCoroutine(loadFBFriendList());
			}else if(index == 1 && !friendInviteOpened){
				friendInviteOpened = true;
				// Only the invite tab checks login here. Without a valid session it shows the
				// login prompt, still marks the tab as opened, and loads nothing.
				if(!FB.IsLoggedIn || GameStateManager.instance.getFBUserID() == "-"){
					// FBスタート
					onFBNeedLogin();
				}else{
				StartCoroutine(loadFBFriendInvite());
				}
			}
		}
	}

	/// <summary>
	/// Slides the popup up by 1100 units over 0.4 s and destroys it after 0.9 s, so the tween can
	/// finish first. Meanwhile it unlocks the UI of whichever scene is underneath.
	/// </summary>
	public void closeFriendWindow(){
		SoundManager.instance.playCommonSound(0);
		// effect.
		HOTween.To(transform, 0.4f, new TweenParms().Prop("localPosition",new Vector3(0,1100,0),false).Ease(EaseType.EaseInBack));	
		
		// If the puzzle-start popup is present it owns the modal underneath, so only its blockers
		// are cleared and the scene GUI is left alone.
		GameObject Target_PuzzleStart = GameObject.Find("PuzzleStartingUI");
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET"){
			if(Target_PuzzleStart){
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
			}else{
				// With the bonus container open, only the sub modal is lifted. Otherwise the popup
				// flag is cleared and the full scene GUI is restored after a delay.
				if(GameObject.Find("Container_BonusQ")){
					PlanetGUIControl.instance.Container_Modal_Sub.SetActive(false);
				}else{
					PlanetGUIControl.instance.popUpContainerOpen = false;
					if(LandmarkManager.instance.isMyPlanet){
						PlanetGUIControl.instance.Container_Guage.SetActive(true);
					}
					StartCoroutine(showPlanetGUI());	
				}
				PlanetGUIControl.instance.puzzleShortCut = false;
			}
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			if(Target_PuzzleStart){
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
			}else{
				if(GameObject.Find("Container_BonusQ")){ 
					MapGUIControl.instance.Container_Modal_Sub.SetActive(false);
				}else{
					MapGUIControl.instance.popUpContainerOpen = false;
					// The gauge is shown first and hidden again if any rolling-map entry is
					// active.
					MapGUIControl.instance.Container_Guage.SetActive(true);
					StartCoroutine(showMapGUI());
				}
				
				int checkMapStatus = MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().rollingMapList.Count;
				for(int i = 0 ; i < checkMapStatus ; i++){
					if(MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().rollingMapList[i].activeSelf){
						MapGUIControl.instance.Container_Guage.SetActive(false);
						break;
					}
				}
			}
		}else if(GameStateManager.instance.getCurrentScene() == "PUZZLE"){
			// In the puzzle scene, the start popup takes priority over the result popup when both
			// exist.
			GameObject Target_Result = GameObject.Find("PopUp_Result");
			if(Target_PuzzleStart){
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
				Target_PuzzleStart.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
			}else if(Target_Result){
				Target_Result.GetComponent<PuzzleResultManager>().BTN_Modal.SetActive(false);
			}
		}
		SoundManager.instance.playCommonSound(0);
		Destroy(this.gameObject, 0.9f);
	}
	
	/// <summary>
	/// Waits 0.3 s, then removes the planet modals and spinner and re-enables camera rotation. The
	/// gauge, map, shortcut and mileage buttons appear only on the player's own planet.
	/// </summary>
	IEnumerator showPlanetGUI(){
		yield return new WaitForSeconds(0.3f);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false); 
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		if(LandmarkManager.instance.isMyPlanet){
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			PlanetGUIControl.instance.BTN_MainMap.SetActive(true);	
			PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
			PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		}
		
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
	}

	/// <summary>
	/// Waits 0.3 s, then lifts the map modal and turns the gallery and its input back on.
	/// </summary>
	IEnumerator showMapGUI(){
		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
}
