/*
 * A game friend row with visit, heart send and heart request actions, plus a check box tied to the
 * friend popup's selection count. Sending and requesting each start their own countdown, 12 hours
 * for send and 6 hours for request. Update drives both countdowns from realtimeSinceStartup and
 * brings the button back when one ends. The done methods start a countdown now; the enable methods
 * resume one that has already partly elapsed.
 */
using UnityEngine;

public class ScrollObjectGameFriends : MonoBehaviour {

	public UILabel LB_puzzleLevel;
	public UILabel LB_Nickname;
	public UILabel LB_Visit;
	public UILabel LB_SendTimer;
	public UILabel LB_RequestTimer;
	public WWWUITextureF profileImg;
	public GameObject BTN_HeartSend;
	public GameObject BTN_HeartSendD;
	public GameObject BTN_HeartRequest;
	public GameObject BTN_HeartRequestD;
	public GameObject BTN_HeartOff;
	public GameObject BTN_CheckBox;
	public GameObject Timer_HeartSend;
	public GameObject Timer_HeartRequest;

	public GameObject RingLeft;
	public GameObject RingRight;
		
	internal int puzzeLevelNo;
	internal string friendMEMID;
	internal string friendFBID;
	internal string friendFBName;
	internal string friendKakaoID;
	internal string friendNickname;
	
	internal int heartSendTimer;
	internal int heartRequestTimer;
	internal int remainedSendTime;
	internal int remainedRequestTime;
	internal float resetSendTime;
	internal float resetRequestTime;
	/// <summary>
	/// True means this friend is checked and counted in the popup's friendSelectedCount; rows start
	/// checked.
	/// </summary>
	internal bool FBCallCheck = true;
	private float timeSendNow;
	private float timeRequestNow;
	
	void Start() {
		LB_Visit.text = Language.Get ("T_VISIT");
	}
	
	public void loadFriendPlanet()
	{
        SoundManager.instance.playCommonSound(8);
		GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>().Popup_Indicator.SetActive(false);
		GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>().Popup_Modal.SetActive(true);
		
		// The visit info is member id, FB name and profile image URL, stored in GameStateManager
		// before the friend planet scene loads.
		string[] friendInfo = new string[3]{friendMEMID, friendFBName, profileImg.url};
		GameStateManager.instance.setVisitFriendInfo(friendInfo);
		
		StartCoroutine(SceneCallManager.instance.LoadALevel("friendPlanet",false));
	}
	
	/// <summary>
	/// The timer flags are not cleared here, so a countdown that is still running will show its
	/// button again when it expires.
	/// </summary>
	public void disableHeartBTN()
	{
		BTN_HeartSend.SetActive(false);
		BTN_HeartSendD.SetActive(false);
		BTN_HeartRequest.SetActive(false);
		BTN_HeartRequestD.SetActive(false);
		Timer_HeartSend.SetActive(false);
		Timer_HeartRequest.SetActive(false);
		BTN_HeartOff.SetActive(true);
	}
	
	public void sendHeartRequest()
	{
        SoundManager.instance.playCommonSound(2);
		
		PopUpFriendController FC = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>();
		
		// An unchecked row is checked and counted before the request UI opens, so this friend is
		// included. The label flips to deselect all once every row is counted.
		if(!FBCallCheck) { 
			FBCallCheck = true;
			BTN_CheckBox.SetActive(true);
			FC.friendSelectedCount++;
			if(FC.friendObjectCount <= FC.friendSelectedCount) {
				FC.LB_SelectAll.text = Language.Get ("DESELECT_ALL");
			}
		}
		
		FC.CallHeartRequestFBUI();
	}
	
