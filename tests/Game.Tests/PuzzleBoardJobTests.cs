using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The puzzle jobs start the game from its first scene, log a member in through the game's login,
	/// open the stage window from the map and press Play: the game loads the puzzle scene through the player's
	/// builder. Moves are the engine's mouse messages on the pieces.</summary>
	public abstract class PuzzleTest : EngineTest
	{
		public override void Dispose() { FB.LogOut(); base.Dispose(); }

		protected static PuzzleUIManager Hud { get { return PuzzleUIManager.instance; } }
		protected static GameStateManager G { get { return GameStateManager.instance; } }

		protected static JSONArray Ints(params int[] values)
		{
			JSONArray a = new JSONArray();
			foreach (int v in values) a.Add(JSON.Parse(v.ToString()));
			return a;
		}

		// A member who has reached the level (the levels before it cleared with three stars), the record then
		// changed by the test, on a device that has seen that level's puzzle tutorial unless told, enters the map.
		protected static string LogIn(int level, Action<JSONObject> record = null, bool tutorialSeen = true)
		{
			if (tutorialSeen) PlayerPrefs.SetInt("PUZZLE_TUT_LEVEL", level);
			return EnterMap(m => {
				m["puzzle_level"] = N(level);
				for (int i = 1; i < level; i++) m["puzzle_records"].Add(Ints(i, 3, 3000, 0));
				record?.Invoke(m);
			});
		}

		// The map's Play button opens the stage window of the member's level; another level's window opens from
		// its row in the map's bonus-quest window.
		protected static PuzzleStartUIManager StageWindow(int level = 0)
		{
			if (level == 0) MapGUIControl.instance.openShortCutPuzzleStarting();
			else
			{
				MapGUIControl.instance.ShowBonusQMenu();
				Host.Run(1f);
				Array.Find(UnityEngine.Object.FindObjectsOfType<ScrollObjectBonusQ>(), r => r.puzzeLevelNo == level).goPuzzlePlay();
			}
			Host.Run(0.6f);
			return GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>();
		}

		// The stage window's Play (after the test's picks): the puzzle scene loads, with the random numbers
		// seeded for a repeatable board, and the opening modal goes.
		protected static void Play(int seed = 1, Action<PuzzleStartUIManager> pick = null, int level = 0)
		{
			PuzzleStartUIManager window = StageWindow(level);
			pick?.Invoke(window);
			UnityEngine.Random.InitState(seed);
			window.checkHeartAndPlay();
			for (int i = 0; i < 300 && Host.CurrentScene != "puzzlePlay"; i++) Host.Tick(Host.FrameTime);
			Host.Run(4.5f);
		}

		protected static PlayingObject At(int c, int r) { return GameOperations.instance.getObject(c, r); }

		protected static IEnumerable<PlayingObject> Board()
		{
			return ColumnManager.instance.gameColumns.SelectMany(col => col.playingObjectsScript).Where(p => p != null);
		}

		protected static PlayingObject[] Pieces(ObjectType type) { return Board().Where(p => p.objectType == type).ToArray(); }

		// A person's drag from a piece to its neighbour (column 0 is on the right, row 0 at the top), 40 pixels.
		protected static void Drag(PlayingObject from, PlayingObject to)
		{
			Host.MouseDrag(from.gameObject, new Vector2((from.columnIndex - to.columnIndex) * 40, (from.rowIndex - to.rowIndex) * 40));
		}

		protected static void Tap(PlayingObject piece) { Host.MouseDrag(piece.gameObject, Vector2.zero, 0); }

		// Waits (at most the given seconds) until the board has settled and takes input again, or the level is over.
		protected static void Settle(float most = 15f)
		{
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			for (float t = 0f; t < most && !Hud.isFinish && (GameManager.instance.isBusy || gui.Game_Modal.activeSelf || gui.Container_Modal.activeSelf); t += 0.5f) Host.Run(0.5f);
		}

		// A person's move: of the swaps that make a line (or move a universal piece), the first, or the one the
		// wish scores best on the board as it would be; then the board settles.
		protected static void PlayMove(Func<FruitType[,], int> wish = null)
		{
			Settle();
			GameOperations board = GameOperations.instance;
			FruitType[,] grid = board.snapshot();
			PlayingObject[] best = null;
			int bestScore = int.MinValue;
			foreach (PlayingObject a in Board().ToArray())
				foreach (PlayingObject b in new[] { At(a.columnIndex + 1, a.rowIndex), At(a.columnIndex, a.rowIndex + 1) })
				{
					if (!board.canSwap(a) || !board.canSwap(b)) continue;
					FruitType[,] swapped = (FruitType[,])grid.Clone();
					swapped[a.columnIndex, a.rowIndex] = grid[b.columnIndex, b.rowIndex];
					swapped[b.columnIndex, b.rowIndex] = grid[a.columnIndex, a.rowIndex];
					if (!Matches(swapped, a.columnIndex, a.rowIndex) && !Matches(swapped, b.columnIndex, b.rowIndex) && a.objectType != ObjectType.Universal && b.objectType != ObjectType.Universal) continue;
					int score = wish == null ? 0 : wish(swapped);
					if (best == null || score > bestScore) { best = new[] { a, b }; bestScore = score; }
				}
			Assert.True(best != null, "no move on the board");
			Drag(best[0], best[1]);
			Host.Run(2f);
			Settle();
		}

		// Moves until the level is finished (at most the given moves).
		protected static void PlayToTheEnd(int most = 30)
		{
			for (int i = 0; i < most && !Hud.isFinish; i++) PlayMove();
		}

		// The stage window's level played as a person plays it, to the end with its goal reached, then the
		// result's Next: back on the map as the cleared level leaves it.
		protected static void ClearLevel()
		{
			Play();
			PlayToTheEnd();
			GameObject result = null;
			for (int i = 0; i < 900 && result == null; i++) { Host.Tick(Host.FrameTime); result = GameObject.Find("PopUp_Result"); }
			Host.Run(1f);
			result.GetComponent<PuzzleResultManager>().nextPuzzle();
			for (int i = 0; i < 300 && Host.CurrentScene != "mainMapSelect"; i++) Host.Tick(Host.FrameTime);
			Host.Tick(Host.FrameTime);
		}

		// A line of three through the cell on the grid.
		protected static bool Matches(FruitType[,] grid, int c, int r)
		{
			if (grid[c, r] == FruitType.None) return false;
			Func<int, int, int> run = (dc, dr) => {
				int n = 0;
				for (int x = c + dc, y = r + dr; x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1) && grid[x, y] == grid[c, r]; x += dc, y += dr) n++;
				return n;
			};
			return run(1, 0) + run(-1, 0) >= 2 || run(0, 1) + run(0, -1) >= 2;
		}
	}

	public class PuzzleBoardJobTests : PuzzleTest
	{
		// ---- jobs ----

		[Fact]
		public void P01_LoadLevelLaysOutTheBoard()
		{
			LogIn(6, m => m["puzzle_items"] = Ints(1, 1, 1, 0, 0, 0, 0, 0, 0));
			Play(pick: w => { for (int i = 0; i < 3; i++) w.selectStartingItems(i); });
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
		public void P01_StartupItemsTakeTheLastEligibleCellsToo()
		{
			// Stage 15 leaves two cells to startup items: column 0 row 0 and column 6 row 6.
			LogIn(15, m => m["puzzle_items"] = Ints(0, 1, 1, 0, 0, 0, 0, 0, 0));
			Play(pick: w => { w.selectStartingItems(1); w.selectStartingItems(2); });
			Assert.Equal(new[] { ObjectType.Cross, ObjectType.Explosive }, new[] { At(0, 0).objectType, At(6, 6).objectType }.OrderBy(t => t));
			AssertNoScriptErrors();
		}

		[Fact]
		public void P02_SwapMatchesRemovesRefillsAndCountsTheMove()
		{
			LogIn(1);
			Play();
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
			LogIn(1);
			Play();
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
			LogIn(9);
			Play();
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
		[InlineData(4, 101, 13, 1)]
		[InlineData(8, 106, 19, 1)]
		[InlineData(6, 0, 0, 2)]
		public void P04_CollectGoalsCountWhatTheMovesRemove(int stage, int code, int slot, int seed)
		{
			LogIn(stage);
			Play(seed);
			LevelStructure level = LevelStructure.instance;
			if (code == 0)
			{
				// Badges: the player works the rows under the badge of column 3 until one has fallen out.
				for (int i = 0; i < 25 && Hud.LB_QuestGoalValue.text == "2"; i++) PlayMove(UnderTheBadge);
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
			LogIn(5);
			Play();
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

		// A wish for moves under the lowest badge of column 3, where badges go out: that column's most.
		static int UnderTheBadge(FruitType[,] grid)
		{
			PlayingObject badge = Board().Where(p => GameOperations.isBadge(p) && p.columnIndex == 3).OrderBy(p => -p.rowIndex).FirstOrDefault();
			int score = 0;
			for (int c = 0; c < 7; c++)
				for (int r = badge == null ? 0 : badge.rowIndex + 1; r < 7; r++)
					if (Matches(grid, c, r)) score += c == 3 ? 10 : 1;
			return score;
		}

		// Stage 13 has a badge bonus quest (one badge entering columns 2 to 4) on a score goal; stage 14
		// a bonus quest of three strawberries (code 2) on a board without apples.
		[Theory]
		[InlineData(13, 5, "Bring 1 badges down to the bottom.")]
		[InlineData(14, 1, "Collect the targets shown.")]
		public void P07_BadgeAndCollectBonusQuestsAreReadAndCounted(int stage, int seed, string text)
		{
			LogIn(stage);
			Play(seed, window => {
				Assert.Equal(text, window.LB_BonusQDesc.text);
				Assert.Equal("x1", window.LB_KeyCount.text);
			});
			for (int i = 0; i < 20 && Hud.isBonusQPass != 1; i++) PlayMove(UnderTheBadge);
			Assert.Equal(1, Hud.isBonusQPass);
			AssertNoScriptErrors();
		}

		// Stage 12 (60 seconds, ten watermelons) has a time bonus quest: 30 or fewer seconds left. Cleared fast, the
		// bonus waits; joy mode runs the clock on, and a piece collected with 30 or fewer seconds left passes it.
		[Fact]
		public void P07_TimeBonusQuestPassesOnlyWithThirtyOrFewerSecondsLeft()
		{
			LogIn(12);
			Play();
			for (int i = 0; i < 15 && !Hud.isSuccess; i++)
				PlayMove(grid => Enumerable.Range(0, 49).Count(k => grid[k / 7, k % 7] == FruitType.Watermelon && Matches(grid, k / 7, k % 7)));
			Assert.True(Hud.isSuccess && int.Parse(Hud.LB_MoveCount.text) > 30);
			Assert.Equal(0, Hud.isBonusQPass);
			while (int.Parse(Hud.LB_MoveCount.text) > 29) Host.Run(1f);
			PlayMove();
			Assert.Equal(1, Hud.isBonusQPass);
			AssertNoScriptErrors();
		}

		// A member holding two of each in-game item (slots 4 to 8).
		static void ItemOwner(JSONObject m) { m["puzzle_items"] = Ints(0, 0, 0, 0, 2, 2, 2, 2, 2); }

		[Fact]
		public void P11_ExtraTurnsAndShuffleFromTheItemBar()
		{
			string memNo = LogIn(4, ItemOwner);
			Play();
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			ItemUseManager panel = gui.ItemUse_Panel.GetComponent<ItemUseManager>();
			gui.selectPlayingItems(0);
			Assert.True(panel.gameObject.activeSelf && panel.BTN_Use.activeSelf);
			gui.useItem();
			Host.Run(1.5f);
			Assert.Equal("25", Hud.LB_MoveCount.text);
			Assert.Equal(1, G.getMyPuzzleItem(4));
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
			Assert.Equal(1, G.getMyPuzzleItem(5));
			Assert.Equal(1, GameServer.Member(memNo)["puzzle_items"][5].AsInt);
			Assert.False(GameManager.instance.isBusy || gui.Game_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P11_SlingshotBasketAndExchangeApplyToTheTappedPieces()
		{
			string memNo = LogIn(4, ItemOwner);
			Play();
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

			// Two far pieces of one fruit trade places: no line is made, so both stay where they went.
			gui.selectPlayingItems(4);
			PlayingObject a = At(0, 6), b = Board().Last(p => p.fruitType == a.fruitType && p.columnIndex > 1);
			int bColumn = b.columnIndex, bRow = b.rowIndex;
			Tap(a);
			Tap(b);
			Host.Run(2f);
			Assert.Same(a, At(bColumn, bRow));
			Assert.Same(b, At(0, 6));
			Assert.Equal(49, Board().Count());
			Assert.Equal("20", Hud.LB_MoveCount.text);
			Assert.Equal(new[] { 0, 0, 1, 1, 1, 0 }, Hud.inGameItemUseCount);
			JSONNode stock = GameServer.Member(memNo)["puzzle_items"];
			Assert.Equal(new[] { 1, 1, 1 }, new[] { G.getMyPuzzleItem(6), G.getMyPuzzleItem(7), G.getMyPuzzleItem(8) });
			Assert.Equal(new[] { 1, 1, 1 }, new[] { stock[6].AsInt, stock[7].AsInt, stock[8].AsInt });
			Assert.False(GameManager.instance.isBusy || gui.Game_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P12_BoardWithNoMoveShowsTheNoticeAndIsReshuffled()
		{
			LogIn(10);
			StageWindow().checkHeartAndPlay();
			for (int i = 0; i < 300 && Host.CurrentScene != "puzzlePlay"; i++) Host.Tick(Host.FrameTime);
			Host.Run(4.5f);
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
			LogIn(2, null, false);
			Play();
			Host.Run(0.5f);
			GameObject overlay = GameObject.Find("Tutorial_Puzzle");
			var tutorial = overlay.GetComponent<TutorialPuzzleController>();
			Assert.True(PuzzleGUIControl.instance.isTutorial);
			Assert.Equal(2, G.getPuzzleTutorial());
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
		[InlineData(ObjectType.Universal, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2 })]
		[InlineData(ObjectType.Explosive, new[] { 1, 1, 1, 2, 1, 3, 2, 3, 3, 3 })]
		[InlineData(ObjectType.Cross, new[] { 1, 2, 2, 2, 3, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.HorizontalBlast, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.KingCross, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2, 2, 3, 2, 4, 2, 5 })]
		[InlineData(ObjectType.KingExplosive, new[] { 1, 2, 2, 2, 3, 2, 4, 2, 5, 2, 2, 0, 2, 1, 2, 3, 2, 4 })]
		public void LongerAndCrossingMatchesMakeOneSpecialPieceAndTheRestGo(ObjectType made, int[] cells)
		{
			LogIn(1);
			Play();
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
		[InlineData(ObjectType.Cross, 13)]
		[InlineData(ObjectType.Explosive, 9)]
		[InlineData(ObjectType.VerticalBlast, 21)]
		[InlineData(ObjectType.KingCross, 33)]
		[InlineData(ObjectType.KingExplosive, 25)]
		[InlineData(ObjectType.Universal, 11)]
		public void SpecialPiecesFireOverTheirArea(ObjectType type, int burst)
		{
			LogIn(1);
			Play();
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

		// Stage 7's goals: three boxes (code 102, group 0) and one construction (code 105, group 1).
		[Fact]
		public void P04_ObstaclesLoseOneLayerPerMatchBesideThemAndCountTowardTheGoal()
		{
			LogIn(7);
			Play();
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
			Assert.False(Hud.LB_GroupCountN[1].gameObject.activeSelf);
			Paint(5, 4, 5, 5, 5, 6);
			GameOperations.instance.CheckBoardState();
			Host.Run(2f);
			Assert.True(box == null);
			int boxes = 3 - Board().Count(p => p.obstacleType == ObstacleType.Box1 || p.obstacleType == ObstacleType.Box2);
			Assert.Equal(boxes, Hud._CollectItemCount[14]);
			Assert.Equal((3 - boxes).ToString(), Hud.LB_GroupCountN[0].text);
			Assert.Equal(49, Board().Count());
			AssertNoScriptErrors();
		}
	}
}
