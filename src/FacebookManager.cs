using UnityEngine;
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
		if(step == NextStep.TO_FRIEND) CallFBFriendList(FriendListType.FLT_REGISTED);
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

	public void CallFBLoginForPublish()
	{
		// completed by the Puzzle board issue (overtake boast)
	}

	public void postBoastScreenshot(string friendName, byte[] screenshot)
	{
		// completed by the Puzzle board issue (overtake boast)
	}

	/// <summary>
	/// The player's Facebook friends who play (id → {name, picture}), for the friend screens that are
	/// open; the rows take the game records (level, member number, cooldowns) that GameStateManager holds
	/// from the server. Without a list the screens are told to log in.
	/// </summary>
	public void CallFBFriendList(FriendListType listType)
	{
		FB.API("/me/friends?fields=id,name,picture&limit=5000", HttpMethod.GET, result => {
			GameObject friend = GameObject.Find("Container_Friend");
			GameObject ticket = GameObject.Find("PopUp_TicketFriends");
			if(!string.IsNullOrEmpty(result.Error) || result.ResultList == null){
				if(friend != null) friend.SendMessage("onFBNeedLogin");
				if(ticket != null) ticket.SendMessage("onFBNeedLogin");
				return;
			}
			Dictionary<string, string[]> friends = new Dictionary<string, string[]>();
			foreach(object o in result.ResultList){
				IDictionary<string, object> f = o as IDictionary<string, object>;
				if(f == null) continue;
				string pictureURL = string.Empty;
				object picture, data, url;
				if(f.TryGetValue("picture", out picture) && picture is IDictionary<string, object>
				   && ((IDictionary<string, object>)picture).TryGetValue("data", out data) && data is IDictionary<string, object>
				   && ((IDictionary<string, object>)data).TryGetValue("url", out url)){
					pictureURL = url.ToString();
				}
				friends[f["id"].ToString()] = new string[]{ f["name"].ToString(), pictureURL };
			}
			if(friend != null){
				friend.GetComponent<PopUpFriendController>().createFBFriendObject(friends);
				friend.GetComponent<PopUpFriendController>().onFBFriendGetComplete();
			}
			if(ticket != null) ticket.GetComponent<PopUpFriendTicketController>().createFBFriendObject(friends);
		});
	}

	public void CallFBInviteFriendList()
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallFBInviteFriendListPaging(string after)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallFBFriendInvite(int from)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallFriendInviteFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallHeartSendFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallHeartRequestFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallTicketSendFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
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