	public void sendHeartSend()
	{
        SoundManager.instance.playCommonSound(2);
		
		PopUpFriendController FC = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>();
		
		if(!FBCallCheck) { 
			FBCallCheck = true;
			BTN_CheckBox.SetActive(true);
			FC.friendSelectedCount++;
			if(FC.friendObjectCount <= FC.friendSelectedCount) {
				FC.LB_SelectAll.text = Language.Get ("DESELECT_ALL");
			}
		}
		
		FC.CallHeartSendFBUI();
	}
	
	public void checkFBCallBox()
	{
        SoundManager.instance.playCommonSound(2);
		// Toggling moves the popup's count by one, e.g. with 5 rows and 4 counted, checking this
		// row makes 5 and the label reads deselect all.
		PopUpFriendController FC = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>();
		if(FBCallCheck) {
			FBCallCheck = false;
			BTN_CheckBox.SetActive(false);
			FC.friendSelectedCount--;
		}
		else {
			FBCallCheck = true;
			BTN_CheckBox.SetActive(true);
			FC.friendSelectedCount++;
		}
		if(FC.friendObjectCount <= FC.friendSelectedCount) {
			FC.LB_SelectAll.text = Language.Get ("DESELECT_ALL");
		}
		else {
			FC.LB_SelectAll.text = Language.Get ("SELECT_ALL");
		}
	}
	
	public void doneHeartRequest()
	{
		BTN_HeartRequest.SetActive(false);
		Timer_HeartRequest.SetActive(true);
		heartRequestTimer = 1;
		resetRequestTime = Time.realtimeSinceStartup;
	}
	
	public void doneHeartSend()
	{
		BTN_HeartSend.SetActive(false);
		Timer_HeartSend.SetActive(true);
		heartSendTimer = 1;
		resetSendTime = Time.realtimeSinceStartup;
	}
	
	public void enableSendTimer(float timediff)
	{
		heartSendTimer = 1;
		// Backdating by timediff resumes the countdown, e.g. a timediff of 600 starts the send
		// display at 42600 seconds.
		resetSendTime = Time.realtimeSinceStartup - timediff;
		BTN_HeartSend.SetActive(false);
		Timer_HeartSend.SetActive(true);
	}
	
	public void enableReqTimer(float timediff)
	{
		heartRequestTimer = 1;
		resetRequestTime = Time.realtimeSinceStartup - timediff;
		BTN_HeartRequest.SetActive(false);
		Timer_HeartRequest.SetActive(true);
	}
	
    void Update () {
		if(heartSendTimer == 1) {
			timeSendNow = Time.realtimeSinceStartup - resetSendTime;
			// 43200 seconds is 12 hours, measured from resetSendTime.
			remainedSendTime = 43200 - (int)timeSendNow;
		
			if(remainedSendTime <= 0)
			{
				LB_SendTimer.text = "00:00:00";
				// At zero the timer is hidden and the button is shown again.
				heartSendTimer = 0;
				Timer_HeartSend.SetActive(false);
				BTN_HeartSend.SetActive(true);
			}
			else
			{
				LB_SendTimer.text = FormatSeconds(remainedSendTime);
			}
		}

		if(heartRequestTimer == 1) {
			timeRequestNow = Time.realtimeSinceStartup - resetRequestTime;
			// 21600 seconds is 6 hours. As with the send timer, reaching zero clears the flag, so
			// this branch stops running.
			remainedRequestTime = 21600 - (int)timeRequestNow;
		
			if(remainedRequestTime <= 0)
			{
				LB_RequestTimer.text = "00:00:00";
				heartRequestTimer = 0;
				Timer_HeartRequest.SetActive(false);
				BTN_HeartRequest.SetActive(true);
			}
			else
			{
				LB_RequestTimer.text = FormatSeconds(remainedRequestTime);
			}
		}
	}
	
	string FormatSeconds(int timeLimit)
    {
        // E.g. 42600 seconds gives 11 hours, 50 minutes and 0 seconds, shown as 11:50:00.
        int hour   = (timeLimit / 3600);
        int minute = (timeLimit % 3600) / 60;
        int second = (timeLimit % 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
    }
}
