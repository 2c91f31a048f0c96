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

	public void CallFBFriendList(FriendListType listType)
	{
		// completed by the Friends, messages and quests issue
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

	/// <summary>
	/// Sends hearts as Facebook requests. From a puzzle ranking row (start window or result) the popup
	/// then records the heart on the server (onSendMessageComplete → sendFriendHeart); a cancelled
	/// request gives the popup back.
	/// </summary>
	public void CallHeartSendFBUI(List<string> fbIDs)
	{
		isFBUIOpened = true;
		FB.AppRequest("A heart for you", fbIDs, data: "heart", title: "Send a heart", callback: result => {
			isFBUIOpened = false;
			bool sent = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
			GameObject ranking = GameObject.Find("PuzzleStartingUI") ?? GameObject.Find("PopUp_Result");
			if(ranking != null && !GameObject.Find("Container_Friend") && !GameObject.Find("Container_Message")){
				if(sent){
					ranking.SendMessage("onSendMessageComplete");
				}else if(ranking.GetComponent<PuzzleStartUIManager>() != null){
					ranking.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
					ranking.GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
				}else{
					ranking.GetComponent<PuzzleResultManager>().BTN_Modal.SetActive(false);
					ranking.GetComponent<PuzzleResultManager>().UI_Processing.SetActive(false);
				}
				return;
			}
			// The friend and message screens: completed by the Friends, messages and quests issue.
		});
	}

	public void CallHeartRequestFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallTicketSendFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}

	public void CallTicketRequestFBUI(List<string> fbIDs)
	{
		// completed by the Friends, messages and quests issue
	}
}
