/*
 * A friend row showing a join entry; choosing it records the friend as the gift popup's current
 * recipient.
 */
using UnityEngine;

public class ScrollObjectFriendMake : MonoBehaviour {

	public UILabel LB_JoinTitle;
	public UILabel LB_Nickname;
	public UILabel LB_JoinDate;
	public UILabel LB_Count;
	public WWWUITextureF profileImg;
	public GameObject NewFriend;
	
	internal string friendKakaoID;
	internal string friendNickname;

	void Start() {
		LB_JoinTitle.text = Language.Get ("T_FMAKE_JOINDATE");
	}
	
	public void chooseFriend()
	{		
		PopUpFriendGiftController PGC = GameObject.Find ("PopUp_FriendGift").GetComponent<PopUpFriendGiftController>();
		// The earlier selection is reset through its ScrollObjectFriendGift component; this row's
		// own display is not changed.
		if(PGC.FObjectToSendGift != null) {
			PGC.FObjectToSendGift.GetComponent<ScrollObjectFriendGift>().resetChecked();
		}
		PGC.FObjectToSendGift = gameObject;
		PGC.friendKakaoID = friendKakaoID;
		PGC.friendNickname = friendNickname;
	}
}
