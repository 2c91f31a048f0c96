/*
 * A friend row for sending an invite. The button shows the friend popup's modal, hands it the
 * friend's name and this row, then calls its invite UI with the friend's FB ID. The three button
 * methods each hide the invite button and show the disabled one, differing only in the label text.
 */
using UnityEngine;

public class ScrollObjectFriendInvite : MonoBehaviour {

	public UILabel LB_Nickname;
	public UILabel LB_Invite;
	public UILabel LB_Disable;
	public WWWUITextureF profileImg;
	public GameObject BTN_Invite;
	public GameObject BTN_Disable;
	
	internal string friendKakaoID;
	internal string friendNickname;
	internal string friendFBID;
	internal string friendFBName;

	void Start() {
		LB_Invite.text = Language.Get ("T_INVITE2");
		LB_Disable.text = Language.Get ("T_INVITEOK");
	}


	public void sendInviteMessage()
	{
        SoundManager.instance.playCommonSound(8);
		PopUpFriendController FC = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>();
		FC.showModal();
		FC.friendFBName = friendFBName;
		FC.FObjectToDestroy = gameObject;
		FC.CallFriendInviteFBUI(friendFBID);
	}

	public void diableBTN()
	{
		BTN_Invite.SetActive(false);
		BTN_Disable.SetActive(true);
		LB_Disable.text = Language.Get ("T_DISABLE");
	}
	
	public void invitedBTN()
	{
		BTN_Invite.SetActive(false);
		BTN_Disable.SetActive(true);
		LB_Disable.text = Language.Get ("T_INVITEOK");
	}
	
	public void blockBTN()
	{
		BTN_Invite.SetActive(false);
		BTN_Disable.SetActive(true);
		LB_Disable.text = Language.Get ("T_MSGBLOCK");
	}
}
