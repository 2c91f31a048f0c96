using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlanetBuildingJobTests : EngineTest
	{
		// ---- the planet scene's part ----

		// A component with its serialized fields filled with children and its public arrays empty, then setup.
		static T Add<T>(GameObject go, Action<T> setup = null, bool fill = true) where T : Component
		{
			T c = go.AddComponent<T>();
			if (fill) Fill(c);
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			setup?.Invoke(c);
			return c;
		}

		static T Build<T>(string name, Action<T> setup = null, bool fill = true) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			T c = Add(go, setup, fill);
			go.SetActive(true);
			return c;
		}

		// A prefab; registered for Resources.Load when the path has a folder.
		static GameObject Prefab(string path, Action<GameObject> setup = null)
		{
			GameObject go = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
			setup?.Invoke(go);
			if (path.Contains("/")) Host.RegisterPrefab(path, go);
			return go;
		}

		static GameObject[] Objects(Component parent, int n) { return Enumerable.Range(0, n).Select(i => Child(parent, "O" + i)).ToArray(); }

		static void Landmark(string path, int unit, string tag = "LandmarkObject", bool construction = false)
		{
			Prefab(path, go =>
			{
				go.tag = tag;
				go.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 1f);
				go.AddComponent<SnappingObjects>().unitWidth = unit;
				if (construction) Add<ConstructionManager>(go, c => c.UI_Progress.AddComponent<UICircularProgress>().gameObject.AddComponent<MeshRenderer>());
			});
		}

		// A member of the stand-in with the given landmark records {id, key, sector, grade, in bag}, logged in.
		static string LogIn(Action<JSONObject> edit, params object[][] landmarks)
		{
			Make<GameStateManager>("GameStateManager");
			Make<ServerDataManager>("ServerDataManager");
			Make<SoundManager>("SoundManager");
			Make<LevelMusicManager>("LevelMusicManager");
			Make<SceneCallManager>("SceneCallManager");
			AppConfig.ServerURL = GameServer.Start();
			string no = GameServer.AddMember();
			JSONObject m = GameServer.Member(no);
			m["puzzle_level"] = JSON.Parse("5");
			m["tutorial"] = JSON.Parse("30");
			m["lm_lastkey"] = JSON.Parse("50");
			m["landmark_data"] = "{\"member_landmark_data\":[" + string.Join(",", landmarks.Select(l => string.Format(CultureInfo.InvariantCulture,
				"{{\"lm_id\":\"{0}\",\"lm_autokey\":{1},\"lm_position\":{2},\"lm_upgrade\":{3},\"disp_stat\":{4},\"upg_stat\":0,\"lm_unit\":2,\"visit_cap\":10}}",
				l[0], l[1], l[2], l.Length > 3 ? l[3] : 0, l.Length > 4 ? l[4] : 0))) + "]}";
			edit?.Invoke(m);
			GameStateManager.instance.setNewLandmarkID(string.Empty);
			GameStateManager.instance.setNewLMKey(0);
			GameStateManager.instance.setPlanetCasinoOpen(false);
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			Host.Run(0.5f);
			return no;
		}

		static JSONNode Record(string no, int key)
		{
			JSONNode lms = JSON.Parse(GameServer.Member(no)["landmark_data"].Value)["member_landmark_data"];
			for (int i = 0; i < lms.Count; i++) if (lms[i]["lm_autokey"].AsInt == key) return lms[i];
			return null;
		}

		static GFPolarGrid grid;

		// The planet scene (own, or the visited friend's) with the prefabs the planet jobs load, run until loaded.
		static PlanetGUIControl Planet(bool mine = true)
		{
			foreach (string n in new[] { "01", "02", "03" }) Landmark("LandmarkObject/BuiltInObject/CM_001_" + n, n == "02" ? 2 : 1, n == "01" ? "MyHomeObject" : "Untagged");
			foreach (string n in new[] { "LM_001_01A", "LM_001_01B", "LM_002_01A" }) Landmark("LandmarkObject/" + n, 2);
			Landmark("LandmarkObject/DC_001_01A", 1);
			Landmark("LandmarkObject/CM_003_01A", 1, construction: true);
			Landmark("LandmarkObject/CM_003_02A", 2, construction: true);
			Prefab("LandmarkInfo/LM_EditPanel", go => Add<EditPanelManager>(go, e =>
			{
				e.BTN_Swap_Enabled.name = "BTN_Swap";
				e.BTN_Swap_Disabled.name = "BTN_Swap_D";
				e.BTN_Swap_Disabled.SetActive(false);
			}));
			Prefab("TileObject/TilePrefab01", go =>
			{
				go.AddComponent<BoxCollider>();
				go.AddComponent<SnappingBG>();
				Add<SnappingTile>(go, t => { t.TileID = 1; t.ProductID = "TL_001_01"; }, false);
			});
			Prefab("TileObject/TileEditPanel", go => go.AddComponent<EditTileManager>());

			new GameObject("UI Root");
			new GameObject("Backgrounds");
			// Sector 0 at the top of the planet, sectors counted clockwise, as the camera's turn expects.
			grid = Build<GFPolarGrid>("PolarGrid", g =>
			{
				g.radius = 8f;
				g.sectors = 210;
				g.transform.rotation = new Quaternion(0.7071068f, 0.7071068f, 0f, 0f);
				g.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 0.2f);
			});
			Build<DragDetector>("Gesture");
			Build<TransportManager>("TransportManager", null, false);
			var axis = Build<RotateZoomPlanetAxis>("MainCameraAxis", a =>
			{
				a.isMyPlanet = mine;
				a.mainCamera.orthographic = true;
				a.mainCamera.gameObject.tag = "MainCamera";
			});
			Func<GameObject> bgPiece = () => Prefab("BG", go => { go.AddComponent<SnappingBG>(); Add<tk2dSprite>(Child(go.transform, "S"), null, false); });
			var background = Build<BackgroundManager>("BackgroundManager", b =>
			{
				b.isMyPlanet = mine;
				b.PolarGrid = grid.gameObject;
				b.basicTilePrefab = b.limitTilePrefab = b.editTilePrefab = b.editColliderPrefab = b.middleBGPrefab = b.farBGPrefab = bgPiece();
				b.skyBG = new[] { Add<tk2dSprite>(Child(b, "Sky0")), Add<tk2dSprite>(Child(b, "Sky1")) };
				b.sunBeam = Objects(b, 2);
				b.sunBeamSprite = new[] { Add<tk2dSprite>(Child(b, "Beam0")), Add<tk2dSprite>(Child(b, "Beam1")) };
				GameObject shopFar = Prefab("FarShop", go => Add<farBGManager>(go, f => { f.BGShopIndex = 1; f.nightContainer.SetActive(false); }));
				b.farBGShopPrefab = new[] { shopFar, shopFar };
				b.middleBGShopPrefab = new[] { bgPiece(), bgPiece() };
			});
			Build<LandmarkManager>("LandmarkManager", l =>
			{
				l.isMyPlanet = mine;
				l.PolarGrid = grid.gameObject;
				l.LoadingModal.AddComponent<UIPanel>();
				l.UI_ModalBG.AddComponent<UISprite>();
				l.MileageAmountText.AddComponent<tk2dTextMesh>();
				l.BTN_Upgrade = Prefab("BTN_Upgrade", go => go.AddComponent<UpgradeButtonManager>());
				l.BTN_Mileage = Prefab("BTN_Mileage", go => go.AddComponent<MileageButtonManager>());
				l.BTN_Help = Prefab("BTN_Help", go => go.AddComponent<HelpButtonManager>());
			});
			var gui = Build<PlanetGUIControl>("PlanetGUIControl", p =>
			{
				p.isMyPlanet = mine;
				p.CameraContainer = axis.gameObject;
				p.BackgroundManager = background.gameObject;
				Add<IndicatorManager>(p.UI_Processing);
				Add<BonusQuestManager>(p.Icon_BonusQ);
				Add<LandmarkInfoControl>(p.LandmarkInfo, c => { c.UI_UpgradeStarA = Objects(c, 3); c.UI_UpgradeStarB = Objects(c, 3); });
				Add<PlanetStatInfoControl>(p.PlanetStatInfo, c => c.UICharacter = Objects(c, 2));
				// Prefab fields are assets in the scene: their filled stand-ins stay out of GameObject.Find.
				foreach (Transform c in p.transform)
					if (c.name.StartsWith("Popup") || c.name.StartsWith("PopUp") || c.name.EndsWith("Prefab")) c.gameObject.SetActive(false);
				foreach (GameObject off in new[] { p.LandmarkInfo, p.PlanetStatInfo, p.TourAgencyInfo, p.CasinoInfo, p.Planet_Modal, p.Planet_Modal_GUI, p.UI_Processing, p.LB_FriendHelpDone.gameObject })
					off.SetActive(false);
				p.Popup_Alarm_Upgrade = Prefab("Upgrade", go => Add<PopUpAlarmUpgrade>(go, u => { u.UI_CostType = Objects(u, 3); u.UI_RewardType = Objects(u, 3); }));
				p.Popup_Alarm_ToBag = Prefab("ToBag", go => Add<PopUpAlarmToBag>(go, t => t.popUpID = 1));
				p.Popup_Alarm_Resell = Prefab("Resell", go => Add<PopUpAlarmResell>(go));
				p.Popup_PlanetSectorAdd = Prefab("SectorAdd", go => Add<PopUpAlarmSectorAdd>(go));
				p.Popup_DeployComplete = Prefab("DeployComplete", go => Add<PopUpAlarmDeployComplete>(go));
				p.Popup_TicketRequest = Prefab("NeedTicket", go => Add<PopUpAlarmNeedTicket>(go));
				p.Popup_MileageReward = Prefab("MileageReward");
				p.BagWindowPrefab = Prefab("Bag", go => Add<PopUpBagController>(go, c =>
				{
					c.bagObjectPrefab = Prefab("Slot", s => { Add<ScrollObjectBagSlot>(s); s.AddComponent<UIDragScrollView>(); });
					c.bagObjectTable.AddComponent<UITable>();
					c.PopupBuySlot = Prefab("BuySlot", s => Add<PopUpBuySlotManager>(s));
				}));
			});
			Host.Run(1.5f);
			return gui;
		}

		// A field the scripts keep internal.
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
		}

		static GameObject Placed(string name) { return GameObject.Find(name); }

		static float Sector(GameObject o) { return grid.World2Sector(o.transform.position); }

		static void Tap(GameObject o)
		{
			o.SendMessage("OnMouseDown");
			Host.Tick(Host.FrameTime);
			o.SendMessage("OnMouseUp");
			Host.Tick(Host.FrameTime);
		}

		// The mouse over a sector of the planet's rim.
		static void PointAt(float sector)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(grid.GridToWorld(new Vector3(1f, sector, 0f)));
		}

		static void Press(GameObject o, float sector)
		{
			PointAt(sector);
			o.SendMessage("OnMouseDown");
			Host.Run(0.2f);
			o.SendMessage("OnMouseUp");
			Host.Tick(Host.FrameTime);
		}

		static int Coin(string no) { return GameServer.Member(no)["coin"].AsInt; }

		// ---- jobs ----

		[Fact]
		public void L01_OwnPlanetStartsWithSavedLandmarksAtTheirSectors()
		{
			LogIn(m => m["mileage"] = JSON.Parse("120"), new object[] { "LM_001_01", 1, 4f }, new object[] { "DC_001_01", 2, 7.5f }, new object[] { "LM_002_01", 3, 0f, 0, 1 });
			var gui = Planet();

			Assert.InRange(Sector(Placed("LM_001_01A")), 3.99f, 4.01f);
			Assert.InRange(Sector(Placed("DC_001_01A")), 7.49f, 7.51f);
			Assert.Null(Placed("LM_002_01A"));
			Assert.Equal("LM_002_01", Field<System.Collections.Generic.List<string[]>>(LandmarkManager.instance, "bagObjectList").Single()[1]);
			Assert.Equal(2, GameStateManager.instance.getLandmarkCount());
			Assert.Equal(1, GameStateManager.instance.getDecoCount());
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 10.49f, 10.51f);
			Assert.False(LandmarkManager.instance.LoadingModal.activeSelf);
			Assert.Equal("120/300", gui.MGauge_LBCount.text);
			Assert.NotNull(Placed("LM_001_01A").transform.Find("BTN_Upgrade"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L01_FriendPlanetShowsTheFriendsLandmarksAndHelpState()
		{
			LogIn(null);
			string friend = GameServer.AddMember();
			JSONObject f = GameServer.Member(friend);
			f["puzzle_level"] = JSON.Parse("7");
			f["planet_sector"] = JSON.Parse("30");
			f["landmark_data"] = "{\"member_landmark_data\":[{\"lm_id\":\"LM_001_01\",\"lm_autokey\":9,\"lm_position\":12,\"lm_upgrade\":1,\"disp_stat\":0}]}";
			// Three helps given today by this player.
			string visit = "{\"friend_id\":\"" + GameStateManager.instance.getKakaoUserID() + "\",\"date\":\"" + DateTime.Now.ToString("yyyyMMdd") + "\"}";
			f["friend_visits"] = JSON.Parse("[" + visit + "," + visit + "," + visit + "]");
			GameStateManager.instance.setVisitFriendInfo(new[] { friend, "Ann", "" });
			var gui = Planet(false);

			Assert.Equal("7", gui.LB_FriendPuzzleNo.text);
			Assert.Equal("Ann", gui.LB_FriendNickName.text);
			Assert.InRange(Sector(Placed("LM_001_01B")), 11.99f, 12.01f);
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 30.49f, 30.51f);
			Assert.Equal("1", gui.LB_FriendLandmark.text);
			Assert.True(gui.LB_FriendHelpDone.gameObject.activeSelf);
			Assert.Equal("3", gui.LB_FriendHelp.text);
			Assert.Null(Placed("BTN_FriendHelp"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L02_DragTurnsThePlanetWithinItsSectorsAndTheWheelZooms()
		{
			LogIn(null);
			Planet();
			var axis = RotateZoomPlanetAxis.instance;
			Input.ButtonsHeld.Add(0);
			for (int i = 0; i < 40; i++) { Input.mousePosition = new Vector3(700 - i * 15, 600, 0); Host.Tick(Host.FrameTime); }
			Input.ButtonsHeld.Clear();
			Host.Run(2f);
			// 10 sectors of 210 make 360 * 10 / 210 - 4.5 = 12.64 degrees; the middle layer turns back 0.2 of it.
			Assert.InRange(axis.transform.eulerAngles.z, 347.3f, 347.4f);
			Assert.InRange(axis.middleBG.eulerAngles.z, 2.5f, 2.55f);

			Input.Axes["Mouse ScrollWheel"] = 0.2f;
			Host.Tick(Host.FrameTime);
			Input.Axes.Clear();
			Host.Run(1f);
			Assert.Equal(15.5f, axis.mainCamera.orthographicSize);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L03_TapOpensLandmarkInfoAndTheHomeOpensPlanetStatistics()
		{
			LogIn(null, new object[] { "LM_001_01", 1, 4f });
			var gui = Planet();
			Tap(Placed("LM_001_01A"));
			var info = gui.LandmarkInfo.GetComponent<LandmarkInfoControl>();
			Assert.True(gui.LandmarkInfo.activeSelf);
			Assert.Equal("Gyeongbokgung", info.LB_LandmarkName.text);
			Assert.Equal("South Korea Seoul", info.LB_CountryName.text);
			Assert.Equal("10/10", info.LB_FillCount.text);
			Assert.True(info.BTN_Upgrade.activeSelf);

			gui.CloseLandmarkInfoBTN();
			Tap(Placed("CM_001_01"));
			var stat = gui.PlanetStatInfo.GetComponent<PlanetStatInfoControl>();
			Assert.True(gui.PlanetStatInfo.activeSelf);
			Assert.Equal("5 Stage", stat.LB_PuzzleState.text);
			Assert.StartsWith("1 ", stat.LB_LandmarkCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L04_VisitorIncomeFillsTheGaugeAndTheRewardPaysItOut()
		{
			string no = LogIn(m => { m["mileage"] = JSON.Parse("299"); m["coin"] = JSON.Parse("100"); }, new object[] { "LM_001_01", 1, 4f });
			var gui = Planet();
			GameObject lm = Placed("LM_001_01A");
			lm.transform.Find("SideCheckTrigger").gameObject.SendMessage("OnTriggerEnter", lm.transform.Find("IntersectionTrigger").GetComponent<Collider>());
			lm.transform.Find("BTN_Mileage").GetComponent<MileageButtonManager>().fillMileageGauge();
			Host.Run(1f);
			// 10 visitors: 10 coins and 1 mileage, which fills the 300 gauge.
			Assert.Equal(110, Coin(no));
			Assert.True(gui.MGauge_BTNGet.activeSelf);

			gui.getMileageReward();
			Host.Run(1f);
			Assert.Equal(410, Coin(no));
			Assert.Equal(410, GameStateManager.instance.getCoin());
			Assert.Equal(0, GameStateManager.instance.getMileage());
			Assert.Equal("0/300", gui.MGauge_LBCount.text);
			Assert.NotNull(Placed("MileageReward(Clone)"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L05_LandmarkDraggedInEditModeIsSavedAtItsNewSector()
		{
			string no = LogIn(null, new object[] { "LM_001_01", 1, 4f });
			var gui = Planet();
			GameObject lm = Placed("LM_001_01A");
			gui.ShowEditMenu();
			Host.Tick(Host.FrameTime);
			Press(lm, 8f);
			Assert.InRange(Sector(lm), 7.99f, 8.01f);

			// Dragged onto another object: the panel turns red and the release goes back to sector 8.
			var panel = Placed("LM_EditPanel").GetComponent<EditPanelManager>();
			PointAt(5f);
			lm.SendMessage("OnMouseDown");
			Host.Run(0.2f);
			lm.transform.Find("IntersectionTrigger").gameObject.SendMessage("OnTriggerEnter", grid.GetComponent<Collider>());
			Assert.True(panel.BG_Block.activeSelf);
			lm.SendMessage("OnMouseUp");
			Host.Tick(Host.FrameTime);
			Assert.InRange(Sector(lm), 7.99f, 8.01f);

			panel.saveLMPosition();
			Host.Run(1f);
			Assert.InRange(Record(no, 1)["lm_position"].AsFloat, 7.99f, 8.01f);
			Assert.Null(Placed("LM_EditPanel"));
			Assert.False(LandmarkManager.instance.LoadingModal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L05_SwappedLandmarksAreSavedAtEachOthersSectors()
		{
			string no = LogIn(null, new object[] { "LM_001_01", 1, 4f }, new object[] { "LM_002_01", 2, 8f });
			var gui = Planet();
			GameObject a = Placed("LM_001_01A"), b = Placed("LM_002_01A");
			gui.ShowEditMenu();
			Host.Tick(Host.FrameTime);
			Press(a, 4f);
			Placed("LM_EditPanel").GetComponent<EditPanelManager>().swapLMPosition();
			Press(b, 8f);
			Assert.InRange(Sector(a), 7.99f, 8.01f);
			Assert.InRange(Sector(b), 3.99f, 4.01f);

			Placed("LM_EditPanel").GetComponent<EditPanelManager>().saveLMPosition();
			Host.Run(1f);
			Assert.InRange(Record(no, 1)["lm_position"].AsFloat, 7.99f, 8.01f);
			Assert.InRange(Record(no, 2)["lm_position"].AsFloat, 3.99f, 4.01f);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L06_BoughtTileIsPlacedAndTheLayoutStored()
		{
			string no = LogIn(m => m["coin"] = JSON.Parse("100"));
			GameServer.Member(no)["tile_data"] = "1:7.5";
			Planet();
			var tiles = BackgroundManager.instance.myTileObjects.transform;
			Assert.Equal(1, tiles.childCount);

			BackgroundManager.instance.assignSingleTileObject("TL_001_01");
			Host.Tick(Host.FrameTime);
			GameObject tile = tiles.GetChild(1).gameObject;
			Press(tile, 4.4f);
			tile.transform.Find("TileEditPanel").GetComponent<EditTileManager>().saveAlign();
			Host.Run(1f);
			Assert.InRange(Sector(tile), 4.49f, 4.51f);
			Assert.Equal("1:4.5,1:7.5", GameServer.Member(no)["tile_data"].Value);
			Assert.Equal("1:4.5,1:7.5", GameStateManager.instance.getTileData());
			Assert.Equal(50, Coin(no));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L07_UpgradeBuildsAndTheCashFinishCompletesTheNextGrade()
		{
			string no = LogIn(m => { m["coin"] = JSON.Parse("600"); m["cash"] = JSON.Parse("3"); }, new object[] { "LM_001_01", 1, 4f });
			var gui = Planet();
			Placed("LM_001_01A").transform.Find("BTN_Upgrade").GetComponent<UpgradeButtonManager>().showUpgradeAlarm();
			Host.Run(0.5f);
			Placed("Popup_Alarm_Upgrade").GetComponent<PopUpAlarmUpgrade>().checkUpgrade();
			Host.Run(1f);
			GameObject site = Placed("LM_001_01_UP");
			Assert.InRange(Sector(site), 3.99f, 4.01f);
			Assert.Null(Placed("LM_001_01A"));
			Assert.Equal(100, Coin(no));
			Assert.Equal(1, Record(no, 1)["upg_stat"].AsInt);

			Tap(site);
			gui.LandmarkInfo.GetComponent<LandmarkInfoControl>().completeConstruction();
			Host.Run(1f);
			GameObject built = Placed("LM_001_01B");
			Assert.InRange(Sector(built), 3.99f, 4.01f);
			Assert.Null(Placed("LM_001_01_UP"));
			Assert.Equal(2, GameServer.Member(no)["cash"].AsInt);
			Assert.Equal(2, GameStateManager.instance.getCash());
			Assert.Equal(1, Record(no, 1)["lm_upgrade"].AsInt);
			Assert.Equal(0, Record(no, 1)["upg_stat"].AsInt);
			Assert.False(gui.Planet_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L07_ConstructionFinishesOnTheClockAndIsFinishedOnTheServersClockAtTheNextLoad()
		{
			long now = DateTimeOffset.Now.ToUnixTimeSeconds();
			Func<int, float, long, string> site = (key, sector, start) => string.Format(CultureInfo.InvariantCulture,
				"{{\"lm_id\":\"LM_001_01\",\"lm_autokey\":{0},\"lm_position\":{1},\"lm_upgrade\":1,\"disp_stat\":0,\"upg_stat\":1,\"upg_dura\":60,\"upg_start\":{2},\"lm_unit\":2}}", key, sector, start);
			LogIn(m => m["landmark_data"] = "{\"member_landmark_data\":[" + site(1, 4f, now - 30) + "," + site(2, 8f, now - 100) + "]}");
			Planet();
			// Half built: a site with the time left; built while away: the next grade at once.
			Assert.InRange(Sector(Placed("LM_001_01_UP")), 3.99f, 4.01f);
			Assert.InRange(Sector(Placed("LM_001_01B")), 7.99f, 8.01f);

			Host.FrameTime = 0.5f;
			try { Host.Run(32f); } finally { Host.FrameTime = 1f / 30f; }
			Assert.Null(Placed("LM_001_01_UP"));
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SnappingObjects>().Count(o => o.name == "LM_001_01B"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L08_LandmarkGoesToTheBagAndAnotherResellsAtItsPrice()
		{
			string no = LogIn(null, new object[] { "LM_001_01", 1, 4f }, new object[] { "LM_002_01", 2, 8f });
			var gui = Planet();
			var info = gui.LandmarkInfo.GetComponent<LandmarkInfoControl>();
			Tap(Placed("LM_001_01A"));
			info.showToBagAlarm();
			Host.Run(0.5f);
			Placed("PopUp_Alarm_ToBag").GetComponent<PopUpAlarmToBag>().moveToBag();
			Host.Run(1.5f);
			Assert.Null(Placed("LM_001_01A"));
			Assert.Equal("1", Field<System.Collections.Generic.List<string[]>>(LandmarkManager.instance, "bagObjectList").Single()[0]);
			Assert.Equal(1, Record(no, 1)["disp_stat"].AsInt);

			Tap(Placed("LM_002_01A"));
			info.showResellAlarm();
			Host.Run(0.5f);
			Placed("PopUp_Alarm_Resell").GetComponent<PopUpAlarmResell>().landmarkResell();
			Host.Run(1.5f);
			// LandmarkDecoInfo gives 200 coins for LM_002_01 at grade 0.
			Assert.Null(Placed("LM_002_01A"));
			Assert.Null(Record(no, 2));
			Assert.Equal(200, Coin(no));
			Assert.Equal(200, GameStateManager.instance.getCoin());
			Assert.False(gui.Planet_Modal_GUI.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L09_BagBuysASlotAndPlacesTheLandmarkAtItsGrade()
		{
			string no = LogIn(m => m["cash"] = JSON.Parse("5"), new object[] { "LM_001_01", 1, 4f, 1, 1 });
			var gui = Planet();
			gui.ShowBagMenu();
			Host.Run(0.5f);
			var bag = Placed("Container_Bag").GetComponent<PopUpBagController>();
			Assert.Equal(5, bag.bagObjectTable.transform.childCount);
			bag.showBuySlotPopUp();
			Host.Run(0.5f);
			Placed("Popup_BagBuySlot").GetComponent<PopUpBuySlotManager>().buyBagSlot();
			Host.Run(1f);
			Assert.Equal(6, bag.bagObjectTable.transform.childCount);
			Assert.Equal(6, GameServer.Member(no)["bag_slot"].AsInt);
			Assert.Equal(0, GameStateManager.instance.getCash());

			bag.deployToPlanet();
			Host.Run(1f);
			// Grade 1 again, with grade 1's visit capacity.
			GameObject placed = Placed("LM_001_01B");
			Assert.Equal(12, Field<int>(placed.GetComponent<SnappingObjects>(), "LM_VisitCapacity"));
			Assert.InRange(Sector(placed), Record(no, 1)["lm_position"].AsFloat - 0.01f, Record(no, 1)["lm_position"].AsFloat + 0.01f);
			Assert.Equal(0, Record(no, 1)["disp_stat"].AsInt);
			Assert.Empty(Field<System.Collections.Generic.List<string[]>>(LandmarkManager.instance, "bagObjectList"));
			Assert.Null(Placed("Container_Bag"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L10_SectorPostExpandsThePlanetForCoins()
		{
			string no = LogIn(m => m["coin"] = JSON.Parse("1500"));
			Planet();
			Build<SectorAddPostManager>("SectorAddPost").gameObject.SendMessage("OnMouseDown");
			Host.Run(0.6f);
			var popup = Placed("PopUp_PlanetSectorAdd").GetComponent<PopUpAlarmSectorAdd>();
			Assert.Equal("1,000", popup.LB_PriceCoin.text);
			popup.addPlanetSector(1);
			Host.Run(1f);
			Assert.Equal(20, GameStateManager.instance.getMyPlanetSector());
			Assert.Equal(20, GameServer.Member(no)["planet_sector"].AsInt);
			Assert.Equal(1, GameServer.Member(no)["sector_added"].AsInt);
			Assert.Equal(500, Coin(no));
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 20.49f, 21.51f);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L11_ShopBackdropAndSkyFollowTheTimeOfDay()
		{
			LogIn(m => m["my_bg"] = "1");
			Planet();
			var background = BackgroundManager.instance;
			int phase = GameStateManager.instance.getPlanetBGCurrentTime();
			string[] sky = { "BGSky_3", "BGSky_1", "BGSky_1", "BGSky_3" };
			var far = background.farShopBG.transform.GetChild(0).GetComponent<farBGManager>();
			Assert.Equal(sky[phase], background.skyBG[0].spriteName);
			Assert.Equal(phase >= 2, far.nightContainer.activeSelf);

			// Two minutes later the sky turns to the next phase.
			Host.FrameTime = 0.5f;
			try { Host.Run(125f); } finally { Host.FrameTime = 1f / 30f; }
			Assert.Equal((phase + 1) % 4, GameStateManager.instance.getPlanetBGCurrentTime());
			Assert.Equal(sky[(phase + 1) % 4], background.skyBG[0].spriteName);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L22_DeployCompleteThenKeepPlayingAsksForATicketAndGoesToTheMap()
		{
			LogIn(m => { m["puzzle_level"] = JSON.Parse("21"); m["puzzle_status"] = JSON.Parse("1"); }, new object[] { "LM_002_01", 7, 3f });
			GameStateManager.instance.setNewLandmarkID("LM_002_01");
			Planet();
			var panel = Placed("LM_EditPanel").GetComponent<EditPanelManager>();
			Assert.True(panel.isNewDeploy);
			panel.saveLMPosition();
			Host.Run(1f);
			UnityEngine.Object.FindObjectOfType<PopUpAlarmDeployComplete>().keepPuzzlePlay();
			Host.Run(1f);
			var ticket = UnityEngine.Object.FindObjectOfType<PopUpAlarmNeedTicket>();
			Assert.Equal(Language.Get("TICKET_POPUP_DESC3", "Sheet1"), ticket.LB_Desc.text);
			ticket.goToMainMap();
			Host.Run(1f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			AssertNoScriptErrors();
		}
	}
}
