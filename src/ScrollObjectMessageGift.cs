/*
 * Fills one gift-message row and claims the gift when its receive button is pressed. A caller sets
 * giftType, mSEQ, elapseTime and friendNickname, then calls setMessageObject. That method maps
 * giftType to a localized title, a message and one UI_Gift entry to switch on, and adds an
 * elapsed-time label. receiveGift maps the same giftType to a heart, ticket or general-gift
 * ServerDataManager coroutine, started on this component with this GameObject. It also updates the
 * message count on the PopUpMessageController under Container_Message. Heart-type gifts, and the
 * two types tied to the day ticket, can be refused locally before any request is made.
 */
using System;
using UnityEngine;

public class ScrollObjectMessageGift : MonoBehaviour
{
	public UILabel 		LB_Title;
	public UILabel 		LB_Message;
	public UILabel		LB_Timer;

	public UILabel		LB_Receive;

	public WWWUITextureF	profileImg;
	/// <summary>
	/// Only the package types 101 to 103 put this into the text.
	/// </summary>
	public string friendNickname;

	public GameObject	BTN_Receive;

	public GameObject		RingLeft;
	public GameObject		RingRight;

	/// <summary>
	/// Indexed by fixed positions up to 17, so the inspector array needs at least 18 entries.
	/// Several gift types share an entry: for example, 4 is used by 203, 207, 505, 506 and others.
	/// </summary>
	public GameObject[] UI_Gift;
	/// <summary>
	/// Needs at least three entries. Entry 0 is switched on for every type, and only 405 and 406
	/// swap it for entry 1 or 2.
	/// </summary>
	public GameObject[] UI_Face;

	// Message Data
	internal int mSEQ;

	/// <summary>
	/// Read as seconds by the elapsed-time formatting below.
	/// </summary>
	internal int elapseTime;

	/// <summary>
	/// Selects both the display branch in setMessageObject and the claim branch in receiveGift, so
	/// a new code must be added to both.
	/// </summary>
	internal int giftType;

	// Set Object
	public void setMessageObject()
	{
		LB_Receive.text = Language.Get("T_RECEIVE");

		// Face 0 is switched on before the branch. Nothing in this method switches UI_Gift entries
		// off, so a row must start with all of them inactive for only one icon to show.
		UI_Face[0].SetActive(true);

		// 선물 - 패키지
		if(giftType == 101)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_PACKAGE");
			// Package texts fill {x} with the sender's nickname and {y} with a localized pack
			// name: giftType 102 gives T_PACK2 and switches on UI_Gift[14].
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_PACKAGE").Replace("{x}", friendNickname).Replace("{y}", Language.Get("T_PACK1"));
			
			UI_Gift[13].SetActive(true);
		}
		else if(giftType == 102)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_PACKAGE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_PACKAGE").Replace("{x}", friendNickname).Replace("{y}", Language.Get("T_PACK2"));
			
