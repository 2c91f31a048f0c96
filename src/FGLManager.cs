/*
 * Wraps the FGLEnhance ad calls in one persistent scene object. Callers run ShowRewardedAd as a
 * coroutine. It records the reward kind in ADType, then asks FGLEnhance to show a rewarded ad with
 * three callbacks. When a Gems reward is granted, the stored ADType decides which value is sent to
 * ServerDataManager. A declined or unavailable ad instead opens the ad-reward popup of the GUI
 * controller for the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FGLManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake or lazily by the getter; any later copy destroys itself in Awake, so
	/// one instance survives scene loads.
	/// </summary>
	private static FGLManager _instance;
    public int ADType;
    
    public static FGLManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<FGLManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

    public bool IsInterstitialReady()
    {
        return FGLEnhance.IsInterstitialReady("default");
    }

    public bool IsRewardedAdReady()
    {
        return FGLEnhance.IsRewardedAdReady("NEUTRAL");
    }

    public void ShowInterstitialAd()
    {
        FGLEnhance.ShowInterstitialAd("default");
    }

    /// <summary>
    /// Must be started with StartCoroutine; ADType is overwritten on each call, so a second request
    /// before the first callback changes what the first reward reports.
    /// </summary>
    public IEnumerator ShowRewardedAd(int adType, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        ADType = adType;
        FGLEnhance.ShowRewardedAd("NEUTRAL", OnRewardGranted, OnRewardDeclined, OnRewardUnavailable);
    }

    private void OnRewardGranted(FGLEnhance.RewardType rewardType, int count)
    {
        // Only Gems rewards reach the server; Coins and any other type are ignored, as is an
        // ADType outside 1 to 4.
        switch (rewardType)
        {
            case FGLEnhance.RewardType.Coins:
                break;
            case FGLEnhance.RewardType.Gems:
                // The second argument depends on ADType: 0 for types 1 and 4, the puzzle level for
                // 2, and the puzzle start value for 3.
                if (ADType == 1)
                {
                    StartCoroutine(ServerDataManager.instance.updateGetADReward(ADType, 0));
                }
                else if(ADType == 2)
                {
                    int puzzleLevel = GameStateManager.instance.getMyPuzzleLevel();
                    StartCoroutine(ServerDataManager.instance.updateGetADReward(ADType, puzzleLevel));
                }
                else if(ADType == 3)
                {
                    int puzzleStartAt = GameStateManager.instance.getMyPuzzleStartAt();
                    StartCoroutine(ServerDataManager.instance.updateGetADReward(ADType, puzzleStartAt));
                }
                else if(ADType == 4)
                {
                    StartCoroutine(ServerDataManager.instance.updateGetADReward(ADType, 0));
                }

                break;
            default:
                break;
        }
    }

    private void OnRewardDeclined()
    {
        if (GameStateManager.instance.getCurrentScene() == "PLANET")
        {
            PlanetGUIControl.instance.openPopUpADReward(810);
        }
        else if (GameStateManager.instance.getCurrentScene() == "MAP")
        {
            MapGUIControl.instance.openPopUpADReward(810);
        }
        else if (GameStateManager.instance.getCurrentScene() == "PUZZLE")
        {
            // If neither popup object is found, AdRewardType keeps its earlier value, but the
            // popup still opens.
            if(GameObject.Find("PopUp_OutOfTurn")) 
            {
                PuzzleGUIControl.instance.AdRewardType = 1;
            }
            else if(GameObject.Find("PopUp_OutOfHeart"))
            {
                PuzzleGUIControl.instance.AdRewardType = 2;
            }
            PuzzleGUIControl.instance.openPopUpADReward(810);
        }
    }

    /// <summary>
    /// Handled the same way as OnRewardDeclined; scenes other than PLANET, MAP and PUZZLE get no
    /// popup.
    /// </summary>
    private void OnRewardUnavailable()
    {
        if (GameStateManager.instance.getCurrentScene() == "PLANET")
        {
            PlanetGUIControl.instance.openPopUpADReward(810);
        }
        else if (GameStateManager.instance.getCurrentScene() == "MAP")
        {
            MapGUIControl.instance.openPopUpADReward(810);
        }
        else if (GameStateManager.instance.getCurrentScene() == "PUZZLE")
        {
            if (GameObject.Find("PopUp_OutOfTurn"))
            {
                PuzzleGUIControl.instance.AdRewardType = 1;
            }
            else if (GameObject.Find("PopUp_OutOfHeart"))
            {
                PuzzleGUIControl.instance.AdRewardType = 2;
            }
            PuzzleGUIControl.instance.openPopUpADReward(810);
        }
    }
}
