/*
 * Fills one friend-message row in a scrolling list and handles its send and receive buttons. A
 * caller sets the internal fields first and then calls setMessageObject. That method picks the
 * localized text, icon and button from messageID (11 to 14) and turns elapseTime into a minute,
 * hour or day label. Both button handlers find the PopUpMessageController on the object named
 * Container_Message and show its modal. A send hands this row's data to that controller, while a
 * receive starts a ServerDataManager coroutine on this component and passes this GameObject along.
 */
using System;
using UnityEngine;

public class ScrollObjectMessageFriend : MonoBehaviour
{
	public UILabel 		LB_Title;
	public UILabel 		LB_Message;
	public UILabel		LB_Timer;

	public UILabel		LB_Send;
	public UILabel		LB_Receive;

	public WWWUITextureF	profileImg;
	
	public GameObject	BTN_Send;
	public GameObject	BTN_Receive;

	public GameObject       UI_Heart;
	public GameObject       UI_Ticket;

	public GameObject		RingLeft;
	public GameObject		RingRight;

	// Message Data
	internal string friendFBID;
	internal string friendMemID;
	internal string friendNickname;

	/// <summary>
	/// Passed unchanged to the controller or the server coroutine, so it is what ties a button
	/// press on this row to one stored message.
	/// </summary>
	internal int mSEQ;
	internal int messageID;
	internal int unlockLevel;

	/// <summary>
	/// Read as a count of seconds by the elapsed-time formatting below.
	/// </summary>
	internal int elapseTime;

	// Set Object
	public void setMessageObject()
	{
		// Both captions are set on every call. If messageID matches none of the four cases, the
		// title, message, icons and buttons stay as they were.
		LB_Send.text = Language.Get("T_SEND");
		LB_Receive.text = Language.Get("T_RECEIVE");

		// 하트 수신
		if(messageID == 11)
		{
			LB_Title.text = Language.Get("MSG_HEART_RECEIVE_T");
			LB_Message.text = Language.Get("MSG_HEART_RECEIVE_D").Replace("{x}", friendNickname);
			
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			
			BTN_Send.SetActive(false);
			BTN_Receive.SetActive(true);
		}
		// 하트 송신
		else if(messageID == 12)
		{
			LB_Title.text = Language.Get("MSG_HEART_SEND_T");
			LB_Message.text = Language.Get("MSG_HEART_SEND_D").Replace("{x}", friendNickname);
			
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			
			BTN_Send.SetActive(true);
			BTN_Receive.SetActive(false);
		}
		// 티켓 수신
		else if(messageID == 13)
		{
			LB_Title.text = Language.Get("MSG_TICKET_RECEIVE_T");
			LB_Message.text = Language.Get("MSG_TICKET_RECEIVE_D").Replace("{x}", friendNickname);
			
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			
			BTN_Send.SetActive(false);
			BTN_Receive.SetActive(true);
		}
		// 티켓 송신
		else if(messageID == 14)
		{
			LB_Title.text = Language.Get("MSG_TICKET_SEND_T");
			LB_Message.text = Language.Get("MSG_TICKET_SEND_D").Replace("{x}", friendNickname);
			
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			
			BTN_Send.SetActive(true);
			BTN_Receive.SetActive(false);
		}
				
		// 경과시간
		if(elapseTime < 1 * 60 * 60)
		{
			// Under one hour the time is shown in whole minutes, rounded down, with anything below
			// a minute raised to 1: 30 s gives 30/60 = 0, shown as 1. A negative value also lands
			// here, so -120 gives -2.
			int dTime = elapseTime / (1 * 60);
			if(dTime == 0)		dTime = 1;
			
			LB_Timer.text = Language.Get("MSG_ELAPSED_MINUTE").Replace("{x}", dTime.ToString());	
		}
		else if(elapseTime < 1 * 24 * 60 * 60)
		{
			// From one hour up to one day, time is shown in whole hours: 7200 s gives 7200/3600 =
			// 2.
			int dTime = elapseTime / (1 * 60 * 60);
			if(dTime == 0)		dTime = 1;

			LB_Timer.text = Language.Get("MSG_ELAPSED_HOUR").Replace("{x}", dTime.ToString());	
		}
		else
		{
			// One day and beyond, time is shown in whole days, rounded down: 90000 s gives
			// 90000/86400 = 1.
			int dTime = elapseTime / (1 * 24 * 60 * 60);
			if(dTime == 0)		dTime = 1;

			LB_Timer.text = Language.Get("MSG_ELAPSED_DAY").Replace("{x}", dTime.ToString());	
		}
	}

	// 송신	버튼
	public void sendMessage()
	{
		SoundManager.instance.playCommonSound(8);

		// 하트, 티켓 체크
		GameObject 	contMessage = GameObject.Find("Container_Message");

		// The modal is shown before messageID is checked, so it appears even when neither send
		// branch runs.
		contMessage.GetComponent<PopUpMessageController>().showModal();

		// 하트 송신
		if(messageID == 12)
		{
			PopUpMessageController pmMessage 	= GameObject.Find("Container_Message").GetComponent<PopUpMessageController>();

			pmMessage.friendFBID 				= friendFBID;
			pmMessage.mSEQ 						= mSEQ;
			// The controller keeps the friend's FB id, the message sequence and this row in its
			// own fields, so all three must be set before CallHeartSendFBUI runs.
			pmMessage.FObjectToMessage 			= gameObject;
			
			// FB로 요청
			pmMessage.CallHeartSendFBUI();

		}
		// 티켓 송신
		else if(messageID == 14)
		{
			PopUpMessageController pmMessage 	= GameObject.Find("Container_Message").GetComponent<PopUpMessageController>();
			
			pmMessage.friendFBID 				= friendFBID;
			pmMessage.mSEQ 						= mSEQ;
			pmMessage.FObjectToMessage 			= gameObject;
			
			// FB로 요청
			pmMessage.CallTicketSendFBUI();
		}
	}

	// 수신	버튼
	public void receiveMessage()
	{
		SoundManager.instance.playCommonSound(8);

		// 하트, 티켓 체크
		GameObject 	contMessage = GameObject.Find("Container_Message");

		contMessage.GetComponent<PopUpMessageController>().showModal();

		// 하트 수신
		if(messageID == 11)
		{
			// 하트체크
			if(GameStateManager.instance.getHeartMaxCount() > GameStateManager.instance.getHeartNowCount())
			{
				// A heart is claimed only while the current heart count is below the maximum.
				// Otherwise the popup below is shown, and the receive button stays visible so the
				// claim can be tried again.
				StartCoroutine(ServerDataManager.instance.getMessageHeart(mSEQ, gameObject));

				// 메시지 카운트
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(1);

				// Hidden right after the request starts, so the same message cannot be claimed
				// twice from this row.
				BTN_Receive.SetActive(false);
			}
			else
			{
				// Refusal path: no server call and no change to the message count.
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().showMessageCompletePopUp(99);
			}
		}
		// 티켓 수신
		else if(messageID == 13)
		{
			// Tickets have no cap check, so a ticket message is claimed whenever its button is
			// pressed.
			StartCoroutine(ServerDataManager.instance.getMessageTicket(mSEQ, gameObject));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(1);
			
			BTN_Receive.SetActive(false);
		}
	}
}
