using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using SmoothMoves;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PlanetLifeJobTests : EngineTest
	{
		// ---- the planet scene's part these jobs touch ----

		static T Private<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
		static JSONNode N(int n) { return JSON.Parse(n.ToString()); }

		/// <summary>The persistent services, and a member logged in through the real login path (the map it loads is empty).</summary>
		static string Login(Action<JSONObject> record = null)
		{
			AppConfig.ServerURL = GameServer.Start();
			GameServer.WheelSlot = -1;
			Make<GameStateManager>("GameStateManager");
			Make<ServerDataManager>("ServerDataManager");
			Make<SoundManager>("SoundManager");
			Make<SceneCallManager>("SceneCallManager", s => s.popupNoConnect = Prefab<PopUpCommon>("UI_NoConnect").gameObject);
			string no = GameServer.AddMember();
			if (record != null) record(GameServer.Member(no));
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			Host.Run(0.5f);
			// Entering the planet with nothing just bought, placed or asked to open (static state of earlier tests).
			GameStateManager g = GameStateManager.instance;
			g.setNewLandmarkID(string.Empty);
			g.setNewLMKey(0);
			g.setLandmarkDataAssignMode(0);
			g.setTravelAgencyOpen(0);
			g.setPlanetCasinoOpen(false);
			return no;
		}

		/// <summary>A scene object whose own start is another job's: only its fields are used.</summary>
		static T Held<T>(string name, Action<T> setup = null) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			Fill(c);
			if (setup != null) setup(c);
			return c;
		}

		/// <summary>A prefab (an asset outside the scene) with the component and its filled fields.</summary>
		static T Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			T c = Host.NewPrefab(name).AddComponent<T>();
			Fill(c);
			if (setup != null) setup(c);
			return c;
		}

		static GameObject[] Children(Component parent, int n) { return Enumerable.Range(0, n).Select(i => Child(parent, "Item" + i)).ToArray(); }

		/// <summary>The planet: its polar grid (210 sectors), the landmark layer and HUD controller (held), the camera axis, the UI root and the bubbles.</summary>
		static GFPolarGrid Planet(bool mine)
		{
			var grid = new GameObject("PolarGrid").AddComponent<GFPolarGrid>();
			grid.sectors = 210;
			grid.radius = 110f;
			new GameObject("UI Root");
			LandmarkManager.instance = Held<LandmarkManager>("LandmarkManager", l =>
			{
				l.isMyPlanet = mine;
				l.PolarGrid = grid.gameObject;
				l.MileageCoinEffect = Host.NewPrefab("MileageCoinEffect");
				l.MileageAmountText = Prefab<tk2dTextMesh>("MileageAmountText").gameObject;
				l.LoadingModal.AddComponent<UIPanel>();
				l.UI_ModalBG.AddComponent<UISprite>();
			});
			var axis = Make<RotateZoomPlanetAxis>("MainCameraAxis", a => { a.isMyPlanet = mine; a.mainCamera.orthographic = true; });
			PlanetGUIControl.instance = Held<PlanetGUIControl>("PlanetGUIControl", p =>
			{
				p.isMyPlanet = mine;
				p.mileageMaxLevel = 300;
				p.CameraContainer = axis.gameObject;
				p.BackgroundManager.AddComponent<BackgroundManager>();
				p.UI_Processing.AddComponent<IndicatorManager>().UI_Title = new GameObject[0];
				foreach (GameObject panel in new[] { p.LandmarkInfo, p.TourAgencyInfo, p.CasinoInfo, p.PlanetStatInfo, p.Planet_Modal_GUI, p.UI_Processing })
					panel.SetActive(false);
			});
			Host.RegisterPrefab("LandmarkInfo/Bubble_Hello", Prefab<BubbleHelloManager>("Bubble_Hello").gameObject);
			Host.RegisterPrefab("LandmarkInfo/Bubble_Guide", Prefab<BubbleGuideManager>("Bubble_Guide").gameObject);
			return grid;
		}

		/// <summary>The path the residents, pets and vehicles walk, and the traffic it starts.</summary>
		static CharacterMovePath MovePath(GFPolarGrid grid, Action<TransportManager> traffic = null)
		{
			Make<TransportManager>("TransportManager", t =>
			{
				t.isMyPlanet = true;
				t.missionVehicleObj1 = t.missionVehicleObj2 = null;	// no mission runs yet
				if (traffic != null) traffic(t);
			});
			new GameObject("CharactersContainer");
			return Make<CharacterMovePath>("CharacterMovePath", c => { c.PolarGridPath = grid.gameObject; c.PathPrefab = Host.NewPrefab("PathPoint"); });
		}

		static GameObject Resident(int index)
		{
			return Prefab<CharacterBehavior>("Character" + index, c =>
			{
				c.characterIndex = index;
				c.characterSymbol = Children(c, 2);
				c.characterBody.AddComponent<BoneAnimation>().clipNames = new[] { "walk", "stay" };
				c.gameObject.AddComponent<BoxCollider>();
			}).gameObject;
		}

		static GameObject Pet(string name, int type, int index)
		{
			return Prefab<PetController>(name, p =>
			{
				p.petType = type;
				p.petIndex = index;
				p.characterBody.AddComponent<BoneAnimation>().clipNames = new[] { "stay", "walk" };
				p.heartFillEffect.AddComponent<ParticleSystem>();
			}).gameObject;
		}

		/// <summary>The residents and pets of the planet: two main characters, the extras by index, Roy's and Coco's kinds.</summary>
		static CharacterManager Residents()
		{
			return Make<CharacterManager>("CharacterManager", m =>
			{
				m.isMyPlanet = true;
				m.mainCharacters = new[] { Resident(1000), Resident(1000) };
				m.globalCharacters = Enumerable.Range(0, 4).Select(Resident).ToArray();
				m.myPets = Enumerable.Range(0, 4).Select(i => Pet("Roy" + i, 1, i)).ToArray();
				m.myPets2 = Enumerable.Range(0, 3).Select(i => Pet("Coco" + i, 2, i)).ToArray();
			});
		}

		static void RunUntil(Func<bool> done, float limit, float step = 0.5f)
		{
			for (float t = 0; t < limit && !done(); t += step) Host.Run(step);
			Assert.True(done(), "not reached within " + limit + " s" + (Host.Errors.Count > 0 ? ": " + Host.Errors[0] : ""));
		}

		static int Requests(string memNo, string request)
		{
			lock (GameServer.Received) return GameServer.Received.Count(f => f["mem_no"] == memNo && f["request"] == request);
		}

		// ---- the jobs ----

		[Fact]
		public void L12_GemsComeWithThePlanetAndATappedGemAddsItsValue()
		{
			string no = Login(m => { m["planet_sector"] = N(30); m["gem"] = N(10); });
			GFPolarGrid grid = Planet(true);
			CharacterMovePath path = MovePath(grid);
			var gems = Make<GemGenerateManager>("GemGenerateManager", g =>
			{
				g.GemType1 = Enumerable.Range(0, 3).Select(level => Prefab<GemObjectManager>("Gem0" + level, o =>
				{
					o.GemLevel = level;
					o.gemTransform = o.transform;
					o.gameObject.AddComponent<BoxCollider>();
				}).gameObject).ToArray();
			});
			Host.Tick(0f);
			// As LandmarkManager.Start does on the own planet: the gem state, then the gems.
			LandmarkManager.instance.StartCoroutine(ServerDataManager.instance.getMemberGemReset());
			Host.Run(0.2f);

			// Sectors 0-39 place one random level-0 gem on the path.
			GemObjectManager gem = gems.gemContainer.GetComponentInChildren<GemObjectManager>();
			Assert.Equal(1, gems.gemContainer.transform.childCount);
			Assert.Contains(gem.transform.position, path.pathPosition);

			gem.SendMessage("OnMouseDown");
			Host.Run(0.5f);
			Assert.Equal(11, GameStateManager.instance.getGem());
			Assert.Equal("11", PlanetGUIControl.instance.GemGauge_LBCount.text);
			Assert.Equal("+1", gem.gemCount.text);
			Assert.Equal(11, GameServer.Member(no)["gem"].AsInt);
			Assert.Equal(1, GameServer.Member(no)["gem_get_count"][0].AsInt);
			Host.Run(2.5f);
			Assert.True(gem == null);
			AssertNoScriptErrors();
		}

		static GameObject Vehicle(int index)
		{
			var ui = Prefab<TransportUIControl>("UI_Mission", u => u.UI_Object = Children(u, 4));
			return Prefab<TransportBehavior>("Vehicle0" + index, v =>
			{
				v.vehicleIndex = index;
				v.vehicleBody = Children(v, 1);
				v.vehicleWheel = Children(v, 2);
				v.passengerFace.AddComponent<tk2dSprite>();
				v.UI_MissionChar = v.UI_MissionLM = ui.gameObject;
			}).gameObject;
		}

		[Fact]
		public void L13_AVehicleMissionPicksUpTheAskedResidentPaysAndDropsItOff()
		{
			string no = Login(m => { m["puzzle_level"] = N(15); m["planet_sector"] = N(30); });
			MovePath(Planet(true), t => t.objVehicles = new[] { Vehicle(0) });
			Residents();
			TransportBehavior vehicle = null;
			RunUntil(() => (vehicle = Object.FindObjectOfType<TransportBehavior>()) != null, 40f);
			// Levels 11-20 send one vehicle, a mission one first; its "?" grows in after 6 s.
			GameObject bubble = vehicle.missionUI;
			RunUntil(() => bubble.transform.localScale.x >= 0.99f, 10f);

			TransportUIControl mission = bubble.GetComponent<TransportUIControl>();
			mission.showMission();
			Host.Run(0.5f);
			int asked = TransportManager.instance.missionCharIndex;
			Assert.InRange(asked, 0, 2);
			Assert.True(mission.UI_Object[asked].activeSelf && mission.UI_Activate.activeSelf && !mission.UI_Question.activeSelf);
			Assert.Equal("pa-" + asked, vehicle.passengerFace.GetComponent<tk2dSprite>().spriteName);

			CharacterBehavior resident = Object.FindObjectsOfType<CharacterBehavior>().Single(c => c.characterIndex == asked);
			resident.SendMessage("OnMouseDown");
			Host.Run(0.5f);
			Assert.Equal(10, GameServer.Member(no)["mileage"].AsInt);
			Assert.Equal(10, GameStateManager.instance.getMileage());
			Assert.Equal("10/300", PlanetGUIControl.instance.MGauge_LBCount.text);

			RunUntil(() => !resident.characterBody.activeSelf && vehicle.passengerFace.activeSelf, 60f);
			Assert.True(mission.UI_Check.activeSelf);
			RunUntil(() => resident.characterBody.activeSelf && vehicle == null, 120f);
			Assert.True(TransportManager.instance.missionVehicleObj1 == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L14_ResidentsWalkTheStageCountAndGreetOrGiveTipsWhenTapped()
		{
			Login(m => { m["puzzle_level"] = N(15); m["planet_sector"] = N(30); });
			MovePath(Planet(true));
			Residents();
			var stats = PlanetGUIControl.instance.PlanetStatInfo.AddComponent<PlanetStatInfoControl>();
			Fill(stats);
			stats.UICharacter = Children(stats, 2);
			Host.Tick(0f);

			// Stage 15: the two main characters and three residents, walking.
			CharacterBehavior[] walkers = GameObject.Find("CharactersContainer").GetComponentsInChildren<CharacterBehavior>();
			Assert.Equal(new[] { "Character0", "Character1", "Character1000", "Character1000", "Character2" }, walkers.Select(w => w.name).OrderBy(n => n));
			Vector3[] from = walkers.Select(w => w.transform.position).ToArray();
			Host.Run(3f);
			Assert.All(walkers, w => Assert.NotEqual(from[Array.IndexOf(walkers, w)], w.transform.position));

			walkers.Single(w => w.name == "Character1").SendMessage("OnMouseDown");
			Host.Tick(0f);
			var hello = GameObject.Find("Character1_HelloBalloon").GetComponent<BubbleHelloManager>();
			Assert.Equal("Mina", hello.CharacterName.text);
			Assert.Equal("flag_korea", hello.Flag.spriteName);
			Assert.Equal("Korea\nSeoul\nAnnyeong! Try the street food.", hello.CharacterHello.text);

			CharacterBehavior[] mains = walkers.Where(w => w.characterIndex == 1000).ToArray();
			CharacterBehavior guide = mains.Single(w => w.characterSymbol[1].activeSelf);
			guide.SendMessage("OnMouseDown");
			Host.Tick(0f);
			Assert.True(hello == null);
			string tip = GameObject.Find("Character1000_GuideBalloon").GetComponent<BubbleGuideManager>().CharacterTips.text;
			Assert.Contains(tip, new[] { "Tap a landmark to see its visitors.", "Upgrade landmarks to bring more visitors." });
			Host.Run(5.1f);
			Assert.Null(GameObject.Find("Character1000_GuideBalloon"));

			mains.Single(w => w != guide).SendMessage("OnMouseDown");
			Assert.True(PlanetGUIControl.instance.PlanetStatInfo.activeSelf);
			Assert.Equal("15 Stage", stats.LB_PuzzleState.text);
			// The guide also gives a tip while walking, from 15 s on.
			Host.Run(7f);
			Assert.NotNull(GameObject.Find("Character1000_GuideBalloon"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L14_L15_AResidentOrPetTurningAroundDrawsTheWalkLimitOfItsNewDirection()
		{
			Login(m => { m["puzzle_level"] = N(10); m["planet_sector"] = N(20); m["my_pet"] = "1_1"; m["my_pet2"] = "2_1"; });
			MovePath(Planet(true));
			Residents();
			Host.Tick(0f);
			// Stage 10 (no vehicles yet): four residents and two pets. At its first turn each walker draws the new direction's limit: residents 5 to 9 steps on 20 sectors, pets 3 to 5 (10 is the unset one).
			var walkers = Object.FindObjectsOfType<CharacterBehavior>().Select(c => Tuple.Create((Component)c, (Func<int>)(() => c.movingDirection), 9))
				.Concat(Object.FindObjectsOfType<PetController>().Select(p => Tuple.Create((Component)p, (Func<int>)(() => p.movingDirection), 5))).ToList();
			Assert.Equal(6, walkers.Count);
			int[] first = walkers.Select(w => w.Item2()).ToArray(), limit = new int[6];
			RunUntil(() =>
			{
				for (int i = 0; i < 6; i++)
					if (limit[i] == 0 && walkers[i].Item2() != first[i]) limit[i] = Private<int>(walkers[i].Item1, first[i] == 0 ? "backwardRandomLimit" : "forwardRandomLimit");
				return limit.All(l => l > 0);
			}, 300f);
			for (int i = 0; i < 6; i++) Assert.InRange(limit[i], 3, walkers[i].Item3);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L15_APetDashFillsItsGaugeAndAFullGaugeClaimedGivesItsReward()
		{
			string no = Login(m => { m["planet_sector"] = N(30); m["heart_count"] = N(3); m["my_pet"] = "1_2"; m["my_pet2"] = "2_1"; });
			GameStateManager.instance.setRoyHeartGauge(95);
			GameStateManager.instance.setCocoItemGauge(100);
			MovePath(Planet(true));
			Residents();
			Host.Tick(0f);
			PetController roy = GameObject.Find("PetRoy").GetComponent<PetController>();
			PetController coco = GameObject.Find("PetCoco").GetComponent<PetController>();
			Assert.Equal("95", roy.heartFilltext.text);
			Assert.True(coco.heartHalo.activeSelf);

			// Coco's full item gauge: a puzzle item.
			coco.SendMessage("OnMouseDown");
			Host.Run(0.5f);
			Assert.Equal(0, GameStateManager.instance.getCocoItemGauge());
			Assert.Equal("0", coco.heartFilltext.text);
			Assert.Equal(1, Enumerable.Range(0, 9).Sum(i => GameServer.Member(no)["puzzle_items"][i].AsInt));
			Assert.Equal(1, Enumerable.Range(0, 9).Sum(i => GameStateManager.instance.getMyPuzzleItem(i)));

			// Roy dashes in every other 20 s; a tap then adds Roy's points (7 for the second Roy), up to 100.
			RunUntil(() => Private<bool>(roy, "isRunning"), 600f);
			roy.SendMessage("OnMouseDown");
			Host.Run(2.5f);
			Assert.Equal(100, GameStateManager.instance.getRoyHeartGauge());
			Assert.Equal("100", roy.heartFilltext.text);
			Assert.True(roy.heartHalo.activeSelf);

			roy.SendMessage("OnMouseDown");
			Host.Run(0.5f);
			Assert.Equal(0, GameStateManager.instance.getRoyHeartGauge());
			Assert.Equal(4, GameServer.Member(no)["heart_count"].AsInt);
			Assert.Equal(4, GameStateManager.instance.getHeartNowCount());
			AssertNoScriptErrors();
		}

		[Fact]
		public void L15_ATappedCocoDashShowsTheItemPointsItAdds()
		{
			Login(m => { m["planet_sector"] = N(30); m["my_pet2"] = "2_3"; });
			GameStateManager.instance.setCocoItemGauge(0);
			MovePath(Planet(true));
			Residents();
			Host.Tick(0f);
			PetController coco = GameObject.Find("PetCoco").GetComponent<PetController>();
			RunUntil(() => Private<bool>(coco, "isRunning"), 600f);
			coco.SendMessage("OnMouseDown");
			Host.Run(2.3f);
			// The third Coco adds 15 item points (its heart point entry would be 10).
			Assert.Equal(15, GameStateManager.instance.getCocoItemGauge());
			Assert.Equal("+15", coco.textFillEffect.text);
			AssertNoScriptErrors();
		}

		static GameObject Wheel()
		{
			return Prefab<FortuneWheelController>("FortuneWheel", w =>
			{
				foreach (GameObject button in new[] { w.BTN_Play, w.BTN_Stop, w.BTN_Close }) button.AddComponent<BoxCollider>();
				w.BTN_Stop.SetActive(false);
				w.Modal_BG.SetActive(false);
				w.UI_Processing.AddComponent<UIPanel>();
				w.UI_BulbSmall = Children(w, 2);
				w.UI_BulbBig = Children(w, 2);
				Object.DestroyImmediate(w.Popup_OutOfGem);
				Object.DestroyImmediate(w.Popup_WinItem);
				w.Popup_OutOfGem = Prefab<PopUpCommon>("Popup_OutOfGem").gameObject;
				w.Popup_WinItem = Prefab<PopUpCasinoReward>("Popup_WinItem", r =>
				{
					r.UI_Sprite = Children(r, 12);
					foreach (GameObject prize in r.UI_Sprite) prize.SetActive(false);
				}).gameObject;
			}).gameObject;
		}

		static CasinoManager Casino()
		{
			PlanetGUIControl.instance.FortuneWheelPrefab = Wheel();
			return Make<CasinoManager>("CM_002_02A", c => c.WheelRotate.AddComponent<rotateObject>());
		}

		/// <summary>The casino panel (shown by a tap on the casino) and the ads service with the ad's outcome.</summary>
		static CasinoInfoControl CasinoPanel(FGLEnhance.RewardOutcome outcome)
		{
			Make<FGLManager>("FGLManager");
			FGLEnhance.RewardedAdReady = true;
			FGLEnhance.RewardedAdOutcome = outcome;
			FGLEnhance.GrantedRewardType = FGLEnhance.RewardType.Gems;
			CasinoInfoControl panel = Held<CasinoInfoControl>("CasinoInfo", c => c.BTN_ShowAD.AddComponent<BoxCollider>());
			PlanetGUIControl.instance.CasinoInfo = panel.gameObject;
			return panel;
		}

		[Fact]
		public void L16_TheCasinoPanelShowsGemsAndChipsAndAWatchedAdGivesAChip()
		{
			string no = Login(m => m["gem"] = N(30));
			Planet(true);
			CasinoInfoControl panel = CasinoPanel(FGLEnhance.RewardOutcome.Granted);
			CasinoManager casino = Casino();
			Host.Tick(0f);
			Assert.False(casino.UI_Chip.activeSelf);

			casino.showCasinoInfo();
			Host.Tick(0f);
			Assert.Equal("30", panel.LB_GemAmount.text);
			Assert.Equal("0", panel.LB_Chip.text);
			Assert.True(panel.BTN_ShowAD.activeSelf);

			panel.showRewardAd();
			Assert.True(PlanetGUIControl.instance.Planet_Modal_GUI.activeSelf);
			Host.Run(0.5f);
			Assert.Equal(1, GameServer.Member(no)["free_chip"].AsInt);
			Assert.Equal(1, GameStateManager.instance.getCasinoFreeChip());
			Assert.Equal("1", panel.LB_Chip.text);
			Assert.False(panel.BTN_ShowAD.activeSelf || panel.UI_Indicator.activeSelf || panel.Info_Modal.activeSelf);
			Assert.False(PlanetGUIControl.instance.popUpContainerOpen || PlanetGUIControl.instance.Planet_Modal_GUI.activeSelf);
			Assert.True(PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled);

			// One ad a day: reopened, the panel offers no second one.
			panel.BTN_ShowAD.SetActive(true);
			panel.gameObject.SetActive(false);
			panel.gameObject.SetActive(true);
			Assert.False(panel.BTN_ShowAD.activeSelf);

			panel.goGamePlayWheel();
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();
			Assert.True(wheel.UI_Chip.activeSelf && !wheel.UI_Gem.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L16_ADeclinedAdGivesNoChipAndItsNoticeFreesTheCasinoPanel()
		{
			string no = Login();
			Planet(true);
			GameStateManager.instance.setCurrentScene("PLANET");
			CasinoInfoControl panel = CasinoPanel(FGLEnhance.RewardOutcome.Declined);
			PlanetGUIControl.instance.Popup_ADReward = Prefab<PopUpCommon>("PopupADReward").gameObject;
			Casino().showCasinoInfo();
			panel.showRewardAd();
			Host.Run(0.5f);
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Granted;
			PopUpCommon notice = GameObject.Find("PopupADReward").GetComponent<PopUpCommon>();
			Assert.Equal(810, notice.popupID);

			notice.closePopUp();
			Host.Run(0.5f);
			Assert.False(panel.Info_Modal.activeSelf || panel.UI_Indicator.activeSelf);
			Assert.False(PlanetGUIControl.instance.popUpContainerOpen);
			Assert.Equal(0, GameServer.Member(no)["free_chip"].AsInt);
			Assert.Equal(0, Requests(no, "updateGetADReward"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L17_AChipSpinStopsOnTheDrawnSlotAndGrantsItAndTooFewGemsOpenTheOutOfGemPopup()
		{
			string no = Login(m => { m["free_chip"] = N(1); m["coin"] = N(100); });
			GameServer.WheelSlot = 4;
			Planet(true);
			CasinoManager casino = Casino();
			Host.Tick(0f);
			Assert.True(casino.UI_Chip.activeSelf);
			PlanetGUIControl.instance.ShowFortuneWheel();
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();
			Assert.Equal("x5", wheel.LB_PlayAmount.text);

			wheel.playWheel();
			Host.Run(2f);
			Assert.Equal(0, GameServer.Member(no)["free_chip"].AsInt);
			Assert.Equal(1, GameServer.Member(no)["casino_count"].AsInt);
			Assert.Equal(0, GameStateManager.instance.getCasinoFreeChip());
			Assert.Equal(4, wheel.luckyno);
			Assert.True(wheel.BTN_Stop.activeSelf && !wheel.BTN_Play.activeSelf && !casino.UI_Chip.activeSelf);

			wheel.stopWheel();
			RunUntil(() => GameObject.Find("Popup_WinItem") != null, 10f);
			Host.Tick(0f);
			PopUpCasinoReward prize = GameObject.Find("Popup_WinItem").GetComponent<PopUpCasinoReward>();
			Assert.Equal(4, prize.popupID);
			Assert.True(prize.UI_Sprite[4].activeSelf);
			Assert.InRange(wheel.UI_Wheel.transform.localEulerAngles.z, 125f, 145f);
			Assert.Equal(1100, GameStateManager.instance.getCoin());
			Assert.Equal(1100, GameServer.Member(no)["coin"].AsInt);

			prize.closePopUp();
			Host.Run(0.5f);
			Assert.True(wheel.BTN_Play.activeSelf && !wheel.BTN_Stop.activeSelf);
			// The second play costs 10 gems, and there are none.
			Assert.Equal("x10", wheel.LB_PlayAmount.text);
			wheel.playWheel();
			Host.Tick(0f);
			PopUpCommon outOfGem = GameObject.Find("Popup_NoInfo").GetComponent<PopUpCommon>();
			Assert.Equal(20, outOfGem.popupID);
			Assert.True(wheel.Modal_BG.activeSelf && wheel.BTN_Play.GetComponent<BoxCollider>().enabled);
			Assert.Equal(0, Requests(no, "playFortuneWheelGem"));
			outOfGem.closePopUp();
			Assert.False(wheel.Modal_BG.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L17_AChipTheServerNoLongerHasOpensOutOfChipAndAGemSpinPaysThePlayCountPrice()
		{
			string no = Login(m => { m["gem"] = N(30); m["casino_count"] = N(2); });
			GameStateManager.instance.setCasinoFreeChip(1);
			Planet(true);
			Casino();
			PlanetGUIControl.instance.ShowFortuneWheel();
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();

			wheel.playWheel();
			Host.Run(0.5f);
			PopUpCommon outOfChip = GameObject.Find("Popup_NoInfo").GetComponent<PopUpCommon>();
			Assert.Equal(23, outOfChip.popupID);
			Assert.Equal(0, GameStateManager.instance.getCasinoFreeChip());
			Assert.False(wheel.UI_Processing.activeSelf);
			Assert.True(wheel.BTN_Play.GetComponent<BoxCollider>().enabled && wheel.BTN_Close.GetComponent<BoxCollider>().enabled);
			outOfChip.closePopUp();

			// The third play costs 15 of the 30 gems.
			wheel.playWheel();
			Host.Run(0.5f);
			Assert.Equal(15, GameServer.Member(no)["gem"].AsInt);
			Assert.Equal(15, GameStateManager.instance.getGem());
			Assert.Equal(3, GameStateManager.instance.getCasinoPlayCount());
			Assert.True(wheel.BTN_Stop.activeSelf);
			AssertNoScriptErrors();
		}

		/// <summary>The travel agency building and its panel, opened as a tap on the building opens it.</summary>
		static TravelAgencyManager Agency(out TravelAgencyInfoControl panel)
		{
			PlanetGUIControl gui = PlanetGUIControl.instance;
			gui.Popup_TicketConfirm = Prefab<PopUpAlarmTicketing>("PopUpTicketConfirm", p => p.UI_PayType = Children(p, 2)).gameObject;
			TravelAgencyInfoControl info = Held<TravelAgencyInfoControl>("TourAgencyInfo", c => c.BTN_Ticket = Children(c, 4));
			gui.TourAgencyInfo = info.gameObject;
			TravelAgencyManager agency = Make<TravelAgencyManager>("CM_002_01A", a =>
			{
				a.airPlaneContainer.AddComponent<iTweenEvent>().tweenName = "airplaneUpDown";
				a.airPlane.AddComponent<iTweenEvent>().tweenName = "airplaneRotate";
			});
			Host.Tick(0f);
			gui.ShowLandmarkInfo(agency.gameObject);
			panel = info;
			return agency;
		}

		static void Confirm(int openType)
		{
			Host.Tick(0f);
			PopUpAlarmTicketing confirm = GameObject.Find("PopUpTicketConfirm").GetComponent<PopUpAlarmTicketing>();
			Assert.Equal(openType, confirm.Open_Type);
			confirm.startAgencyTicketing();
			Host.Run(0.7f);
		}

		[Fact]
		public void L18_TicketingCountsDownEightHoursOnTheClockAndGivesATicket()
		{
			string no = Login(m => { m["coin"] = N(5100); m["puzzle_level"] = N(15); m["puzzle_status"] = N(1); });
			Planet(true);
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(out panel);
			Assert.Equal("Issue a ticket at the agency.", panel.LB_StatusDesc.text);
			Assert.True(panel.BTN_Ticket[0].activeSelf);

			panel.startAgencyTicketing();
			Confirm(1);
			Assert.Equal(100, GameServer.Member(no)["coin"].AsInt);
			Assert.Equal(100, GameStateManager.instance.getCoin());
			Assert.Equal(2, GameStateManager.instance.getTravelTicketStatus());
			Assert.True(agency.TimerGauge.activeSelf && panel.Ticket_Timer.activeSelf && panel.BTN_Ticket[2].activeSelf);
			Assert.False(PlanetGUIControl.instance.UI_Processing.activeSelf);

			Host.Tick(3600f);
			Assert.Contains(agency.LB_TimeRemain.text, new[] { "07:00:00", "06:59:59" });
			Host.Tick(25200f);
			Assert.Equal("00:00:00", agency.LB_TimeRemain.text);
			Assert.Equal(3, GameStateManager.instance.getTravelTicketStatus());
			Assert.True(agency.TicketDone.activeSelf && !agency.TimerGauge.activeSelf);

			agency.getAgencyTicket();
			Host.Run(0.5f);
			Assert.True(agency.UI_Ticket.activeSelf && !agency.TicketDone.activeSelf);
			Assert.Equal(1, GameServer.Member(no)["ticket_count"].AsInt);
			Assert.Equal(1, GameStateManager.instance.getTicketCount());
			Assert.Equal("T_AGENCY", GameStateManager.instance.getTicketGetInfo()[0]);
			Assert.Equal(1, GameStateManager.instance.getTravelTicketStatus());
			Assert.Equal("1", panel.LB_TicketCount.text);
			Assert.True(panel.BTN_Ticket[1].activeSelf);
			Host.Run(1f);
			Assert.False(agency.UI_Ticket.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L18_FinishingWithCashEndsTheTicketingAtOnce()
		{
			string no = Login(m => { m["coin"] = N(5000); m["cash"] = N(12); m["puzzle_status"] = N(1); });
			Planet(true);
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(out panel);
			panel.startAgencyTicketing();
			Confirm(1);

			panel.finishAgencyTicketing();
			Confirm(2);
			Assert.Equal(2, GameServer.Member(no)["cash"].AsInt);
			Assert.Equal(2, GameStateManager.instance.getCash());
			Assert.Equal(3, GameStateManager.instance.getTravelTicketStatus());
			Assert.True(agency.TicketDone.activeSelf);
			Assert.Equal("Your ticket is ready. Tap the agency to get it.", panel.LB_StatusDesc.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L18_TooLittleCashToFinishOpensTheNotEnoughCashPopup()
		{
			string no = Login(m => { m["coin"] = N(5000); m["cash"] = N(5); m["puzzle_status"] = N(1); });
			Planet(true);
			PlanetGUIControl.instance.Popup_Alarm_NotEnough = Prefab<PopUpAlarmNotEnough>("Popup_Alarm_NotEnough").gameObject;
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(out panel);
			panel.startAgencyTicketing();
			Confirm(1);

			panel.finishAgencyTicketing();
			Host.Tick(0f);
			PopUpAlarmNotEnough alarm = Object.FindObjectOfType<PopUpAlarmNotEnough>();
			Assert.Equal(2, alarm.COST_TYPE);
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH", "Sheet1"), alarm.LB_Desc1.text);
			Assert.Null(GameObject.Find("PopUpTicketConfirm"));
			Assert.Equal(5, GameServer.Member(no)["cash"].AsInt);

			// The ticketing runs on: an hour later collecting is refused, and a new login carries the hour gone.
			Host.Tick(3600f);
			agency.getAgencyTicket();
			Host.Run(0.5f);
			Assert.Equal(0, GameStateManager.instance.getTicketCount());
			Assert.Equal(0, GameServer.Member(no)["ticket_count"].AsInt);
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			Host.Run(0.5f);
			Assert.InRange(GameStateManager.instance.getTicketTimeDiff(), 3600, 3602);
			Assert.Equal(2, GameStateManager.instance.getTravelTicketStatus());
			AssertNoScriptErrors();
		}

		[Fact]
		public void L19_TheCurrencyGaugesFollowTheBalancesAndCountUpToANewOne()
		{
			Login(m => { m["coin"] = N(100); m["cash"] = N(5); m["gem"] = N(7); m["free_chip"] = N(2); });
			var coin = Make<GuageCoinManager>("Guage_Coin");
			var cash = Make<GuageCashManager>("Guage_Cash");
			var gem = Make<GuageGemManager>("Guage_Gem");
			Host.Tick(0f);
			Assert.Equal(new[] { "100", "5", "7", "2" }, new[] { coin.Guage_Coin.text, cash.Guage_Cash.text, gem.Guage_Gem.text, gem.Guage_Chip.text });

			// The planet tutorial's reward arrives: 1000 coins; the coin gauge sees it within its 1 s poll and counts up.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.insertTutorialReward());
			GameStateManager.instance.spendCash(2);
			GameStateManager.instance.setCasinoFreeChip(1);
			Host.Run(0.2f);
			Assert.Equal(1100, GameStateManager.instance.getCoin());
			RunUntil(() => coin.Guage_Coin.text != "100", 3f, Host.FrameTime);
			Assert.InRange(int.Parse(coin.Guage_Coin.text.Replace(",", "")), 101, 1099);
			Host.Run(0.4f);
			Assert.Equal(new[] { "1,100", "3", "7", "1" }, new[] { coin.Guage_Coin.text, cash.Guage_Cash.text, gem.Guage_Gem.text, gem.Guage_Chip.text });
			AssertNoScriptErrors();
		}

		static GameObject Finger(int n)
		{
			return Prefab<TutorialGuageFinger>("Guage_Finger" + n).gameObject;
		}

		[Fact]
		public void L20_ThePlanetTutorialToursTheGaugesHandsOnAndEndsWithItsReward()
		{
			string no = Login();
			Planet(true);
			foreach (string hud in new[] { "Container_Bottom", "Container_TopLeft", "Container_TopRight", "BTN_MyPuzzle", "BTN_MapSelect", "Menu_Shop", "Guage_Gem",
				"BTN_EditCancel", "BTN_Swap", "DC_001_01_UP" })
				new GameObject(hud).AddComponent<BoxCollider>();
			TutorialBenchManager bench = Make<TutorialBenchManager>("DC_001_01A", b => b.BTN_Upgrade.SetActive(false));
			PlanetGUIControl gui = PlanetGUIControl.instance;
			gui.Tutorial_Modal = Prefab<TutorialPlanetController>("Tutorial_Modal", t =>
			{
				t.Tut_Text1.gameObject.AddComponent<TypewriterEffect>();
				t.BG_Modal.AddComponent<UIPanel>();
				t.BG_Modal2.AddComponent<UIPanel>();
				t.Guage_Finger1 = Finger(1);
				t.Guage_Finger2 = Finger(2);
				t.Guage_Finger3 = Finger(3);
				t.Guage_Finger4 = Finger(4);
				t.Popup_Reward = Host.NewPrefab("Popup_Reward");
				t.BG_Modal.SetActive(false);
				t.UI_Plane.SetActive(false);
			}).gameObject;
			// As PlanetGUIControl.Start does on the own planet at level 1 before the tutorial is done.
			gui.isTutorial = true;
			gui.showTutorialModal();
			Host.Tick(0f);
			TutorialPlanetController tutorial = GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>();
			tutorial.Tut_Text1.GetComponent<TypewriterEffect>().onFinished.Add(new EventDelegate(tutorial.showNextBTN));
			Assert.False(GameObject.Find("Guage_Gem").GetComponent<BoxCollider>().enabled);

			RunUntil(() => tutorial.BTN_Next1.activeSelf, 10f);
			Assert.Equal(Language.Get("TUT_P1", "Sheet2"), tutorial.Tut_Text1.text);
			// Next: the gauge tour, a finger at the top right, then at the bottom bar.
			tutorial.goNext();
			RunUntil(() => tutorial.BTN_Next1.activeSelf, 10f);
			Assert.Equal(Language.Get("TUT_P2", "Sheet2"), tutorial.Tut_Text1.text);
			Assert.Equal("Container_TopRight", tutorial.Temp_Object.transform.parent.name);
			tutorial.goNext();
			Host.Run(5f);
			Assert.Equal(Language.Get("TUT_P3", "Sheet2"), tutorial.Tut_Text1.text);
			Assert.Equal("Container_Bottom", tutorial.Temp_Object.transform.parent.name);
			Assert.False(tutorial.BTN_Next1.activeSelf);

			// The bench bought in the shop (step 17, PopUpShopController) records tutorial step 3.
			tutorial.StartCoroutine(tutorial.startGuageTutorial17());
			Host.Run(1f);
			Assert.Equal(3, GameServer.Member(no)["tutorial"].AsInt);
			Assert.Equal(3, GameStateManager.instance.getTutorialStep());
			Assert.Equal("DC_001_01_UP", tutorial.Temp_Object.transform.parent.name);

			// The landmark upgrade (step 25, LandmarkManager) hands over to the bench.
			tutorial.StartCoroutine(tutorial.startGuageTutorial25());
			RunUntil(() => tutorial.BTN_Next1.activeSelf, 10f);
			Assert.Equal(Language.Get("TUT_P14", "Sheet2"), tutorial.Tut_Text1.text);
			tutorial.goNext();
			Host.Run(1.5f);
			Assert.True(bench.BTN_Upgrade.activeSelf);
			Assert.Equal("DC_001_01A", tutorial.Temp_Object.transform.parent.name);

			bench.upgradeBench();
			RunUntil(() => tutorial.BTN_Next1.activeSelf, 10f);
			Assert.False(bench.BTN_Upgrade.activeSelf);
			Assert.Equal(Language.Get("TUT_P16", "Sheet2"), tutorial.Tut_Text1.text);
			Assert.True(tutorial.UI_Plane.activeSelf);

			tutorial.goNext();
			Host.Run(1f);
			Assert.True(tutorial.BG_Modal.activeSelf);
			Assert.Equal(1000, GameServer.Member(no)["coin"].AsInt);
			Assert.Equal(1000, GameStateManager.instance.getCoin());
			Assert.NotNull(GameObject.Find("UI Root").transform.Find("Popup_Reward(Clone)"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L21_ThreeHelpsOnAFriendsLandmarksAreSentAndEndTheVisitsHelp()
		{
			string no = Login();
			string friend = GameServer.AddMember();
			GameStateManager.instance.setVisitFriendInfo(new[] { friend, "Ann", "" });
			Planet(false);
			PlanetGUIControl gui = PlanetGUIControl.instance;
			gui.PopUp_HelpDone = Prefab<PopUpFriendHelpDone>("PopUp_HelpDone").gameObject;
			gui.LB_FriendHelpDone.gameObject.SetActive(false);
			// The help buttons the friend's landmarks carry (LandmarkManager.assignLandmark on a friend's planet).
			HelpButtonManager[] buttons = Enumerable.Range(1, 4).Select(i =>
			{
				var help = new GameObject("BTN_Help").AddComponent<HelpButtonManager>();
				help.transform.SetParent(new GameObject("LM_00" + i + "_01A").transform, false);
				LandmarkManager.instance.landmarkHelpObject.Add(help.gameObject);
				return help;
			}).ToArray();
			Host.Tick(0f);

			buttons[0].helpFriendLandmark();
			Host.Run(0.2f);
			Assert.Equal("1", gui.LB_FriendHelp.text);
			Assert.False(buttons[0].gameObject.activeSelf);
			Assert.Equal("+50", buttons[0].transform.parent.GetComponentInChildren<tk2dTextMesh>().text);
			buttons[1].helpFriendLandmark();
			buttons[2].helpFriendLandmark();
			Host.Run(1.2f);
			Assert.Equal("3", gui.LB_FriendHelp.text);
			Assert.True(gui.LB_FriendHelpDone.gameObject.activeSelf && !gui.LB_FriendHelpDesc.gameObject.activeSelf);
			Assert.False(buttons[3].gameObject.activeSelf);
			PopUpFriendHelpDone toast = Object.FindObjectOfType<PopUpFriendHelpDone>();
			Assert.Equal(Language.Get("POPUP_FRIEND_HELPDONE"), toast.LB_Desc.text);
			Assert.Equal(3, Requests(no, "insertMemberFriendVisit"));
			lock (GameServer.Received) Assert.All(GameServer.Received.Where(f => f["request"] == "insertMemberFriendVisit"), f => Assert.Equal(friend, f["friend_id"]));
			Host.Run(3f);
			Assert.True(toast == null && buttons.All(b => b == null));

			// The friend, on their own planet, is shown each help with its mileage, which the friend has got.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(friend, ""));
			Host.Run(0.5f);
			Planet(true);
			PlanetGUIControl.instance.PopUp_FriendVisit = Prefab<PopUpFriendHelpManager>("PopUp_FriendVisit", p => p.profileImg = Child(p, "Img").AddComponent<WWWUITextureF>()).gameObject;
			PlanetGUIControl.instance.loadFriendInfo();
			Host.Run(0.5f);
			Assert.Equal("50", Object.FindObjectOfType<PopUpFriendHelpManager>().LB_Point.text);
			Assert.Equal(150, GameStateManager.instance.getMileage());
			AssertNoScriptErrors();
		}
	}
}
