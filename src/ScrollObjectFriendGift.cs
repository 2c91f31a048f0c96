/*
 * A friend row for picking one gift recipient. Choosing it copies the friend's ids into the
 * PopUp_FriendGift controller and swaps the choose button for a checked mark.
 */
using UnityEngine;

public class ScrollObjectFriendGift : MonoBehaviour {

	public UILabel LB_Nickname;
	public UILabel LB_Choose;
	public UILabel LB_Checked;
	public WWWUITextureF profileImg;
	public GameObject BTN_Choose;
	public GameObject BTN_Checked;
	
	internal string friendKakaoID;
	internal string friendNickname;
	
	void Start() {
		LB_Choose.text = Language.Get ("T_CHOOSE");
		LB_Checked.text = Language.Get ("T_CHECKED");
		BTN_Choose.SetActive(true);
		BTN_Checked.SetActive(false);
	}
	
	public void chooseFriend()
	{
        SoundManager.instance.playCommonSound(8);
		PopUpFriendGiftController PGC = GameObject.Find ("PopUp_FriendGift").GetComponent<PopUpFriendGiftController>();
		// Only one row stays checked: the previously chosen row is reset before this one takes its
		// place. A null selection means none was chosen yet.
		if(PGC.FObjectToSendGift != null) {
			PGC.FObjectToSendGift.GetComponent<ScrollObjectFriendGift>().resetChecked();
		}
		PGC.FObjectToSendGift = gameObject;
		PGC.friendKakaoID = friendKakaoID;
		PGC.friendNickname = friendNickname;
		BTN_Choose.SetActive(false);
		BTN_Checked.SetActive(true);
	}
	
	public void resetChecked()
	{
		BTN_Choose.SetActive(true);
		BTN_Checked.SetActive(false);
	}
	
	
}
