using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PuzzleBoardJobTests : EngineTest
	{
		// ---- the puzzle scene ----

		// Fills the unset arrays of serialized object fields with n children (and their components).
		static void FillArrays(Component c, int n = 6)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type e = f.FieldType.GetElementType();
				if (e == null || f.GetValue(c) != null || e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e)) continue;
				Array a = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++)
				{
					GameObject go = Child(c, f.Name + i);
					a.SetValue(e == typeof(GameObject) ? (object)go : go.AddComponent(e), i);
				}
				f.SetValue(c, a);
			}
		}

		// A prefab (an asset outside the scene) carrying T, its fields filled.
		static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			GameObject p = Host.NewPrefab(name);
			T c = p.AddComponent<T>();
			Fill(c);
			FillArrays(c);
			setup?.Invoke(c);
			return p;
		}

		static GameObject Prefab(string name, Type component)
		{
			GameObject p = Host.NewPrefab(name);
			p.AddComponent(component);
			return p;
		}

		static T MakeAll<T>(string name, Action<T> setup = null) where T : Component
		{
			return Make<T>(name, c => { FillArrays(c); setup?.Invoke(c); });
		}

		// The puzzle scene of a stage of PuzzleLevel/puzzleLevel1, with its piece and badge prefabs,
		// started and run until the opening modal has gone.
		static void BuildPuzzle(int stage, int tutorialDone = 999, int seed = 1, Action<GameStateManager> member = null)
		{
			UnityEngine.Random.InitState(seed);
			var gsm = Make<GameStateManager>("GameStateManager");
			gsm.setMyPuzzleLevel(stage);
			gsm.setMyPuzzleStartAt(stage);
			gsm.setInitPuzzleStartupItems();
			gsm.setPuzzleTutorial(tutorialDone);
			member?.Invoke(gsm);
			Make<SoundManager>("SoundManager");
			Make<LevelMusicManager>("LevelMusicManager");
			MakeAll<GamePrefabs>("GamePrefabs", g =>
			{
				g.effectShuffle = Prefab("effectShuffle", typeof(ParticleSystem));
				g.scoreObject = Prefab("scoreObject", typeof(tk2dTextMesh));
				g.scoreJoyObject = Prefab("scoreJoyObject", typeof(tk2dTextMesh));
			});
			new GameObject("UI Root");
			new GameObject("UIBG");
			for (int k = 1; k <= 6; k++)
			{
				Host.RegisterPrefab("PlayingFruits/Playing Object " + k, Prefab<PlayingObject>("Playing Object " + k, p => p.fruitType = (FruitType)k));
				Host.RegisterPrefab("BadgeObject/BadgeObject_" + k, Host.NewPrefab("BadgeObject_" + k));
			}
			Make<GameManager>("GameManager", g =>
			{
				g.backPanelPrefab = Prefab<BackPanelManager>("BackPanel");
				g.slingShotPrefab = Prefab<InGameItemManager>("SlingShot");
				g.basketPrefab = Prefab<InGameBasketManager>("Basket");
			});
			Make<GameOperations>("GameOperations", g => g.butterFlyPrefab = Prefab<ButterFlyMove>("ButterFly", b =>
			{
				b.bufferFlyAni = b.bufferFlyAni.Take(3).ToArray();
				foreach (GameObject ani in b.bufferFlyAni) ani.AddComponent<tk2dSpriteAnimator>();
			}));
			Make<SwapTwoObject>("SwapTwoObject");
			MakeAll<PuzzleGUIControl>("PuzzleGUIControl", g =>
			{
				g.Container_Modal.AddComponent<UIPanel>();
				g.BTN_Pause.AddComponent<BoxCollider>();
				g.BG_Joymode.AddComponent<tk2dSprite>();
				g.ItemUse_Panel.SetActive(false);
				Fill(g.ItemUse_Panel.AddComponent<ItemUseManager>());
				g.PopUp_Shuffle = Prefab<PopUpShuffle>("PopUp_Shuffle");
				g.PopUp_ToastMSG = Prefab<PuzzleToastMSGManager>("PopUp_ToastMSG");
				g.Alarm_Character = Prefab<CharacterAlarmManager>("Alarm_Character");
				g.Tutorial_Modal = Prefab<TutorialPuzzleController>("Tutorial_Modal", t => t.Tut_Text2.gameObject.AddComponent<TypewriterEffect>());
			});
			MakeAll<PuzzleUIManager>("PuzzleUIManager", u =>
			{
				u.UI_StarGrade = u.UI_StarGrade.Take(3).ToArray();
				foreach (GameObject star in u.UI_StarGrade) star.AddComponent<UISprite>();
				foreach (GameObject selected in u.UI_ItemBGA) selected.SetActive(false);
			});
			GameObject columns = new GameObject("Column Manager");
			columns.AddComponent<ColumnManager>();
			Make<LevelStructure>("LevelStructure", l =>
			{
				l.LevelColumnObject = Prefab<ColumnStructure>("LevelColumnObject");
				l.ColumnManager = columns;
			});
			Make<ScreenManager>("ScreenManager", s => s.ColumnManager = columns);
			Host.Tick(0f);
			Host.Run(4.5f);
		}

		// A member of the game-server stand-in holding stock of the in-game items (slots 4 to 8).
		static string ItemOwner(GameStateManager gsm)
		{
			AppConfig.ServerURL = GameServer.Start();
			Make<ServerDataManager>("ServerDataManager");
			string memNo = GameServer.AddMember();
			gsm.setKakaoUserID(memNo);
			for (int slot = 4; slot <= 8; slot++)
			{
				gsm.setMyPuzzleItem(slot, 2);
				GameServer.Member(memNo)["puzzle_items"][slot] = JSON.Parse("2");
			}
			return memNo;
		}

		static PuzzleUIManager Hud { get { return PuzzleUIManager.instance; } }

		static PlayingObject At(int c, int r) { return GameOperations.instance.getObject(c, r); }

		static IEnumerable<PlayingObject> Board()
		{
			return ColumnManager.instance.gameColumns.SelectMany(col => col.playingObjectsScript).Where(p => p != null);
		}

		static PlayingObject[] Pieces(ObjectType type) { return Board().Where(p => p.objectType == type).ToArray(); }

		// A player's drag from a piece to its neighbour (column 0 is on the right, row 0 at the top).
		static void Drag(PlayingObject from, PlayingObject to)
		{
			Input.mousePosition = new Vector3(400, 300, 0);
			from.gameObject.SendMessage("OnMouseDown");
			Input.mousePosition += new Vector3((from.columnIndex - to.columnIndex) * 40, (from.rowIndex - to.rowIndex) * 40, 0);
			from.gameObject.SendMessage("OnMouseDrag");
		}

		static void Tap(PlayingObject piece) { piece.gameObject.SendMessage("OnMouseDown"); }

		// The swaps that make a match; the player picks the hint's, or the one the wish scores best
		// (the wish is asked with the two pieces swapped), and the clock runs.
		static void PlayMove(Func<int> wish = null)
		{
			var moves = new List<Tuple<PlayingObject, PlayingObject, int>>();
			GameOperations board = GameOperations.instance;
			foreach (PlayingObject a in Board().ToArray())
				foreach (PlayingObject b in new[] { At(a.columnIndex + 1, a.rowIndex), At(a.columnIndex, a.rowIndex + 1) })
				{
					if (!board.canSwap(a) || !board.canSwap(b)) continue;
					FruitType kept = a.fruitType;
					a.fruitType = b.fruitType;
					b.fruitType = kept;
					if (board.hasMatchAt(a) || board.hasMatchAt(b)) moves.Add(Tuple.Create(a, b, wish == null ? 0 : wish()));
					b.fruitType = a.fruitType;
					a.fruitType = kept;
				}
			var move = moves.OrderByDescending(m => m.Item3).First();
			Drag(move.Item1, move.Item2);
			Host.Run(2.5f);
		}

		// ---- jobs ----

		[Fact]
		public void P01_LoadLevelLaysOutTheBoard()
		{
			BuildPuzzle(6, member: gsm => { for (int i = 0; i < 3; i++) gsm.setPuzzleStartupItems(i, true); });
			Assert.Equal(7, ColumnManager.instance.gameColumns.Length);
			Assert.Equal(47, Board().Count());
			Assert.Null(At(0, 0));
			Assert.Equal(2.01f, ColumnManager.instance.gameColumns[0].transform.localPosition.x, 3);
			Assert.Equal(-2.01f, ColumnManager.instance.gameColumns[6].transform.localPosition.x, 3);
			Assert.Equal(new Vector3(0.95f, 2.1f, 0f), ColumnManager.instance.transform.localPosition);
			Assert.Equal(-0.66f * 3, At(2, 3).transform.localPosition.y, 3);
			Assert.Equal(47, ColumnManager.instance.GetComponentsInChildren<BackPanelManager>().Length);
			Assert.Equal("28", Hud.LB_MoveCount.text);
			Assert.Equal("2", Hud.LB_QuestGoalValue.text);
			Assert.Single(Pieces(ObjectType.Cross));
			Assert.Single(Pieces(ObjectType.Explosive));
			Assert.Equal(2, LevelStructure.instance.startupitemObject.Count);
			Assert.NotNull(GameOperations.instance.findMoveOn(GameOperations.instance.snapshot()));
			Assert.False(GameManager.instance.isBusy);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P02_SwapMatchesRemovesRefillsAndCountsTheMove()
		{
			BuildPuzzle(1);
			Assert.Equal(FruitType.Apple, At(3, 1).fruitType);
			PlayingObject apple = At(3, 1);
			Drag(At(5, 1), At(6, 1));
			Host.Run(2.5f);
			Assert.True(apple == null);
			Assert.Equal("14", Hud.LB_MoveCount.text);
			Assert.Equal(1, Hud._MoveCountAdd);
			Assert.True(Hud._ScrPo >= 300);
			Assert.Equal(((int)Hud._ScrPo).ToString("N0"), Hud.LB_Score.text);
			Assert.True(Hud._CollectItemCount[0] >= 3);
			Assert.Equal(49, Board().Count());
			Assert.All(Board(), p => Assert.Equal(GameOperations.instance.cellPosition(p.rowIndex), p.transform.localPosition));
			Assert.False(GameManager.instance.isBusy);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P02_SwapThatMatchesNothingIsSwappedBackWithNoMoveSpent()
		{
			BuildPuzzle(1);
			PlayingObject a = At(0, 0), b = At(1, 0);
			Tap(a);
			Tap(b);
			Host.Run(1f);
			Assert.Same(a, At(0, 0));
			Assert.Same(b, At(1, 0));
			Assert.Equal(Vector3.zero, a.transform.localPosition);
			Assert.Equal("15", Hud.LB_MoveCount.text);
			Assert.Equal(0, Hud._MoveCountAdd);
			Assert.Equal(0, (int)Hud._ScrPo);
			Assert.False(GameManager.instance.isBusy);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P03_FourMakeALineFiveAUniversalThatTakesAKindAndFiresTheLine()
		{
			BuildPuzzle(9);
			Drag(At(5, 2), At(6, 2));
			Host.Run(2.5f);
			PlayingObject line = Pieces(ObjectType.Vertical).Single();
			Assert.NotNull(line.GetComponent<SpecialPlayingObject>());
			Drag(At(2, 4), At(2, 5));
			Host.Run(2.5f);
			PlayingObject universal = Pieces(ObjectType.Universal).Single();
			Assert.Equal(FruitType.Grape, line.fruitType);
			int grapes = Pieces(ObjectType.NormalObject).Count(p => p.fruitType == FruitType.Grape), before = Hud._CollectItemCount[3];
			Drag(universal, At(universal.columnIndex, universal.rowIndex - 1));
			Host.Run(3f);
			Assert.True(universal == null && line == null);
			Assert.Equal(1, Hud._CollectItemCount[7]);
			Assert.Equal(1, Hud._CollectItemCount[6]);
			Assert.True(Hud._CollectItemCount[3] - before >= grapes);
			Assert.Equal("17", Hud.LB_MoveCount.text);
			Assert.Equal(49, Board().Count());
			AssertNoScriptErrors();
		}

		[Theory]
		[InlineData(4, 101, 13)]
		[InlineData(7, 102, 14)]
		[InlineData(7, 105, 17)]
		[InlineData(8, 106, 19)]
		[InlineData(6, 0, 0)]
		public void P04_CollectGoalsCountWhatTheMovesRemove(int stage, int code, int slot)
		{
			BuildPuzzle(stage);
			LevelStructure level = LevelStructure.instance;
			if (code == 0)
			{
				// Badges: the player works the badge column under the badge until one has fallen out.
				for (int i = 0; i < 25 && Hud.LB_QuestGoalValue.text == "2"; i++)
				{
					PlayingObject badge = Board().Where(GameOperations.isBadge).OrderBy(p => -p.rowIndex).FirstOrDefault();
					PlayMove(() => Enumerable.Range(badge == null ? 0 : badge.rowIndex + 1, badge == null ? 7 : 6 - badge.rowIndex).Count(r => GameOperations.instance.hasMatchAt(At(3, r))));
				}
				Assert.Equal("1", Hud.LB_QuestGoalValue.text);
				Assert.Equal(1, Hud._BadgeFallOutCount);
				Assert.Equal(47, Board().Count());
			}
			else
			{
				int group = Enumerable.Range(0, level.questCollectGroupCount).Single(g => level.questCollectRemoveItem[g, 0] == code);
				UILabel left = level.questCollectGroupCount == 1 ? Hud.LB_GroupCount1 : Hud.LB_GroupCountN[group];
				string start = left.text;
				for (int i = 0; i < 20 && Hud._CollectItemCount[slot] == 0; i++) PlayMove();
				Assert.True(Hud._CollectItemCount[slot] > 0);
				int toGo = level.questCollectRemoveItem[group, 1] - Hud._CollectItemCount[slot];
				Assert.True(toGo > 0 ? left.text == toGo.ToString() : !left.gameObject.activeSelf, start + " -> " + left.text);
			}
			AssertNoScriptErrors();
		}

		[Fact]
		public void P05_QuestButterflySettlesOnAFruitMovesAndIsCaught()
		{
			BuildPuzzle(5, seed: 3);
			Host.Run(3f);
			GameObject butterFly = GameOperations.instance.QuestButterFlyList.Single();
			var carriers = new HashSet<PlayingObject> { butterFly.transform.parent.GetComponent<PlayingObject>() };
			Assert.NotNull(carriers.Single());
			Assert.False(GameOperations.instance.isButterFlyMoving);
			for (int i = 0; i < 15 && Hud._CollectItemCount[18] == 0; i++)
			{
				PlayMove();
				if (butterFly != null) carriers.Add(butterFly.transform.parent.GetComponent<PlayingObject>());
			}
			Assert.True(carriers.Count > 1);
			Assert.Equal(1, Hud._CollectItemCount[18]);
			Assert.Equal("1", Hud.LB_GroupCount1.text);
			Host.Run(4f);
			Assert.True(butterFly == null);
			GameObject next = GameOperations.instance.QuestButterFlyList.Single();
			Assert.NotNull(next.transform.parent.GetComponent<PlayingObject>());
			AssertNoScriptErrors();
		}

		[Fact]
		public void P11_ExtraTurnsAndShuffleFromTheItemBar()
		{
			string memNo = null;
			BuildPuzzle(4, member: gsm => memNo = ItemOwner(gsm));
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			ItemUseManager panel = gui.ItemUse_Panel.GetComponent<ItemUseManager>();
			gui.selectPlayingItems(0);
			Assert.True(panel.gameObject.activeSelf && panel.BTN_Use.activeSelf);
			gui.useItem();
			Host.Run(1.5f);
			Assert.Equal("25", Hud.LB_MoveCount.text);
			Assert.Equal(1, GameStateManager.instance.getMyPuzzleItem(4));
			Assert.Equal("1", Hud.LB_ItemCount[0].text);
			Assert.False(panel.gameObject.activeSelf);

			string before = string.Join(",", Board().Select(p => (int)p.fruitType).OrderBy(f => f));
			var places = Board().ToDictionary(p => p, p => p.columnIndex * 10 + p.rowIndex);
			gui.selectPlayingItems(1);
			gui.useItem();
			Host.Run(3.5f);
			Assert.Equal(before, string.Join(",", Board().Select(p => (int)p.fruitType).OrderBy(f => f)));
			Assert.Contains(Board(), p => places[p] != p.columnIndex * 10 + p.rowIndex);
			Assert.Equal("25", Hud.LB_MoveCount.text);
			Assert.Equal(1, Hud.inGameItemUseCount[1]);
			Assert.Equal(1, GameStateManager.instance.getMyPuzzleItem(5));
			Assert.Equal(1, GameServer.Member(memNo)["puzzle_items"][5].AsInt);
			Assert.False(GameManager.instance.isBusy || gui.Game_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P11_SlingshotBasketAndExchangeApplyToTheTappedPieces()
		{
			string memNo = null;
			BuildPuzzle(4, member: gsm => memNo = ItemOwner(gsm));
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			gui.selectPlayingItems(2);
			Assert.True(SwapTwoObject.instance.InGameItemPreApply);
			PlayingObject target = At(3, 3);
			int kind = (int)target.fruitType - 1, collected = Hud._CollectItemCount[kind];
			Tap(target);
			Host.Run(3f);
			Assert.True(target == null);
			Assert.True(Hud._CollectItemCount[kind] > collected);
			Assert.False(SwapTwoObject.instance.InGameItemPreApply);

			gui.selectPlayingItems(3);
			FruitType fruit = At(0, 0).fruitType;
			int count = Board().Count(p => p.fruitType == fruit);
			collected = Hud._CollectItemCount[(int)fruit - 1];
			Tap(At(0, 0));
			Host.Run(4f);
			Assert.True(Hud._CollectItemCount[(int)fruit - 1] - collected >= count);

			gui.selectPlayingItems(4);
			PlayingObject a = At(0, 6), b = At(6, 0);
			Tap(a);
			Tap(b);
			Host.Run(2f);
			Assert.True(a == null || a.columnIndex != 0 || a.rowIndex != 6);
			Assert.Equal(49, Board().Count());
			Assert.Equal("20", Hud.LB_MoveCount.text);
			Assert.Equal(new[] { 0, 0, 1, 1, 1, 0 }, Hud.inGameItemUseCount);
			JSONNode stock = GameServer.Member(memNo)["puzzle_items"];
			Assert.Equal(new[] { 1, 1, 1 }, new[] { GameStateManager.instance.getMyPuzzleItem(6), GameStateManager.instance.getMyPuzzleItem(7), GameStateManager.instance.getMyPuzzleItem(8) });
			Assert.Equal(new[] { 1, 1, 1 }, new[] { stock[6].AsInt, stock[7].AsInt, stock[8].AsInt });
			Assert.False(GameManager.instance.isBusy || gui.Game_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P12_BoardWithNoMoveShowsTheNoticeAndIsReshuffled()
		{
			BuildPuzzle(10);
			string before = string.Join(",", Board().Select(p => (int)p.fruitType).OrderBy(f => f));
			GameObject notice = GameObject.Find("PopUp_PuzzleSuffle");
			Assert.NotNull(notice);
			Assert.Equal(Language.Get("P_SHUFFLE", "Sheet1"), notice.GetComponent<PopUpShuffle>().LB_Title.text);
			Assert.True(PuzzleGUIControl.instance.Container_Modal.activeSelf && GameManager.instance.isBusy);
			Host.Run(1.5f);
			Assert.Null(GameObject.Find("PopUp_PuzzleSuffle"));
			Assert.False(PuzzleGUIControl.instance.Container_Modal.activeSelf || GameManager.instance.isBusy);
			Assert.NotNull(GameOperations.instance.findMoveOn(GameOperations.instance.snapshot()));
			Assert.Equal(before, string.Join(",", Board().Select(p => (int)p.fruitType).OrderBy(f => f)));
			Assert.Equal("10", Hud.LB_MoveCount.text);
			PlayMove();
			Assert.Equal("9", Hud.LB_MoveCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P14_TutorialOverlayStepsOnWithTheMovesAndCloses()
		{
			BuildPuzzle(2, tutorialDone: 1);
			Host.Run(0.5f);
			GameObject overlay = GameObject.Find("Tutorial_Puzzle");
			var tutorial = overlay.GetComponent<TutorialPuzzleController>();
			Assert.True(PuzzleGUIControl.instance.isTutorial);
			Assert.Equal(2, GameStateManager.instance.getPuzzleTutorial());
			Assert.Equal(Language.Get("TUT_P2_1", "Sheet4"), tutorial.Tut_Text1.text);
			Assert.NotNull(tutorial.Temp_Finger);
			PlayMove();
			Assert.Equal(1, tutorial.stepCount);
			Assert.True(tutorial.Tut_Text2.gameObject.activeSelf);
			PlayMove();
			Assert.True(overlay == null);
			Assert.False(PuzzleGUIControl.instance.isTutorial);
			Assert.True(PuzzleGUIControl.instance.BTN_Pause.GetComponent<BoxCollider>().enabled);
			Assert.Equal("18", Hud.LB_MoveCount.text);
			AssertNoScriptErrors();
		}

		// ---- rules ----

		// Repaints the board with a pattern that holds no run of three, then the shape in coconuts.
		static void Paint(params int[] cells)
		{
			foreach (PlayingObject p in Board().Where(p => p.fruitType != FruitType.None)) p.fruitType = (FruitType)((p.columnIndex + 2 * p.rowIndex) % 5 + 1);
			for (int i = 0; i < cells.Length; i += 2) At(cells[i], cells[i + 1]).fruitType = FruitType.Coconut;
		}

		[Theory]
		[InlineData(ObjectType.Horizontal, new[] { 1, 2, 2, 2, 3, 2, 4, 2 })]
		[InlineData(ObjectType.Vertical, new[] { 2, 1, 2, 2, 2, 3, 2, 4 })]
		[InlineData(ObjectType.Universal, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2 })]
		[InlineData(ObjectType.Explosive, new[] { 1, 1, 1, 2, 1, 3, 2, 3, 3, 3 })]
		[InlineData(ObjectType.Cross, new[] { 1, 2, 2, 2, 3, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.HorizontalBlast, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.KingCross, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.KingExplosive, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2, 2, 0, 2, 1, 2, 3, 2, 4 })]
		public void LongerAndCrossingMatchesMakeOneSpecialPieceAndTheRestGo(ObjectType made, int[] cells)
		{
			BuildPuzzle(1);
			Paint(cells);
			GameOperations.instance.CheckBoardState();
			PlayingObject special = Pieces(made).Single();
			Assert.NotNull(special.GetComponent<SpecialPlayingObject>());
			Assert.Equal(cells.Length / 2 - 1, Board().Count(p => p.brust));
			Host.Run(2f);
			Assert.Equal(cells.Length / 2 - 1, Hud._CollectItemCount[5]);
			Assert.Equal(49, Board().Count());
			Assert.All(Board(), p => Assert.Equal(GameOperations.instance.cellPosition(p.rowIndex), p.transform.localPosition));
			Assert.False(GameManager.instance.isBusy);
			AssertNoScriptErrors();
		}

		[Theory]
		[InlineData(ObjectType.Horizontal, 7)]
		[InlineData(ObjectType.Vertical, 7)]
		[InlineData(ObjectType.Cross, 13)]
		[InlineData(ObjectType.Explosive, 9)]
		[InlineData(ObjectType.VerticalBlast, 21)]
		[InlineData(ObjectType.KingCross, 33)]
		[InlineData(ObjectType.KingExplosive, 25)]
		[InlineData(ObjectType.Universal, 11)]
		public void SpecialPiecesFireOverTheirArea(ObjectType type, int burst)
		{
			BuildPuzzle(1);
			Paint();
			PlayingObject special = At(3, 3);
			GameOperations.instance.makeSpecial(special, type);
			special.GetComponent<SpecialPlayingObject>().AssignBurst(0);
			Assert.Equal(burst, Board().Count(p => p.brust));
			GameOperations.instance.CheckBoardState();
			Host.Run(2f);
			Assert.True(special == null);
			Assert.Equal(49, Board().Count());
			AssertNoScriptErrors();
		}

		[Fact]
		public void ObstaclesLoseOneLayerPerMatchBesideThem()
		{
			BuildPuzzle(7);
			PlayingObject box = At(6, 6), construction = At(3, 3);
			Assert.Equal(ObstacleType.Box2, box.obstacleType);
			Assert.Equal(ObstacleType.Construction, construction.obstacleType);
			Paint(5, 4, 5, 5, 5, 6, 4, 3, 4, 4, 4, 5);
			GameOperations.instance.CheckBoardState();
			Host.Run(2f);
			Assert.Equal(ObstacleType.Box1, box.obstacleType);
			Assert.Same(box, At(6, 6));
			Assert.True(construction == null);
			Assert.Equal(new[] { 0, 1 }, new[] { Hud._CollectItemCount[14], Hud._CollectItemCount[17] });
			Paint(5, 4, 5, 5, 5, 6);
			GameOperations.instance.CheckBoardState();
			Host.Run(2f);
			Assert.True(box == null);
			Assert.Equal(3 - Board().Count(p => p.obstacleType == ObstacleType.Box1 || p.obstacleType == ObstacleType.Box2), Hud._CollectItemCount[14]);
			Assert.Equal(49, Board().Count());
			AssertNoScriptErrors();
		}
	}
}
