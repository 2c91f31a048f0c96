/*
 * Out-of-hearts popup that shows a countdown to the next heart and offers a friend request, a shop
 * purchase or a rewarded ad. The countdown starts from a remaining-seconds value derived from
 * GameStateManager's heart time difference. It subtracts the real time elapsed since a reset time
 * also kept in GameStateManager. Each action branches on the current scene name ("PLANET", "MAP",
 * "PUZZLE") to reach that scene's GUI controller and set or clear its popUpContainerOpen flag, and
 * most actions then destroy this popup after a short delay.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class PuzzleOutOfHeartManager : MonoBehaviour {

	public GameObject BTN_FriendRequest;
	public GameObject BTN_ShopBuy;
    public GameObject BTN_ShowAD;

    public GameObject Modal_BG;
    public GameObject UI_Indicator;

	public UILabel Guage_HeartTimer;
	public UILabel LB_Title;
	public UILabel LB_Desc;
    public UILabel LB_Desc2;

	public UILabel LB_BTNFriend;
	public UILabel LB_BTNBuy;
    public UILabel LB_BTNAD;

	private float timer;
	private float timeNow;
	/// <summary>
	/// Realtime reference shared through GameStateManager; Update subtracts it from the current
	/// realtime to get the seconds elapsed.
	/// </summary>
	private float resetTime;
	/// <summary>
	/// Seconds left in the current 1800-second heart cycle, as of the last setRemainedSeconds call.
	/// </summary>
	private int remainedSeconds;
	/// <summary>
	/// Limits the charged punch animation to a single play.
	/// </summary>
	private bool heartCharged;

	/// <summary>
	/// Set when the friend or shop action is taken in the puzzle scene. closePopUp then only clears
	/// the container flag instead of loading the main map.
	/// </summary>
	private bool openInPuzzleHeart;
    private bool showAd;

    void Start() {
		LB_Title.text = Language.Get("T_OUTOFHEART", "Sheet1");
		LB_Desc.text = Language.Get("T_OUTOFHEART1", "Sheet1");
        LB_Desc2.text = Language.Get("T_OUTOFHEART2", "Sheet1");
        LB_BTNFriend.text = Language.Get("T_TICKETFRIEND", "Sheet1");
		LB_BTNBuy.text = Language.Get("T_OUTOFHEART3", "Sheet1");
        LB_BTNAD.text = Language.Get("T_SHOWAD", "Sheet1");

		// Zero means no reset time is stored yet, so the current realtime becomes the reference
		// and is saved for later popups.
		if(GameStateManager.instance.getResetTime() == 0f) {
			resetTime = Time.realtimeSinceStartup;
			GameStateManager.instance.setResetTime(resetTime);
		}
		else {
			resetTime = GameStateManager.instance.getResetTime();
		}

		setRemainedSeconds();
		heartCharged = false;

        if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
            BTN_FriendRequest.SetActive(false);
        }

		// The ad button appears only while fewer than 3 heart ads have been counted and a rewarded
		// ad is loaded.
		if(GameStateManager.instance.getAdHeartCount() < 3 && FGLManager.instance.IsRewardedAdReady()) {
			BTN_ShowAD.SetActive(true);
		}
		else {
			BTN_ShowAD.SetActive(false);
		}
	}
	
	void Update() {
		timeNow = Time.realtimeSinceStartup;
		
		// Remaining time is remainedSeconds minus the whole seconds elapsed since resetTime. For
		// example, 1600 with 1700 elapsed gives -100, so the charged text shows.
		if(remainedSeconds - (int)timeNow + (int)resetTime < 0) {
			Guage_HeartTimer.text = Language.Get("GUAGE_PUZZLHEART_CHARGED", "Sheet1");
			
			if(!heartCharged) {
				iTween.PunchScale(Guage_HeartTimer.gameObject,
				                  iTween.Hash("time", 1f,
				            "amount", new Vector3(1.2f, 1.2f, 1.2f)));
				heartCharged = true;
			}
		}
		else {
			// Reached only with zero or more seconds left; negative values take the charged branch
			// above.
			Guage_HeartTimer.text = FormatSeconds((remainedSeconds - (int)timeNow + (int)resetTime));
		}
	}

    public void setRemainedSeconds() {
        // A difference of 2000 seconds gives 2000 % 1800 = 200, so 1600 seconds remain. An exact
        // multiple of 1800 gives a full 1800.
        remainedSeconds = 1800 - GameStateManager.instance.getHeartNowTimeDiff() % 1800;
    }

    public void requestHeartToFriends() {
        HOTween.To(this.transform, 0.3f, new TweenParms()
                   .Prop("localScale", new Vector3(0f, 0f, 0f))
                   .Ease(EaseType.EaseInBack));

        if(GameStateManager.instance.getCurrentScene() == "PLANET") {
            PlanetGUIControl.instance.popUpContainerOpen = false;
            PlanetGUIControl.instance.ShowFriendMenu(0);
        }
        else if(GameStateManager.instance.getCurrentScene() == "MAP") {
            MapGUIControl.instance.popUpContainerOpen = false;
            MapGUIControl.instance.ShowFriendMenu(0);
        }
        else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
            openInPuzzleHeart = true;
            PuzzleGUIControl.instance.popUpContainerOpen = false;
            PuzzleGUIControl.instance.ShowFriendMenu(0);
        }

        SoundManager.instance.playCommonSound(0);
        Destroy(this.gameObject, 1f);
    }

    public void buyHeartFromShop() {
        HOTween.To(this.transform, 0.3f, new TweenParms()
                   .Prop("localScale", new Vector3(0f, 0f, 0f))
                   .Ease(EaseType.EaseInBack));

        if(GameStateManager.instance.getCurrentScene() == "PLANET") {
            PlanetGUIControl.instance.popUpContainerOpen = false;
            PlanetGUIControl.instance.ShowShopMenu(3);
        }
        else if(GameStateManager.instance.getCurrentScene() == "MAP") {
            MapGUIControl.instance.popUpContainerOpen = false;
            MapGUIControl.instance.ShowShopMenu(3);
        }
        else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
            openInPuzzleHeart = true;
            PuzzleGUIControl.instance.popUpContainerOpen = false;
            PuzzleGUIControl.instance.ShowShopMenu(3, true);
        }

        SoundManager.instance.playCommonSound(0);
        Destroy(this.gameObject, 1f);
    }

    public void showRewardAd() {
        showAd = true;

        // Shown while the ad is requested; hideRewardAdIndicator turns both off again.
        Modal_BG.SetActive(true);
        UI_Indicator.SetActive(true);
        
        if(GameStateManager.instance.getCurrentScene() == "PLANET") {
            PlanetGUIControl.instance.popUpContainerOpen = true;
        }
        else if(GameStateManager.instance.getCurrentScene() == "MAP") {
            MapGUIControl.instance.popUpContainerOpen = true;
        }
        else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
            PuzzleGUIControl.instance.popUpContainerOpen = true;
        }

        StartCoroutine(FGLManager.instance.ShowRewardedAd(1, 0.5f));
    }

    public void hideRewardAdIndicator() {
        showAd = false;

        Modal_BG.SetActive(false);
        UI_Indicator.SetActive(false);
    }

	public void closePopUp() {
		if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			// If a Container_BonusQ object is active, only the sub modal closes and the window
			// beneath stays. Otherwise the planet modal is hidden and the hidden group, gauge and
			// camera rotation are restored.
			if(GameObject.Find("Container_BonusQ")) {
				PlanetGUIControl.instance.Container_Modal_Sub.SetActive(false);
			}
			else {
				PlanetGUIControl.instance.popUpContainerOpen = false;
				PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
				PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
				PlanetGUIControl.instance.Container_Guage.SetActive(true);
				PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			// Same rule for the map: with the bonus container present only the sub modal closes,
			// otherwise the modals close and the gallery is re-enabled.
			if(GameObject.Find("Container_BonusQ")) {
				MapGUIControl.instance.Container_Modal_Sub.SetActive(false);
			}
			else {
				MapGUIControl.instance.popUpContainerOpen = false;
				MapGUIControl.instance.Container_Modal.SetActive(false);
				MapGUIControl.instance.Container_Modal_Sub.SetActive(false);
				MapGUIControl.instance.Container_Guage.SetActive(true);
				MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
				MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			// Without the flag, closing in the puzzle scene leaves the puzzle for the main map.
			if(openInPuzzleHeart) {
                openInPuzzleHeart = false;
				PuzzleGUIControl.instance.popUpContainerOpen = false;
			}
			else {
				PuzzleGUIControl.instance.loadMainMap();
			}
		}
		
		HOTween.To(this.transform, 0.25f, new TweenParms()
		           .Prop("localScale", new Vector3(0f, 0f, 0f))
		           .Ease(EaseType.EaseInBack));
		
		SoundManager.instance.playCommonSound(0);
		
		Destroy(this.gameObject, 0.6f);
	}

	private string FormatSeconds(int timeLimit) {
		// For example, 1500 gives 25 minutes and 0 seconds, formatted with two-digit padding as
		// "25:00".
		int minute = timeLimit / 60;
		int second = timeLimit % 60;
		
		return String.Format("{0:00}:{1:00}", minute, second);
	}
}
