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
			foreach (string n in new[] { "LM_001_01A", "LM_001_01B", "LM_001_01C", "LM_002_01A", "CM_004_02A" }) Landmark("LandmarkObject/" + n, 2);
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
			grid = Build<GFPolarGrid>("PolarGrid", g => { g.radius = 10f; g.sectors = 210; g.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 0.2f); });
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
				GameObject shopFar = Prefab("FarShop", go => Add<farBGManager>(go, f => f.BGShopIndex = 1));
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
	}
}
