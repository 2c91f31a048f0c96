/*
 * Shows one friend-visit help popup. On start it localizes the labels and places the mileage
 * widget by language index. setFriendVisitInfo fills the friend's name, picture and points from
 * PlanetGUIControl's friend list using friendID and mileage, so the caller must set those fields
 * first. Closing chains on to the next visit popup until friendVisitCount is reached, then hides
 * the planet and loading modals.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class PopUpFriendHelpManager : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_Desc;
	public UILabel LB_Desc2;
	public GameObject UI_Mileage;
	public WWWUITextureF profileImg;
	public UILabel LB_FriendName;
	public UILabel LB_Point;
	
	internal string friendID;
	internal int mileage;
	internal int friendIndex;
	// Use this for initialization
	void Start () {
		LB_Title.text = Language.Get("T_FRIENDHELP");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM");
		LB_Desc.text = Language.Get("VISIT_FRIEND_HELP");
		LB_Desc2.text = Language.Get("VISIT_FRIEND_HELP2");
		
		// Indexes 0 and 1 keep the widget below the text at y -56, while indexes 2–4 raise it to y
		// 8. Any other index uses index 0's spot.
		if(GameStateManager.instance.getLang() == 0)
		{
			UI_Mileage.transform.localPosition = new Vector3(0,-56,0);
		}
		else if(GameStateManager.instance.getLang() == 1)
		{
			UI_Mileage.transform.localPosition = new Vector3(-36,-56,0);
		}
		else if(GameStateManager.instance.getLang() == 2)
		{
			UI_Mileage.transform.localPosition = new Vector3(82,8,0);
		}
		else if(GameStateManager.instance.getLang() == 3)
		{
			UI_Mileage.transform.localPosition = new Vector3(139,8,0);
		}
		else if(GameStateManager.instance.getLang() == 4)
		{
			UI_Mileage.transform.localPosition = new Vector3(42,8,0);
		}
		else
		{
			UI_Mileage.transform.localPosition = new Vector3(0,-56,0);
		}
	}
	
	public void setFriendVisitInfo()
	{
		// If friendID is not in the list, the name and picture are left untouched and only the
		// points label is set.
		if(PlanetGUIControl.instance.myFriendList.ContainsKey(friendID))
		{
			LB_FriendName.text = Language.Get("VISIT_FRIEND_NAME").Replace("{x}",PlanetGUIControl.instance.myFriendList[friendID][0]);
			profileImg.url = PlanetGUIControl.instance.myFriendList[friendID][1];
			profileImg.showImgProfile();
		}
		LB_Point.text = mileage.ToString();
		
	}
	
	public void closeWindow()
	{
		SoundManager.instance.playCommonSound(CommonSoundID.CS_BUTTONBACK);
		HOTween.To(transform,0.2f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		// For example, with friendVisitCount 3 and friendIndex 1, the check 1 < 2 holds, so popup
		// 2 opens next. At index 2 the modals are hidden instead.
		if(friendIndex < PlanetGUIControl.instance.friendVisitCount -1)
		{
			friendIndex++;
			StartCoroutine(PlanetGUIControl.instance.showFriendVisitPopUp(friendIndex));
		}
		else
		{
			StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0));
			StartCoroutine(LandmarkManager.instance.hideLoadingModal(0));
		}
		Destroy(this.gameObject,1);
	}
}
