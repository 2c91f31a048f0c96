/*
 * Shows a "not enough currency" alarm whose message and target shop tab depend on COST_TYPE.
 * Confirm opens the matching shop in the planet, puzzle or map scene. Cancel restores that scene's
 * modal state after 0.2 s. Both handlers destroy the popup after 0.6 s.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopUpAlarmNotEnough : MonoBehaviour {
	
	public UILabel LB_Title, LB_BTNConfirm, LB_BTNCancel;
	
	public UILabel LB_Desc1, LB_Desc2;
	
	public GameObject BTN_Modal;
	
	/// <summary>
	/// 1, 2 and 3 pick the coin, cash and gem messages; the creator must set it before Start runs.
	/// Other values leave LB_Desc1 with its prefab text.
	/// </summary>
	internal int COST_TYPE = 1;
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		if (COST_TYPE == 1) {
			LB_Desc1.text = Language.Get("SHOP_LACKOF_COIN", "Sheet1");
		} else if (COST_TYPE == 2) {
			LB_Desc1.text = Language.Get("SHOP_LACKOF_CASH", "Sheet1");
		} else if (COST_TYPE == 3) {
			LB_Desc1.text = Language.Get("SHOP_LACKOF_GEM", "Sheet1");
		}
		
		LB_Desc2.text = Language.Get("SHOP_ALARM_REFILL", "Sheet1");
		
	}
	
	public void showShopCoinMenu(){
		
		SoundManager.instance.playCommonSound (0);
		// Turns on BTN_Modal before the shop opens.
		BTN_Modal.SetActive(true);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));

		// Scene names "PLANET", "PUZZLE" and "MAP" each open a shop in their own way; any other
		// scene only shrinks and destroys the popup.
		if (GameStateManager.instance.getCurrentScene() == "PLANET") {
			
			// On the planet, COST_TYPE 1, 2 and 3 open shop tabs 2, 1 and 8.
			if (COST_TYPE == 1) {
				PlanetGUIControl.instance.ShowShopMenu(2);
			} else if (COST_TYPE == 2) {
				PlanetGUIControl.instance.ShowShopMenu(1);
			} else if (COST_TYPE == 3) {
				PlanetGUIControl.instance.ShowShopMenu(8);
			} 
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			
		} else if (GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			
			// Looks up "PopUp_OutOfTurn" by name; if that object is not active in the scene, Find
			// returns null and the GetComponent call throws.
			GameObject.Find ("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().UI_Processing.SetActive(true);
			// In the puzzle scene the shop is always opened with arguments 6 and 1, whatever
			// COST_TYPE is.
			StartCoroutine(PuzzleGUIControl.instance.ShowShopMenuPuzzleStart(6, 1));
			
		} else if (GameStateManager.instance.getCurrentScene() == "MAP") {
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.ShowShopMenu(1);
		}
		
		// The 0.6 s delay outlasts the 0.2 s shrink tween.
		Destroy(this.gameObject, 0.6f);
		
	}
	
	public void closeAlarmDialog(){
		
		SoundManager.instance.playCommonSound (0);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		StartCoroutine(hideMapModal());
		
		Destroy(this.gameObject, 0.6f);
		
	}
	
	/// <summary>
	/// After 0.2 s, undoes the modal state for whichever scene is current. On the planet this
	/// re-enables the HUD groups, the buttons and camera rotation and zoom.
	/// </summary>
	IEnumerator hideMapModal() {
		
		yield return new WaitForSeconds(0.2f);
		if (GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.Planet_Modal.SetActive(false);
			PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
			PlanetGUIControl.instance.UI_Processing.SetActive (false);
			PlanetGUIControl.instance.Container_HideGroup.SetActive (true);
			PlanetGUIControl.instance.Container_Guage.SetActive (true);
			PlanetGUIControl.instance.BTN_MainMap.SetActive (true);
			PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive (true);
			PlanetGUIControl.instance.BTN_Mileage.SetActive (true);
			PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		} else if (GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			GameObject.Find ("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().BTN_Modal.SetActive(false);
		} else if (GameStateManager.instance.getCurrentScene() == "MAP") {
			PopUpTicketManager.instance.popupModal.SetActive(false);
		}
		
	}
	
}
