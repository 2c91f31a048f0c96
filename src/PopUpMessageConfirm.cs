/*
 * Sets up a confirmation popup from an integer message code, choosing which icon objects to show
 * and which localized description to put in the label. The code is read once in Start, so whoever
 * instantiates the popup (PopUpMessageController.showMessageCompletePopUp does this) must set
 * msgType before the first frame. closePopUp then finds the screen that opened the popup by
 * looking up scene object names, restores that screen's close button or overlays, shrinks the
 * popup and destroys it once the tween has run.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpMessageConfirm : MonoBehaviour 
{

	public GameObject UI_Heart;
	public GameObject UI_Ticket;
	public GameObject UI_Planet;
	public GameObject UI_Gift;
	public GameObject[] UI_FGift;
	public UILabel LB_Desc;
	public UILabel LB_BTNConfirm;

	/// <summary>
	/// Message code read only in Start. Positive codes are mostly the success form and the matching
	/// negative code is the failure form, e.g. 12 means heart sent and -12 means heart send failed.
	/// Any code with no branch below falls through to the generic unknown-message text. If no one
	/// assigns it before Start, the default 10 gives the gift-receive layout.
	/// </summary>
	internal int msgType = 10;

	/// <summary>
	/// Each branch toggles only the icons it names, so any icon a branch leaves alone keeps
	/// whatever active state the prefab was saved with.
	/// </summary>
	void Start () 
	{
		LB_BTNConfirm.text = Language.Get("T_CONFIRM","Sheet1");
		
		if(msgType == 10)			//GIFT 수신
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Gift.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_GIFTRECEIVE","Sheet1");
		}
		else if(msgType == 11)			//하트 수신
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTRECEIVE","Sheet1");
		}
		else if(msgType == 12)			//하트 송신 성공
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTSEND","Sheet1");
		}
		else if(msgType == -12)			//하트 송신 실패
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTSENDFAIL","Sheet1");
		}
		else if(msgType == 13)			//티켓 수신
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);

			// Code 13 switches to the "ticket full" text only when both checks pass. For example,
			// 3 tickets with puzzle status 0 still gets the normal receive text, and 2 tickets
			// always does.
			if(GameStateManager.instance.getTicketCount() >= 3 && GameStateManager.instance.getMyPuzzleStatus() != 0)
			{
				LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETFULL","Sheet1");
			}
			else
			{
				LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETRECEIVE","Sheet1");
			}
		}
		else if(msgType == 14)			//티켓 요청
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETREQUEST","Sheet1");
		}
		else if(msgType == -14)			//티켓 요청 실패
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETREQUESTFAIL","Sheet1");
		}
		else if(msgType == 15)			//티켓 상대방에게 전송시 
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETSEND","Sheet1");
		}
		else if(msgType == -15)			//티켓 보냈을 때 실패
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_TICKETSENDFAIL","Sheet1");
		}
		else if(msgType == 77)			//초대 성공
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_INVITE","Sheet1");
		}
		else if(msgType == -77)			//초대 실패
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_INVITATIONFAIL","Sheet1");
		}
		else if(msgType == 88)		//하트 요청 성공
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTREQUEST","Sheet1");
		}
		else if(msgType == -88)		//하트 요청 실패
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTREQUESTFAIL","Sheet1");
		}
		else if(msgType == 99)		//하트 빵빵 상태
		{
			UI_Heart.SetActive(true);
			UI_Ticket.SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_HEARTFULL","Sheet1");
		}
		else if(msgType == 101)		//선물 1
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(false);
			UI_FGift[0].SetActive(true);
			UI_FGift[1].SetActive(false);
			UI_FGift[2].SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_GIFT1","Sheet1");
		}
		else if(msgType == 102)		//선물 2
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(false);
			UI_FGift[0].SetActive(false);
			UI_FGift[1].SetActive(true);
			UI_FGift[2].SetActive(false);
			LB_Desc.text = Language.Get("MSG_CONFIRM_GIFT2","Sheet1");
		}
		else if(msgType == 103)		//선물 3
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(false);
			UI_FGift[0].SetActive(false);
			UI_FGift[1].SetActive(false);
			UI_FGift[2].SetActive(true);
			LB_Desc.text = Language.Get("MSG_CONFIRM_GIFT3","Sheet1");
		}
		else if(msgType == -16)		//게임 초대 차단
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_BLOCK_GAME","Sheet1");
		}
		else if(msgType == -17)		//초대 차단
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_BLOCK_INVITE","Sheet1");
		}
		else if(msgType == -30)		//초대 가능 수 초과
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_INVITE_EXCEED","Sheet1");

		}
		else if(msgType == -31)		//이미 초대됨
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_INVITE_ALREADY","Sheet1");

		}
		else if(msgType == -32)		//초대 횟수 초과
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_INVITE_EXCEED","Sheet1");

		}
		else
		{
			UI_Heart.SetActive(false);
			UI_Ticket.SetActive(false);
			UI_Planet.SetActive(true);
			LB_Desc.text = Language.Get("MSG_UNKNOWN","Sheet1");
		}
	}

	/// <summary>
	/// Checks the possible openers in a fixed order and handles only the first one found, so an
	/// earlier name in the chain takes priority if several exist. For the message, friend and
	/// ticket-friend screens it re-enables their close-button collider, which the caller disabled
	/// while this popup was up, and drops their modal. For the puzzle start and result screens it
	/// hides their modal and processing overlay.
	/// </summary>
	public void closePopUp()
	{
		SoundManager.instance.playCommonSound(0);
		if(GameObject.Find("Container_Message"))		//쪽지함에서 연 경우
		{
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().BTN_Close.GetComponent<BoxCollider>().enabled = true;		//버튼 다시 활성
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().hideModal();
		}
		else if(GameObject.Find("Container_Friend"))	//친구탭에서 연 경우
		{
			GameObject.Find("Container_Friend").GetComponent<PopUpFriendController>().BTN_Close.GetComponent<BoxCollider>().enabled = true;	//버튼 다시 활성
			GameObject.Find("Container_Friend").GetComponent<PopUpFriendController>().Popup_Modal.SetActive(false);
		}
		else if(GameObject.Find("PopUp_TicketFriends"))	//티켓친구 선택했을 때 연 경우
		{
			GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>().BTN_Close.GetComponent<BoxCollider>().enabled = true;
			GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>().Popup_Modal.SetActive(false);
		}
		else if(GameObject.Find("PuzzleStartingUI"))	//퍼즐 시작 화면에서 연 경우
		{
			GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
			GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().UI_Processing.SetActive(false);
		}
		else if(GameObject.Find("PopUp_Result"))		//퍼즐 결과 팝업에서 연 경우
		{
			GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>().BTN_Modal.SetActive(false);
			GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>().UI_Processing.SetActive(false);
		}
		
		// Shrinks the popup to zero over 0.2 s. The 0.25 s destroy delay lets that tween finish
		// before the object is removed.
		HOTween.To (transform, 0.2f, new TweenParms().Prop ("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		Destroy(gameObject, 0.25f);
	}

}
