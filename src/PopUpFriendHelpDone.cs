/*
 * Fills in the friend-help-done message on start and moves the coin icon horizontally according to
 * the language index from GameStateManager, so the icon lines up beside the localized text.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpFriendHelpDone : MonoBehaviour {

	public UILabel LB_Desc;
	public GameObject UICoin;
	
	// Use this for initialization
	void Start () {
		LB_Desc.text = Language.Get("POPUP_FRIEND_HELPDONE");
		
		// Each index 0–4 has its own x offset at y -5, and any other index falls back to -118, the
		// same spot as index 0.
		if(GameStateManager.instance.getLang() == 1)
		{
			UICoin.transform.localPosition = new Vector3(-80,-5,0);
		}
		else if(GameStateManager.instance.getLang() == 0)
		{
			UICoin.transform.localPosition = new Vector3(-118,-5,0);
		}
		else if(GameStateManager.instance.getLang() == 2)
		{
			UICoin.transform.localPosition = new Vector3(43,-5,0);
		}
		else if(GameStateManager.instance.getLang() == 3)
		{
			UICoin.transform.localPosition = new Vector3(40,-5,0);
		}
		else if(GameStateManager.instance.getLang() == 4)
		{
			UICoin.transform.localPosition = new Vector3(-27,-5,0);
		}
		else
		{
			UICoin.transform.localPosition = new Vector3(-118,-5,0);
		}
		
	}
	
}
