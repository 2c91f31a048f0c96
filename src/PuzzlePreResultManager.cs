/*
 * Out-of-turns or out-of-time popup shown before the puzzle result. It offers an owned extra item,
 * a cash purchase priced from the ShopItemInfo JSON resource, or a rewarded ad, with labels chosen
 * by the level's quest type (1 for turns, 2 for time). Using or buying shrinks the popup and
 * destroys it later. Closing instead runs the fail sequence: a toast, a fade and camera move, a
 * fail-reward update on the server, and the result popup.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using SimpleJSON;

public class PuzzlePreResultManager : MonoBehaviour {

	public UILabel LB_GoalType;
	public UILabel LB_ItemDesc;
	public UILabel LB_ItemHave;
	public UILabel LB_BuyCost;

	public UILabel LB_BTNUse;
	public UILabel LB_BTNAD;

	public GameObject UI_ItemTypeTurn;
	public GameObject UI_ItemTypeTime;

	public GameObject UI_ADTypeTurn;
	public GameObject UI_ADTypeTime;

	public GameObject BTN_Use;
	public GameObject BTN_Buy;
	public GameObject BTN_ShowAD;
	public GameObject BTN_Modal;
	public GameObject UI_Processing;

	/// <summary>
	/// Count of earlier out-of-turn purchases, capped at 2 in Start. It selects the shop key
	/// "PU_EXTRAITEM0" to "PU_EXTRAITEM2".
	/// </summary>
	private int ExtraTurnTimeCount;
	
	/// <summary>
	/// Parsed once in Start; buyExtraItem reads the same price entry for its cash check.
	/// </summary>
	private JSONNode NodeShopInfo;

	void Start() {
		TextAsset ShopItemInfo = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		NodeShopInfo = JSONNode.Parse(ShopItemInfo.text);

		ExtraTurnTimeCount = PuzzleUIManager.instance.OutOfTurnTimeCount;
		// For example, an OutOfTurnTimeCount of 3 becomes 2, so the price comes from
		// "PU_EXTRAITEM2"; any count above 2 keeps that highest price.
		if(ExtraTurnTimeCount > 2) {
			ExtraTurnTimeCount = 2;
		}

		LB_BTNUse.text = Language.Get("BTN_USE", "Sheet1");
		LB_BTNAD.text = Language.Get("T_SHOWAD", "Sheet1");

        if(LevelStructure.instance.questType == 1) {
            LB_GoalType.text = Language.Get("PUZZLE_PRERESULT_TYPE1", "Sheet1");
            LB_ItemDesc.text = Language.Get("PUZZLE_ITEM5TURN_DESC", "Sheet1");

            UI_ItemTypeTurn.SetActive(true);
            UI_ItemTypeTime.SetActive(false);
        }
        else if(LevelStructure.instance.questType == 2) {
		    LB_GoalType.text = Language.Get("PUZZLE_PRERESULT_TYPE2", "Sheet1");
	       LB_ItemDesc.text = Language.Get("PUZZLE_ITEM20TIME_DESC", "Sheet1");
	        
	        UI_ItemTypeTurn.SetActive(false);
	        UI_ItemTypeTime.SetActive(true);
        }
        
		// Puzzle item slot 4 holds the extra item. With none owned, the cash balance, the price
		// and the buy button are shown; otherwise the owned count and the use button are shown.
		if(GameStateManager.instance.getMyPuzzleItem(4) == 0) {
			LB_ItemHave.text = Language.Get("PUZZLE_CASH_HAVE", "Sheet1")
		        .Replace("{x}", GameStateManager.instance.getCash().ToString("N0"));
			// The first element of the shop entry is shown as text here and read as an int in
			// buyExtraItem.
			LB_BuyCost.text = NodeShopInfo["PU_EXTRAITEM" + ExtraTurnTimeCount][0].Value;
			
			BTN_Use.SetActive(false);
			BTN_Buy.SetActive(true);
		}
		else {
			LB_ItemHave.text = Language.Get("PUZZLE_ITEMEXTRA_HAVE", "Sheet1")
		        .Replace("{x}", GameStateManager.instance.getMyPuzzleItem(4).ToString());
			
			BTN_Use.SetActive(true);
			BTN_Buy.SetActive(false);
		}
		
		// The ad is offered only while fewer than 5 turn items are counted, the stored ad level
		// differs from the current puzzle level, and an ad is loaded. The use and buy buttons then
		// move down to y -165 to make room; otherwise they sit at y 0.
		if(GameStateManager.instance.getTurnItemCount() < 5 &&
        GameStateManager.instance.getAdTurnPuzzleLevel() != GameStateManager.instance.getMyPuzzleStartAt() &&
           FGLManager.instance.IsRewardedAdReady()) {
            if(LevelStructure.instance.questType == 1) {
                UI_ADTypeTurn.SetActive(true);
                UI_ADTypeTime.SetActive(false);
            }
            else if(LevelStructure.instance.questType == 2) {
                UI_ADTypeTurn.SetActive(false);
                UI_ADTypeTime.SetActive(true);
            }

			BTN_Use.transform.localPosition = new Vector3(177f, -165f, 0f);
			BTN_Buy.transform.localPosition = new Vector3(177f, -165f, 0f);
			BTN_ShowAD.SetActive(true);
		}
		else {
			BTN_Use.transform.localPosition = new Vector3(177f, 0f, 0f);
			BTN_Buy.transform.localPosition = new Vector3(177f, 0f, 0f);
			BTN_ShowAD.SetActive(false);
		}
	}
    
    /// <summary>
    /// Rebuilds the owned-cash line from GameStateManager's current cash, formatted with plain
    /// ToString rather than the N0 grouping used in Start.
    /// </summary>
    public void resetCashLabel() {
		LB_ItemHave.text = Language.Get("PUZZLE_CASH_HAVE", "Sheet1")
            .Replace("{x}", GameStateManager.instance.getCash().ToString());
	}

	public void useExtraItem() {
		SoundManager.instance.playCommonSound(11);
		
		BTN_Modal.SetActive(true);
		PuzzleGUIControl.instance.UI_Processing.SetActive(true);
		
		if(LevelStructure.instance.questType == 1) {
			PuzzleUIManager.instance.usePuzzleExtraItemInGame(1);
		}
		else if(LevelStructure.instance.questType == 2) {
			PuzzleUIManager.instance.usePuzzleExtraItemInGame(1);
		}
		
		PuzzleUIManager.instance.UseExtraItemCount++;
		
		HOTween.To(this.transform, 0.3f, new TweenParms()
           .Prop("localScale", new Vector3(0f, 0f, 0f))
           .Ease(EaseType.EaseInBack));
        
		Destroy(this.gameObject, 1.5f);
	}

	public void buyExtraItem() {
        BTN_Modal.SetActive(true);

        // Uses the same price entry as the label. With too little cash, only the not-enough popup
        // opens and this popup stays.
        if(GameStateManager.instance.getCash() < NodeShopInfo["PU_EXTRAITEM" + ExtraTurnTimeCount][0].AsInt) {
            SoundManager.instance.playCommonSound(0);
            PuzzleGUIControl.instance.openNotEnoughPopUp();
        }
        else {
            SoundManager.instance.playCommonSound(11);
            
            PuzzleUIManager.instance.buyPuzzleExtraItem();
            
            PuzzleUIManager.instance.UseExtraItemCount++;
            // Raising OutOfTurnTimeCount makes the next popup's Start pick the next price key, up
            // to the cap of 2.
            PuzzleUIManager.instance.OutOfTurnTimeCount++;
            
            HOTween.To(this.transform, 0.3f, new TweenParms()
               .Prop("localScale", new Vector3(0f, 0f, 0f))
               .Ease(EaseType.EaseInBack));
            
            Destroy(this.gameObject, 1.5f);
        }
	}

	public void showRewardAd() {
		BTN_Modal.SetActive(true);
		UI_Processing.SetActive(true);

		SoundManager.instance.playCommonSound(0);
		StartCoroutine(FGLManager.instance.ShowRewardedAd(3, 0.5f));
	}

	public void closeOutOfTurnDialog() {
		SoundManager.instance.playCommonSound(0);

		HOTween.To(this.transform, 0.3f, new TweenParms()
		           .Prop("localScale", new Vector3(0f, 0f, 0f))
		           .Ease(EaseType.EaseInBack));

		// The close sequence starts here: the toast shows at once, and after 0.3 seconds the UI
		// fade and camera move run together over 0.5 seconds.
		StartCoroutine(PuzzleGUIControl.instance.showToastPopUp(3, 0f));
        
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f,
                                                    "easetype", "linear",
                                                    "onupdate", "setAlpha",
                                                    "delay", 0.3f));
        
        iTween.MoveTo(ScreenManager.instance.mainCamera.gameObject, iTween.Hash(
                    "time", 0.5f,
                    "position", new Vector3(-10f, 0f, -10f), "islocal", true, "easetype", iTween.EaseType.easeInBack,
                    "delay", 0.3f));
            
		// The fail reward is reported for the level returned by getMyPuzzleStartAt.
		StartCoroutine(ServerDataManager.instance.updatePuzzleFailReward(GameStateManager.instance.getMyPuzzleStartAt()));

		StartCoroutine(PuzzleGUIControl.instance.openResultPopUp(2.7f));

		SoundManager.instance.playCommonSound(0);
		// Resetting the ad level to 0 lifts the check in Start that withholds the ad when the
		// stored level equals the current puzzle level.
		GameStateManager.instance.setAdTurnPuzzleLevel(0);

		// Waits 5.7 seconds so the result coroutine at 2.7 seconds and the iTween fade, both tied
		// to this object, finish first.
		Destroy(this.gameObject, 5.7f);
	}

	/// <summary>
	/// Called by name through iTween's onupdate with values going from 1 to 0, fading the
	/// HorizontalUI widget.
	/// </summary>
	private void setAlpha(float newAlpha) {
		ScreenManager.instance.HorizontalUI.GetComponent<UIWidget>().alpha = newAlpha;
	}
}
