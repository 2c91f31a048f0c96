/*
 * Drives the edit panel attached under a landmark: closing it, saving the landmark's new sector
 * position to the server, or marking it as the first half of a swap. The panel reaches the
 * landmark's SnappingObjects through its parent. It shares the panel-open, swap-ready, swap-object
 * and swap-position fields with the scene's BackgroundManager; swapLMPosition raises swap-ready
 * and saveLMPosition lowers it. Close and save both restore the landmark's own buttons and gauges.
 * For a new deployment they shrink the panel and open the completion popup instead of removing it.
 */
using Holoville.HOTween.Core;
using Holoville.HOTween;
using UnityEngine;
using SimpleJSON;

public class EditPanelManager : MonoBehaviour
{
	public GameObject BG_Edit;
	public GameObject BG_Edit1;
	public GameObject BG_Block;
	public GameObject BG_Block1;

	public GameObject BTN_Swap_Enabled;
	public GameObject BTN_Swap_Disabled;
	public GameObject BTN_Swap_Halo;

	/// <summary>
	/// Decides between the completion popup and plain removal when the panel closes.
	/// </summary>
	public bool isNewDeploy;

	internal bool isShowEditTiles = false;

	void Start(){
		// Requires an object named "BackgroundManager" in the scene when the panel starts.
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_EditObject = this.gameObject;
	}

	/// <summary>
	/// Turns off the planet camera's rotate-and-zoom component and hides the gauge and hide groups.
	/// It then scales the completion popup from zero to full size over 0.3 seconds.
	/// </summary>
	public void openDeployComplete() {
		SoundManager.instance.playPlanetSound(3);
		PlanetGUIControl.instance.Container_Guage.SetActive(false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive(false);
		
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(true);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		GameObject drop = GameObject.Instantiate(PlanetGUIControl.instance.Popup_DeployComplete) as GameObject;
		drop.transform.parent = GameObject.Find("UI Root").transform;
		drop.transform.localScale = new Vector3(0, 0, 0);
		drop.transform.localPosition = new Vector3(0, 0, 0);
		
		HOTween.To(drop.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f,1.0f,1.0f), false).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Returns the landmark to its pre-edit position without saving anything.
	/// </summary>
	public void closeEditPanel() {
		SoundManager.instance.playCommonSound(0);
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_EditPanelOpen = false;

		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditButtonPressed = true;
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditPanelOpenSelf = false;
		
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().retunOriginalPosition();
		// The upgrade button is shown only when the landmark has no mileage button; otherwise the
		// mileage button is shown.
		if(transform.parent.gameObject.GetComponent<SnappingObjects>().upgradeBTN != null 
		   && transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN == null){
			transform.parent.gameObject.GetComponent<SnappingObjects>().upgradeBTN.SetActive(true);
		}
		if(transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN != null){
			transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN.SetActive(true);
		}
		// Landmarks with twelve-character names are assumed to carry a ConstructionManager; one
		// without it would throw here.
		if(this.transform.parent.gameObject.name.Length == 12){
			this.transform.parent.gameObject.GetComponent<ConstructionManager>().TimerGauge.SetActive(true);
		}
		if(this.transform.parent.gameObject.name == "CM_002_01A"){
			this.transform.parent.gameObject.GetComponent<TravelAgencyManager>().UI_Group.SetActive(true);
		}else if(this.transform.parent.gameObject.name  == "CM_002_02A"){
			if(GameStateManager.instance.getCasinoFreeChip() > 0){
				this.transform.parent.gameObject.GetComponent<CasinoManager>().UI_Chip.SetActive(true);
			}
		}

		// A new deployment shrinks the panel to near zero rather than destroying it, then opens
		// the popup; otherwise the panel is destroyed after 0.1 seconds.
		if(isNewDeploy){
			// destroy deploy panel without links : thankyou panel
			this.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0);
			openDeployComplete();
		}else{
			Destroy(this.gameObject, 0.1f);
			
		}

		// deployCloseEditTile is a one-shot request. Edit tiles reappear when it or isNewDeploy is
		// set and editing is allowed, and the flag is cleared either way.
		if(isNewDeploy || LandmarkManager.instance.deployCloseEditTile){
			if(PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().LM_Editable){
				isShowEditTiles = true;
				PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
			}
		}
		LandmarkManager.instance.deployCloseEditTile = false;
	}

