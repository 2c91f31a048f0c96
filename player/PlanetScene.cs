// The planet scenes' part that Unity's scene and prefab files hold ("myPlanet", and "friendPlanet", the same
// scene on the visited friend's data): the polar grid, the camera axis, the background, landmark, life and
// HUD managers with their serialized fields set, and the prefabs the planet's scripts instantiate or load.
using System;
using System.Linq;
using SmoothMoves;
using UnityEngine;
using static Scenes;

public static class PlanetScene
{
	public static void Build(bool mine)
	{
		Landmarks();
		Transform root = UIRoot();
		GameObject backgrounds = new GameObject("Backgrounds");
		// The globe and its grid: sector 0 at the top of the planet, sectors counted clockwise, as the camera's turn expects.
		GFPolarGrid grid = Make<GFPolarGrid>("PolarGrid", new GameObject("Planet_Earth").transform, g => {
			g.radius = Radius;
			g.sectors = 210;
			g.transform.rotation = new Quaternion(0.7071068f, 0.7071068f, 0f, 0f);
			g.gameObject.AddComponent<BoxCollider>().size = new Vector3(2.2f * Radius, 2.2f * Radius, 0.2f);
		});
		Make<DragDetector>("Gesture");
		BackgroundManager background = Make<BackgroundManager>("BackgroundManager", backgrounds.transform, b => {
			b.isMyPlanet = mine;
			b.skyBG = Children<tk2dSprite>(b, "Sky", 2);
			b.sunBeam = Children(b, "SunBeam", 2);
			b.sunBeamSprite = b.sunBeam.Select(s => s.AddComponent<tk2dSprite>()).ToArray();
			Make<foregroundLayer>("Foreground", b.transform, f => f.gameObject.AddComponent<MeshRenderer>());
		}, b => {
			b.PolarGrid = grid.gameObject;
			// The ground under the placed objects, where their side checks meet it, and the edit mode's blocks past
			// the owned sectors, where a dragged object's overlap check meets them (placed objects' units, below).
			b.basicTilePrefab = Piece("BasicTile", p => Box(p, -5.8f, 1f, 9.9f));
			b.limitTilePrefab = Piece("LimitTile");
			b.editTilePrefab = Piece("EditTile");
			b.editColliderPrefab = Piece("EditCollider", p => Box(p, -4.6f, 0.5f, 16.5f));
			b.middleBGPrefab = Piece("MiddleBG", p => p.AddComponent<middleBGManager>().nightContainer = Child(p.transform, "Night"));
			b.farBGPrefab = Piece("FarBG");
			b.middleBGShopPrefab = Enumerable.Range(1, 3).Select(i => Piece("MiddleBGShop" + i)).ToArray();
			b.farBGShopPrefab = Enumerable.Range(1, 3).Select(i => Prefab<farBGManager>("FarBGShop" + i, f => { f.BGShopIndex = i; f.nightContainer.SetActive(false); }).gameObject).ToArray();
			b.starParticle = Host.NewPrefab("StarParticle");
		});
		// The camera turns with the axis at the planet's centre and looks at the top of the rim.
		RotateZoomPlanetAxis axis = Make<RotateZoomPlanetAxis>("MainCameraAxis", null, a => a.isMyPlanet = mine, a => {
			GameObject holder = Child(a, "CameraHolder");
			holder.transform.localPosition = new Vector3(0f, Radius, 0f);
			a.mainCamera = Child(holder.transform, "Main Camera").AddComponent<Camera>();
			a.mainCamera.orthographic = true;
			a.mainCamera.gameObject.tag = "MainCamera";
			a.middleBG = background.middleBG.transform;
			a.farBG = background.farBG.transform;
			a.farShopBG = background.farShopBG.transform;
		});
		Make<LandmarkManager>("LandmarkManager", null, l => {
			l.isMyPlanet = mine;
			l.LoadingModal.AddComponent<UIPanel>();
			l.UI_ModalBG.AddComponent<UISprite>();
		}, l => {
			l.PolarGrid = grid.gameObject;
			l.BTN_Upgrade = Prefab<UpgradeButtonManager>("BTN_Upgrade").gameObject;
			l.BTN_Mileage = Prefab<MileageButtonManager>("BTN_Mileage").gameObject;
			l.BTN_Help = Prefab<HelpButtonManager>("BTN_FriendHelp").gameObject;
			l.MileageCoinEffect = Host.NewPrefab("MileageCoinEffect");
			l.MileageAmountText = Prefab<tk2dTextMesh>("MileageAmountText").gameObject;
			l.LandmarkShowupEffect1 = Host.NewPrefab("LandmarkShowupEffect1");
			l.LandmarkShowupEffect2 = Host.NewPrefab("LandmarkShowupEffect2");
		});
		Life(mine, grid);
		Hud(mine, root, axis, background);
	}

