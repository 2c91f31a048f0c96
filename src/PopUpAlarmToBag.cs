/*
 * Shows a confirmation dialog for moving a placed landmark into the bag. Start picks its texts by
 * popUpID, and the caller supplies LMSelf and the SELECTED_* values that moveToBag and
 * setToBagText read. moveToBag either reports a full bag or shows the processing indicator and
 * hands the move to ServerDataManager.landmarkToBag. closeAlarmDialog shrinks the dialog and then
 * restores the planet screen's controls before the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopUpAlarmToBag : MonoBehaviour
{
	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_BTNCancel;
	
	public UILabel LB_Desc;
	public UILabel LB_Desc2;
	public UILabel LB_DescSub;
	
	/// <summary>
	/// Choosing texts: 1 fills the title, second description and sub line; 2 fills the first
	/// description and the alarm title; any other value leaves those labels as they are and sets
	/// only the two buttons.
	/// </summary>
	public int popUpID;
	
	/// <summary>
	/// The caller assigns these before the buttons are used; moveToBag reads the key from LMSelf's
	/// SnappingObjects component and passes LMSelf on to the server coroutine.
	/// </summary>
	internal GameObject LMSelf;
	internal string SELECTED_LM_ID, SELECTED_LM_NAME;
	internal int SELECTED_LM_UPGRADE;
	
	void Start()
	{
		if(popUpID == 1)
		{
			LB_Title.text = Language.Get("T_TOBAG", "Sheet1");
			LB_Desc2.text = Language.Get("ITEM_FOR_TOBAG", "Sheet1");
			LB_DescSub.text = Language.Get("ITEM_FOR_TOBAG2", "Sheet1");	
		}
		else if(popUpID == 2)
		{
			LB_Desc.text = Language.Get("ITEM_FOR_TOBAG3", "Sheet1");
			LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		}
		
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
	}
		
	public void setToBagText()
	{
		// This writes LB_Desc, which Start also writes when popUpID is 2, so whichever of the two
		// runs last decides the text.
		LB_Desc.text = Language.Get("ITEM_FOR_WHAT", "Sheet1").Replace("{x}", SELECTED_LM_NAME);
	}
	
	public void moveToBag()
	{
		SoundManager.instance.playCommonSound(0);
		
		// The bag counts as full when the owned slot count is no greater than the stored item
		// count. For example, 5 slots holding 5 items takes this branch.
		if(GameStateManager.instance.getMyBagSlot() <= LandmarkManager.instance.bagObjectList.Count)
		{
			HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
			PlanetGUIControl.instance.openLackOfBagSlot();
			// The 0.3 s delay outlasts the 0.2 s shrink tween.
			Destroy(gameObject, 0.3f);
		}
		else
		{	
			int lmkey =  (int)LMSelf.GetComponent<SnappingObjects>().LM_Key;
			HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
			
			// On this path the dialog is only shrunk, not destroyed.
			PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			PlanetGUIControl.instance.UI_Processing.SetActive(true);
		  StartCoroutine(ServerDataManager.instance.landmarkToBag(lmkey, SELECTED_LM_ID, SELECTED_LM_UPGRADE, LMSelf));			
		}
		
	}
	
	public void ShowBagMenu()
	{
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
        PlanetGUIControl.instance.Container_Guage.SetActive(true);
        HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		PlanetGUIControl.instance.ShowBagMenu();
		Destroy(gameObject, 0.5f);
	}
	
	public void closeAlarmDialog()
	{		
		SoundManager.instance.playCommonSound(0);
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		// Waiting 0.21 s, just past the 0.2 s shrink, keeps the restore from happening while the
		// dialog is still visible.
		StartCoroutine(hideMapModal(0.21f));
	}
	
	System.Collections.IEnumerator hideMapModal(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		PlanetGUIControl.instance.Container_Guage.SetActive(true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		Destroy(gameObject, 0.3f);
	}
}
