/*
 * Runs the in-game message box. On Start it shows a loading modal, waits half a second and asks
 * ServerDataManager for member messages; createMemberMessageObject then turns the returned JSON
 * into scroll items in a friend tab and a gift/system tab. F_Msg and G_Msg count the items created
 * per tab, and resetMessageCount lowers them as items are handled and publishes the total to
 * GameStateManager and the map or planet message icon. Heart and ticket sends go out through
 * FacebookManager using friendFBID, and the completion handlers pass mSEQ and FObjectToMessage on
 * to ServerDataManager. showModal and hideModal wrap each network step, and hideModal also
 * re-enables the close button that the popups disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using Holoville.HOTween;
using Facebook.Unity;

public class PopUpMessageController : MonoBehaviour 
{
	
	/// <summary>
	/// This array and the four below are indexed by tab: 0 is the friend tab and 1 is the
	/// gift/system tab.
	/// </summary>
	public GameObject[] MessageMenuUpA;					//좌상단 메뉴
	public GameObject[] MessageContent;					//좌상단 메뉴과 대응되는 메시지 리스트
	public GameObject[] UI_NoMessage;					//탭별 메시지 없음 표시
	public GameObject[] UI_New;							//좌상단 탭별 New Sign
	public UILabel[] LB_NewCount;						//좌상단 탭별 New Sign 개수
	
	public GameObject PopUpMessageConfirm;				//프리팹 - 메시지호출
	public GameObject PopUpKakaoConfirm;				//프리팹 - 카카오 메시지 확인 팝업
	public GameObject PopupHeartFull;					//프리팹 - 하트 선물 프리미엄량 팝업
	
	public GameObject BTN_Close;						//닫기 버튼
	public GameObject BTN_FBLogin;						//FB로그인버튼
	
	public UILabel LB_Message;							//메시지 타이틀 지역화
	public UILabel LB_Message2;							//메시지 타이틀 지역화2
	public UILabel LB_FriendKeep;						//친구 메세지 보관기간
	public UILabel LB_GiftKeep;							//선물 메세지 보관기간
	
	public UILabel LB_Friend;							//친구 지역화
	public UILabel LB_Friend2;							//친구 지역화
	public UILabel LB_Gift;								//선물 지역화
	public UILabel LB_Gift2;							//선물 지역화
	
	public UILabel LB_NoMessage;						//No메세지 지역화
	public UILabel LB_NoGift;							//No선물 지역화
	
	public UIScrollView fMessageScrollView;				//친구 메세지박스 스크롤
	public UIGrid fMessageQGrid;						//친구 메세지박스 그리드
	public GameObject fMessageScrollObject;				//친구 메세지박스 스크롤뷰의 친구 하나하나 (프리팹)
	
	public UIScrollView gMessageScrollView;				//선물 메세지박스 스크롤
	public UIGrid gMessageQGrid;						//선물 메세지박스 그리드
	public GameObject gMessageScrollObject;				//선물 메세지박스 스크롤뷰의 항목 하나하나 (프리팹)
	
	public GameObject MessageModal;						//데이터 로딩시 모달을 제어한다
	public GameObject MessageModalIndicator;			//로딩아이콘
	
	/// <summary>
	/// Selection state that must be filled in from outside before a send. The heart and ticket
	/// completion handlers pass mSEQ and FObjectToMessage to ServerDataManager, and the Facebook
	/// calls use friendFBID.
	/// </summary>
	internal GameObject FObjectToMessage;				//선택된 Object - 프렌드
	internal string friendFBID;							//선택된 친구의 FB아이디
	internal int mSEQ;									//선택된 메세지시퀀스
	
	/// <summary>
	/// Number of friend items created by createMemberMessageObject, reset to zero at the start of
	/// each call and lowered by resetMessageCount(1).
	/// </summary>
	private int F_Msg;
	/// <summary>
	/// Number of gift/system items created, handled the same way as F_Msg but lowered by
	/// resetMessageCount(2).
	/// </summary>
	private int G_Msg;
	/// <summary>
	/// Friend data keyed by the friend_id string from the message JSON. Index 0 is used as the
	/// nickname, 1 as the profile image URL and 3 as the FB id.
	/// </summary>
	private   Dictionary<string, string[]> myFriendList = new Dictionary<string, string[]>();
	
	void Start () 
	{
		// Both empty-tab markers start hidden, so they appear only when createMemberMessageObject
		// or gridReposition finds a tab empty.
		UI_NoMessage[0].SetActive(false);
		UI_NoMessage[1].SetActive(false);
		setLangauge();
		showModal();
		StartCoroutine(getMemberMessageData());		//데이터 로딩시작
	}
	
	private void setLangauge()
	{
		LB_Message.text = Language.Get("T_MESSAGE","Sheet1");
		LB_Message2.text = Language.Get("T_MESSAGE","Sheet1");
		LB_Friend.text = Language.Get("T_MFRIEND","Sheet1");
		LB_Friend2.text = Language.Get("T_MFRIEND","Sheet1");
		LB_Gift.text = Language.Get("T_MGIFT","Sheet1");
		LB_Gift2.text = Language.Get("T_MGIFT","Sheet1");
		LB_FriendKeep.text = Language.Get("T_MESSAGEKEEP","Sheet1");
		LB_GiftKeep.text = Language.Get("T_GIFTKEEP","Sheet1");
		LB_NoMessage.text = Language.Get("T_NOMESSAGE","Sheet1");
		LB_NoGift.text = Language.Get("T_NOGIFT","Sheet1");
	}
	
	/// <summary>
	/// This coroutine only starts the server coroutine after the delay. It neither waits for nor
	/// handles the result.
	/// </summary>
	IEnumerator getMemberMessageData()				//서버데이터 가져오기
	{
		yield return new WaitForSeconds(0.5f);		//보기 좋게 0.5초정도 DELAY
		StartCoroutine(ServerDataManager.instance.getMemberMessageData());
	}

	/// <summary>
	/// Locks the close button and hides the login button while FacebookManager runs the login.
	/// onFBLoggedin and onFBNeedLogin both end the wait through hideModal, which also re-enables
	/// the close button. They differ only in whether the login button comes back.
	/// </summary>
	public void callFBLogin()                       //FB로그인 창 호출
	{
		showModal();
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		BTN_FBLogin.SetActive(false);
		FacebookManager.instance.CallFBLogin (NextStep.TO_FRIEND);
	}

	public void onFBLoggedin()
	{
		BTN_FBLogin.SetActive(false);
		hideModal();
	}
	public void onFBNeedLogin()
	{
		BTN_FBLogin.SetActive(true);
		hideModal();
	}
		
	/// <summary>
	/// Sends to the single friend in friendFBID, so that field must already hold the selected
	/// friend's id. The modal stays up until a later step calls hideModal.
	/// </summary>
	public void CallHeartSendFBUI()                 //FB하트 보내기 호출
	{
		showModal();
		List<string> friendIDs = new List<string>();
		friendIDs.Add(friendFBID);
		FacebookManager.instance.CallHeartSendFBUI (friendIDs);
	}
	
	public void CallTicketSendFBUI()                //FB티켓 보내기 호출
	{
		showModal();
		List<string> friendIDs = new List<string>();
		friendIDs.Add(friendFBID);
		FacebookManager.instance.CallTicketSendFBUI (friendIDs);
	}
	
	/// <summary>
	/// Hands the stored selection to the server. mSEQ and FObjectToMessage must still refer to the
	/// item that was chosen before the Facebook send.
	/// </summary>
	void onSendHeartComplete()
	{
		StartCoroutine(ServerDataManager.instance.sendMessageHeart(mSEQ, FObjectToMessage));		//하트 보내기 처리
	}
	
	void onSendTicketComplete()
	{
		StartCoroutine(ServerDataManager.instance.sendMessageTicket(mSEQ, FObjectToMessage));		//티켓 보내기 처리
	}

	/// <summary>
	/// Hides only the loading icon, leaving the modal backdrop in place, and disables the close
	/// button. The popup starts at zero scale and grows to full size after a 0.2 s delay.
	/// </summary>
	public void showKakaoConfirmPopUp(int msgType, string friendName)						//카카오 메시지 확인 팝업창
	{
		MessageModalIndicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		GameObject popup = Instantiate(PopUpKakaoConfirm) as GameObject;
		popup.name = "Poupup_MessageConfirm";
		popup.GetComponent<PopUpKakaoConfirm>().msgType = msgType;
		popup.GetComponent<PopUpKakaoConfirm>().friendName = friendName;
		popup.transform.parent = GameObject.Find("UI Root").transform;
		popup.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		popup.transform.localPosition = Vector3.zero;
		HOTween.To (popup.transform, 0.3f, new TweenParms().Prop ("localScale", new Vector3(1.0f,1.0f,1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}
	
	/// <summary>
	/// Walks message_data and builds items. Type 1 becomes a friend item, but only when logged in
	/// with a real FB user id and the sender is in the friend list; type 2 becomes a gift item.
	/// Entries with message_id 0 and any other type are skipped. Afterwards it sets the NEW badges,
	/// repositions the grids, picks the default tab, hides the ring effects on each tab's last item
	/// or shows its empty marker, publishes the counts and hides the modal.
	/// </summary>
	public void createMemberMessageObject(string JSONData)						//네트워크 작업 후 리턴된 JSON을 처리함
	{
		// A user id of "-" counts as not logged in, the same as FB.IsLoggedIn being false. In that
		// case the friend tab is marked empty and the login button is shown.
		if(!FB.IsLoggedIn|| GameStateManager.instance.getFBUserID() == "-")	//FB로그인 정보가 없는 경우 로그인 버튼 활성화
		{
			UI_NoMessage[0].SetActive(true);
			BTN_FBLogin.SetActive(true);
		}
		else
		{
			BTN_FBLogin.SetActive(false);
		}

		var _JSON = JSONNode.Parse(JSONData);
		// Each array ends up holding the RingLeft/RingRight objects of the last item created in
		// its tab. A null at index 0 means that tab received no items.
		GameObject[] RingAndBluesF = new GameObject[2];		//친구 메세지
		GameObject[] RingAndBluesG = new GameObject[2];		//선물 메세지
		F_Msg = 0;
		G_Msg = 0;
		
		myFriendList = GameStateManager.instance.getMyFriendList();

		for (int i = 0; i < _JSON["message_data"].Count; i++)					//메세지 셋팅
		{
			if(_JSON["message_data"][i]["message_id"].AsInt != 0)				//메세지 아이디가 0 이 아닐 경우 생성
			{
				if(_JSON["message_data"][i]["message_type"].AsInt == 1 && FB.IsLoggedIn && GameStateManager.instance.getFBUserID() != "-")		//친구 메세지
				{
					//친구 목록에 없는 사용자의 메세지는 스킵
					if(!myFriendList.ContainsKey(_JSON["message_data"][i]["friend_id"].Value))	continue;
					// The count is raised only after the friend-list check, so F_Msg equals the
					// number of friend items actually created.
					F_Msg++;
					GameObject messageObj = Instantiate(fMessageScrollObject) as GameObject;
					messageObj.transform.parent = fMessageQGrid.gameObject.transform;
					messageObj.transform.localPosition = Vector3.zero;
					messageObj.transform.localScale = Vector3.one;
					messageObj.GetComponent<UIDragScrollView>().scrollView = fMessageScrollView;
					// The D3 format zero-pads the JSON index, e.g. i = 7 gives MSGScrollObject007.
					// Names therefore follow message order, and entries skipped earlier leave gaps
					// in the numbering.
					messageObj.name = "MSGScrollObject" + i.ToString("D3");
					messageObj.GetComponent<ScrollObjectMessageFriend>().mSEQ = _JSON["message_data"][i]["seq"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageFriend>().friendMemID = _JSON["message_data"][i]["friend_id"].Value;
					messageObj.GetComponent<ScrollObjectMessageFriend>().messageID = _JSON["message_data"][i]["message_id"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageFriend>().unlockLevel = _JSON["message_data"][i]["u_level"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageFriend>().elapseTime = _JSON["message_data"][i]["time_diff"].AsInt;

					// The friend-list check above already guarantees this key, so this branch
					// always copies the FB id, picture URL and nickname from the friend entry.
					if(myFriendList.Count >0 && myFriendList.ContainsKey(_JSON["message_data"][i]["friend_id"].Value))
					{
						messageObj.GetComponent<ScrollObjectMessageFriend>().friendFBID = myFriendList[_JSON["message_data"][i]["friend_id"].Value][3];
						messageObj.GetComponent<ScrollObjectMessageFriend>().profileImg.url = myFriendList[_JSON["message_data"][i]["friend_id"].Value][1];
						messageObj.GetComponent<ScrollObjectMessageFriend>().friendNickname = myFriendList[_JSON["message_data"][i]["friend_id"].Value][0];
					}

					// setMessageObject is called only after every field is assigned, so it sees
					// the complete data.
					messageObj.GetComponent<ScrollObjectMessageFriend>().setMessageObject();		//내용을 채운다
					RingAndBluesF[0] = messageObj.GetComponent<ScrollObjectMessageFriend>().RingLeft;
					RingAndBluesF[1] = messageObj.GetComponent<ScrollObjectMessageFriend>().RingRight;
				}
				else if(_JSON["message_data"][i]["message_type"].AsInt == 2)		//시스템 메시지
				{
					G_Msg++;
					GameObject messageObj = Instantiate(gMessageScrollObject) as GameObject;
					messageObj.transform.parent = gMessageQGrid.gameObject.transform;
					messageObj.transform.localPosition = Vector3.zero;
					messageObj.transform.localScale = Vector3.one;
					messageObj.GetComponent<UIDragScrollView>().scrollView = gMessageScrollView;
					messageObj.name = "GiftScrollObject" + i.ToString("D3");
					
					// For system messages, message_id selects the gift kind and is stored as
					// giftType.
					int messageType = _JSON["message_data"][i]["message_id"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageGift>().mSEQ = _JSON["message_data"][i]["seq"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageGift>().elapseTime = _JSON["message_data"][i]["time_diff"].AsInt;
					messageObj.GetComponent<ScrollObjectMessageGift>().giftType = messageType;

					// Only codes 101 to 103 carry a sender. When the sender is not in the friend
					// list, a fixed placeholder nickname is used and the profile image URL is left
					// unset.
					if(messageType == 101 || messageType == 102 || messageType == 103)		//선물 메시지
					{
						if(myFriendList.Count >0 && myFriendList.ContainsKey(_JSON["message_data"][i]["friend_id"].Value))
						{
							messageObj.GetComponent<ScrollObjectMessageGift>().profileImg.url = myFriendList[_JSON["message_data"][i]["friend_id"].Value][1];
							messageObj.GetComponent<ScrollObjectMessageGift>().friendNickname = myFriendList[_JSON["message_data"][i]["friend_id"].Value][0];
						}
						else	//서버 TEST 구간에서 가있을 수 있는 구간임
						{
							messageObj.GetComponent<ScrollObjectMessageGift>().friendNickname = "Joey";
						}
					}
					messageObj.GetComponent<ScrollObjectMessageGift>().setMessageObject();
					RingAndBluesG[0] = messageObj.GetComponent<ScrollObjectMessageGift>().RingLeft;
					RingAndBluesG[1] = messageObj.GetComponent<ScrollObjectMessageGift>().RingRight;
				}
			}
		}

		if(F_Msg > 0)		//메시지별 NEW 사인처리
		{
			UI_New[0].SetActive(true);
			LB_NewCount[0].text = F_Msg.ToString();
		}
		else
		{
			UI_New[0].SetActive(false);
		}
			if(G_Msg > 0)		//메시지별 NEW 사인처리
		{
			UI_New[1].SetActive(true);
			LB_NewCount[1].text = G_Msg.ToString();
		}
		else
		{
			UI_New[1].SetActive(false);
		}
		
		//처리 순서 주의할 것..
		fMessageQGrid.Reposition();					//그리드 리포지션
		fMessageScrollView.ResetPosition();			//스크롤뷰 리포지션
		gMessageQGrid.Reposition();					//그리드 리포지션
		gMessageScrollView.ResetPosition();			//스크롤뷰 리포지션
		
		// The gift tab opens by default only when the friend tab is empty and the gift tab is not.
		// In every other case, including both tabs empty, the tab objects are left as they are and
		// only the friend retention label is shown.
		if(RingAndBluesF[0] == null && RingAndBluesG[0] != null)	//친구 항목이 없으면 시스템메시지로 디폴트 오픈
		{
			//친구가 없을 경우만 선물메뉴로 전환..
			MessageMenuUpA[1].SetActive(true);
			MessageContent[1].SetActive(true);
			MessageMenuUpA[0].SetActive(false);
			MessageContent[0].SetActive(false);
			LB_FriendKeep.gameObject.SetActive(false);
			LB_GiftKeep.gameObject.SetActive(true);
		}
		else			//그 외에는 친구메시지로 오픈
		{
			LB_FriendKeep.gameObject.SetActive(true);
			LB_GiftKeep.gameObject.SetActive(false);
		}
		
		
		//두항목다 메시지가 없을 경우에도 NO MESSAGE 처리..
		if(RingAndBluesF[0] != null)	//마지막 친구메시지의 이펙트를 숨긴다
		{
			RingAndBluesF[0].SetActive(false);
			RingAndBluesF[1].SetActive(false);
		}
		else
		{
			UI_NoMessage[0].SetActive(true);
		}
		
		if(RingAndBluesG[0] != null)	//마지막 선물메시지의 이펙트를 숨긴다
		{
			RingAndBluesG[0].SetActive(false);
			RingAndBluesG[1].SetActive(false);
		}
		else
		{
			UI_NoMessage[1].SetActive(true);
		}		
		
		// Type 0 lowers neither count, so this call only publishes the fresh counts to the badges,
		// GameStateManager and the scene icon.
		resetMessageCount(0);						//맵에 있는 말풍선 갯수 계산
		//모달로딩창 종료
		hideModal();
	}

	/// <summary>
	/// Type 1 removes one friend message, type 2 removes one gift message, and any other value just
	/// refreshes. The sum is stored in GameStateManager: with 3 friend and 2 gift messages,
	/// resetMessageCount(1) leaves 2 and 2 and stores 4. On MAP the icon is hidden when both counts
	/// are at most zero; otherwise it is shown with its count reset, and an active chip icon is
	/// moved down to y = -148. On PLANET only the icon's count is reset.
	/// </summary>
	public void resetMessageCount(int type)			//플레넷 맵 말풍선 처리
	{
		if(type == 1) F_Msg--;
		else if(type == 2) G_Msg--;

		if(F_Msg > 0)		//메시지별 NEW 사인처리
		{
			UI_New[0].SetActive(true);
			LB_NewCount[0].text = F_Msg.ToString();
		}
		else
		{
			UI_New[0].SetActive(false);
		}

		if(G_Msg > 0)		//메시지별 NEW 사인처리
		{
			UI_New[1].SetActive(true);
			LB_NewCount[1].text = G_Msg.ToString();
		}
		else
		{
			UI_New[1].SetActive(false);
		}

		GameStateManager.instance.setMessageCount(F_Msg + G_Msg);

		if(GameStateManager.instance.getCurrentScene() == "MAP")
		{
			if(F_Msg <= 0 && G_Msg <= 0)
			{
				MapGUIControl.instance.Icon_MessageComeup.SetActive(false);
			}
			else
			{
				MapGUIControl.instance.Icon_MessageComeup.SetActive(true);
				MapGUIControl.instance.Icon_MessageComeup.GetComponent<MessageComeupManager>().resetCount();
				if (MapGUIControl.instance.Icon_ChipComeup.activeSelf) 
				{
					MapGUIControl.instance.Icon_ChipComeup.transform.localPosition = new Vector3(0.0f,-148.0f,0.0f); 	// 선물Sign이 나타낫을경우 선물 재충전 시그는  내린다
				}
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "PLANET")
		{
			PlanetGUIControl.instance.Icon_MessageComeup.GetComponent<MessageComeupManager>().resetCount();
		}
	}

	public void showModal()
	{
		MessageModal.SetActive(true);
		MessageModalIndicator.SetActive(true);
	}
	
	/// <summary>
	/// Also re-enables the close-button collider, undoing the disable done by callFBLogin and the
	/// popup openers.
	/// </summary>
	public void hideModal()
	{
		MessageModalIndicator.SetActive(false);
		MessageModal.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// Unity removes destroyed objects only at the end of the frame, and this short wait (plus the
	/// one in destroyScrollObject) lets a removed item drop out of the grid before children are
	/// counted. It then hides the ring effects on the last remaining item of each tab, or shows the
	/// empty marker when none remain, and repositions both grids.
	/// </summary>
	public IEnumerator gridReposition()
	{
		yield return new WaitForSeconds(0.05f);
		if(fMessageQGrid.GetChildList().Count == 1)
		{
			fMessageQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectMessageFriend>().RingLeft.SetActive(false);
			fMessageQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectMessageFriend>().RingRight.SetActive(false);
		}
		else if(fMessageQGrid.GetChildList().Count == 0)					//아무것도 남지 않을 경우 NO MESSAGE표시
		{
			UI_NoMessage[0].SetActive(true);
		}
		else
		{
			fMessageQGrid.GetChild(fMessageQGrid.GetChildList().Count-1).gameObject.GetComponent<ScrollObjectMessageFriend>().RingLeft.SetActive(false);
			fMessageQGrid.GetChild(fMessageQGrid.GetChildList().Count-1).gameObject.GetComponent<ScrollObjectMessageFriend>().RingRight.SetActive(false);
		}
		if(gMessageQGrid.GetChildList().Count == 1)
		{
			gMessageQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectMessageGift>().RingLeft.SetActive(false);
			gMessageQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectMessageGift>().RingRight.SetActive(false);
		}
		else if(gMessageQGrid.GetChildList().Count == 0)					//아무것도 남지 않을 경우 NO MESSAGE표시
		{
			UI_NoMessage[1].SetActive(true);
		}
		else
		{
			gMessageQGrid.GetChild(gMessageQGrid.GetChildList().Count-1).gameObject.GetComponent<ScrollObjectMessageGift>().RingLeft.SetActive(false);
			gMessageQGrid.GetChild(gMessageQGrid.GetChildList().Count-1).gameObject.GetComponent<ScrollObjectMessageGift>().RingRight.SetActive(false);
		}
		fMessageQGrid.Reposition();
		gMessageQGrid.Reposition();
	}
	
	/// <summary>
	/// Removes a handled item, then after 0.02 s starts gridReposition and hides the modal. The
	/// modal is therefore hidden before gridReposition finishes its own 0.05 s wait.
	/// </summary>
	public IEnumerator destroyScrollObject(GameObject messageObject)
	{
		Destroy(messageObject);
		yield return new WaitForSeconds(0.02f);
		StartCoroutine(gridReposition());		//서브 스크롤 그리드 리포지션
		hideModal();
	}
	
	/// <summary>
	/// msgType is written right after Instantiate and before the popup's Start runs, so the popup's
	/// layout uses this code. The close button stays disabled until PopUpMessageConfirm.closePopUp
	/// finds Container_Message and re-enables it.
	/// </summary>
	public void showMessageCompletePopUp(int msgType)		//PopUpMessageConfirm을 호출함
	{
		MessageModalIndicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		GameObject popup = Instantiate(PopUpMessageConfirm) as GameObject;
		popup.name = "Poupup_MessageConfirm";
		popup.GetComponent<PopUpMessageConfirm>().msgType = msgType;
		popup.transform.parent = GameObject.Find("UI Root").transform;
		popup.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		popup.transform.localPosition = Vector3.zero;
		HOTween.To (popup.transform, 0.3f, new TweenParms().Prop ("localScale", new Vector3(1.0f,1.0f,1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}
	
	/// <summary>
	/// Passes openFrom 4 and popupID 11 to PopUpCommon. Unlike the other popups here, it tweens in
	/// with no delay.
	/// </summary>
	public void showHeartFreeUsingPopUp()					//하트 선물받기가 콤비네이션으로 일부 발생 했을 때
	{
		MessageModalIndicator.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		GameObject popup = Instantiate(PopupHeartFull) as GameObject;
		popup.name = "Poupup_MessageConfirm";
		popup.GetComponent<PopUpCommon>().openFrom = 4;
		popup.GetComponent<PopUpCommon>().popupID = 11;
		popup.transform.parent = GameObject.Find("UI Root").transform;
		popup.transform.localScale = Vector3.zero;
		popup.transform.localPosition = Vector3.zero;
		HOTween.To (popup.transform, 0.3f, new TweenParms().Prop ("localScale", new Vector3(1.0f,1.0f,1.0f)).Ease(EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Activates the header and content at index and deactivates all others, so MessageContent must
	/// be at least as long as MessageMenuUpA. Index 0 shows the friend retention label; any other
	/// index shows the gift one.
	/// </summary>
	public void showUpMenu(int index)
	{
		SoundManager.instance.playCommonSound(1);
		//버튼 배경 메뉴 토글..
		for(int i=0; i < MessageMenuUpA.Length; i++)
		{
			if(i == index)
			{
				MessageMenuUpA[i].SetActive(true);
				MessageContent[i].SetActive(true);
			}
			else
			{
				MessageMenuUpA[i].SetActive(false);
				MessageContent[i].SetActive(false);
			}
		}
		
		//선물/친구 보관함 변경
		if(index == 0)
		{
			LB_FriendKeep.gameObject.SetActive(true);
			LB_GiftKeep.gameObject.SetActive(false);
		}
		else
		{
			LB_FriendKeep.gameObject.SetActive(false);
			LB_GiftKeep.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Slides the window up to y = 1100 over 0.4 s and restores the current scene's GUI. Destroying
	/// the window after 0.9 s lets both the slide and the 0.3 s-delayed restore coroutine, which
	/// runs on this object, finish first.
	/// </summary>
	public void closeMessageWindow()
	{
		SoundManager.instance.playCommonSound(0);
		HOTween.To (this.transform, 0.4f, new TweenParms().Prop ("localPosition", new Vector3(0.0f,1100.0f,0.0f)).Ease(EaseType.EaseInBack));

		if(GameStateManager.instance.getCurrentScene() == "PLANET")
		{
			PlanetGUIControl.instance.puzzleShortCut = false;
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(showPlanetGUI());
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP")
		{
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(showMapGUI());
		}
		Destroy(gameObject, 0.9f);		//모션뒤에 객체 소멸

	}
	
	/// <summary>
	/// Runs 0.3 s after closing begins. It clears the planet modals and processing overlay, shows
	/// the planet buttons again and re-enables camera rotation and zoom.
	/// </summary>
	IEnumerator showPlanetGUI()
	{
		yield return new WaitForSeconds(0.3f);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);		//모달을 제어한다
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);		//쪽지창의 로딩을 가린다
		
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);	//플레넷 GUI를 활성한다
		PlanetGUIControl.instance.Container_Guage.SetActive(true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);			//플레넷 GUI를 활성한다
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);	//플레넷 GUI를 활성한다
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);			//플레넷 GUI를 활성한다
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;		//플레넷 이동 활성화

	}
	
	/// <summary>
	/// Runs 0.3 s after closing begins. It removes the map modal and turns the gallery swipe back
	/// on with its own modal hidden.
	/// </summary>
	IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);		//모달을 제어한다
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;			//스와잎 스크립트 활성화 시킨다
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);	//스와잎 모달 비활성화 시킨다
	}
}
