/*
 * Shows the ticket alarm, choosing its description by whether the player holds at least three
 * tickets. The close button shrinks the popup and hides the planet modal. The main-map button
 * shrinks the popup and loads the main map scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpAlarmNeedTicket : MonoBehaviour {
	
	public UILabel LB_Title, LB_Desc, LB_Confirm, LB_Cancel;
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		LB_Confirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_Cancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		// Three or more tickets selects DESC4; zero to two selects DESC3.
		if (GameStateManager.instance.getTicketCount() >= 3) {
			LB_Desc.text = Language.Get("TICKET_POPUP_DESC4", "Sheet1");
		} else {
			LB_Desc.text = Language.Get("TICKET_POPUP_DESC3", "Sheet1");
		}
		
	}
	
	public void closePopUp(){
		
		SoundManager.instance.playCommonSound(0);
		
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		// The planet modal is hidden after 0.2 s, matching the length of the shrink tween.
		StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0.2f));

		// Destroyed at 0.25 s, just after the 0.2 s tween ends.
		Destroy(gameObject, 0.25f);
		
	}
	
	public void goToMainMap(){
		
		SoundManager.instance.playCommonSound(0);
		
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));

		StartCoroutine(SceneCallManager.instance.LoadALevel("mainMapSelect" , false));
		
		Destroy(gameObject, 0.25f);
		
	}
	
}
