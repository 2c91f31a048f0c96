/*
 * Drives the casino info panel's NGUI labels and its rewarded-ad button. Start writes the fixed
 * localized texts from "Sheet1" once. OnEnable refreshes the gem and free-chip counts every time
 * the panel is shown and decides whether the ad button appears. showRewardAd opens the modal,
 * locks the planet camera and starts the ad coroutine. updateRewardAd later re-reads the chip
 * count and hides the indicator and button. The last two methods forward to PlanetGUIControl.
 */
using UnityEngine;

public class CasinoInfoControl: MonoBehaviour {

	public UILabel	LB_Casino;
	public UILabel	LB_Explain;
	public UILabel	LB_GemAmount;
	public UILabel	LB_Chip;
	public UILabel	LB_FortuneWheel;
	public UILabel	LB_GamePlay;
    public UILabel	LB_BTNAD;
    public GameObject BTN_ShowAD = null;
	public GameObject UI_Indicator = null;
	public GameObject Info_Modal = null;

	private void Start()
	{
		LB_Casino.text = Language.Get("JOY_CASINO", "Sheet1");
		LB_Explain.text = Language.Get("CASINO_DESC", "Sheet1");
		LB_FortuneWheel.text = Language.Get("FORTUNE_WHEEL", "Sheet1");
		LB_GamePlay.text = Language.Get("GAME_PLAY", "Sheet1");

        LB_BTNAD.text = Language.Get("T_SHOWAD", "Sheet1");
        
    }
	
	/// <summary>
	/// This runs on every activation, unlike Start, so the counts stay current each time the panel
	/// opens.
	/// </summary>
	private void OnEnable()
	{
		LB_GemAmount.text = GameStateManager.instance.getGem().ToString();
		LB_Chip.text = (GameStateManager.instance.getCasinoFreeChip()).ToString();

		// With at least one casino chip, the button and indicator are hidden. Otherwise the button
		// is shown only when an ad is ready. If no ad is ready, the button keeps whatever active
		// state it already had.
		if (GameStateManager.instance.getCasinoChipCount() >= 1) {
			BTN_ShowAD.SetActive (false);
			UI_Indicator.SetActive(false);
		}
		else {
			if (FGLManager.instance.IsRewardedAdReady ()) {
                BTN_ShowAD.SetActive (true);
			}
		}
    }
    
	public void showRewardAd()
	{
		SoundManager.instance.playCommonSound (0);

		Info_Modal.SetActive (true);
		// The indicator stays on until updateRewardAd turns it off.
		UI_Indicator.SetActive (true);
		
		PlanetGUIControl.instance.popUpContainerOpen = true;
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(true);
		
		// Disabling RotateZoomPlanetAxis stops the planet camera from reacting to input while the
		// modal is open.
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
		
		StartCoroutine(FGLManager.instance.ShowRewardedAd(4,0.35f));
	}
	
	public void updateRewardAd()
	{
		LB_Chip.text = (GameStateManager.instance.getCasinoFreeChip()).ToString();
		
		UI_Indicator.SetActive(false);
		
		BTN_ShowAD.SetActive(false);
		// The ad button is hidden but its collider is left enabled, ready for the next time the
		// button is shown.
		BTN_ShowAD.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void goGamePlayWheel()
	{
		PlanetGUIControl.instance.ShowFortuneWheel ();
	}
	
	public void ShowShopMenu ()
	{
		PlanetGUIControl.instance.ShowShopMenu(8);
	}
}
