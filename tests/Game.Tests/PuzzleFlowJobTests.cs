using System;
using System.Reflection;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PuzzleFlowJobTests : EngineTest
	{
		public override void Dispose() { FB.LogOut(); base.Dispose(); }

		// ---- the scenes' parts ----

		// A prefab (an asset) carrying T, its fields filled like Make's.
		static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			GameObject go = Host.NewPrefab(name);
			T c = go.AddComponent<T>();
			Fill(c);
			Arrays(c);
			setup?.Invoke(c);
			Tidy(c);
			return go;
		}

		// Removes the child objects Fill made for fields the setup has set to something else.
		static void Tidy(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Transform child = c.transform.Find(f.Name);
				object v = f.GetValue(c);
				if (child != null && !ReferenceEquals(v, child.gameObject) && !(v is Component && ((Component)v).gameObject == child.gameObject))
					Object.DestroyImmediate(child.gameObject);
			}
		}

		// Unset arrays of objects get n child objects (each GameObject one with a UISprite).
		static void Arrays(Component c, int n = 6, string only = null)
		{
			for (Type t = c.GetType(); t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type e = f.FieldType.GetElementType();
					if (!f.FieldType.IsArray || f.GetValue(c) != null || only != null && f.Name != only || e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e)) continue;
					Array a = Array.CreateInstance(e, n);
					for (int i = 0; i < n; i++)
					{
						GameObject go = Child(c, f.Name + i);
						a.SetValue(e == typeof(GameObject) ? go : e == typeof(Transform) ? go.transform : (object)go.AddComponent(e), i);
						if (e == typeof(GameObject)) go.AddComponent<UISprite>();
					}
					f.SetValue(c, a);
				}
		}

		static object Get(object o, string name)
		{
			FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return f.GetValue(o);
		}

		static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
		}

		// The persistent services, the game server, and a member logged in through loginService, whose
		// record the test may set first. The login loads the map scene (empty here).
		static string LogIn(Action<JSONObject> record = null)
		{
			AppConfig.ServerURL = GameServer.Start();
			FB.LogOut();
			Make<GameStateManager>();
			Make<SoundManager>();
			Make<LevelMusicManager>();
			Make<SceneCallManager>(setup: s => s.popupNoConnect = Prefab<PopUpCommon>("UI_NoConnect"));
			Make<ServerDataManager>();
			Make<FGLManager>();
			Make<FacebookManager>();
			string memNo = GameServer.AddMember();
			record?.Invoke(GameServer.Member(memNo));
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(memNo, ""));
			Host.Run(0.3f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			GameStateManager.instance.setPuzzleTutorial(999);
			GameStateManager.instance.setResetTime(0f);
			return memNo;
		}

		static JSONArray Ints(params int[] values)
		{
			JSONArray a = new JSONArray();
			foreach (int v in values) a.Add(JSON.Parse(v.ToString()));
			return a;
		}

		// The stage window as a person opens it on the map: the puzzle button for the member's level, the
		// bonus quest's Play for an earlier one.
		static PuzzleStartUIManager MapStartWindow(int level)
		{
			if (level == GameStateManager.instance.getMyPuzzleLevel()) MapGUIControl.instance.openShortCutPuzzleStarting();
			else
			{
				MapGUIControl.instance.ShowBonusQMenu();
				Host.Run(1f);
				Array.Find(GameObject.Find("Container_BonusQ").GetComponentsInChildren<ScrollObjectBonusQ>(), r => r.puzzeLevelNo == level).goPuzzlePlay();
			}
			Host.Run(1f);
			return GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>();
		}

		// The puzzle scene of the level: the HUD, its popups, the board and the heart gauge.
		static void PuzzleScene(int level)
		{
			Windows.NewScene();
			GameStateManager.instance.setMyPuzzleStartAt(level);
			new GameObject("UI Root").AddComponent<UIPanel>();
			new GameObject("UIBG");
			new GameObject("Main Camera").AddComponent<Camera>();
			for (int kind = 1; kind <= 5; kind++)
			{
				int fruit = kind;
				Host.RegisterPrefab("PlayingFruits/Playing Object " + kind, Prefab<PlayingObject>("Fruit" + kind, p => p.fruitType = (FruitType)fruit));
			}
			Make<GamePrefabs>(setup: g => {
				Arrays(g, 2);
				g.effectShuffle = Prefab<ParticleSystem>("effectShuffle");
				g.scoreObject = Prefab<tk2dTextMesh>("scoreObject");
				g.scoreJoyObject = Prefab<tk2dTextMesh>("scoreJoyObject");
				Tidy(g);
			});
			Make<GameManager>(setup: g => { g.backPanelPrefab = Prefab<BackPanelManager>("BackPanel"); Tidy(g); });
			Make<GameOperations>();
			Make<SwapTwoObject>();
			GameObject columns = Make<ColumnManager>("ColumnManager").gameObject;
			Make<PuzzleGUIControl>(setup: g => {
				Arrays(g);
				g.Container_Modal.AddComponent<UIPanel>();
				g.BG_Joymode.AddComponent<tk2dSprite>();
				g.BTN_Pause.AddComponent<BoxCollider>();
				Fill(g.ItemUse_Panel.AddComponent<ItemUseManager>());
				g.BonusQ_Panel.SetActive(false);
				Fill(g.BonusQ_Panel.AddComponent<BonusQPanelManager>());
				g.PopUp_Pause.SetActive(false);
				g.PopUp_Starting = PuzzleGUI.StageWindow();
				g.PopUp_ToastMSG = Prefab<PuzzleToastMSGManager>("PopUp_ToastMSG");
				g.PopUp_OutOfTurn = Prefab<PuzzlePreResultManager>("PopUp_OutOfTurn");
				g.PopUp_Result = Prefab<PuzzleResultManager>("PopUp_Result", r => {
					r.RankingScrollObject = PuzzleGUI.RankingRow();
					foreach (GameObject star in r.StarGrade) star.SetActive(false);
					r.StarGrade[0].AddComponent<EarlyScale>();
					r.PopUpMessageConfirm = Prefab<PopUpMessageConfirm>("PopUp_MessageConfirm");
					Arrays(r.UI_Processing.AddComponent<IndicatorManager>(), 2);
				});
				g.PopUp_RetryResult = g.Popup_PauseConfirm = g.Popup_ADReward = Prefab<PopUpCommon>("PopUp_Common");
				g.PopUp_BonusQ = Prefab<PuzzleBonusQWinManager>("PopUp_BonusQ");
				g.PopUp_BonusQToast = Prefab<PuzzleBonusQToastManager>("PopUp_BonusQToast");
				g.PopUp_NotEnough = Prefab<PopUpAlarmNotEnough>("PopUp_NotEnough");
				g.Alarm_Character = Prefab<CharacterAlarmManager>("Alarm_Character", a => Prefab<CharacterJoyTutor>("Character",
					j => j.characterBody.AddComponent<SmoothMoves.BoneAnimation>()).transform.SetParent(a.transform, false));
				Windows.Gauges(g.Container_Guage);
				Tidy(g);
			});
			Make<PuzzleUIManager>(setup: u => { Arrays(u, 3, "UI_StarGrade"); Arrays(u); });
			Make<LevelStructure>(setup: l => {
				l.LevelColumnObject = Prefab<ColumnStructure>("Column");
				l.ColumnManager = columns;
				Tidy(l);
			});
			Make<ScreenManager>(setup: s => {
				s.ColumnManager = columns;
				s.HorizontalUI.AddComponent<UIWidget>();
				Tidy(s);
			});
			Host.Run(4.5f);
		}

		static PuzzleUIManager HUD { get { return PuzzleUIManager.instance; } }

		// The star's scale seen in its first 0.09 s on screen (its punch waits 0.1 s).
		class EarlyScale : MonoBehaviour
		{
			float shown;
			internal Vector3 seen = Vector3.one;
			void OnEnable() { shown = Time.time; }
			void LateUpdate() { if (Time.time - shown < 0.09f && transform.localScale != Vector3.one) seen = transform.localScale; }
		}

		// Waits (at most the given seconds) until the board has settled and takes input again.
		static void Settle(float most = 15f)
		{
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			for (float t = 0f; t < most; t += 0.5f)
			{
				Host.Run(0.5f);
				if (!(bool)Get(GameManager.instance, "isBusy") && !gui.Game_Modal.activeSelf && !gui.Container_Modal.activeSelf) return;
			}
		}

		// The player's move: swaps the first two neighbouring pieces that make a line of three.
		static void Move()
		{
			Settle();
			ColumnScript[] columns = (ColumnScript[])Get(ColumnManager.instance, "gameColumns");
			int rows = ((PlayingObject[])Get(columns[0], "playingObjectsScript")).Length;
			PlayingObject[,] board = new PlayingObject[columns.Length, rows];
			for (int c = 0; c < columns.Length; c++)
				for (int r = 0; r < rows; r++) board[c, r] = ((PlayingObject[])Get(columns[c], "playingObjectsScript"))[r];
			for (int c = 0; c < columns.Length; c++)
				for (int r = 0; r < rows; r++)
					for (int d = 0; d < 2; d++)
					{
						int c2 = c + 1 - d, r2 = r + d;
						if (c2 >= columns.Length || r2 >= rows || !board[c, r] || !board[c2, r2]) continue;
						PlayingObject a = board[c, r], b = board[c2, r2];
						board[c, r] = b; board[c2, r2] = a;
						bool match = Line(board, c, r) || Line(board, c2, r2) || a.objectType == ObjectType.Universal || b.objectType == ObjectType.Universal;
						board[c, r] = a; board[c2, r2] = b;
						if (!match) continue;
						SwapTwoObject.instance.swapTwoObjects(a, b);
						Settle();
						return;
					}
			Assert.Fail("no move on the board");
		}

		static bool Line(PlayingObject[,] board, int c, int r)
		{
			FruitType fruit = board[c, r].fruitType;
			if (fruit == FruitType.None) return false;
			for (int d = 0; d < 2; d++)
			{
				int run = 1;
				for (int s = -1; s <= 1; s += 2)
					for (int x = c + s * (1 - d), y = r + s * d; x >= 0 && y >= 0 && x < board.GetLength(0) && y < board.GetLength(1) && board[x, y] && board[x, y].fruitType == fruit; x += s * (1 - d), y += s * d)
						run++;
				if (run >= 3) return true;
			}
			return false;
		}

		// ---- the jobs ----

		[Fact]
		public void M04_StageWindowShowsTheLevelAndPlaySpendsAHeartAndTheItems()
		{
			string memNo = EnterMap(m => {
				m["puzzle_level"] = N(11);
				m["heart_count"] = N(3);
				m["puzzle_items"] = Ints(2, 1, 0, 0, 0, 0, 0, 0, 0);
				for (int i = 1; i <= 10; i++) m["puzzle_records"].Add(Ints(i, 3, 3000, 0));
			});
			PuzzleStartUIManager window = MapStartWindow(11);

			Assert.Equal("Stage 11", window.LB_LevelNo.text);
			Assert.Equal("Score 2,000 points within the turn limit.", window.LB_MainQDesc.text);
			Assert.False(window.UI_StarGrade[0].activeSelf);
			Assert.True(window.BonusQGroup.activeSelf);
			Assert.Equal("Score 2,500 points or more.", window.LB_BonusQDesc.text);
			Assert.Equal("x1", window.LB_KeyCount.text);
			Assert.Equal("2", window.LB_ItemCount[0].text);
			Assert.True(window.ItemBuy[2].activeSelf);

			window.selectStartingItems(0);
			window.selectStartingItems(1);
			Assert.Equal("1", window.LB_ItemCount[0].text);
			window.checkHeartAndPlay();
			Host.Run(1f);
			Assert.Equal(2, GameStateManager.instance.getHeartNowCount());
			Assert.Equal("2", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			Assert.Equal(1, GameStateManager.instance.getMyPuzzleItem(0));
			Assert.Equal(0, GameStateManager.instance.getMyPuzzleItem(1));
			Assert.NotEqual("puzzlePlay", Host.CurrentScene);
			Host.Run(1f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			JSONObject record = GameServer.Member(memNo);
			Assert.Equal(2, record["heart_count"].AsInt);
			Assert.Equal("[1,0,0,0,0,0,0,0,0]", record["puzzle_items"].ToString());
			AssertNoScriptErrors();
		}

		static int Score { get { return (int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Get(HUD, "_ScrPo"); } }

		// The member's last request of that name the server received, or null.
		static JSONNode LastRequest(string name, string memNo)
		{
			for (int i = GameServer.Received.Count - 1; i >= 0; i--)
				if (GameServer.Received[i]["request"] == name && GameServer.Received[i]["mem_no"] == memNo) return JSON.Parse(Facebook.MiniJSON.Json.Serialize(GameServer.Received[i]));
			return null;
		}

		[Fact]
		public void P06_GoalReachedGoesJoyModeSendsTheRecordAndOpensTheResult()
		{
			string memNo = LogIn();
			UnityEngine.Random.InitState(6);
			PuzzleScene(1);
			while (Score < 1000) Move();
			Assert.True((bool)Get(HUD, "isJoyMode"));
			Assert.True(PuzzleGUIControl.instance.BG_Joymode.activeSelf);
			int before = Score;
			Move();
			Assert.True(Score > before && (Score - before) % 200 == 0);
			while (!(bool)Get(HUD, "isFinish")) Move();
			Host.Run(12f);

			int stars = (int)Get(HUD, "_nowStarGrade");
			JSONObject record = GameServer.Member(memNo);
			Assert.Equal("[1," + stars + "," + Score + ",0]", record["puzzle_records"][0].ToString());
			Assert.Equal(2, record["puzzle_level"].AsInt);
			Assert.Equal(2, GameStateManager.instance.getMyPuzzleLevel());
			Assert.True(GameStateManager.instance.getCarrierMoveForward());
			PuzzleResultManager result = GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>();
			Assert.True(result.StarGrade[stars - 1].activeSelf);
			Assert.Equal(Score.ToString("N0"), result.LB_Score.text);
			Assert.Equal(Vector3.one, result.StarGrade[0].GetComponent<EarlyScale>().seen);
			Assert.Equal(AppConfig.puzzleRewardCoin[stars - 1].ToString("N0"), result.LB_Reward.text);
			Assert.Equal(AppConfig.puzzleRewardCoin[stars - 1], GameStateManager.instance.getCoin());
			Assert.Equal(AppConfig.puzzleRewardCoin[stars - 1], record["coin"].AsInt);
			Assert.Equal("1", LastRequest("insertPuzzlePlayStatLog", memNo)["success"].Value);

			result.nextPuzzle();
			Host.Run(1f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			Assert.Equal(2, GameStateManager.instance.getMyPuzzleStartAt());
			AssertNoScriptErrors();
		}

		// A member who has cleared levels 1..done (the last one with the given stars) and whose bonus quests are not done.
		static Action<JSONObject> Cleared(int done, int lastStars = 3, Action<JSONObject> more = null)
		{
			return m => {
				m["puzzle_level"] = JSON.Parse((done + 1).ToString());
				for (int i = 1; i <= done; i++) m["puzzle_records"].Add(Ints(i, i == done ? lastStars : 3, 3000, 0));
				more?.Invoke(m);
			};
		}

		[Fact]
		public void P07_BonusQuestOfAReplayGivesItsKeyOnceAndShowsTheWin()
		{
			string memNo = LogIn(Cleared(11, 2));
			UnityEngine.Random.InitState(7);
			PuzzleScene(11);
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			Assert.True(gui.BTN_BonusQ.activeSelf);
			gui.showBonusQPanel();
			BonusQPanelManager panel = gui.BonusQ_Panel.GetComponent<BonusQPanelManager>();
			Assert.Equal("Score 2,500 points or more.", panel.LB_Desc1.text);
			Assert.Equal("x1", panel.LB_KeyCount.text);
			gui.showBonusQPanel();

			while (Score < 2500) Move();
			Assert.Equal("x1", GameObject.Find("PopUp_BonusQToast").GetComponent<PuzzleBonusQToastManager>().LB_KeyCount.text);
			Assert.Equal(1, GameServer.Member(memNo)["puzzle_records"][10][3].AsInt);
			Assert.Equal(1, GameStateManager.instance.getMyBonusQKeyCount());
			while (!(bool)Get(HUD, "isFinish")) Move();
			Host.Run(14f);

			PuzzleBonusQWinManager win = GameObject.Find("PopUp_BonusQ").GetComponent<PuzzleBonusQWinManager>();
			Assert.Equal("x1", win.LB_KeyCount.text);
			Assert.Equal("optionQ mini board green", win.KeyBG[0].spriteName);
			Assert.Equal(1, GameServer.Member(memNo)["bonusq_key"].AsInt);
			Assert.Equal(1, GameStateManager.instance.getMyPuzzleRecords(10, 3));
			win.closeDialog();
			Host.Run(1.2f);
			Assert.False(gui.Container_Modal_Sub.activeSelf);
			Assert.False(GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>().BTN_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P08_FewSecondsLeftBringsTheAlarmCharacter()
		{
			LogIn(Cleared(3));
			PuzzleScene(3);
			Host.Run(46f);
			Assert.Null(GameObject.Find("Alarm_Character(Clone)"));
			Host.Run(3f);
			CharacterAlarmManager alarm = GameObject.Find("Alarm_Character(Clone)").GetComponent<CharacterAlarmManager>();
			Assert.Equal("UIBG", alarm.transform.parent.name);
			Assert.Equal("Only a few seconds left!", alarm.LB_Desc.text);
			Assert.Equal("0", alarm.GetComponentInChildren<SmoothMoves.BoneAnimation>().playingClip);
			Host.Run(1.5f);
			Assert.Equal(Vector3.one, alarm.UI_Bubble.transform.localScale);
			Host.Run(2.5f);
			Assert.True(alarm == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P09_OutOfTimeTheOwnedItemThenABoughtOneAddTenSecondsEach()
		{
			string memNo = LogIn(Cleared(3, 3, m => { m["cash"] = JSON.Parse("20"); m["puzzle_items"][4] = JSON.Parse("1"); }));
			PuzzleScene(3);
			Host.Run(60.5f);
			PuzzlePreResultManager last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Out of time!", last.LB_GoalType.text);
			Assert.Equal("Owned: 1", last.LB_ItemHave.text);
			last.useExtraItem();
			Host.Run(2.5f);
			Assert.Equal(0, GameStateManager.instance.getMyPuzzleItem(4));
			Assert.Equal(0, GameServer.Member(memNo)["puzzle_items"][4].AsInt);
			Assert.False((bool)Get(HUD, "isFinish"));
			Assert.False(PuzzleGUIControl.instance.Container_Modal.activeSelf);
			Assert.InRange(int.Parse(HUD.LB_MoveCount.text), 8, 10);

			Host.Run(10f);
			last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Your cash: 20", last.LB_ItemHave.text);
			Assert.Equal("9", last.LB_BuyCost.text);
			last.buyExtraItem();
			Host.Run(2.5f);
			Assert.Equal(11, GameStateManager.instance.getCash());
			Assert.Equal(11, GameServer.Member(memNo)["cash"].AsInt);
			Assert.InRange(int.Parse(HUD.LB_MoveCount.text), 8, 10);
			Host.Run(10f);
			Assert.Equal("12", GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().LB_BuyCost.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P10_GivingUpShowsTheFailResultWithItsCoinsAndRetryOpensTheStageWindow()
		{
			string friendNo = null;
			string memNo = LogIn(Cleared(3, 3, m => friendNo = Ann(m)));
			FB.Init();
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			PuzzleScene(3);
			Host.Run(60.5f);
			GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().closeOutOfTurnDialog();
			Host.Run(6f);
			PuzzleResultManager result = GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>();
			Assert.True(result.UI_Fail.activeSelf);
			Assert.False(result.BTN_Next.activeSelf);
			Assert.Equal("2", result.LB_Reward.text);
			Assert.Equal(2, GameStateManager.instance.getCoin());
			Assert.Equal(2, GameServer.Member(memNo)["coin"].AsInt);
			Assert.Equal("-1", LastRequest("insertPuzzlePlayStatLog", memNo)["success"].Value);
			Array.Find(result.RankingGrid.GetComponentsInChildren<ScrollObjectRankingFriend>(), r => r.LB_Nickname.text == "Ann").sendHeart();
			Host.Run(1f);
			Assert.Equal(memNo, GameServer.Member(friendNo)["messages"][0]["friend_id"].Value);

			result.retryPuzzle();
			Host.Run(3f);
			Assert.True(result == null);
			Assert.Equal("Stage 3", GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().LB_LevelNo.text);
			AssertNoScriptErrors();
		}

		static PopUpCommon LastCommonPopUp()
		{
			PopUpCommon found = null;
			foreach (PopUpCommon p in Object.FindObjectsOfType<PopUpCommon>()) found = p;
			return found;
		}

		[Fact]
		public void P13_PauseStopsTheClockRetryOpensTheStageWindowAndQuitGoesToTheMap()
		{
			LogIn(Cleared(3));
			PuzzleScene(3);
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			Host.Run(5f);
			gui.openPauseDialog();
			string paused = HUD.LB_MoveCount.text;
			Host.Run(10f);
			Assert.True(gui.PopUp_Pause.activeSelf);
			Assert.Equal(paused, HUD.LB_MoveCount.text);
			gui.closePauseDialog();
			Host.Run(2.1f);
			Assert.InRange(int.Parse(HUD.LB_MoveCount.text), int.Parse(paused) - 3, int.Parse(paused) - 1);

			gui.openPauseDialog();
			gui.showRetryConfirmPopup();
			Host.Tick(0.1f);
			LastCommonPopUp().confirmPopUp();
			Host.Run(1f);
			Assert.False(gui.PopUp_Pause.activeSelf);
			Assert.Equal("Stage 3", GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().LB_LevelNo.text);

			gui.showQuitConfirmPopup();
			Host.Tick(0.1f);
			Assert.Equal(32, LastCommonPopUp().popupID);
			LastCommonPopUp().confirmPopUp();
			Host.Run(0.5f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			Assert.True(GameStateManager.instance.getMapLoadFromPuzzle());
			Assert.Equal(1, GameStateManager.instance.getNowRollingMapID());
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_PlayWithoutHeartsOpensTheOutOfHeartPopupWhileTheGaugeRefills()
		{
			string memNo = EnterMap(Cleared(11, 3, m => { m["heart_count"] = JSON.Parse("0"); m["heart_last_use"] = DateTime.Now.AddSeconds(-1795).ToString("yyyy-MM-dd HH:mm:ss"); }));
			PuzzleStartUIManager window = MapStartWindow(12);
			Assert.Equal("0", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			window.checkHeartAndPlay();
			Host.Run(1.2f);
			Assert.True(window == null);
			PuzzleOutOfHeartManager outOfHeart = GameObject.Find("PopUp_OutOfHeart").GetComponent<PuzzleOutOfHeartManager>();
			Assert.Equal("Out of Hearts", outOfHeart.LB_Title.text);
			Assert.Matches("^00:0[1-5]$", outOfHeart.Guage_HeartTimer.text);
			Assert.Null(LastRequest("getCurrenPuzzleHeartCount", memNo));
			Host.Run(5f);
			Assert.Equal("Full", outOfHeart.Guage_HeartTimer.text);
			Assert.Equal(1, GameStateManager.instance.getHeartNowCount());
			Assert.Equal("1", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			AssertNoScriptErrors();
		}

		// Ann, a Facebook friend who has played levels 1 to 11 (5,000 points on the last).
		static string Ann(JSONObject m)
		{
			string friendNo = GameServer.AddMember();
			GameServer.Member(friendNo)["puzzle_records"] = JSON.Parse("[[1,3,3000,0],[2,3,3000,0],[3,3,3000,0],[4,3,3000,0],[5,3,3000,0],[6,3,3000,0],[7,3,3000,0],[8,3,3000,0],[9,3,3000,0],[10,3,3000,0],[11,3,5000,0]]");
			m["friends"].Add(JSON.Parse("{\"mem_no\":\"" + friendNo + "\",\"name\":\"Ann\",\"pic_url\":\"\",\"level\":12,\"fb_id\":\"fb-ann\"}"));
			return friendNo;
		}

		[Fact]
		public void P16_FacebookLoginShowsTheFriendRankingAndARowSendsAHeart()
		{
			string friendNo = null;
			FB.LogOut();
			string memNo = EnterMap(Cleared(11, 3, m => friendNo = Ann(m)));
			PuzzleStartUIManager window = MapStartWindow(11);
			Assert.True(window.BTN_FBLogin.activeSelf);
			window.callFBLogin();
			Host.Run(1f);
			Assert.False(window.BTN_Modal.activeSelf);
			Transform grid = window.RankingGrid.transform;
			Assert.Equal(2, grid.childCount);
			ScrollObjectRankingFriend ann = grid.Find("RankingScrollObject001").GetComponent<ScrollObjectRankingFriend>();
			ScrollObjectRankingFriend me = grid.Find("RankingScrollObject002").GetComponent<ScrollObjectRankingFriend>();
			Assert.Equal("Ann 5,000 PU1-sub-gold", ann.LB_Nickname.text + " " + ann.LB_Score.text + " " + ann.RankingMedal.spriteName);
			Assert.Equal(FB.LocalUser.name + " 3,000 PU1-sub-silver", me.LB_Nickname.text + " " + me.LB_Score.text + " " + me.RankingMedal.spriteName);
			Assert.True(ann.BTN_HeartSend.activeSelf);
			Assert.False(me.BTN_HeartSend.activeSelf);

			ann.sendHeart();
			Host.Run(1f);
			Assert.Equal("fb-ann", FB.SentAppRequests[FB.SentAppRequests.Count - 1].to[0]);
			Assert.Equal(memNo, GameServer.Member(friendNo)["messages"][0]["friend_id"].Value);
			Assert.Equal(11, GameServer.Member(friendNo)["messages"][0]["message_id"].AsInt);
			Assert.True(ann.BTN_HeartDisable.activeSelf);
			Assert.False(ann.BTN_HeartSend.activeSelf);
			Assert.Equal("The heart has been sent.", Object.FindObjectOfType<PopUpMessageConfirm>().LB_Desc.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P09_OutOfTurnsABoughtExtraItemResumesPlayWithFiveMoreMoves()
		{
			string memNo = LogIn(Cleared(2, 3, m => m["cash"] = JSON.Parse("10")));
			UnityEngine.Random.InitState(9);
			PuzzleScene(2);
			Set(HUD, "_MoveCount", 1);	// the player has used all the other turns
			Move();
			Host.Run(1.5f);
			PuzzlePreResultManager last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Out of turns!", last.LB_GoalType.text);
			Assert.Equal("Your cash: 10", last.LB_ItemHave.text);
			last.buyExtraItem();
			Host.Run(3f);
			Assert.Equal(1, GameStateManager.instance.getCash());
			Assert.Equal(1, GameServer.Member(memNo)["cash"].AsInt);
			Assert.Equal("PU_EXTRAITEM0", LastRequest("buyPuzzleExtraItem", memNo)["product_id"].Value);
			Assert.Equal("5", HUD.LB_MoveCount.text);
			Assert.False((bool)Get(HUD, "isFinish"));
			Assert.Null(GameObject.Find("PopUp_OutOfTurn"));
			Move();
			Assert.Equal("4", HUD.LB_MoveCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P06_AReplayKeepsTheBestRecordPaysTheStarGapAndAFailedUploadIsSentAgain()
		{
			string memNo = LogIn(Cleared(11, 3, m => m["puzzle_records"][8][1] = JSON.Parse("1")));
			PuzzleScene(9);
			string server = AppConfig.ServerURL;
			AppConfig.ServerURL = "http://127.0.0.1:9/";
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(9, 3, 5000, 0, ""));
			Host.Run(1f);
			AppConfig.ServerURL = server;
			PopUpCommon retry = GameObject.Find("PopUp_RetryResult").GetComponent<PopUpCommon>();
			Assert.Equal("9 3 5000", retry.puzzleLevel + " " + retry.starGrade + " " + retry.score);
			Assert.Equal("[9,1,3000,0]", GameServer.Member(memNo)["puzzle_records"][8].ToString());
			retry.confirmPopUp();
			Host.Run(2f);
			JSONObject record = GameServer.Member(memNo);
			Assert.Equal("[9,3,5000,0]", record["puzzle_records"][8].ToString());
			Assert.Equal(AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[0], record["coin"].AsInt);
			Assert.Equal(2, GameStateManager.instance.getReplayOldStarGap());
			Assert.Equal(3, GameStateManager.instance.getMyPuzzleRecords(8, 1));
			Assert.Equal(12, GameStateManager.instance.getMyPuzzleLevel());
			Assert.False(GameStateManager.instance.getCarrierMoveForward());
			Assert.NotNull(GameObject.Find("PopUp_Result"));

			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(9, 1, 1000, 0, ""));
			Host.Run(1f);
			Assert.Equal("[9,3,5000,0]", GameServer.Member(memNo)["puzzle_records"][8].ToString());
			Assert.Equal(AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[0] + AppConfig.puzzleRewardReplayCoin, record["coin"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_TheGaugeRefillsToFullShowsTheFullPopupAndTheServerCountsTheHeartsBackToo()
		{
			string memNo = EnterMap(Cleared(11, 3, m => { m["heart_count"] = JSON.Parse("4"); m["heart_last_use"] = DateTime.Now.AddSeconds(-1795).ToString("yyyy-MM-dd HH:mm:ss"); }));
			PuzzleStartUIManager window = MapStartWindow(12);
			Assert.Equal("4", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			Host.Run(6f);
			Assert.Equal("FULL", PuzzleHeartTimer.instance.Guage_HeartTimer.text);
			temp_PuzzleHeartFullCharge full = Object.FindObjectOfType<temp_PuzzleHeartFullCharge>();
			Assert.Equal("UI Root", full.transform.parent.name);
			Assert.True(window.BTN_Modal.activeSelf);
			full.closePopUp();
			Host.Run(0.5f);
			Assert.True(full == null);
			Assert.False(window.BTN_Modal.activeSelf);

			window.checkHeartAndPlay();
			Host.Run(2f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			Assert.Equal(4, GameStateManager.instance.getHeartNowCount());
			Assert.Equal(4, GameServer.Member(memNo)["heart_count"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_WithADayTicketPlaySpendsNoHeart()
		{
			string memNo = EnterMap(Cleared(11, 3, m => { m["heart_day_ticket"] = JSON.Parse("24"); m["heart_count"] = JSON.Parse("0"); }));
			PuzzleStartUIManager window = MapStartWindow(12);
			PuzzleHeartTimer gauge = PuzzleHeartTimer.instance;
			Assert.True(gauge.UI_Day[2].activeSelf);
			Assert.False(gauge.Guage_HeartCount.gameObject.activeSelf);
			Assert.Matches("^23:59:5[0-9]$", gauge.Guage_HeartTimerDay.text);
			window.checkHeartAndPlay();
			Host.Run(2f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			Assert.NotNull(LastRequest("useDayTicket", memNo));
			Assert.Equal(0, GameServer.Member(memNo)["heart_count"].AsInt);
			AssertNoScriptErrors();
		}
	}
}
