using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Persistent singleton over the Facebook SDK: sign-in and sign-out, the player's Facebook id, name and
/// picture, and the friend lists and requests of the friend screens.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	private static FacebookManager _instance;
	public static FacebookManager instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<FacebookManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	// True while a Facebook dialog covers the game, so the resume check does not run.
	public bool isFBUIOpened = false;

	// The screens that log in with step 1 (NextStep.TO_FRIEND); step 0 is the loading screen, step 2 the settings.
	private static readonly string[] friendScreens = { "Container_Friend", "PopUp_FriendGift", "Container_FriendMake",
		"PopUp_TicketFriends", "Container_Message", "PuzzleStartingUI", "PopUp_Result" };

	void Awake()
	{
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		}else if(this != _instance){
			Destroy(this.gameObject);
		}
		if(!FB.IsInitialized){
			FB.Init(null, isGameShown => isFBUIOpened = !isGameShown);
		}
	}

	public bool isFBLogin()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Signs in and stores the player's Facebook id, name and picture. On the loading screen (0) and
	/// in the settings (2) the button toggles, so a signed-in player is signed out. The caller of the
	/// step is answered with onFBLoggedin or onFBNeedLogin.
	/// </summary>
	public void CallFBLogin(int step)
	{
		if(FB.IsLoggedIn && step != NextStep.TO_FRIEND){
			FB.LogOut();
			GameStateManager.instance.resetFBUserID();
			GameStateManager.instance.setFBDisConnected();
			callBack(step, "onFBNeedLogin");
			return;
		}
		if(!FB.IsInitialized){
			FB.Init();
		}
		isFBUIOpened = true;
		FB.LogInWithReadPermissions(new List<string>{ "public_profile", "user_friends" }, result => {
			isFBUIOpened = false;
			if(!FB.IsLoggedIn || !string.IsNullOrEmpty(result.Error) || result.Cancelled){
				callBack(step, "onFBNeedLogin");
				return;
			}
			FB.API("/me?fields=id,name,picture", HttpMethod.GET, me => onProfile(me, step));
		});
	}

	private void onProfile(IGraphResult result, int step)
	{
		if(!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null){
			callBack(step, "onFBNeedLogin");
			return;
		}
		IDictionary<string, object> me = result.ResultDictionary;
		string pictureURL = string.Empty;
		object picture, data, url;
		if(me.TryGetValue("picture", out picture) && picture is IDictionary<string, object>
		   && ((IDictionary<string, object>)picture).TryGetValue("data", out data) && data is IDictionary<string, object>
		   && ((IDictionary<string, object>)data).TryGetValue("url", out url)){
			pictureURL = url.ToString();
		}
		GameStateManager.instance.setFBUserID(me["id"].ToString());
		GameStateManager.instance.setFBName(me["name"].ToString());
		GameStateManager.instance.setFBProfileImageUrl(pictureURL);
		GameStateManager.instance.setFBConnected();
		callBack(step, "onFBLoggedin");
		// A friend screen that asked for the login waits for its list.
		if(step == NextStep.TO_FRIEND && GameObject.Find("Container_Friend") != null) CallFBFriendList(FriendListType.FLT_REGISTED);
		if(step == NextStep.TO_FRIEND && GameObject.Find("PopUp_TicketFriends") != null) CallFBFriendList(FriendListType.FLT_UNREGISTED_READY);
	}

	private void callBack(int step, string method)
	{
		if(step == 0){
			if(LoadingManager.instance != null) LoadingManager.instance.SendMessage(method);
			return;
		}
		string[] screens = step == 2 ? new string[]{ "Container_Setting" } : friendScreens;
		foreach(string name in screens){
			GameObject screen = GameObject.Find(name);
			if(screen != null) screen.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool checkPublishPermission()
	{
		return AccessToken.CurrentAccessToken != null && new List<string>(AccessToken.CurrentAccessToken.Permissions).Contains("publish_actions");
	}

	/// <summary>
	/// Asks for the publish permission for the overtake boast, then posts the screenshot the popup took.
	/// </summary>
	public void CallFBLoginForPublish()
	{
		isFBUIOpened = true;
		FB.LogInWithPublishPermissions(new List<string>{ "publish_actions" }, result => {
			isFBUIOpened = false;
			PopUpOvertake overtake = FindObjectOfType<PopUpOvertake>();
			if(overtake == null) return;
			if(!checkPublishPermission() || result.Cancelled || !string.IsNullOrEmpty(result.Error)){
				overtake.hideModal();
			}else{
				postBoastScreenshot(overtake.friendInfo[0], overtake.screenshot);
			}
		});
	}

	/// <summary>
	/// Posts the overtake screenshot to the player's photos; the popup then asks to tell the friend,
	/// or drops its modal on failure.
	/// </summary>
	public void postBoastScreenshot(string friendName, byte[] screenshot)
	{
		WWWForm form = new WWWForm();
		form.AddBinaryData("image", screenshot, "joyplanet_boast.png");
		form.AddField("message", "Wow! I've overtaken '" + friendName + "' on the Joy Planet!");
		FB.API("/me/photos", HttpMethod.POST, result => {
			PopUpOvertake overtake = FindObjectOfType<PopUpOvertake>();
			if(overtake == null) return;
			if(!string.IsNullOrEmpty(result.Error) || result.Cancelled){
				overtake.hideModal();
			}else{
				overtake.showKakaoConfirmPopUp(7, friendName);
			}
		}, form);
	}

	// Facebook users of a graph answer: id → {name, picture URL}; null on an error.
	private static Dictionary<string, string[]> usersOf(IGraphResult result)
	{
		if(!string.IsNullOrEmpty(result.Error) || result.ResultList == null) return null;
		Dictionary<string, string[]> users = new Dictionary<string, string[]>();
		foreach(object o in result.ResultList){
			IDictionary<string, object> user = o as IDictionary<string, object>;
			object picture, data, url;
			string pictureURL = string.Empty;
			if(user.TryGetValue("picture", out picture) && picture is IDictionary<string, object>
			   && ((IDictionary<string, object>)picture).TryGetValue("data", out data) && data is IDictionary<string, object>
			   && ((IDictionary<string, object>)data).TryGetValue("url", out url)){
				pictureURL = url.ToString();
			}
			users[user["id"].ToString()] = new string[]{ user["name"].ToString(), pictureURL };
		}
		return users;
	}

	// A paging cursor ("before" or "after") of a graph answer.
	private static string pagingCursor(IGraphResult result, string cursor)
	{
		object paging, cursors, value;
		if(result.ResultDictionary != null && result.ResultDictionary.TryGetValue("paging", out paging) && paging is IDictionary<string, object>
		   && ((IDictionary<string, object>)paging).TryGetValue("cursors", out cursors) && cursors is IDictionary<string, object>
		   && ((IDictionary<string, object>)cursors).TryGetValue(cursor, out value)){
			return value.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// The friends who play, from Facebook joined with the server's records into the friend tables,
	/// then listed by the friends window (0) or the ticket-request popup (FLT_UNREGISTED_READY).
	/// </summary>
	public void CallFBFriendList(FriendListType listType)
	{
		GameObject screen = GameObject.Find(listType == FriendListType.FLT_UNREGISTED_READY ? "PopUp_TicketFriends" : "Container_Friend");
		if(!FB.IsLoggedIn){
			if(screen != null) screen.SendMessage("onFBNeedLogin");
			return;
		}
		FB.API("/me/friends?fields=id,name,picture&limit=5000", HttpMethod.GET, result => StartCoroutine(joinFriendList(listType, usersOf(result))));
	}

	private IEnumerator joinFriendList(FriendListType listType, Dictionary<string, string[]> friends)
	{
		if(friends != null) yield return ServerDataManager.instance.getFBFriendList(friends);
		bool ticket = listType == FriendListType.FLT_UNREGISTED_READY;
		GameObject screen = GameObject.Find(ticket ? "PopUp_TicketFriends" : "Container_Friend");
		if(screen == null) yield break;
		if(ticket){
			if(friends == null) screen.GetComponent<PopUpFriendTicketController>().hideModal();
			else screen.GetComponent<PopUpFriendTicketController>().createFBFriendObject(friends);
			yield break;
		}
		PopUpFriendController friend = screen.GetComponent<PopUpFriendController>();
		if(friends != null) friend.createFBFriendObject(friends);
		// Without friends who play, the window shows the visitor title and the Joy row only.
		if(friends == null || GameStateManager.instance.getFriendStatus().Count == 0) friend.onFBFriendGetComplete();
	}

	/// <summary>
	/// The first page of friends to invite, with the invite history and count from the server.
	/// </summary>
	public void CallFBInviteFriendList()
	{
		FB.API("/me/invitable_friends?fields=id,name,picture&limit=96", HttpMethod.GET, result => StartCoroutine(listInviteFriends(result, true)));
	}

	public void CallFBInviteFriendListPaging(string after)
	{
		FB.API("/me/invitable_friends?fields=id,name,picture&limit=96&after=" + after, HttpMethod.GET, result => StartCoroutine(listInviteFriends(result, false)));
	}

	private IEnumerator listInviteFriends(IGraphResult result, bool firstPage)
	{
		Dictionary<string, string[]> friends = usersOf(result);
		if(friends != null && firstPage) yield return ServerDataManager.instance.getFriendInviteData();
		GameObject screen = GameObject.Find("Container_Friend");
		if(screen == null) yield break;
		PopUpFriendController friend = screen.GetComponent<PopUpFriendController>();
		if(friends == null){
			friend.hideModal();
			yield break;
		}
		// Facebook gives the cursors on the last page too, so asking past it brings an empty page.
		friend.inviteFBPagingBefore = pagingCursor(result, "before");
		friend.inviteFBPagingAfter = pagingCursor(result, "after");
		if(firstPage) friend.createFBInviteFriendObject(friends, GameStateManager.instance.getFriendInviteInfo().Count);
		else friend.createFBInviteFriendObject(friends);
	}

	/// <summary>
	/// The friends window's invite button: Facebook's request dialog, in which the player picks the friends
	/// to invite; the window is released whatever the dialog answers.
	/// </summary>
	public void CallFBFriendInvite(int from)
	{
		appRequest(inviteMessage, null, null, sent => {
			GameObject screen = GameObject.Find("Container_Friend");
			if(screen != null) screen.GetComponent<PopUpFriendController>().hideModal();
		});
	}

	const string inviteMessage = "Come and build your planet with me on Joy Planet!";

	// Sends an app request through a Facebook dialog; done gets 1 once it went out, 0 when the
	// dialog was closed, -1 on an error.
	private void appRequest(string message, OGActionType? action, List<string> fbIDs, System.Action<int> done)
	{
		isFBUIOpened = true;
		FacebookDelegate<IAppRequestResult> answer = result => {
			isFBUIOpened = false;
			done(!string.IsNullOrEmpty(result.Error) ? -1 : result.Cancelled ? 0 : 1);
		};
		if(action == null) FB.AppRequest(message, fbIDs, null, null, null, "", "Joy Planet", answer);
		else FB.AppRequest(message, action.Value, "heart", fbIDs, "", "Joy Planet", answer);
	}

	/// <summary>
	/// Invites the friend chosen in the friends window; the server keeps the invite by the friend's name.
	/// </summary>
	public void CallFriendInviteFBUI(List<string> fbIDs)
	{
		appRequest(inviteMessage, null, fbIDs, sent => {
			GameObject screen = GameObject.Find("Container_Friend");
			if(screen == null) return;
			PopUpFriendController friend = screen.GetComponent<PopUpFriendController>();
			if(sent == 1) StartCoroutine(ServerDataManager.instance.insertFriendInvite(friend.friendFBName));
			else if(sent == 0) friend.hideModal();
			else friend.showHeartCompletePopUp(-77);
		});
	}

	// The member ids of the friends with these Facebook ids.
	private static List<string> memberIDs(List<string> fbIDs)
	{
		Dictionary<string, string[]> status = GameStateManager.instance.getFriendStatus();
		List<string> ids = new List<string>();
		foreach(string fbID in fbIDs){
			if(status.ContainsKey(fbID)) ids.Add(status[fbID][3]);
		}
		return ids;
	}

	/// <summary>
	/// Sends a heart to friends, from the mailbox (answering a request), the friends window or a
	/// puzzle ranking row, in that order of precedence; the screen goes on with the server's record.
	/// </summary>
	public void CallHeartSendFBUI(List<string> fbIDs)
	{
		appRequest("Here is a heart for you!", OGActionType.SEND, fbIDs, sent => {
			GameObject mailbox = GameObject.Find("Container_Message");
			GameObject friend = GameObject.Find("Container_Friend");
			GameObject ranking = GameObject.Find("PuzzleStartingUI") ?? GameObject.Find("PopUp_Result");
			if(mailbox != null){
				if(sent == 1) mailbox.SendMessage("onSendHeartComplete");
				else if(sent == 0) mailbox.GetComponent<PopUpMessageController>().hideModal();
				else mailbox.GetComponent<PopUpMessageController>().showMessageCompletePopUp(-12);
			}else if(friend != null){
				if(sent == 1) StartCoroutine(ServerDataManager.instance.sendFriendHeartList(memberIDs(fbIDs), false));
				else if(sent == 0) friend.GetComponent<PopUpFriendController>().hideModal();
				else friend.GetComponent<PopUpFriendController>().showHeartCompletePopUp(-12);
			}else if(ranking != null){
				if(sent == 1) ranking.SendMessage("onSendMessageComplete");
				else ranking.SendMessage("showHeartCompletePopUp", -12);
			}
		});
	}

	/// <summary>
	/// Asks the friends checked in the friends window for a heart.
	/// </summary>
	public void CallHeartRequestFBUI(List<string> fbIDs)
	{
		appRequest("Could you send me a heart?", OGActionType.ASKFOR, fbIDs, sent => {
			GameObject screen = GameObject.Find("Container_Friend");
			if(screen == null) return;
			if(sent == 1) StartCoroutine(ServerDataManager.instance.sendFriendHeartList(memberIDs(fbIDs), true));
			else if(sent == 0) screen.GetComponent<PopUpFriendController>().hideModal();
			else screen.GetComponent<PopUpFriendController>().showHeartCompletePopUp(-88);
		});
	}

	/// <summary>
	/// Sends a ticket to the friend who asked for one in the mailbox.
	/// </summary>
	public void CallTicketSendFBUI(List<string> fbIDs)
	{
		appRequest("Here is a ticket for you!", OGActionType.SEND, fbIDs, sent => {
			GameObject mailbox = GameObject.Find("Container_Message");
			if(mailbox == null) return;
			if(sent == 1) mailbox.SendMessage("onSendTicketComplete");
			else if(sent == 0) mailbox.GetComponent<PopUpMessageController>().hideModal();
			else mailbox.GetComponent<PopUpMessageController>().showMessageCompletePopUp(-15);
		});
	}

	/// <summary>
	/// The request dialog asking the chosen friends for a ticket; once sent the server records it for the
	/// map locked at the popup's lockLevel, the rows start their cooldown and the result popup opens.
	/// </summary>
	public void CallTicketRequestFBUI(List<string> fbIDs)
	{
		isFBUIOpened = true;
		FB.AppRequest(Language.Get("T_TICKETTOFRIEND"), OGActionType.ASKFOR, "ticket", fbIDs, "ticket", Language.Get("T_TICKETREQ"), result => {
			isFBUIOpened = false;
			GameObject popup = GameObject.Find("PopUp_TicketFriends");
			if(popup == null) return;
			PopUpFriendTicketController fc = popup.GetComponent<PopUpFriendTicketController>();
			if(!string.IsNullOrEmpty(result.Error) || result.Cancelled){
				fc.showTicketCompletePopUp(-14);
				return;
			}
			List<string> memIDs = new List<string>();
			Dictionary<string, string[]> friendStatus = GameStateManager.instance.getFriendStatus();
			foreach(string fbID in result.To){
				if(friendStatus.ContainsKey(fbID)) memIDs.Add(friendStatus[fbID][3]);
			}
			fc.friendKakaoID = string.Join(",", memIDs.ToArray());
			popup.SendMessage("onSendTicketComplete");
			fc.doneTicketRequestFBUI();
			fc.showTicketCompletePopUp(14);
		});
	}
}
