/*
 * A friend row for requesting tickets, with a check box that adds to or removes from the ticket
 * popup's selected count, and a 24 hour cooldown after a request. The popup's friendSelectedCount
 * against friendObjectCount decides whether its label offers select all or deselect all. Update
 * drives the countdown from realtimeSinceStartup once ticketSendTimer is 1.
 */
using UnityEngine;

public class ScrollObjectFriendTicket : MonoBehaviour {

	public UILabel LB_Nickname;
	public UILabel LB_SendTimer;
	public UILabel LB_Request;
	public UILabel LB_Disable;
	public WWWUITextureF profileImg;
	public GameObject BTN_Request;
	public GameObject BTN_Disable;
	public GameObject BG_Timer;
	public GameObject Container_CheckBox;
	public GameObject BTN_CheckBox;
	
	internal string friendKakaoID;
	internal string friendFBID;
	internal string friendNickname;
	
	internal int remainedSendTime;
	internal int ticketSendTimer;
	internal float resetSendTime;
	/// <summary>
	/// True means this friend is checked and counted in the popup's friendSelectedCount; rows start
	/// checked.
	/// </summary>
	internal bool FBCallCheck = true;
	private float timeSendNow;


	void Start() {
		LB_Request.text = Language.Get ("T_REQUEST");
		LB_Disable.text = Language.Get ("T_MSGBLOCK");
	}
	
	public void sendTicketRequest() {
        SoundManager.instance.playCommonSound(8);
		
		PopUpFriendTicketController FC = GameObject.Find ("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>();
		
		// An unchecked row is checked and counted before the request UI opens, so this friend is
		// part of the request.
		if(!FBCallCheck) { 
			FBCallCheck = true;
			BTN_CheckBox.SetActive(true);
			FC.friendSelectedCount++;
			if(FC.friendObjectCount <= FC.friendSelectedCount) {
				FC.LB_SelectAll.text = Language.Get ("DESELECT_ALL");
			}
		}
		FC.lockLevel = GameStateManager.instance.getMyPuzzleStatus();
		FC.CallTicketRequestFBUI();
	}
	
	public void checkFBCallBox()
	{
        SoundManager.instance.playCommonSound(2);
		PopUpFriendTicketController FC = GameObject.Find ("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>();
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
	
	public void blockBTN()
	{
		BTN_Request.SetActive(false);
		BTN_Disable.SetActive(true);
	}

	public void doneTicketRequest()
	{
		BTN_Request.SetActive(false);
		BG_Timer.SetActive(true);
		Container_CheckBox.SetActive(false);
		BTN_CheckBox.SetActive(false);
		FBCallCheck = false;
		ticketSendTimer = 1;
		// The countdown runs from this moment; FBCallCheck is cleared without changing the popup's
		// selected count.
		resetSendTime = Time.realtimeSinceStartup;
	}
	
	public void enableReqTimer(float timediff)
	{
		BTN_Request.SetActive(false);
		BG_Timer.SetActive(true);
		Container_CheckBox.SetActive(false);
		BTN_CheckBox.SetActive(false);
		FBCallCheck = false;
		ticketSendTimer = 1;
		// Backdating by timediff resumes a cooldown, e.g. a timediff of 3600 starts the display at
		// 82800 seconds, shown as 23:00:00.
		resetSendTime = Time.realtimeSinceStartup - timediff;
	}
	
    void Update () {
		
		if(ticketSendTimer == 1) {
			timeSendNow = Time.realtimeSinceStartup - resetSendTime;
			// 86400 seconds is 24 hours. At zero the label holds 00:00:00 and the button shows
			// again, but ticketSendTimer stays 1, so this branch keeps running each frame.
			remainedSendTime = 86400 - (int)timeSendNow;
		
			if(remainedSendTime <= 0)
			{
				LB_SendTimer.text = "00:00:00";
				BTN_Request.SetActive(true);
			}
			else
			{
				LB_SendTimer.text = FormatSeconds(remainedSendTime);
			}
		}
		
	}
	
	string FormatSeconds(int timeLimit)
    {
        // E.g. 3725 seconds gives 1 hour, 2 minutes and 5 seconds, formatted as 01:02:05.
        int hour   = (timeLimit / 3600);
        int minute = (timeLimit % 3600) / 60;
        int second = (timeLimit % 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
    }
}
