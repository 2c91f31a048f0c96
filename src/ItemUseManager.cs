/*
 * Fills and positions a popup that describes one in-game item, chosen by itemType 0 to 4, and
 * shows Buy or Use depending on whether the player owns any. For types 2 to 4, owning the item
 * shows neither button. Instead it arms the board for the item: InGameItemPreApply is set, the
 * hint is stopped and the item-use background is shown. Joy mode runs after the branch and
 * overrides the texts and buttons. closePanel disarms the item, hides the panel and schedules the
 * hint again after 5s.
 */
using UnityEngine;

public class ItemUseManager : MonoBehaviour {

	public UILabel LB_Tile;
	public UILabel LB_Desc;
	public UILabel LB_Use;
	public UILabel LB_Buy;
	public GameObject BTN_Use;
	public GameObject BTN_Buy;

	/// <summary>
	/// Any value outside 0 to 4 leaves texts, buttons and position unchanged, except for the
	/// joy-mode block.
	/// </summary>
	public int itemType;

	/// <summary>
	/// The button captions are set once, when the panel first starts.
	/// </summary>
	void Start () {
		LB_Use.text = Language.Get ("BTN_USE");
		LB_Buy.text = Language.Get ("T_BUY");
	}

	public void setItemPanelInfo()	//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
	{
		if (itemType == 0)	//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
		{
			// Clears an item-use background left visible outside joy mode, such as one shown when
			// another item was armed.
			if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
			{
				PuzzleGUIControl.instance.hideItemUseBG();
			}

			if (GameStateManager.instance.getMyPuzzleItem(4) == 0)	//#milestones =4
			{
				BTN_Buy.SetActive (true);
				BTN_Use.SetActive (false);
			}
			else
			{
				BTN_Buy.SetActive (false);
				BTN_Use.SetActive (true);
			}
			// A questType other than 1 or 2 leaves the title and description from the last use of
			// the panel.
			if (LevelStructure.instance.questType == 1)
			{
				LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME1_1");
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME1_DESC1");
			}
			else if (LevelStructure.instance.questType == 2)
			{
				LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME1_2");
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME1_DESC2");
			}
			// Panel slots are placed on a grid with x 150 or 300 and y -140, -280 or -395.
			transform.localPosition = new Vector3 (150, -140, 0);
		}
		else if (itemType == 1)		//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
		{
			if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
			{
				PuzzleGUIControl.instance.hideItemUseBG();
			}

			if (GameStateManager.instance.getMyPuzzleItem(5) == 0)		//#half=5
			{
				BTN_Buy.SetActive (true);
				BTN_Use.SetActive (false);
			}
			else
			{
				BTN_Buy.SetActive (false);
				BTN_Use.SetActive (true);
			}
			LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME2");
			LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME2_DESC");
			transform.localPosition = new Vector3 (300, -140, 0);
		}
		else if (itemType == 2)		//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
		{
			if (GameStateManager.instance.getMyPuzzleItem(6) == 0)	//#slingshot=6
			{
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME3_DESC");
				BTN_Buy.SetActive (true);
				BTN_Use.SetActive (false);
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.hideItemUseBG();
				}
			}
			else
			{
				// Owned: both buttons are hidden and the item is armed for the player to pick on
				// the board.
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME3_USE");
				BTN_Buy.SetActive (false);
				BTN_Use.SetActive (false);
				// Shows the background only if it is hidden and joy mode is off, so it is never
				// shown twice.
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf == false && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.showItemUseBG();
				}
				// The hint is stopped while the item is armed; closePanel invokes ShowHint again.
				SwapTwoObject.instance.InGameItemPreApply = true;
				GameOperations.instance.StopShowingHint();
			}
			LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME3");
			transform.localPosition = new Vector3 (150, -280, 0);
		}
		else if (itemType == 3)		//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
		{
			if (GameStateManager.instance.getMyPuzzleItem(7) == 0)	//#smartBasket=7
			{
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME4_DESC");
				BTN_Buy.SetActive (true);
				BTN_Use.SetActive (false);
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.hideItemUseBG();
				}
			}
			else
			{
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME4_USE");
				BTN_Buy.SetActive (false);
				BTN_Use.SetActive (false);
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf == false && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.showItemUseBG();
				}
				SwapTwoObject.instance.InGameItemPreApply = true;
				GameOperations.instance.StopShowingHint();
			}
			LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME4");
			transform.localPosition = new Vector3 (300, -280, 0);
		}
		else if (itemType == 4)		//# 0:1~3milestones 1:moreHalfFruits 2:slingShot 3:smartBasket 4:6/6
		{
			if (GameStateManager.instance.getMyPuzzleItem(8) == 0)	//#6/6=8
			{
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME5_DESC");
				BTN_Buy.SetActive (true);
				BTN_Use.SetActive (false);
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.hideItemUseBG();
				}
			}
			else
			{
				LB_Desc.text = Language.Get ("PUZZLE_ITEM_INGAME5_USE");
				BTN_Buy.SetActive (false);
				BTN_Use.SetActive (false);
				if(PuzzleGUIControl.instance.BG_Joymode.activeSelf == false && PuzzleUIManager.instance.isJoyMode == false)
				{
					PuzzleGUIControl.instance.showItemUseBG();
				}
				SwapTwoObject.instance.InGameItemPreApply = true;
				GameOperations.instance.StopShowingHint();
			}
			LB_Tile.text = Language.Get ("PUZZLE_ITEM_INGAME5");
			transform.localPosition = new Vector3 (150, -395, 0);
		}
		// Because this runs after every branch, joy mode always ends with both buttons hidden and
		// joy-mode texts.
		if (PuzzleUIManager.instance.isJoyMode)
		{
			LB_Tile.text = Language.Get ("PUZZLE_JOYMODE");
			LB_Desc.text = Language.Get ("PUZZLE_ITEM_JOYMODE");
			BTN_Buy.SetActive (false);
			BTN_Use.SetActive (false);
		}
	}

	/// <summary>
	/// selectPlayingItems runs before any state is cleared. Types 3 and 4 also close the modal, and
	/// type 4 additionally clears InGameItemExchange.
	/// </summary>
	public void closePanel(){
		PuzzleGUIControl.instance.selectPlayingItems (itemType);
		if(PuzzleGUIControl.instance.BG_Joymode.activeSelf && PuzzleUIManager.instance.isJoyMode == false)
		{
			PuzzleGUIControl.instance.hideItemUseBG();
		}
		if(itemType==3){
			PuzzleGUIControl.instance.Game_Modal.SetActive (false);
		}
		else if(itemType==4){
			PuzzleGUIControl.instance.Game_Modal.SetActive (false);
			SwapTwoObject.instance.InGameItemExchange = false;
		}
		SwapTwoObject.instance.InGameItemPreApply = false;
		PuzzleGUIControl.instance.popUpItemPanelOpen = false;
		gameObject.SetActive (false);
		// Called by method name through Invoke, so the hint returns 5s after closing.
		GameOperations.instance.Invoke ("ShowHint",5f);
	}
}
