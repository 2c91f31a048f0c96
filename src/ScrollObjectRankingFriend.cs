/*
 * Backs one friend row on a ranking list and sends a heart to that friend. sendHeart copies the
 * friend's ids and this GameObject into the start-screen or result-screen manager, chosen by
 * StartOrResult, and starts that manager's FB request. doneHeartSend switches the buttons to the
 * disabled state once sending is done.
 */
using UnityEngine;

public class ScrollObjectRankingFriend : MonoBehaviour
{
	public UILabel 		LB_Nickname;
	public UILabel 		LB_Score;
	
	public UISprite		RankingMedal;
	
	public WWWUITextureF	profileImg;
	
	public GameObject	BTN_HeartSend;
	public GameObject	BTN_HeartDisable;
	public GameObject	BTN_HeartBlock;
	
	internal string friendMemID;
	internal string friendFBID;
	internal string friendNickname;
	
	internal int puzzleRanking;

	/// <summary>
	/// With any value other than 1 or 2, sendHeart plays the sound and does nothing else.
	/// </summary>
	internal int StartOrResult = 1;       // 1 => StartBtn, 2 => ResultBtn
	
	// 송신	버튼
	public void sendHeart()
	{
		
		// 사운드
		SoundManager.instance.playCommonSound(2);
		
		// 하트전송
		// Start
		if(StartOrResult == 1)
		{
			PuzzleStartUIManager pmStartPop = GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>();
			pmStartPop.friendFBID = friendFBID;
			pmStartPop.friendMemID = friendMemID;
			pmStartPop.FObjectToHeart = gameObject;
			
			// FB로 요청
			pmStartPop.CallHeartSendFBUI();
		}
		// Result
		else if(StartOrResult == 2)
		{
			PuzzleResultManager pmResultPop = GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>();
			pmResultPop.friendFBID = friendFBID;
			pmResultPop.friendMemID = friendMemID;
			pmResultPop.FObjectToHeart = gameObject;
			
			// FB로 요청
			pmResultPop.CallHeartSendFBUI();
		}
	}
	
	// 송신 완료
	public void doneHeartSend()
	{
		// Leaves only the disabled heart button visible.
		BTN_HeartSend.SetActive(false);
		BTN_HeartDisable.SetActive(true);
		BTN_HeartBlock.SetActive(false);
	}	
}
