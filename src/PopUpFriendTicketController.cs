using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class PopUpFriendTicketController : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_Title2;
	public UILabel LB_Desc;
	public UILabel LB_BTNInvite;
	public UILabel LB_SelectAll;
	
	public UIScrollView FriendListScrollView;
	public UITable FriendRequestTable;
	public GameObject PopUpMessageConfirm;
	public GameObject FriendRequestScrollObject;
	public GameObject LB_NoFriend;
	public GameObject BTN_InviteFriend;

	public GameObject Popup_Modal;
	public GameObject Popup_Indicator;
	public GameObject BTN_Close;
	public GameObject BTN_SelectAll;
	public GameObject BTN_FBLogin;
	public GameObject PopUpKakaoConfirm;
	
	Dictionary<string,int> friendTicketStatus = new Dictionary<string,int>();

	internal GameObject FObjectToTicket = null;
	internal string friendKakaoID;
	internal string friendFBID;
	internal int lockLevel;

	internal int friendObjectCount = 0;
	internal int friendSelectedCount = 0;
	int appFriendsCount = 0;
	
	// Use this for initialization
	void Start () {
		LB_Title.text = Language.Get("T_TICKETTOFRIEND");
		LB_Title2.text = Language.Get("T_TICKETTOFRIEND");
		LB_Desc.text = Language.Get("T_INVITEDESC");
		LB_BTNInvite.text = Language.Get("T_INVITE");
		LB_SelectAll.text = Language.Get("DESELECT_ALL");

		LB_NoFriend.SetActive(false);
		BTN_InviteFriend.SetActive(false);
		showModal();
		
		if(!FacebookManager.instance.isFBLogin() || GameStateManager.instance.getFBUserID() == "-")
		{
			BTN_FBLogin.SetActive (true);
			FriendRequestTable.gameObject.SetActive (false);
			hideModal();
		}
		else
		{
			BTN_FBLogin.SetActive (false);
			StartCoroutine(loadFBFriendList());
		}

		BTN_SelectAll.SetActive (false);


	}
	
	public void callFBLogin()
	{
#if !UNITY_WEBGL
		showModal();
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		BTN_FBLogin.SetActive (false);
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
#endif
	}

	public void onFBLoggedin()
	{
#if !UNITY_WEBGL
		BTN_FBLogin.SetActive (false);
		FriendRequestTable.gameObject.SetActive (true);
#endif
	}
	
	public void onFBNeedLogin()
	{
#if !UNITY_WEBGL
		BTN_FBLogin.SetActive (true);
		hideModal();
#endif
	}

	IEnumerator loadFBFriendList()
	{
#if !UNITY_WEBGL
		yield return new WaitForSeconds(0.3f);

		FacebookManager.instance.CallFBFriendList(FriendListType.FLT_UNREGISTED_READY);
		yield return new WaitForSeconds(0.01f);
#endif
	}
	
	public void CallTicketRequestFBUI()
	{
#if !UNITY_WEBGL
		showModal();
		ScrollObjectFriendTicket[] forContent = FriendRequestTable.GetComponentsInChildren<ScrollObjectFriendTicket>();
		List<string> listReceiverID = new List<string>();
		for(int i = 0; i < forContent.Length; i ++)
		{
			if(forContent[i].FBCallCheck && forContent[i].ticketSendTimer !=1)
			{
				listReceiverID.Add(forContent[i].friendFBID);
			}
		}
		FacebookManager.instance.CallTicketRequestFBUI(listReceiverID);
#endif
	}

	public void doneTicketRequestFBUI()
	{
#if !UNITY_WEBGL
		ScrollObjectFriendTicket[] RquestObjects = FriendRequestTable.GetComponentsInChildren<ScrollObjectFriendTicket>();
		for(int i = 0; i < RquestObjects.Length; i ++)
		{
			if(RquestObjects[i].FBCallCheck)
			{
				RquestObjects[i].doneTicketRequest();
			}
		}
#endif
	}
	
	void onSendTicketComplete()
	{
		
		StartCoroutine(ServerDataManager.instance.requestFriendTicket(friendKakaoID, lockLevel));
	}
	
	public void createFBFriendObject(Dictionary<string,string[]> friendInfo)
	{
		friendTicketStatus = GameStateManager.instance.getFriendTicketStatus();
		Dictionary<string,string[]> friendStatus = GameStateManager.instance.getFriendStatus();
		int totalCount = friendStatus.Count;
		friendObjectCount = totalCount;
		friendSelectedCount = totalCount;
		int i = 1;
		foreach(KeyValuePair<string, string[]> iFriend in friendInfo)
		{
			string keyID = iFriend.Key.ToString();

			if(!friendStatus.ContainsKey(keyID))
			{
				continue;
			}
			
			string fbUID = friendStatus[keyID][3];
			
			GameObject o = (GameObject)Instantiate(FriendRequestScrollObject);
			o.transform.parent = FriendRequestTable.gameObject.transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localScale = Vector3.one;
			o.GetComponent<UIDragScrollView>().scrollView = this.FriendListScrollView;
			
			o.name = "FRScrollObject" + i.ToString("D3");


			int userTimer = 0;
			if(friendTicketStatus.ContainsKey(fbUID))
			{
				userTimer = friendTicketStatus[fbUID];
			}

			print(iFriend.Key.ToString()+"============= friends name:"+userTimer);

			o.GetComponent<ScrollObjectFriendTicket>().profileImg.url = iFriend.Value[1].ToString();

			o.GetComponent<ScrollObjectFriendTicket>().friendFBID = keyID;
			o.GetComponent<ScrollObjectFriendTicket>().LB_Nickname.text = iFriend.Value[0].ToString();
			o.GetComponent<ScrollObjectFriendTicket>().friendNickname = iFriend.Value[0].ToString();

			if(userTimer != 0)
			{
				o.GetComponent<ScrollObjectFriendTicket>().enableReqTimer(userTimer);
			}
			BTN_SelectAll.SetActive(true);
			i++;
		}
		FriendRequestTable.Reposition();
		FriendListScrollView.ResetPosition();
		hideModal();
	}
	
	public void selectAllNone()
	{
		SoundManager.instance.playCommonSound(CommonSoundID.CS_BUTTON);
		ScrollObjectFriendTicket[] RquestObjects = FriendRequestTable.GetComponentsInChildren<ScrollObjectFriendTicket>();
		if(friendObjectCount == friendSelectedCount)
		{
			friendSelectedCount = 0;
			for(int i =0; i < RquestObjects.Length;i++)
			{
				RquestObjects[i].FBCallCheck = false;
				RquestObjects[i].BTN_CheckBox.SetActive(false);
			}
			LB_SelectAll.text = Language.Get("SELECT_ALL");
		}
		else
		{
			friendSelectedCount = friendObjectCount;
			for(int i =0; i < RquestObjects.Length;i++)
			{
				RquestObjects[i].FBCallCheck = true;
				RquestObjects[i].BTN_CheckBox.SetActive(true);
			}
			LB_SelectAll.text = Language.Get("DESELECT_ALL");
		}
	}

	public void showFriendWindow()
	{
		StartCoroutine(hideSelfNshowFriendInvite());
	}
	
	IEnumerator hideSelfNshowFriendInvite()
	{
		
		HOTween.To(transform,0.3f,new TweenParms().Prop("localPosition", new Vector3(0,1100,0)).Ease(EaseType.EaseInBack));
		MapGUIControl.instance.popUpContainerOpen = false;
		MapGUIControl.instance.Container_Guage.SetActive(true);
		StartCoroutine(showMapGUI());
		Destroy(this.gameObject,0.5f);
		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.ShowFriendMenu(FriendMenuState.FMS_FRIEND_HELP);

	}
	
	public void showTicketCompletePopUp(int msgType)
	{
		Popup_Indicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		GameObject o = (GameObject)Instantiate(PopUpMessageConfirm);
		o.GetComponent<PopUpMessageConfirm>().msgType = msgType;
		o.transform.parent = GameObject.Find("UI Root").transform;
		o.transform.localScale = new Vector3(0,0,0);
		o.transform.localPosition = Vector3.zero;
		HOTween.To(o.transform,0.3f,new TweenParms().Prop("localScale", new Vector3(1,1,1)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}
	
	public void showKakaoConfirmPopUp(int msgType, string friendName)
	{
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(false);
		GameObject o = (GameObject)Instantiate(PopUpKakaoConfirm);
		o.GetComponent<PopUpKakaoConfirm>().msgType = msgType;
		o.GetComponent<PopUpKakaoConfirm>().friendName = friendName;
		o.transform.parent = GameObject.Find("UI Root").transform;
		o.transform.localScale = new Vector3(0,0,0);
		o.transform.localPosition = Vector3.zero;
		HOTween.To(o.transform,0.3f,new TweenParms().Prop("localScale", new Vector3(1,1,1)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}
	
	public void showModal()
	{
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(true);
	}
	
	public void hideModal()
	{
		Popup_Modal.SetActive(false);
		Popup_Indicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void closeFriendWindow()
	{
		SoundManager.instance.playCommonSound(CommonSoundID.CS_BUTTONBACK);
		
		HOTween.To(transform,0.4f,new TweenParms().Prop("localPosition", new Vector3(0,1100,0)).Ease(EaseType.EaseInBack));
		if(GameStateManager.instance.getCurrentScene() ==  "PLANET")
		{
			if(GameObject.Find("Container_BonusQ"))
			{
				PlanetGUIControl.instance.Container_Modal_Sub.SetActive(false);
			}
			else
			{
				PlanetGUIControl.instance.popUpContainerOpen = false;
				PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
				PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
				PlanetGUIControl.instance.Container_Guage.SetActive(true);
				PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
			}
		}
		else if(GameStateManager.instance.getCurrentScene() ==  "MAP")
		{
			if(GameObject.Find("Container_BonusQ"))
			{
				MapGUIControl.instance.Container_Modal_Sub.SetActive(false);
			}
			else
			{
				MapGUIControl.instance.popUpContainerOpen = false;
				MapGUIControl.instance.Container_Guage.SetActive(true);
				StartCoroutine(showMapGUI());
			}
		}
		Destroy(this.gameObject,0.9f);
	}
	
	IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
}
