/*
 * Asks the player to confirm reselling a placed landmark, showing its name and the resell amount.
 * Confirm reads the landmark's ID, upgrade level and key from LMSelf and passes them to the server
 * resell coroutine behind a processing indicator. Cancel shrinks the popup and, after 0.2 s,
 * restores the planet HUD.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopUpAlarmResell : MonoBehaviour {
	
	public UILabel LB_Title, LB_BTNConfirm, LB_BTNCancel;
	
	public UILabel LB_Desc, LB_Desc2;
	
	public UILabel LB_ResellCost;
	
	/// <summary>
	/// LMSelf, the ID, the name and the cost are set by the creator before Start runs; Start reads
	/// the name and cost, and landmarkResell reads LMSelf.
	/// </summary>
	internal GameObject LMSelf;
	internal string SELECTED_LM_ID;
	internal string SELECTED_LM_NAME;
	internal int RESELL_COST;
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_RESELL", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		LB_Desc.text = Language.Get("ITEM_FOR_WHAT", "Sheet1").Replace("{x}", SELECTED_LM_NAME);
		LB_Desc2.text = Language.Get("ITEM_FOR_RESELL", "Sheet1");
		
		// "N0" adds group separators and drops decimals, so 12500 shows as "12,500" under an
		// English culture.
		LB_ResellCost.text = RESELL_COST.ToString("N0");
		
	}
	
	public void landmarkResell(){
		
		SoundManager.instance.playCommonSound (0);
		
		// The landmark ID is the first nine characters of the object's name; a shorter name makes
		// Substring throw ArgumentOutOfRangeException.
		string LAND_ID = LMSelf.name.Substring (0, 9);
		int LAND_LEVEL = LMSelf.GetComponent<SnappingObjects> ().LM_Upgrade;
		int LAND_INDEX = (int)LMSelf.GetComponent<SnappingObjects> ().LM_Key;
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));

		// The indicator's title index is set before the indicator is activated.
		PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
		PlanetGUIControl.instance.UI_Processing.SetActive(true);
		// The resell coroutine runs on this component, and landmarkResell does not destroy the
		// popup, so the coroutine is not cut short by this object's own destruction.
		StartCoroutine (ServerDataManager.instance.landmarkResell(LAND_ID, LAND_INDEX, LAND_LEVEL, LMSelf));
		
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
	/// Restores the planet HUD, buttons and camera control 0.2 s after the shrink starts.
	/// </summary>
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
