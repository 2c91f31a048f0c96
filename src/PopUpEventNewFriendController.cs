/*
 * Runs the new-friend event popup. Start shows the loading modal, records the no-show mark and
 * prints the event start date. If Facebook is logged in, it asks the server for the new-friend
 * status; if not, it offers a login button. Callers fill friendStatus through resetFriendStatus
 * and setFriendStatus, and createNewFriendObject then turns those entries into scroll rows,
 * matching each ID against the player's friend list. setRewardInfo lights stamps by friend count,
 * and closeFriendWindow chooses between the invite popup and the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Holoville.HOTween;
using UnityEngine;

public class PopUpEventNewFriendController : MonoBehaviour
{
	public GameObject[] rewardStamp;
	public UIScrollView FriendNewScrollView;
	public UITable FriendNewTable;
	public GameObject FriendNewScrollObject;
	public GameObject UI_Event;
	public GameObject BTN_FBLogin;
	public GameObject BTN_Close;
	public GameObject Popup_Modal;
	public GameObject Popup_Indicator;
	public UILabel LB_Title1;
	public UILabel LB_Title2;
	public UILabel LB_EventDate;
	public UILabel LB_NewFriend;
	public UILabel LB_FCount;

	public UILabel LB_EventDesc1;
	public UILabel LB_EventDesc2;
	public UILabel LB_Reward1;
	public UILabel LB_Reward2;
	public UILabel LB_Reward3;
	public UILabel LB_Reward4;
	public UILabel LB_Reward5;
	public UILabel LB_1Friend;
	public UILabel LB_3Friend;
	public UILabel LB_5Friend;
	public UILabel LB_7Friend;
	public UILabel LB_10Friend;

	private int FriendsCount;
	private List<string[]> friendStatus = new List<string[]>();
	private Dictionary<string, string[]> friendInfo = new Dictionary<string, string[]>();
	private bool friendInviteOpened = false;

	/// <summary>
	/// Start returns IEnumerator, so Unity runs it as a coroutine and the 0.25 s wait before the
	/// server request takes effect. Without a login, the modal is hidden and the user has to press
	/// the login button.
	/// </summary>
	private IEnumerator Start()
	{
		setLangauge();
		showModal();

		GameStateManager.instance.setMakeFriendNoShow();

		string eventDate = GameStateManager.instance.getOperationProperty(5).ToString();
		if (eventDate != string.Empty && eventDate != null)
		{
			// The property value needs at least eight digits: 12345678 is shown as (1234.56.78~).
			// A shorter value makes Substring throw.
			string _eventDate = eventDate.Substring(0, 4) + "." + eventDate.Substring(4,2) + "." + eventDate.Substring(6, 2);
			LB_EventDate.text = "(" + _eventDate +"~)";
		}
		else{
			LB_EventDate.text = string.Empty;
		}
		
		if (FacebookManager.instance.isFBLogin())
		{
			BTN_FBLogin.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			StartCoroutine(ServerDataManager.instance.getFBNewFriendMakeStatus());
		}
		else	
		{
			hideModal();
			BTN_FBLogin.SetActive(true);
		}
	}
	
	private void setLangauge()
	{
		LB_Title1.text = Language.Get("T_FMAKE_EVENT","Sheet1");
		LB_Title2.text = Language.Get("T_FMAKE_EVENT","Sheet1");
		LB_NewFriend.text = Language.Get("T_FMAKE_COUNT","Sheet1");

		LB_EventDesc1.text = Language.Get("D_FMAKE_EVENT","Sheet1");
		LB_Reward1.text = Language.Get("FRIEND_REWARD3","Sheet1");
		LB_Reward2.text = "30 " + Language.Get("T_CASH","Sheet1");
		LB_Reward3.text = Language.Get("PU_GITEM1_1","Sheet1") + " 7";
		LB_Reward4.text = Language.Get("FMAKE_REWARD4","Sheet1");
		LB_Reward5.text = "100" + Language.Get("T_CASH","Sheet1");
		LB_1Friend.text = "1 " + Language.Get("T_COUNTFRIEND","Sheet1");
		LB_3Friend.text = "3 " + Language.Get("T_COUNTFRIENDS","Sheet1");
		LB_5Friend.text = "5 " + Language.Get("T_COUNTFRIENDS","Sheet1");
		LB_7Friend.text = "7 " + Language.Get("T_COUNTFRIENDS","Sheet1");
		LB_10Friend.text = "10 " + Language.Get("T_COUNTFRIENDS","Sheet1");
	}
	
	/// <summary>
	/// Replaces the list rather than clearing it. Callers reset it before adding new entries
	/// through setFriendStatus.
	/// </summary>
	public void resetFriendStatus()
	{
		friendStatus = new List<string[]>();
	}
	
	public void setFriendStatus(string friendID, string joinDate)
	{
		// Each entry holds the friend ID at index 0 and the join date at index 1. That is the
		// layout createNewFriendObject reads.
		friendStatus.Add(new string[]{friendID, joinDate});
	}

	/// <summary>
	/// Waits 0.3 s and then requests the registered friend list. The trailing 0.01 s wait only ends
	/// the coroutine a frame later.
	/// </summary>
	private IEnumerator loadFBFriendList()
	{
		yield return new WaitForSeconds(0.3f);
		FacebookManager.instance.CallFBFriendList(FriendListType.FLT_REGISTED);
		
		yield return new WaitForSeconds(0.01f);
	}
	
	public void callFBLogin()
	{
		showModal();
		BTN_FBLogin.SetActive(false);
		// The close button stays locked during login until onFBNeedLogin or onFBLoggedin enables
		// it again.
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
	}
	
	public void onFBNeedLogin()
	{
		BTN_FBLogin.SetActive(true);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
		hideModal();
	}
	
	public void onFBLoggedin()
	{
		BTN_FBLogin.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
		hideModal();
	}

	/// <summary>
	/// Counts map to the highest threshold reached: 1, 3, 5, 7 and 10 give indexes 0 to 4. A count
	/// of 6 gives index 2 and lights stamps 0, 1 and 2; a count below 1 gives -1 and lights none.
	/// rewardStamp needs five entries.
	/// </summary>
	public void setRewardInfo(int rcount = 0)
	{
		int idx = -1;
		if(rcount >= 10)
		{
			idx = 4;
		}
		else if(rcount >= 7)
		{
			idx = 3;
		}
		else if(rcount >= 5)
		{
			idx = 2;
		}
		else if(rcount >= 3)
		{
			idx = 1;
		}
		else if(rcount >= 1)
		{
			idx = 0;
		}
		for(int i=0; i<=idx; i++)
		{
			rewardStamp[i].SetActive(true);
		}
	}
	public void createNewFriendObject(int joinCount)
	{
		int objectCount = 10;
		
		if (joinCount > 10)
		{
			// Above 10 the row count is joinCount. Example: 12 joined builds 12 rows.
			objectCount = joinCount;
		}
		
		// This local takes the name of the field, so rows are matched against a fresh friend list
		// each call and the field is not used here. Each value holds the nickname at index 0 and
		// the profile image URL at index 1.
		Dictionary<string, string[]> friendInfo = GameStateManager.instance.getMyFriendList();
		
		for (int i = 0; i < objectCount; i++)
		{
			
			GameObject scrObj = Instantiate(FriendNewScrollObject) as GameObject;
			scrObj.transform.parent = FriendNewTable.gameObject.transform;
			scrObj.transform.localPosition = Vector3.zero;
			scrObj.transform.localScale = Vector3.one;
			scrObj.GetComponent<UIDragScrollView>().scrollView = FriendNewScrollView;
			// Names are padded to three digits, so row 7 is FNScrollObject007.
			scrObj.name = "FNScrollObject" + i.ToString("D3");
			
			if (i < friendStatus.Count)
			{
				string dateString = friendStatus[i][1];
				if (friendInfo.ContainsKey(friendStatus[i][0])) //친구 프사, 닉네임 등록
				{
					scrObj.GetComponent<ScrollObjectFriendMake>().LB_Nickname.text = friendInfo[friendStatus[i][0]][0];
					scrObj.GetComponent<ScrollObjectFriendMake>().profileImg.url = friendInfo[friendStatus[i][0]][1];
					// Only characters 4 to 7 of the join date are shown: 12345678 becomes 56.78.
					scrObj.GetComponent<ScrollObjectFriendMake>().LB_JoinDate.text = dateString.Substring(4, 2) + "." + dateString.Substring(6, 2);
					scrObj.GetComponent<ScrollObjectFriendMake>().NewFriend.SetActive(true);
				}
				else
				{
					// A status entry whose ID is missing from the friend list is shown like an
					// empty slot, with only its number.
					scrObj.GetComponent<ScrollObjectFriendMake>().LB_Count.text = (i+1).ToString();
					scrObj.GetComponent<ScrollObjectFriendMake>().NewFriend.SetActive(false);
				}
			}
			else //값 없는 Default 오브젝트
			{
				scrObj.GetComponent<ScrollObjectFriendMake>().LB_Count.text = (i+1).ToString();
				scrObj.GetComponent<ScrollObjectFriendMake>().NewFriend.SetActive(false);
			}
			
		}
		
		// Lays out the new rows and returns the scroll view to its start before the loading modal
		// is removed.
		FriendNewTable.Reposition();
		FriendNewScrollView.ResetPosition();
		
		hideModal();
	}
	
	private void onNewFriendError(string status, string message)
	{
	}
	
	protected void showAlertErrorMessage(string code, string message)
	{
		string errorMessage = string.Empty;
		
		if (code != null)
		{
			errorMessage += "Error Code : " + code;
		}
		
		if (message != null)
		{
			errorMessage += "\n";
			errorMessage += "Error Message : " + message;
		}
	}
	
	public void showModal() {
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(true);
	}

	public void hideModal() {
		Popup_Indicator.SetActive(false);
		Popup_Modal.SetActive(false);
	}

	/// <summary>
	/// Waits 0.05 s before laying the table out again, for callers that change rows and need the
	/// layout a moment later.
	/// </summary>
	public IEnumerator gridReposition()
	{
		yield return new WaitForSeconds(0.05f);
		
		FriendNewTable.Reposition();
	}

	public void closeFriendWindow()
	{
		SoundManager.instance.playCommonSound(0);
		
		HOTween.To(this.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f), false).Ease(EaseType.EaseInBack));
		
		SoundManager.instance.playCommonSound(0);

		// The invite popup opens only when property 1 is non-zero and the invite flag is unset.
		// Otherwise the map is restored and popUpContainerOpen is cleared.
		if(GameStateManager.instance.getOperationProperty(1) != 0 && !GameStateManager.instance.getfriendInviteEvent())
		{
			StartCoroutine(MapGUIControl.instance.ShowFriendInvite(0.5f));
		}
		else
		{
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(showMapGUI());
		}

		// The 0.9 s delay covers the 0.4 s slide and the 0.3 s wait in showMapGUI, which runs on
		// this component and would stop when it is destroyed.
		Destroy(this.gameObject, 0.9f);
	}
	
	/// <summary>
	/// After 0.3 s, hides the planet modals and the processing UI and shows the hide group. The
	/// gauge, main map, puzzle shortcut and mileage buttons return only on the player's own planet.
	/// Camera rotation and zoom are then re-enabled.
	/// </summary>
	private IEnumerator showPlanetGUI()
	{
		yield return new WaitForSeconds(0.3f);
		
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		if (LandmarkManager.instance.isMyPlanet) {
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
			PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
			PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		}
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
	}
	
	/// <summary>
	/// Unlike the daily check version, this one leaves the gauge alone; closeFriendWindow turns it
	/// on before starting it.
	/// </summary>
	private IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3f);
		
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
	
	/// <summary>
	/// Plays the click sound and opens the community board in the external browser.
	/// </summary>
	public void openCommunity()
	{
		SoundManager.instance.playCommonSound(0);
		Application.OpenURL("http://cafe.example/community/list?menu=17");
	}
}