	/// <summary>
	/// Takes the landmark's current sector as its new origin, then sends either a swap or a plain
	/// position update. The server calls use the first nine characters of each object's name, so
	/// those names must be at least that long.
	/// </summary>
	public void saveLMPosition() {
		SoundManager.instance.playCommonSound(0);
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_EditPanelOpen = false;
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady = false;

		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_SectorPosition_Origin = this.transform.parent.gameObject.GetComponent<SnappingObjects>().getSectorPosition(this.transform.parent.gameObject.transform);

		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditButtonPressed = true;
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditPanelOpenSelf = false;

		LandmarkManager.instance.showSavingModal();

		// The presence of a "BTN_Swap_D" object in the scene selects the swap path. The partner's
		// origin is refreshed first, so both new positions go out in the same call.
		if(GameObject.Find("BTN_Swap_D")){
			GameObject targetObject = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReturnObject;
			targetObject.GetComponent<SnappingObjects>().LM_SectorPosition_Origin = targetObject.GetComponent<SnappingObjects>().getSectorPosition(targetObject.transform);
			StartCoroutine(ServerDataManager.instance.swapMyLandmarkPosition(
				this.transform.parent.gameObject.name.Substring(0,9),
				this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_SectorPosition_Origin.ToString(),
				this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_Key.ToString(),
				targetObject.name.Substring(0,9),
				targetObject.GetComponent<SnappingObjects>().LM_SectorPosition_Origin.ToString(),
				targetObject.GetComponent<SnappingObjects>().LM_Key.ToString()
			));
		}else{
			StartCoroutine(ServerDataManager.instance.updateMyLandmarkPosition(
				this.transform.parent.gameObject.name.Substring(0,9), 
				this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_SectorPosition_Origin.ToString(),
				this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_Key.ToString()
				
			));
		}

		// The assign mode is reset only after the request coroutine has been started.
		GameStateManager.instance.setLandmarkDataAssignMode(0);

		if(transform.parent.gameObject.GetComponent<SnappingObjects>().upgradeBTN != null 
		   && transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN == null){
			transform.parent.gameObject.GetComponent<SnappingObjects>().upgradeBTN.SetActive(true);
		}
		
		if(transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN != null){
			transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN.SetActive(true);
		}
		if(this.transform.parent.gameObject.name.Length == 12){
			this.transform.parent.gameObject.GetComponent<ConstructionManager>().TimerGauge.SetActive(true);
		}
		if(this.transform.parent.gameObject.name == "CM_002_01A"){
			this.transform.parent.gameObject.GetComponent<TravelAgencyManager>().UI_Group.SetActive(true);
		}else if(this.transform.parent.gameObject.name == "CM_002_02A"){
			if(GameStateManager.instance.getCasinoFreeChip() > 0){
				this.transform.parent.gameObject.GetComponent<CasinoManager>().UI_Chip.SetActive(true);
			}
		}

		if(PlanetGUIControl.instance.isTutorial){
			if(this.transform.parent.gameObject.name == "CM_002_01A"){
				GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial7();// 트레블 짓기전에 보내야댐
			}else if(this.transform.parent.gameObject.name == "DC_001_01_UP"){
				GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial18();// 휴게실 짓기 전에 보내야댐
				PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
			}
		}
		if(isNewDeploy){
			// destroy deploy panel without links : thankyou panel
			this.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0);
			openDeployComplete();
		}else{
			// Unlike closeEditPanel, this only shrinks the panel in both branches and never
			// destroys it.
			this.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0);
		}

		if(isNewDeploy || LandmarkManager.instance.deployCloseEditTile){
			if(PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().LM_Editable){
				isShowEditTiles = true;
				PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
			}
		}
		LandmarkManager.instance.deployCloseEditTile = false;
	}
	/// <summary>
	/// First step of a swap: records this landmark and its current sector on BackgroundManager and
	/// raises LM_SwapReady. The panel stays open with the swap halo showing until saveLMPosition
	/// completes the swap.
	/// </summary>
	public void swapLMPosition() {
		SoundManager.instance.playCommonSound(0);

		BTN_Swap_Halo.SetActive(true);

		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditButtonPressed = true;

		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_SectorPosition_Change = this.transform.parent.gameObject.GetComponent<SnappingObjects>().getSectorPosition(this.transform.parent.gameObject.transform);
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady = true;
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapPosition = this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_SectorPosition_Change;
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapObject = this.transform.parent.gameObject;
		
	}
}
