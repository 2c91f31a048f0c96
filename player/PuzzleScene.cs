// The puzzle scenes' part that Unity's scene and prefab files hold: "puzzlePlay" and "puzzleGuestPlay" (the same
// scene in guest play), with the board, the HUD, the heart gauge and the popups the puzzle's scripts instantiate
// or load, each with its serialized fields set; and the piece and badge prefabs LevelStructure loads.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class PuzzleScene
{
	// The prefabs LevelStructure loads: the pieces of each fruit and the badges.
	public static void RegisterPieces()
	{
		for (int k = 1; k <= 6; k++)
		{
			FruitType fruit = (FruitType)k;
			Host.RegisterPrefab("PlayingFruits/Playing Object " + k, Scenes.Prefab<PlayingObject>("Playing Object " + k, p => p.fruitType = fruit).gameObject);
			Host.RegisterPrefab("BadgeObject/BadgeObject_" + k, Host.NewPrefab("BadgeObject_" + k));
		}
	}

	public static void Build(bool guest)
	{
		Transform root = Scenes.UIRoot();
		new GameObject("UIBG").transform.SetParent(root, false);
		Scenes.Make<GamePrefabs>("GamePrefabs", null, null, g => {
			foreach (FieldInfo f in typeof(GamePrefabs).GetFields())
				if (f.FieldType == typeof(GameObject)) f.SetValue(g, Host.NewPrefab(f.Name));
				else if (f.FieldType == typeof(GameObject[])) f.SetValue(g, new[] { Host.NewPrefab(f.Name + 0), Host.NewPrefab(f.Name + 1) });
			g.effectShuffle.AddComponent<ParticleSystem>();
			g.scoreObject.AddComponent<tk2dTextMesh>();
			g.scoreJoyObject.AddComponent<tk2dTextMesh>();
		});
		Scenes.Make<GameManager>("GameManager", null, null, g => {
			g.backPanelPrefab = Scenes.Prefab<BackPanelManager>("BackPanel").gameObject;
			g.slingShotPrefab = Scenes.Prefab<InGameItemManager>("SlingShot").gameObject;
			g.basketPrefab = Scenes.Prefab<InGameBasketManager>("Basket", b => Scenes.Arrays(b, 2, "_selectedFruit1", "_selectedFruit2", "_selectedFruit3", "_selectedFruit4", "_selectedFruit5", "_selectedFruit6")).gameObject;
			g.jellyPrefab = Host.NewPrefab("Jelly");
			g.slingShotTargetPrefab = Host.NewPrefab("SlingShotTarget");
			g.exchangePrefab = Host.NewPrefab("Exchange");
			g.exchangeTrailPrefab = Host.NewPrefab("ExchangeTrail");
		});
		Scenes.Make<GameOperations>("GameOperations", null, null, g => g.butterFlyPrefab = Scenes.Prefab<ButterFlyMove>("ButterFly",
			b => b.bufferFlyAni = Array.ConvertAll(Scenes.Children<tk2dSpriteAnimator>(b, "bufferFlyAni", 3), a => a.gameObject)).gameObject);
		Scenes.Make<SwapTwoObject>("SwapTwoObject");
		Gui(root, guest);
		Scenes.Make<PuzzleUIManager>("PuzzleUIManager", root, u => {
			u.UI_StarGrade = Array.ConvertAll(Scenes.Children<UISprite>(u, "UI_StarGrade", 3), s => s.gameObject);
			Scenes.Arrays(u, 4, "UI_GroupSpriteN", "UI_CheckSpriteN", "LB_GroupCountN");
			Scenes.Arrays(u, 2, "UI_ItemTurnTime");
			Scenes.Arrays(u, 6, "UI_ItemPlaying", "UI_ItemBGA", "UI_ItemActive", "UI_ItemLock", "ItemBuy", "ItemCount", "LB_ItemCount");
			foreach (GameObject selected in u.UI_ItemBGA) selected.SetActive(false);
		});
		GameObject columns = new GameObject("Column Manager", typeof(ColumnManager));
		Scenes.Make<LevelStructure>("LevelStructure", null, null, l => {
			l.LevelColumnObject = Scenes.Prefab<ColumnStructure>("LevelColumnObject").gameObject;
			l.ColumnManager = columns;
		});
		Scenes.Make<ScreenManager>("ScreenManager", null, s => s.HorizontalUI.AddComponent<UIWidget>(), s => {
			s.ColumnManager = columns;
			s.mainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			s.mainCamera.orthographic = true;
		});
	}

	// The puzzle scene's own parts of the PuzzleGUIControl: its HUD objects, the item and bonus-quest panels, the
	// pause dialog (with its labels and music and sound checks) and the gauges.
	static void Gui(Transform root, bool guest)
	{
		PuzzleGUI.Build(root, g => {
			g.isGuestPlay = guest;
			g.BG_Joymode = Scenes.Child(g, "BG_Joymode").AddComponent<tk2dSprite>().gameObject;
			g.PopUp_Pause = Scenes.Child(g, "PopUp_Pause");
			g.PopUp_Pause.SetActive(false);
			foreach (string label in new[] { "LB_PauseTitle", "LB_Continue", "LB_Retry", "LB_Quit", "LB_Music", "LB_Sound" })
				typeof(PuzzleGUIControl).GetField(label).SetValue(g, Scenes.Child(g.PopUp_Pause.transform, label).AddComponent<UILabel>());
			g.UI_CheckMusic = Scenes.Child(g.PopUp_Pause.transform, "UI_CheckMusic");
			g.UI_CheckSound = Scenes.Child(g.PopUp_Pause.transform, "UI_CheckSound");
			g.ItemUse_Panel = Panel<ItemUseManager>(g, "ItemUse_Panel");
			g.BonusQ_Panel = Panel<BonusQPanelManager>(g, "BonusQ_Panel");
			g.LandmarkIslandA = Scenes.Children(g, "LandmarkIslandA", 6);
			g.LandmarkIslandB = Scenes.Children(g, "LandmarkIslandB", 6);
			Windows.Gauges(g.Container_Guage = Scenes.Child(g, "Container_Guage"));
		});
	}

	// The puzzle's popups (the map's PuzzleGUIControl holds them too).
	public static void Popups(PuzzleGUIControl g)
	{
		g.PopUp_ToastMSG = Scenes.Prefab<PuzzleToastMSGManager>("PopUp_ToastMSG", t => Scenes.Arrays(t, 4, "UI_SuccessFont", "UI_JoymodeFont", "UI_Title", "UI_CollectSpriteN", "LB_CollectCountN")).gameObject;
		g.PopUp_Shuffle = Scenes.Prefab<PopUpShuffle>("PopUp_Shuffle").gameObject;
		g.PopUp_OutOfTurn = Scenes.Prefab<PuzzlePreResultManager>("PopUp_OutOfTurn").gameObject;
		g.PopUp_Result = Scenes.Prefab<PuzzleResultManager>("PopUp_Result", r => {
			Scenes.Arrays(r, 3, "StarGrade", "Title_Success", "Title_Fail");
			foreach (GameObject star in r.StarGrade) star.SetActive(false);
			r.UI_Processing.AddComponent<IndicatorManager>().UI_Title = Scenes.Children(r.UI_Processing.transform, "UI_Title", 2);
		}, r => {
			r.RankingScrollObject = PuzzleGUI.RankingRow();
			r.PopUpMessageConfirm = Windows.MessageConfirm();
		}).gameObject;
		g.PopUp_BonusQ = Scenes.Prefab<PuzzleBonusQWinManager>("PopUp_BonusQ", w => Scenes.Arrays(w, 5, "KeyActive", "KeyBG")).gameObject;
		g.PopUp_BonusQToast = Scenes.Prefab<PuzzleBonusQToastManager>("PopUp_BonusQToast").gameObject;
		g.PopUp_GuestFinish = Scenes.Prefab<PopUpGuestFinish>("PopUp_GuestFinish", f => Scenes.Arrays(f, 2, "UI_Finish")).gameObject;
		g.Alarm_Character = Scenes.Prefab<CharacterAlarmManager>("Alarm_Character", a => Scenes.Prefab<CharacterJoyTutor>("Character",
			j => j.characterBody.AddComponent<SmoothMoves.BoneAnimation>()).transform.SetParent(a.transform, false)).gameObject;
		g.Tutorial_Modal = Scenes.Prefab<TutorialPuzzleController>("Tutorial_Modal", t => {
			Scenes.Arrays(t, 6, "UI_Items", "UI_Obstacles");
			t.Tut_Text2.gameObject.AddComponent<TypewriterEffect>();
			t.BG_Modal.AddComponent<UIPanel>();
		}).gameObject;
	}

	// A panel of the scene that starts hidden, with its component's fields.
	static GameObject Panel<T>(Component parent, string name) where T : Component
	{
		GameObject panel = Scenes.Child(parent, name);
		panel.SetActive(false);
		Scenes.Fill(panel.AddComponent<T>());
		return panel;
	}

	// The board as the screen shows it, for the player: the pieces, named Piece<column>,<row> by their column, a
	// line a row (row 0 at the top), column 0 on the right; a piece is its fruit, then a special piece's kind, an
	// obstacle's name and the butterfly it carries; "." an empty cell; null outside a puzzle.
	public static string Board()
	{
		GameObject board = GameObject.Find("Column Manager");
		if (board == null) return null;
		int columns = board.GetComponentsInChildren<ColumnScript>().Length;
		var cells = new System.Collections.Generic.Dictionary<int, string>();
		int rows = 0;
		foreach (PlayingObject p in board.GetComponentsInChildren<PlayingObject>())
		{
			string[] at = p.name.StartsWith("Piece") ? p.name.Substring(5).Split(',') : null;
			if (at == null || at.Length != 2) continue;
			int c = int.Parse(at[0]), r = int.Parse(at[1]);
			rows = Math.Max(rows, r + 1);
			bool covered = p.obstacleType != ObstacleType.None && p.obstacleType != ObstacleType.Butterfly;
			string cell = p.fruitType != FruitType.None ? p.fruitType.ToString() : p.objectType == ObjectType.Universal || covered ? "" : "Badge";
			if (p.objectType != ObjectType.NormalObject && p.objectType != ObjectType.Normal) cell += p.objectType;
			if (covered) cell += (cell == "" ? "" : "+") + p.obstacleType;
			cells[r * 10 + columns - 1 - c] = p.GetComponentInChildren<ButterFlyMove>() != null ? cell + "+Butterfly" : cell;
		}
		StringBuilder text = new StringBuilder();
		for (int r = 0; r < rows; r++)
		{
			text.Append("  row " + r + ":");
			for (int c = 0; c < columns; c++)
			{
				string cell;
				text.Append(" " + (cells.TryGetValue(r * 10 + c, out cell) ? cell : "."));
			}
			text.AppendLine();
		}
		return text.ToString();
	}
}