			UI_Gift[14].SetActive(true);		
		}
		else if(giftType == 103)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_PACKAGE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_PACKAGE").Replace("{x}", friendNickname).Replace("{y}", Language.Get("T_PACK3"));
			
			UI_Gift[15].SetActive(true);
		}
		// 친구 추천
		else if(giftType == 201)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			// Invite types 201 to 207 share one title but each picks its own content key. Their
			// icon positions do not follow giftType order; for example, 204 uses entry 17.
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE1");
			
			UI_Gift[0].SetActive(true);
		}
		else if(giftType == 202)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE2");
			
			UI_Gift[1].SetActive(true);		
		}
		else if(giftType == 203)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE3");
			
			UI_Gift[4].SetActive(true);
		}
		else if(giftType == 204)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE4");
			
			UI_Gift[17].SetActive(true);
		}
		else if(giftType == 205)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE5");
			
			UI_Gift[6].SetActive(true);
		}
		else if(giftType == 206)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE6");
			
			UI_Gift[3].SetActive(true);
		}
		else if(giftType == 207)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_INVITE");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE7");
			
			UI_Gift[4].SetActive(true);
		}
		// 신규유저 에피소드 보상
		else if(giftType == 301)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_EPISODE1");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_EPISODE1");
			
			UI_Gift[5].SetActive(true);
		}
		// 카지노 미니 게임 조커 - 보상 획득 실패 시 재도전 고유번호(DB) = 401
		else if(giftType == 401)
		{
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_CASINO");
			// Type 401 reuses the first invite text and icon, and receiveGift treats it as a heart
			// like 201.
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE1");
			
			UI_Gift[0].SetActive(true);
		}
		// 카드게임
		// 로열
		else if(giftType == 405)
		{
			// The faces are set explicitly so that 405 shows only face 1, even though face 0 was
			// switched on above.
			UI_Face[0].SetActive(false);
			UI_Face[1].SetActive(true);
			UI_Face[2].SetActive(false);

			LB_Title.text = Language.Get("MSG_GIFT_TITLE_ROY");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE1");
			
			UI_Gift[0].SetActive(true);
		}
		// 코코
		else if(giftType == 406)
		{
			UI_Face[0].SetActive(false);
			UI_Face[1].SetActive(false);
			UI_Face[2].SetActive(true);

			LB_Title.text = Language.Get("MSG_GIFT_TITLE_COCO");
			LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM9");
			
			UI_Gift[7].SetActive(true);
		}

		// 시스템 선물
		else if(giftType >= 501 
		        && giftType <= 519)
		{
			// The range check sets one shared title, and the inner chain then picks the message
			// and icon. Each code from 501 to 519 has its own inner case.
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_SYSTEM");

			// 하트
			if(giftType == 501)
			{
				UI_Gift[0].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM1");
			}
			// 무료아이템
			else if(giftType == 502)
			{
				UI_Gift[1].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM2");
			}
			// 보급품
			else if(giftType == 503)
			{
				UI_Gift[2].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM3");
			}
			// 파파마시엔데
			else if(giftType == 504)
			{
				UI_Gift[3].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM4");
			}
			// 여신의 시련 리포트
			else if(giftType == 505)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM5");
			}
			// 여신의 시련 보상
			else if(giftType == 506)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM6");
			}
			// 이벤트 상품
			else if(giftType == 507)
			{
				UI_Gift[5].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM7");
			}
			// 포탈 보상
			else if(giftType == 508)
			{
				UI_Gift[6].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM8");
			}
			// 코코
			else if(giftType == 509)
			{
				UI_Gift[7].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM9");
			}
			// 코스코패키지
			else if(giftType == 510)
			{
				UI_Gift[8].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM10");
			}
			// 날라리패키지
			else if(giftType == 511)
			{
				UI_Gift[9].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM11");
			}
			// 호프패키지
			else if(giftType == 512)
			{
				UI_Gift[10].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM12");
			}
			// 카지노패키지
			else if(giftType == 513)
			{
				UI_Gift[11].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM13");
			}

			// 코코 B
			else if(giftType == 514)
			{
				UI_Gift[12].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM14");
			}
			// 코코 C
			else if(giftType == 515)
			{
				UI_Gift[12].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM15");
			}
			//각성구입혜택
			else if(giftType == 516)
			{
				UI_Gift[16].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM16");
			}
			// 대회안내
			else if(giftType == 517)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM17");
			}
			// 대회결과
			else if(giftType == 518)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM18");
			}
			// 코스프레 리포트
			else if(giftType == 519)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM19");
			}
		}
		// FMake
		else if(giftType >= 601 
		        && giftType <= 606)
		{
			// The inner chain covers 601 to 606. 601 reuses the INVITE4 text and entry 17 like
			// 204, and receiveGift groups the two the same way.
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_FMAKE");

			// 리포트
			if(giftType == 601)
			{
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE4");
				UI_Gift[17].SetActive(true);
			}
			// 쿠루미시작
			else if(giftType == 602)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_FMAKE2");
			}
			// 로이시작
			else if(giftType == 603)
			{
				UI_Gift[6].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_FMAKE3");
			}
			// 코코시작
			else if(giftType == 604)
			{
				UI_Gift[3].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_INVITE6");
			}
			// FMake 아이템 선물
			else if(giftType == 605)
			{
				UI_Gift[10].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_FMAKE4");
			}
			// FMake 하트 선물
			else if(giftType == 606)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_FMAKE5");
			}
		}
		// 출석체크 랜덤보상
		else if(giftType >= 311 
		        && giftType <= 320)
		{
			// This range overlaps no other branch, so its place in the chain does not change the
			// result. Codes 302 to 310 match nothing and leave the title and message unchanged.
			LB_Title.text = Language.Get("MSG_GIFT_TITLE_CHECK");
			
			// 천사의 이슬
			if(giftType == 311)
			{
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM9");
				UI_Gift[7].SetActive(true);
			}
			// 왕자의 코인 세트
			else if(giftType == 312)
			{
				UI_Gift[8].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM10");
			}
			// 왕자의 코인 세트
			else if(giftType == 313)
			{
				UI_Gift[9].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM11");
			}
			// 여신의 시련 리포트
			else if(giftType == 314)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM5");
			}
			// 천사의 운명 보상
			else if(giftType == 315)
			{
				UI_Gift[6].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM8");
			}
			//음의 정보
			else if(giftType == 316)
			{
				UI_Gift[2].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM3");
			}
			//왕자의 강림
			else if(giftType == 317)
			{
				UI_Gift[3].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM4");
			}
			//밤의 악몽
			else if(giftType == 318)
			{
				UI_Gift[10].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM12");
			}
			//꿈의 세계
			else if(giftType == 319)
			{
				UI_Gift[11].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM13");
			}
			// 여신들의 계절 보상
			else if(giftType == 320)
			{
				UI_Gift[4].SetActive(true);
				LB_Message.text = Language.Get("MSG_GIFT_CONTENT_SYSTEM6");
			}
		}

		// 경과시간
		if(elapseTime < 1 * 60 * 60)
		{
			// Same formatting as the friend row: under 3600 s the time is shown in whole minutes
			// with a floor of 1, so 59 s gives 1.
			int dTime = elapseTime / (1 * 60);
			if(dTime == 0)		dTime = 1;
			
			LB_Timer.text = Language.Get("MSG_ELAPSED_MINUTE").Replace("{x}", dTime.ToString());	
		}
		else if(elapseTime < 1 * 24 * 60 * 60)
		{
			// From 3600 s up to 86399 s the time is shown in hours: 5400 gives 1.
			int dTime = elapseTime / (1 * 60 * 60);
			if(dTime == 0)		dTime = 1;

			LB_Timer.text = Language.Get("MSG_ELAPSED_HOUR").Replace("{x}", dTime.ToString());	
		}
		else
		{
			// From 86400 s on the time is shown in days: 200000 gives 2.
			int dTime = elapseTime / (1 * 24 * 60 * 60);
			if(dTime == 0)		dTime = 1;

			LB_Timer.text = Language.Get("MSG_ELAPSED_DAY").Replace("{x}", dTime.ToString());	
		}
	}

	// 수신	버튼
	public void receiveGift()
	{
		// 사운드
		SoundManager.instance.playCommonSound(8);

		GameObject 	contMessage = GameObject.Find("Container_Message");

		contMessage.GetComponent<PopUpMessageController>().showModal();
		// Hidden before the branch so a repeat press cannot start a second claim. The refusal
		// paths below switch it back on, while an unmatched giftType leaves it hidden and sends
		// nothing.
		BTN_Receive.SetActive(false);

		// 선물체크
		if(giftType == 101 || giftType == 102 || giftType == 103)
		{
			// Package types use the general gift request, which also receives giftType.
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		else if(giftType == 201 || giftType == 401 || giftType == 405 || giftType == 501)
		{
			// 하트체크
			if(GameStateManager.instance.getHeartMaxCount() > GameStateManager.instance.getHeartNowCount())
			{
				// These heart-type gifts are claimed only while the current heart count is below
				// the maximum. With a maximum of 5 and a current count of 5, the refusal path runs
				// instead.
				StartCoroutine(ServerDataManager.instance.getMessageHeart(mSEQ, gameObject));
				
				// 메시지 카운트
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
			}
			else
			{
				// Refused because hearts are full: the button comes back so the gift can be
				// claimed later, and no request or count change is made.
				BTN_Receive.SetActive(true);
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().showMessageCompletePopUp(99);
			}
		}
		else if(giftType == 202)
		{
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
						
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		else if(giftType == 203)
		{
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		else if(giftType == 204 || giftType == 601)
		{
			// 204 and 601 are claimed only when getHeartDayTicket() returns 0. Any other value
			// shows showHeartFreeUsingPopUp and restores the button.
			if(GameStateManager.instance.getHeartDayTicket() != 0)
			{
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().showHeartFreeUsingPopUp();

				BTN_Receive.SetActive(true);
			}
			else
			{
				StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));

				// 메시지 카운트
				GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
			}
		}
		else if(giftType == 205)
		{		
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		else if(giftType == 206)
		{
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		else if(giftType == 207)
		{
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		// 신규유저 보상
		else if(giftType == 301)
		{
			// The new-user reward goes through the ticket request rather than the general gift
			// one, and takes no giftType.
			StartCoroutine(ServerDataManager.instance.getMessageTicket(mSEQ, gameObject));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		// 카드게임 코코
		else if(giftType == 406)
		{
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);

		}

		// 시스템 선물
		else if(giftType >= 502 
		        && giftType <= 519)
		{
			// This range starts at 502 because 501 is claimed as a heart above. Each type here
			// passes its own giftType.
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));

			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}

		// FMake
		else if(giftType >= 602 
		        && giftType <= 606)
		{
			// 601 is left out of this range because it shares the day-ticket check with 204.
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
		// 출석체크 선물
		else if(giftType >= 311 
		        && giftType <= 320)
		{
			// Attendance rewards 311 to 320 all use the general request. Codes 302 to 310 and any
			// other unmatched value fall through with no request.
			StartCoroutine(ServerDataManager.instance.getMessageGift(mSEQ, gameObject, giftType));
			
			// 메시지 카운트
			GameObject.Find("Container_Message").GetComponent<PopUpMessageController>().resetMessageCount(2);
		}
	}
}
