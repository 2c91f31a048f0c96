/*
 * A fixed row for the built-in friend. Its labels are localized strings, and Visit loads the
 * friend planet scene for AppConfig.FriendJoyMEMID.
 */
using UnityEngine;

public class ScrollObjectGameFriendJoy : MonoBehaviour {

	public UILabel LB_Nickname;
	public UILabel LB_Expression;
	public UILabel LB_Visit;

	public GameObject RingLeft;
	public GameObject RingRight;
	
	void Start () {
		LB_Nickname.text = Language.Get("FRIENDNAME_JOY");
		LB_Expression.text = Language.Get("FRIENDNAME_EXPRESSION");
		LB_Visit.text = Language.Get("T_VISIT");
	}
	
	public void loadFriendPlanet()
	{
        SoundManager.instance.playCommonSound(8);
		GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>().Popup_Indicator.SetActive(false);
		GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController>().Popup_Modal.SetActive(true);
		string friendName = Language.Get("FRIENDNAME_JOY");
		// This uses the same layout as other friend visits: member id, display name and image URL,
		// with the URL left empty here.
		string[] friendInfo = new string[3]{AppConfig.FriendJoyMEMID, friendName, string.Empty};
		GameStateManager.instance.setVisitFriendInfo(friendInfo);
		
		StartCoroutine(SceneCallManager.instance.LoadALevel("friendPlanet",false));
	}

}
