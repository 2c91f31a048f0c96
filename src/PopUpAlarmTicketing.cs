/*
 * Confirms starting or finishing an agency ticketing, based on Open_Type. Start picks the layout
 * and the texts. The confirm handler calls the matching start or finish method on
 * PlanetGUIControl. Both confirm and cancel shrink the popup, reopen planet input and destroy it
 * after 0.6 s.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopUpAlarmTicketing : MonoBehaviour {
	
	public UILabel LB_Title, LB_BTNConfirm, LB_BTNCancel;
	
	public UILabel LB_Desc1, LB_Desc2;
	
	/// <summary>
	/// Element 0 is the start layout and element 1 the finish layout, so the array needs at least
	/// two entries.
	/// </summary>
	public GameObject[] UI_PayType;
	
	public GameObject BTN_Modal;
	
	internal int Open_Type = 1; // 1 - Start, 2 - Finish
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		// Any value other than 1 gets the finish layout, although the confirm handler below acts
		// for 2 only.
		if (Open_Type == 1) {
			
			UI_PayType[0].SetActive(true);
			UI_PayType[1].SetActive(false);
			LB_Desc1.text = Language.Get("TICKET_CONFIRM1", "Sheet1");
			LB_Desc2.text = Language.Get("TICKET_CONFIRM2", "Sheet1");
			LB_Desc2.gameObject.SetActive(true);
			
		} else {
			
			UI_PayType[0].SetActive(false);
			UI_PayType[1].SetActive(true);
			LB_Desc1.text = Language.Get("TICKET_CONFIRM3", "Sheet1");
			LB_Desc2.gameObject.SetActive(false);
			
		}
		
	}
	
	public void startAgencyTicketing(){
		
		SoundManager.instance.playCommonSound (0);
		
		if (Open_Type == 1) {
			PlanetGUIControl.instance.startAgencyTicketing();
		} else if (Open_Type == 2) {
			PlanetGUIControl.instance.finishAgencyTicketing();
		}
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		// Marks the popup container closed and returns camera rotation and zoom to the player.
		PlanetGUIControl.instance.popUpContainerOpen = false;
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
		Destroy(this.gameObject, 0.6f);
		
	}
	
	/// <summary>
	/// Same cleanup as confirm but without the ticketing call; Planet_Modal_GUI is turned off right
	/// away rather than after a delay.
	/// </summary>
	public void closeAlarmDialog(){
		
		SoundManager.instance.playCommonSound (0);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		PlanetGUIControl.instance.popUpContainerOpen = false;
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
		Destroy(this.gameObject, 0.6f);
		
	}
	
	IEnumerator hideMapModal() {
		
		yield return new WaitForSeconds(0.2f);
		
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive (false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive (true);
		PlanetGUIControl.instance.Container_Guage.SetActive (true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive (true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive (true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive (true);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
	}
	
}
