using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Shared notice and confirm popup. The opener sets popupID (which text and which confirm action)
/// and openFrom (whom to release on close) right after Instantiate, before Start runs.
/// </summary>
public class PopUpCommon : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_Desc;

	// Out-of-heart popup reopened after a failed ad in the puzzle scene (AdRewardType 2).
	public GameObject PopUp_OutOfHeart;

	/// <summary>
	/// 4 hearts full, 7 tile limit, 8 day ticket active, 9 no friend chosen, 11 free hearts partly
	/// used, 20/23 out of gems/chips, 21 applied, 22 background restored, 31/32 retry/quit confirm,
	/// 62 bad coupon, 72 billing timeout, 73 billing failed, 74 empty purchase data, 75 gift bought,
	/// 80 package out of date, 81 heart day ticket active, 100 no connection, 801/810 ad reward
	/// granted/failed, and the result ids the server sends.
	/// </summary>
	public int popupID = 0;
	/// <summary>
	/// 1 shop, 2 bag, 3 friend gift, 4 message box, 5 package billing result, 6 package notice;
	/// 0 releases the shop if one is open, else the current scene.
	/// </summary>
	public int openFrom = 0;
	public int responseCode = 0;

	// Record of a puzzle result whose upload failed (PopUp_RetryResult).
	public int puzzleLevel = 0;
	public int starGrade = 0;
	public int score = 0;
	public int optionQuestYN = 0;
	public string LM_ID = string.Empty;

	private bool contentSet = false;

	void Start()
	{
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");

		if(contentSet) return;

		// An unset popupID keeps the prefab's own text (buy complete, quit game).
		if(puzzleLevel > 0) {
			LB_Desc.text = Language.Get("POPUP_RETRYRESULT", "Sheet1");
		}
		else if(popupID != 0) {
			LB_Desc.text = Language.Get("POPUP_" + popupID.ToString(), "Sheet1").Replace("{x}", responseCode.ToString());
		}
	}

	/// <summary>
	/// type 1 coin, 2 cash, 3 gem.
	/// </summary>
	public void setContentNotEnough(int type)
	{
		if(type == 1) {
			LB_Desc.text = Language.Get("SHOP_LACKOF_COIN", "Sheet1");
		}
		else if(type == 2) {
			LB_Desc.text = Language.Get("SHOP_LACKOF_CASH", "Sheet1");
		}
		else if(type == 3) {
			LB_Desc.text = Language.Get("SHOP_LACKOF_GEM", "Sheet1");
		}
		contentSet = true;
	}

	/// <summary>
	/// from 1 shop, 2 bag.
	/// </summary>
	public void setContentNoEmptySector(int from)
	{
		LB_Desc.text = Language.Get("POPUP_NOEMPTYSECTOR" + from.ToString(), "Sheet1");
		contentSet = true;
	}

	public void setContentTileLimit()
	{
		LB_Desc.text = Language.Get("POPUP_TILELIMIT", "Sheet1");
		contentSet = true;
	}

	public void setContentBagSlotLimit()
	{
		LB_Desc.text = Language.Get("POPUP_BAGSLOTLIMIT", "Sheet1");
		contentSet = true;
	}

	/// <summary>
	/// Confirm button: runs the action of the popup, or only closes it for a plain notice.
	/// </summary>
	public void confirmPopUp()
	{
		if(puzzleLevel > 0) {
			// Sends the record again; the request runs on the puzzle controller so it outlives
			// this popup, and opens this popup again if it fails once more.
			PuzzleGUIControl.instance.StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(puzzleLevel, starGrade, score, optionQuestYN, LM_ID));
			hidePopUp();
		}
		else if(popupID == 31) {
			PuzzleGUIControl.instance.restartPauseDialog();
			hidePopUp();
		}
		else if(popupID == 32) {
			PuzzleGUIControl.instance.quitPauseDialog();
			hidePopUp();
		}
		else if(gameObject.name == "PopupMoveToMap") {
			// The planet's back key: the planet is given back, then the map loads as the map button does.
			closePopUp();
			PlanetGUIControl.instance.LoadMainMapSelect();
		}
		else if(popupID == 20) {
			closePopUp();
			GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>().ShowShopMenu();
		}
		else {
			closePopUp();
		}
	}

	/// <summary>
	/// Quit button of the map's quit popup (PopupToQuit).
	/// </summary>
	public void quitGame()
	{
		MapGUIControl.instance.StartCoroutine(MapGUIControl.instance.quitApplication());
		hidePopUp();
	}

	/// <summary>
	/// Close or cancel button: releases whatever opened the popup and removes it.
	/// </summary>
	public void closePopUp()
	{
		if(puzzleLevel > 0) {
			// Giving up on the upload leaves the level for the map.
			PuzzleGUIControl.instance.loadMainMap();
		}
		else if(popupID == 100 || gameObject.name == "UI_NoConnect") {
			// No connection (also the resume check's popup, which keeps the prefab's id):
			// everything starts again from the loading scene.
			SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("postLoading", false));
		}
		else if(openFrom == 1) {
			releaseShop();
		}
		else if(openFrom == 2) {
			PopUpBagController bag = GameObject.Find("Container_Bag").GetComponent<PopUpBagController>();
			bag.BagModal.SetActive(false);
			bag.BagModalIndicator.SetActive(false);
		}
		else if(openFrom == 3) {
			GameObject.Find("PopUp_FriendGift").GetComponent<PopUpFriendGiftController>().hideModal();
		}
		else if(openFrom == 4) {
			PopUpMessageController message = GameObject.Find("Container_Message").GetComponent<PopUpMessageController>();
			message.BTN_Close.GetComponent<BoxCollider>().enabled = true;
			message.hideModal();
		}
		else if(openFrom == 5 || openFrom == 6) {
			PopupEventPackage package = GameObject.Find("Poup_PackageEvent").GetComponent<PopupEventPackage>();
			// An out-of-date package has already lost its window, so the whole event closes.
			if(popupID == 80) {
				package.closePopUp2();
			}
			else {
				package.ShopModal.SetActive(false);
				package.ShopModalIndicator.SetActive(false);
			}
		}
		else if(popupID == 20 || popupID == 23) {
			GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>().Modal_BG.SetActive(false);
		}
		else if(popupID == 31 || popupID == 32) {
			// The pause dialog under the confirm stays open.
		}
		else if(popupID == 810 && GameStateManager.instance.getCurrentScene() == "PUZZLE" && PuzzleGUIControl.instance.AdRewardType == 1) {
			PuzzleGUIControl.instance.StartCoroutine(PuzzleGUIControl.instance.openOutOfTurnPopUp(0.2f));
		}
		else if(popupID == 810 && GameStateManager.instance.getCurrentScene() == "PUZZLE" && PuzzleGUIControl.instance.AdRewardType == 2) {
			GameObject window = Instantiate(PopUp_OutOfHeart) as GameObject;
			window.transform.parent = GameObject.Find("UI Root").transform;
			window.transform.localScale = Vector3.zero;
			window.transform.localPosition = Vector3.zero;
			window.name = "PopUp_OutOfHeart";
			HOTween.To(window.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
		}
		else if(GameObject.Find("Container_Shop")) {
			releaseShop();
		}
		else if(GameObject.Find("PopUp_TicketRequest")) {
			PopUpTicketManager.instance.hideModal();
		}
		else {
			releaseScene();
		}

		hidePopUp();
	}

	private void releaseShop()
	{
		PopUpShopController shop = GameObject.Find("Container_Shop").GetComponent<PopUpShopController>();
		shop.ShopModalIndicator.SetActive(false);
		shop.finishCompletePopUp();
	}

	/// <summary>
	/// Gives the current scene its controls back, as the scene's own popups do when they close.
	/// </summary>
	private void releaseScene()
	{
		if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
			PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
			// An ad for a casino chip that was not watched: the casino panel it locked is free again.
			CasinoInfoControl casino = FindObjectOfType<CasinoInfoControl>();
			if(casino != null) {
				casino.Info_Modal.SetActive(false);
				casino.UI_Indicator.SetActive(false);
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			MapGUIControl.instance.StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
		}
		else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			PuzzleGUIControl.instance.popUpContainerOpen = false;
			PuzzleGUIControl.instance.Container_Modal.SetActive(false);
			PuzzleGUIControl.instance.Game_Modal.SetActive(false);
		}
	}

	private void hidePopUp()
	{
		SoundManager.instance.playCommonSound(0);
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		Destroy(gameObject, 0.3f);
	}
}
