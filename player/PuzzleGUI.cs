// The puzzle's GUI control (PuzzleGUIControl) with the prefabs it opens, and the stage window that the map,
// the planet and the puzzle open. The map scene holds the control too: the map opens the stage window and the
// ad popups through PuzzleGUIControl.instance.
using System;
using UnityEngine;

public static class PuzzleGUI
{
	// The puzzle scene's own parts (puzzle), set before the rest is filled.
	public static PuzzleGUIControl Build(Transform root, Action<PuzzleGUIControl> puzzle = null)
	{
		return Scenes.Make<PuzzleGUIControl>("PuzzleGUIControl", root, g => {
			g.Container_Modal.AddComponent<UIPanel>();
			g.BTN_Pause.AddComponent<BoxCollider>();
			g.PopUp_Pause.SetActive(false);
		}, g => {
			g.PopUp_Starting = StageWindow();
			PuzzleScene.Popups(g);
			g.Popup_ADReward = g.PopUp_RetryResult = g.Popup_PauseConfirm = Windows.Common();
			g.PopUp_NotEnough = Windows.NotEnough();
			g.Popup_HowToPlay = Windows.HowToPlay();
			g.ShopWindowPrefab = Windows.Shop();
			g.FriendWindowPrefab = Windows.Friends();
			if (puzzle != null) puzzle(g);
		});
	}

	// The stage window (PuzzleStartUIManager): the level's mission, bonus and record, the four startup items,
	// the friends' ranking rows, and its popups.
	public static GameObject StageWindow()
	{
		return Windows.Once<PuzzleStartUIManager>("PopUp_Starting", w => {
			w.UI_StarGrade = Scenes.Children(w, "UI_StarGrade", 3);
			Scenes.Arrays(w, 4, "UI_CollectSpriteN", "LB_CollectCountN");
			Scenes.Arrays(w, 2, "ItemHelpQuestType", "Item_TurnTime");
			w.UI_StartingItem = new UISprite[4];
			Scenes.Arrays(w, 4, "ItemActive", "ItemLock", "ItemBuy", "ItemCount", "LB_ItemCount", "UI_ItemBG");
			foreach (UISprite picked in w.UI_ItemBG) picked.gameObject.SetActive(false);
			w.UI_Processing.AddComponent<IndicatorManager>().UI_Title = Scenes.Children(w.UI_Processing.transform, "UI_Title", 2);
			Scenes.Child(w, "BTN_Close").AddComponent<BoxCollider>();
		}, w => {
			w.RankingScrollObject = RankingRow();
			w.PopUpMessageConfirm = Windows.MessageConfirm();
			w.PopUpKakaoConfirm = Windows.KakaoConfirm();
			w.PopUp_OutOfHeart = Windows.OutOfHeart();
		});
	}

	// A friend's row of a level's ranking (the stage window's and the result's).
	public static GameObject RankingRow()
	{
		return Windows.Once<ScrollObjectRankingFriend>("RankingScrollObject", r => r.gameObject.AddComponent<UIDragScrollView>(), r => r.profileImg = Windows.Picture(r));
	}
}