	// A background piece: SnappingBG and a sprite child.
	static GameObject Piece(string name, Action<GameObject> setup = null)
	{
		GameObject go = Host.NewPrefab(name);
		go.AddComponent<SnappingBG>();
		Child(go.transform, "Sprite").AddComponent<tk2dSprite>();
		if (setup != null) setup(go);
		return go;
	}

	// A prefab registered for Resources.Load at its path.
	static GameObject Load(string path, Action<GameObject> setup)
	{
		GameObject go = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		setup(go);
		Host.RegisterPrefab(path, go);
		return go;
	}

	// The planet's radius: a sector of the rim is 3.3 long, where a placed object's checks (SnappingObjects'
	// triggers, 2.5 a sector) fit.
	const float Radius = 110f;

	// A ring box at a depth under the rim, in the plane of the placed objects' checks.
	static void Box(GameObject go, float depth, float height, float length)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(depth, 0f, 2.5f);
		box.size = new Vector3(height, length, 0.5f);
	}

	// A placed object: collider, SnappingObjects of its width, tag.
	static GameObject Placed(string path, int unit, string tag = "LandmarkObject", Action<GameObject> setup = null)
	{
		return Load("LandmarkObject/" + path, go => {
			go.tag = tag;
			go.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 1f);
			go.AddComponent<SnappingObjects>().unitWidth = unit;
			if (setup != null) setup(go);
		});
	}

	static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		T c = go.AddComponent<T>();
		Fill(c);
		if (setup != null) setup(c);
		return c;
	}

	// The landmarks and decorations of the game data at each grade, the built-in objects, construction sites,
	// placeholders, the agency and casino; the tiles; the edit panels and the residents' bubbles.
	static void Landmarks()
	{
		foreach (string n in new[] { "01", "02", "03" })
		{
			// The home, the signs, and the post at the end of the owned sectors that offers more.
			Placed("BuiltInObject/CM_001_" + n, n == "02" ? 2 : 1, n == "01" ? "MyHomeObject" : "Untagged", go => {
				go.GetComponent<SnappingObjects>().touchable = false;
				if (n == "03") go.AddComponent<SectorAddPostManager>();
			});
			Placed("CM_003_" + n + "A", int.Parse(n), "LandmarkObject", go => Add<ConstructionManager>(go, c => c.UI_Progress.AddComponent<UICircularProgress>().gameObject.AddComponent<MeshRenderer>()));
			Placed("CM_004_" + n + "A", int.Parse(n));
		}
		var units = SimpleJSON.JSON.Parse(((TextAsset)Resources.Load("GameInfo/LandmarkUnitInfo", typeof(TextAsset))).text);
		var info = SimpleJSON.JSON.Parse(((TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset))).text);
		for (int i = 0; i < info.Count; i++)
		{
			string id = info[i][0].Value;
			for (int grade = 0; id.StartsWith("TL") == false && grade <= info[i][5].Count; grade++)
				Placed(id + "ABC"[grade], units[id][0].AsInt, "LandmarkObject", id == "DC_001_01" && grade == 0 ? go => Add<TutorialBenchManager>(go, b => b.BTN_Upgrade.SetActive(false)) : (Action<GameObject>)null);
		}
		Placed("CM_002_01A", 2, "LandmarkObject", go => Add<TravelAgencyManager>(go, a => {
			a.airPlaneContainer.AddComponent<iTweenEvent>().tweenName = "airplaneUpDown";
			a.airPlane.AddComponent<iTweenEvent>().tweenName = "airplaneRotate";
		}));
		Placed("CM_002_02A", 2, "LandmarkObject", go => Add<CasinoManager>(go, c => c.WheelRotate.AddComponent<rotateObject>()));
		Load("LandmarkInfo/LM_EditPanel", go => Add<EditPanelManager>(go, e => {
			e.BTN_Swap_Enabled.name = "BTN_Swap";
			e.BTN_Swap_Disabled.name = "BTN_Swap_D";
			e.BTN_Swap_Disabled.SetActive(false);
			foreach (GameObject b in new[] { e.BTN_Swap_Enabled, e.BTN_Swap_Disabled, Child(go.transform, "BTN_EditCancel"), Child(go.transform, "BTN_EditConfirm") })
				b.AddComponent<BoxCollider>();
		}));
		Load("TileObject/TilePrefab01", go => {
			go.AddComponent<BoxCollider>();
			go.AddComponent<SnappingBG>();
			SnappingTile t = go.AddComponent<SnappingTile>();
			t.TileID = 1;
			t.ProductID = "TL_001_01";
		});
		Load("TileObject/TileEditPanel", go => go.AddComponent<EditTileManager>());
		Load("LandmarkInfo/Bubble_Hello", go => Add<BubbleHelloManager>(go));
		Load("LandmarkInfo/Bubble_Guide", go => Add<BubbleGuideManager>(go));
	}

	// The residents' path, the residents, pets, vehicles and tourists, and the gems on the path.
	static void Life(bool mine, GFPolarGrid grid)
	{
		GameObject ui = Prefab<TransportUIControl>("UI_Mission", u => u.UI_Object = Children(u, "Object", 12)).gameObject;
		Make<TransportManager>("TransportManager", null, t => {
			t.isMyPlanet = mine;
			t.missionVehicleObj1 = t.missionVehicleObj2 = null;
		}, t => {
			t.objVehicles = Enumerable.Range(0, 12).Select(i => Prefab<TransportBehavior>("Vehicle" + i.ToString("D2"), v => {
				v.vehicleIndex = i;
				v.vehicleBody = Children(v, "Body", 3);
				v.vehicleWheel = Children(v, "Wheel", 2);
				v.passengerFace.AddComponent<tk2dSprite>();
				v.animalBoneAnimation.clipNames = new[] { "stay", "walk", "run" };
				v.UI_MissionChar = v.UI_MissionLM = ui;
			}).gameObject).ToArray();
			t.touristObject = new[] { Prefab<TouristBehavior>("Tourist", r => r.characterBody.AddComponent<BoneAnimation>().clipNames = new[] { "walk", "stay" }).gameObject };
		});
		new GameObject("CharactersContainer");
		Make<CharacterMovePath>("CharacterMovePath", null, null, c => { c.PolarGridPath = grid.gameObject; c.PathPrefab = Prefab<PathPoint>("PathPoint").gameObject; });
		Make<CharacterManager>("CharacterManager", null, m => m.isMyPlanet = mine, m => {
			m.mainCharacters = new[] { Resident(1000), Resident(1000) };
			m.globalCharacters = Enumerable.Range(0, 10).Select(Resident).ToArray();
			m.myPets = Enumerable.Range(0, 4).Select(i => Pet("Roy" + i, 1, i)).ToArray();
			m.myPets2 = Enumerable.Range(0, 3).Select(i => Pet("Coco" + i, 2, i)).ToArray();
		});
		Make<GemGenerateManager>("GemGenerateManager", null, null, g => {
			Func<int, GameObject[]> gems = type => Enumerable.Range(0, 3).Select(level => Prefab<GemObjectManager>("Gem" + type + level, o => {
				o.GemType = type;
				o.GemLevel = level;
				o.gemTransform = o.transform;
				o.gameObject.AddComponent<BoxCollider>();
			}).gameObject).ToArray();
			g.GemType1 = gems(0);
			g.GemType2 = gems(1);
			g.GemType3 = gems(2);
			g.GemType4 = gems(3);
			g.GemType5 = gems(4);
			g.gemGetEffect = Host.NewPrefab("GemGetEffect");
		});
	}

	static GameObject Resident(int index)
	{
		return Prefab<CharacterBehavior>("Character" + index, c => {
			c.characterIndex = index;
			c.characterSymbol = Children(c, "Symbol", 2);
			c.characterBody.AddComponent<BoneAnimation>().clipNames = new[] { "walk", "stay" };
			c.gameObject.AddComponent<BoxCollider>();
		}).gameObject;
	}

	static GameObject Pet(string name, int type, int index)
	{
		return Prefab<PetController>(name, p => {
			p.petType = type;
			p.petIndex = index;
			p.characterBody.AddComponent<BoneAnimation>().clipNames = new[] { "stay", "walk", "play", "heart", "run", "sleep" };
			p.heartFillEffect.AddComponent<ParticleSystem>();
			p.heartRunEffect.SetActive(false);
			p.heartNewOne.SetActive(false);
			p.gameObject.AddComponent<BoxCollider>();
		}).gameObject;
	}

	// The HUD: PlanetGUIControl with its gauges, menus, panels and the windows and popups it opens.
	static void Hud(bool mine, Transform root, RotateZoomPlanetAxis axis, BackgroundManager background)
	{
		// The planet holds the puzzle's GUI for the stage window and the ad popups; its Start belongs to the puzzle scene.
		PuzzleGUI.Build(root).enabled = false;
		Make<PlanetGUIControl>("PlanetGUIControl", root, p => {
			p.isMyPlanet = mine;
			p.CameraContainer = axis.gameObject;
			p.BackgroundManager = background.gameObject;
			Add<IndicatorManager>(p.UI_Processing);
			Add<BonusQuestManager>(p.Icon_BonusQ);
			Add<MessageComeupManager>(p.Icon_MessageComeup);
			// The HUD's containers and the buttons the tutorial and the scene changes look up by name.
			GameObject top = Named(p.Container_HideGroup, "Container_TopLeft"), bottom = Named(p.Container_HideGroup, "Container_Bottom");
			GameObject gauges = Named(p.gameObject, "Container_TopRight");
			p.BTN_MainMap = Named(top, "BTN_MapSelect");
			Named(top, "BTN_MyPlanet");
			p.BTN_PuzzleShortCut = Named(bottom, "BTN_MyPuzzle");
			foreach (string n in new[] { "Menu_Shop", "Menu_Edit", "Menu_Bag", "Menu_Friends", "Menu_Settings", "BTN_BottomDown" }) Named(bottom, n);
			Named(top, "Quest");
			foreach (string n in new[] { "BTN_BUY1", "BTN_BUY2", "BTN_BUY3", "Message" }) Named(p.Container_Guage, n);
			Make<GuageCoinManager>("Guage_Coin", gauges.transform);
			Make<GuageCashManager>("Guage_Cash", gauges.transform);
			Make<GuageGemManager>("Guage_Gem", gauges.transform).gameObject.AddComponent<BoxCollider>();
			foreach (GameObject off in new[] { p.Planet_Modal, p.Planet_Modal_GUI, p.UI_Processing, p.MGauge_BTNGet, p.LB_FriendHelpDone.gameObject, p.FriendJoyProfile })
				off.SetActive(false);
		}, p => {
			p.LandmarkInfo = Panel<LandmarkInfoControl>(p, "LandmarkInfo", c => {
				c.UI_UpgradeStarA = Children(c, "StarA", 3);
				c.UI_UpgradeStarB = Children(c, "StarB", 3);
				c.BTN_Upgrade.AddComponent<BoxCollider>();
				Child(c.transform, "BTN_LM_Close").AddComponent<BoxCollider>();
			});
			p.PlanetStatInfo = Panel<PlanetStatInfoControl>(p, "PlanetStatInfo", c => c.UICharacter = Children(c, "Character", 2));
			p.TourAgencyInfo = Panel<TravelAgencyInfoControl>(p, "TourAgencyInfo", c => c.BTN_Ticket = Children(c, "BTN_Ticket", 4));
			p.CasinoInfo = Panel<CasinoInfoControl>(p, "CasinoInfo", c => c.BTN_ShowAD.AddComponent<BoxCollider>());
			p.Popup_Alarm_Upgrade = Prefab<PopUpAlarmUpgrade>("Popup_Alarm_Upgrade", u => { u.UI_CostType = Children(u, "CostType", 3); u.UI_RewardType = Children(u, "RewardType", 3); }).gameObject;
			p.Popup_Alarm_ToBag = Prefab<PopUpAlarmToBag>("PopUp_Alarm_ToBag", t => t.popUpID = 1).gameObject;
			p.Popup_Alarm_Resell = Prefab<PopUpAlarmResell>("PopUp_Alarm_Resell").gameObject;
			p.Popup_PlanetSectorAdd = Prefab<PopUpAlarmSectorAdd>("PopUp_PlanetSectorAdd").gameObject;
			p.Popup_DeployComplete = Prefab<PopUpAlarmDeployComplete>("Popup_DeployComplete").gameObject;
			p.Popup_TicketRequest = Prefab<PopUpAlarmNeedTicket>("Popup_NeedTicket").gameObject;
			p.Popup_TicketConfirm = Prefab<PopUpAlarmTicketing>("PopUpTicketConfirm", t => t.UI_PayType = Children(t, "PayType", 2)).gameObject;
			p.Popup_Alarm_NotEnough = Windows.NotEnough();
			p.Popup_HowToPlay = Windows.HowToPlay();
			p.Popup_ADReward = Windows.Common();
			p.PuzzleStarting = PuzzleGUI.StageWindow();
			p.ShopWindowPrefab = Windows.Shop();
			p.FriendWindowPrefab = Windows.Friends();
			p.SettingWindowPrefab = Windows.Settings();
			p.BonusQWindowPrefab = Windows.BonusQ();
			p.MessageWindowPrefab = Windows.Messages();
			p.Popup_MileageReward = Prefab<PopUpCommon>("Popup_MileageReward", r => r.LB_Desc.text = Language.Get("MSG_MILEAGEREWARD")).gameObject;
			p.Popup_LackOfBagSlot = Prefab<PopUpCommon>("Popup_LackOfBagSlot").gameObject;
			p.Popup_MoveToMap = Prefab<PopUpCommon>("PopupMoveToMap", m => m.LB_Desc.text = Language.Get("MSG_MOVETOMAP")).gameObject;
			p.PopUp_FriendVisit = Prefab<PopUpFriendHelpManager>("PopUp_FriendVisit", v => v.profileImg = Child(v, "profileImg").AddComponent<WWWUITextureF>()).gameObject;
			p.PopUp_HelpDone = Prefab<PopUpFriendHelpDone>("PopUp_HelpDone").gameObject;
			p.BagWindowPrefab = Prefab<PopUpBagController>("Container_Bag", c => {
				c.bagObjectPrefab = Prefab<ScrollObjectBagSlot>("SO_BagSlot", s => s.gameObject.AddComponent<UIDragScrollView>()).gameObject;
				c.bagObjectTable.AddComponent<UITable>();
				c.PopupBuySlot = Prefab<PopUpBuySlotManager>("Popup_BagBuySlot").gameObject;
				c.PopupNoEmptySector = Prefab<PopUpCommon>("Popup_BagEmptySector").gameObject;
				c.PopupNoEoughMoney = Prefab<PopUpCommon>("Popup_BagNotEnoughMoney").gameObject;
			}).gameObject;
			p.FortuneWheelPrefab = Prefab<FortuneWheelController>("Container_FortuneWheel", w => {
				foreach (GameObject button in new[] { w.BTN_Play, w.BTN_Stop, w.BTN_Close }) button.AddComponent<BoxCollider>();
				w.BTN_Stop.SetActive(false);
				w.Modal_BG.SetActive(false);
				w.UI_Processing.AddComponent<UIPanel>();
				w.UI_BulbSmall = Children(w, "BulbSmall", 2);
				w.UI_BulbBig = Children(w, "BulbBig", 2);
			}, w => {
				w.Popup_OutOfGem = Prefab<PopUpCommon>("Popup_OutOfGem").gameObject;
				w.Popup_WinItem = Prefab<PopUpCasinoReward>("Popup_WinItem", r => {
					r.UI_Sprite = Children(r, "Prize", 12);
					foreach (GameObject prize in r.UI_Sprite) prize.SetActive(false);
				}).gameObject;
			}).gameObject;
			p.Tutorial_Modal = Prefab<TutorialPlanetController>("Tutorial_Planet", t => {
				t.Tut_Text1.gameObject.AddComponent<TypewriterEffect>().onFinished.Add(new EventDelegate(t, "showNextBTN"));
				t.BG_Modal.AddComponent<UIPanel>();
				t.BG_Modal2.AddComponent<UIPanel>();
				t.Guage_Finger1 = Prefab<TutorialGuageFinger>("Guage_Finger1").gameObject;
				t.Guage_Finger2 = Prefab<TutorialGuageFinger>("Guage_Finger2").gameObject;
				t.Guage_Finger3 = Prefab<TutorialGuageFinger>("Guage_Finger3").gameObject;
				t.Guage_Finger4 = Prefab<TutorialGuageFinger>("Guage_Finger4").gameObject;
				// The tutorial's reward, a notice with its own text whose confirm closes it and gives the planet back.
				t.Popup_Reward = Prefab<PopUpCommon>("Popup_Reward", r => r.LB_Desc.text = Language.Get("MSG_TUTORIALREWARD")).gameObject;
				t.BG_Modal.SetActive(false);
				t.UI_Plane.SetActive(false);
			}).gameObject;
			p.effectHelpDone = Host.NewPrefab("effectHelpDone");
			p.effectMileageTrail = Host.NewPrefab("effectMileageTrail");
			p.effectMileageFill = Host.NewPrefab("effectMileageFill");
		});
	}

	// A HUD object the scripts find by name, with the collider that takes its taps.
	static GameObject Named(GameObject parent, string name)
	{
		GameObject go = Child(parent.transform, name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A panel of the HUD, closed until the HUD opens it.
	static GameObject Panel<T>(Component parent, string name, Action<T> setup) where T : Component
	{
		GameObject go = Make(name, parent.transform, setup).gameObject;
		go.SetActive(false);
		return go;
	}
}
