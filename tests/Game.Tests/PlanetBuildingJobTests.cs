/*
 * Exercises the player's own planet scene: landmarks loaded from a member record, turning and
 * zooming, visitor income, edit-mode moves and swaps, tile buying, upgrades, the bag, resale,
 * sector purchase, sky phases, and the deploy path from the map. Each test builds a record with
 * Planet and Lm and enters with Enter, which returns the member number. It then clicks, drags or
 * calls button handlers, runs the host so coroutines and server calls finish, and checks both the
 * scene and the server record through Record and Coin. Placed names end in A for the first grade
 * and B after one upgrade.
 */
using System;
using System.Globalization;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlanetBuildingJobTests : PlanetTest
	{
		/// <summary>
		/// GameObject.Find returns null for absent or inactive objects, which the checks for
		/// removed landmarks depend on.
		/// </summary>
		static GameObject Placed(string name) { return GameObject.Find(name); }

		[Fact]
		public void L01_OwnPlanetStartsWithSavedLandmarksAtTheirSectors()
		{
			// Lm takes id, key and sector, then optionally grade and a last value. The third
			// landmark passes 1 there and ends in the bag rather than on the planet.
			Enter(Planet(m => m["mileage"] = N(120), Lm("LM_001_01", 1, 4f), Lm("DC_001_01", 2, 7.5f), Lm("LM_002_01", 3, 0f, 0, 1)));

			// Saved sectors are checked to within 0.01 either side.
			Assert.InRange(Sector(Placed("LM_001_01A")), 3.99f, 4.01f);
			Assert.InRange(Sector(Placed("DC_001_01A")), 7.49f, 7.51f);
			Assert.Null(Placed("LM_002_01A"));
			Assert.Equal("LM_002_01", LandmarkManager.instance.bagObjectList.Single()[1]);
			// The landmark count includes the bagged LM_002_01; the DC_ item is counted apart.
			Assert.Equal(2, G.getLandmarkCount());
			Assert.Equal(1, G.getDecoCount());
			// With 10 sectors the limit post stands half a sector past the last, at 10.5.
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 10.49f, 10.51f);
			Assert.False(LandmarkManager.instance.LoadingModal.activeSelf);
			// The mileage gauge reads saved mileage over its 300 maximum.
			Assert.Equal("120/300", Gui.MGauge_LBCount.text);
			Assert.NotNull(Placed("LM_001_01A").transform.Find("BTN_Upgrade"));
			AssertNoScriptErrors();
		}

		// The device's back key asks to go to the world map: cancel gives the planet back, confirm loads the map.
		[Fact]
		public void L01_BackKeyAsksToGoToTheMapWhereCancelStaysAndConfirmLoadsTheMap()
		{
			Enter(Planet());
			Input.KeysDown.Add(KeyCode.Escape);
			Host.Run(0.5f);
			PopUpCommon popup = GameObject.Find("PopupMoveToMap").GetComponent<PopUpCommon>();
			Assert.Equal(Language.Get("MSG_MOVETOMAP"), popup.LB_Desc.text);
			Assert.False(Gui.Container_HideGroup.activeSelf);
			popup.closePopUp();
			Host.Run(0.5f);
			// Cancelling must bring back the hidden UI group and release both the modal and the
			// popup flag, or the next back key would find the planet blocked.
			Assert.True(Gui.Container_HideGroup.activeSelf && !Gui.Planet_Modal_GUI.activeSelf && !Gui.popUpContainerOpen);
			Input.KeysDown.Add(KeyCode.Escape);
			Host.Run(0.5f);
			GameObject.Find("PopupMoveToMap").GetComponent<PopUpCommon>().confirmPopUp();
			Host.Run(3f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L02_DragTurnsThePlanetWithinItsSectorsAndAPinchZooms()
		{
			Enter(Planet());
			var axis = RotateZoomPlanetAxis.instance;
			Host.Touch(new Vector2(600, 600), new Vector2(-600, 0), 40);
			Host.Run(2f);
			// 10 sectors of 210 make 360 * 10 / 210 - 4.5 = 12.64 degrees; the middle layer turns back 0.2 of it.
			Assert.InRange(axis.transform.eulerAngles.z, 347.3f, 347.4f);
			Assert.InRange(axis.middleBG.eulerAngles.z, 2.5f, 2.55f);

			// Two fingers 400 px apart each move 200 px toward the other and meet; the pinch
			// leaves the camera at 15.5.
			Host.Touch(new Vector2(160, 640), new Vector2(200, 0), 10, new Vector2(560, 640), new Vector2(-200, 0));
			Host.Run(1f);
			Assert.Equal(15.5f, axis.mainCamera.orthographicSize);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L03_TapOpensLandmarkInfoAndTheHomeOpensPlanetStatistics()
		{
			Enter(Planet(null, Lm("LM_001_01", 1, 4f)));
			Click(Placed("LM_001_01A"));
			var info = Gui.LandmarkInfo.GetComponent<LandmarkInfoControl>();
			Assert.True(Gui.LandmarkInfo.activeSelf);
			Assert.Equal("Gyeongbokgung", info.LB_LandmarkName.text);
			Assert.Equal("South Korea Seoul", info.LB_CountryName.text);
			// A grade-0 LM_001_01 reads 10 of 10 and offers its upgrade.
			Assert.Equal("10/10", info.LB_FillCount.text);
			Assert.True(info.BTN_Upgrade.activeSelf);

			Gui.CloseLandmarkInfoBTN();
			// CM_001_01 is the home object; its statistics show the stage reached and the landmark
			// count.
			Click(Placed("CM_001_01"));
			var stat = Gui.PlanetStatInfo.GetComponent<PlanetStatInfoControl>();
			Assert.True(Gui.PlanetStatInfo.activeSelf);
			Assert.Equal("5 Stage", stat.LB_PuzzleState.text);
			Assert.StartsWith("1 ", stat.LB_LandmarkCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L04_VisitorIncomeFillsTheGaugeAndTheRewardPaysItOut()
		{
			string no = Enter(Planet(m => { m["mileage"] = N(299); m["coin"] = N(100); }, Lm("LM_001_01", 1, 4f)));
			// Collects the landmark's visitors through its button handler, as a tap on the button
			// would.
			Placed("LM_001_01A").transform.Find("BTN_Mileage").GetComponent<MileageButtonManager>().fillMileageGauge();
			Host.Run(1f);
			// 10 visitors: 10 coins and 1 mileage, which fills the 300 gauge.
			Assert.Equal(110, Coin(no));
			Assert.True(Gui.MGauge_BTNGet.activeSelf);

			// The reward pays 300 coins (110 to 410), empties the gauge, and shows its popup,
			// whose closing restores the gauge and releases the modal.
			Gui.getMileageReward();
			Host.Run(1f);
			Assert.Equal(410, Coin(no));
			Assert.Equal(410, G.getCoin());
			Assert.Equal(0, G.getMileage());
			Assert.Equal("0/300", Gui.MGauge_LBCount.text);
			Assert.Equal(Language.Get("MSG_MILEAGEREWARD"), Placed("Popup_MileageReward(Clone)").GetComponent<PopUpCommon>().LB_Desc.text);
			Placed("Popup_MileageReward(Clone)").GetComponent<PopUpCommon>().closePopUp();
			Host.Run(0.5f);
			Assert.True(Gui.Container_Guage.activeSelf && !Gui.Planet_Modal_GUI.activeSelf);
			AssertNoScriptErrors();
		}

		// The bench beside the landmark raises its capacity by 10 %: 11 visitors, and the button comes back once they came.
		[Fact]
		public void L04_ABoostedLandmarksButtonComesBackWhenItsRaisedCapacityIsReached()
		{
			// The DC_001_01 bench sits at 5.5, beside the landmark at 4.
			Enter(Planet(null, Lm("LM_001_01", 1, 4f), Lm("DC_001_01", 2, 5.5f)));
			GameObject lm = Placed("LM_001_01A");
			Assert.Equal(10, lm.GetComponent<SnappingObjects>().LM_IncreaseRate);
			lm.transform.Find("BTN_Mileage").GetComponent<MileageButtonManager>().fillMileageGauge();
			Host.Run(2f);
			// Once collected, the button leaves until enough visitors have come again.
			Assert.True(lm.transform.Find("BTN_Mileage") == null);
			// Three-second frames make the run of 11 * 360 + 10 seconds cheap. That covers 11
			// visitors at one per 360 seconds, plus slack. Host.FrameTime outlives the test, so
			// finally puts back 1/30 even if the run throws.
			Host.FrameTime = 3f;
			try { Host.Run(11 * 360 + 10); } finally { Host.FrameTime = 1f / 30f; }
			Assert.NotNull(lm.transform.Find("BTN_Mileage"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L05_LandmarkDraggedInEditModeIsSavedAtItsNewSectorAndAnOverlapGoesBack()
		{
			string no = Enter(Planet(null, Lm("LM_001_01", 1, 4f), Lm("DC_001_01", 2, 5.5f)));
			GameObject lm = Placed("LM_001_01A");
			Gui.ShowEditMenu();
			Host.Run(0.1f);
			// In edit mode a drag snaps the landmark to the sector it is released on.
			DragTo(lm, 3f);
			Assert.InRange(Sector(lm), 2.99f, 3.01f);

			// Dragged onto the bench: the release goes back to sector 3.
			DragTo(lm, 5f);
			Assert.InRange(Sector(lm), 2.99f, 3.01f);

			// Saving writes the new sector to the server, closes the edit panel and releases the
			// loading modal.
			Placed("LM_EditPanel").GetComponent<EditPanelManager>().saveLMPosition();
			Host.Run(1f);
			Assert.InRange(Record(no, 1)["lm_position"].AsFloat, 2.99f, 3.01f);
			Assert.Null(Placed("LM_EditPanel"));
			Assert.False(LandmarkManager.instance.LoadingModal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L05_SwappedLandmarksAreSavedAtEachOthersSectors()
		{
			string no = Enter(Planet(null, Lm("LM_001_01", 1, 4f), Lm("LM_002_01", 2, 8f)));
			GameObject a = Placed("LM_001_01A"), b = Placed("LM_002_01A");
			Gui.ShowEditMenu();
			Host.Run(0.1f);
			// A tap selects a; after swap, the next tap on b makes the two trade sectors at once.
			Click(a);
			Placed("LM_EditPanel").GetComponent<EditPanelManager>().swapLMPosition();
			Click(b);
			Assert.InRange(Sector(a), 7.99f, 8.01f);
			Assert.InRange(Sector(b), 3.99f, 4.01f);

			Placed("LM_EditPanel").GetComponent<EditPanelManager>().saveLMPosition();
			Host.Run(1f);
			Assert.InRange(Record(no, 1)["lm_position"].AsFloat, 7.99f, 8.01f);
			Assert.InRange(Record(no, 2)["lm_position"].AsFloat, 3.99f, 4.01f);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L06_BoughtTileComesWhereThePlanetIsTurnedStaysOnItAndIsStored()
		{
			// tile_data lists key:sector pairs separated by commas; one tile at 4.5 to start.
			string no = Enter(Planet(m => { m["coin"] = N(100); m["tile_data"] = "1:4.5"; }));
			var tiles = BackgroundManager.instance.myTileObjects.transform;
			Assert.Equal(1, tiles.childCount);
			// The same drag as in L02 turns the planet, and a bought tile comes where the view now
			// points, sector 7.5.
			Host.Touch(new Vector2(600, 600), new Vector2(-600, 0), 40);
			Host.Run(1f);
			BackgroundManager.instance.assignSingleTileObject("TL_001_01");
			Host.Run(0.1f);
			GameObject tile = tiles.GetChild(1).gameObject;
			Assert.InRange(Sector(tile), 7.49f, 7.51f);
			DragTo(tile, 9.05f);	// past the planet's sectors: the tile stays where it was
			tile.transform.Find("TileEditPanel").GetComponent<EditTileManager>().saveAlign();
			Host.Run(1f);
			Assert.InRange(Sector(tile), 7.49f, 7.51f);
			// Saving appends 1:7.5 to the stored list and charges 50 coins, 100 down to 50.
			Assert.Equal("1:4.5,1:7.5", GameServer.Member(no)["tile_data"].Value);
			Assert.Equal("1:4.5,1:7.5", G.getTileData());
			Assert.Equal(50, Coin(no));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L07_UpgradeBuildsAndTheCashFinishCompletesTheNextGrade()
		{
			// The upgrade costs 500 of the 600 coins, and the instant finish takes 1 of the 3
			// cash.
			string no = Enter(Planet(m => { m["coin"] = N(600); m["cash"] = N(3); }, Lm("LM_001_01", 1, 4f)));
			Placed("LM_001_01A").transform.Find("BTN_Upgrade").GetComponent<UpgradeButtonManager>().showUpgradeAlarm();
			Host.Run(0.5f);
			Placed("Popup_Alarm_Upgrade").GetComponent<PopUpAlarmUpgrade>().checkUpgrade();
			Host.Run(1f);
			// The upgrade swaps LM_001_01A for a construction site at the same sector and sets
			// upg_stat to 1 on the server.
			GameObject site = Placed("LM_001_01_UP");
			Assert.InRange(Sector(site), 3.99f, 4.01f);
			Assert.Null(Placed("LM_001_01A"));
			Assert.Equal(100, Coin(no));
			Assert.Equal(1, Record(no, 1)["upg_stat"].AsInt);

			Click(site);
			// Finishing with cash places grade B, clears upg_stat, stores lm_upgrade 1 and
			// releases the modal.
			Gui.LandmarkInfo.GetComponent<LandmarkInfoControl>().completeConstruction();
			Host.Run(1f);
			GameObject built = Placed("LM_001_01B");
			Assert.InRange(Sector(built), 3.99f, 4.01f);
			Assert.Null(Placed("LM_001_01_UP"));
			Assert.Equal(2, GameServer.Member(no)["cash"].AsInt);
			Assert.Equal(2, G.getCash());
			Assert.Equal(1, Record(no, 1)["lm_upgrade"].AsInt);
			Assert.Equal(0, Record(no, 1)["upg_stat"].AsInt);
			Assert.False(Gui.Planet_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L07_ConstructionFinishesOnTheClockAndIsFinishedOnTheServersClockAtTheNextLoad()
		{
			long now = DateTimeOffset.Now.ToUnixTimeSeconds();
			// One landmark under construction for 60 seconds from the given epoch second; the
			// doubled braces are literal in string.Format, and InvariantCulture keeps a decimal
			// point in the sector.
			Func<int, float, long, string> site = (key, sector, start) => string.Format(CultureInfo.InvariantCulture,
				"{{\"lm_id\":\"LM_001_01\",\"lm_autokey\":{0},\"lm_position\":{1},\"lm_upgrade\":1,\"disp_stat\":0,\"upg_stat\":1,\"upg_dura\":60,\"upg_start\":{2},\"lm_unit\":2}}", key, sector, start);
			// Site 1 began 30 s ago, so 30 s are left; site 2 began 100 s ago, past its 60 s, so
			// it loads already built.
			Enter(Planet(m => m["landmark_data"] = "{\"member_landmark_data\":[" + site(1, 4f, now - 30) + "," + site(2, 8f, now - 100) + "]}"));
			// Half built: a site with the time left; built while away: the next grade at once.
			Assert.InRange(Sector(Placed("LM_001_01_UP")), 3.99f, 4.01f);
			Assert.InRange(Sector(Placed("LM_001_01B")), 7.99f, 8.01f);

			Host.FrameTime = 0.5f;
			// 32 seconds of half-second frames outlast site 1's remaining 30.
			try { Host.Run(32f); } finally { Host.FrameTime = 1f / 30f; }
			Assert.Null(Placed("LM_001_01_UP"));
			// Both landmarks now stand as grade B.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SnappingObjects>().Count(o => o.name == "LM_001_01B"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L08_LandmarkGoesToTheBagAndAnotherResellsAtItsPrice()
		{
			string no = Enter(Planet(null, Lm("LM_001_01", 1, 4f), Lm("LM_002_01", 2, 8f)));
			var info = Gui.LandmarkInfo.GetComponent<LandmarkInfoControl>();
			Click(Placed("LM_001_01A"));
			info.showToBagAlarm();
			Host.Run(0.5f);
			Placed("PopUp_Alarm_ToBag").GetComponent<PopUpAlarmToBag>().moveToBag();
			// Moving to the bag removes the object and sets disp_stat to 1, with the landmark's
			// key "1" first in its bag entry.
			Host.Run(1.5f);
			Assert.Null(Placed("LM_001_01A"));
			Assert.Equal("1", LandmarkManager.instance.bagObjectList.Single()[0]);
			Assert.Equal(1, Record(no, 1)["disp_stat"].AsInt);

			Click(Placed("LM_002_01A"));
			info.showResellAlarm();
			Host.Run(0.5f);
			Placed("PopUp_Alarm_Resell").GetComponent<PopUpAlarmResell>().landmarkResell();
			Host.Run(1.5f);
			// LandmarkDecoInfo gives 200 coins for LM_002_01 at grade 0.
			Assert.Null(Placed("LM_002_01A"));
			// Resale deletes the record outright.
			Assert.Null(Record(no, 2));
			Assert.Equal(GameServer.NewMemberCoin + 200, Coin(no));
			Assert.Equal(GameServer.NewMemberCoin + 200, G.getCoin());
			Assert.False(Gui.Planet_Modal_GUI.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L09_BagBuysASlotAndPlacesTheLandmarkAtItsGrade()
		{
			// Grade 1 and in the bag; 5 cash pays for exactly one slot.
			string no = Enter(Planet(m => m["cash"] = N(5), Lm("LM_001_01", 1, 4f, 1, 1)));
			Gui.ShowBagMenu();
			Host.Run(0.5f);
			var bag = Placed("Container_Bag").GetComponent<PopUpBagController>();
			Assert.Equal(5, bag.bagObjectTable.transform.childCount);
			bag.showBuySlotPopUp();
			Host.Run(0.5f);
			// Buying a slot raises it from 5 to 6 locally and on the server and spends all 5 cash.
			Placed("Popup_BagBuySlot").GetComponent<PopUpBuySlotManager>().buyBagSlot();
			Host.Run(1f);
			Assert.Equal(6, bag.bagObjectTable.transform.childCount);
			Assert.Equal(6, GameServer.Member(no)["bag_slot"].AsInt);
			Assert.Equal(0, G.getCash());

			// Deploying puts the landmark back at its saved sector with disp_stat 0, empties the
			// bag list and closes the bag.
			bag.deployToPlanet();
			Host.Run(1f);
			// Grade 1 again, with grade 1's visit capacity.
			GameObject placed = Placed("LM_001_01B");
			Assert.Equal(12, placed.GetComponent<SnappingObjects>().LM_VisitCapacity);
			Assert.InRange(Sector(placed), Record(no, 1)["lm_position"].AsFloat - 0.01f, Record(no, 1)["lm_position"].AsFloat + 0.01f);
			Assert.Equal(0, Record(no, 1)["disp_stat"].AsInt);
			Assert.Empty(LandmarkManager.instance.bagObjectList);
			Assert.Null(Placed("Container_Bag"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L10_SectorPostExpandsThePlanetForCoins()
		{
			string no = Enter(Planet(m => m["coin"] = N(1500)));
			// Tapping the limit post offers more sectors for 1,000 coins; buying takes the planet
			// from 10 to 20 sectors and the coins from 1500 to 500.
			Click(LandmarkManager.instance.LimitPostObject);
			Host.Run(0.6f);
			var popup = Placed("PopUp_PlanetSectorAdd").GetComponent<PopUpAlarmSectorAdd>();
			Assert.Equal("1,000", popup.LB_PriceCoin.text);
			popup.addPlanetSector(1);
			Host.Run(1f);
			Assert.Equal(20, G.getMyPlanetSector());
			Assert.Equal(20, GameServer.Member(no)["planet_sector"].AsInt);
			Assert.Equal(1, GameServer.Member(no)["sector_added"].AsInt);
			Assert.Equal(500, Coin(no));
			// The post moves past the new last sector.
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 20.49f, 21.51f);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L11_ShopBackdropAndSkyFollowTheTimeOfDay()
		{
			Enter(Planet(m => m["my_bg"] = "1"));
			var background = BackgroundManager.instance;
			// The phase, 0 to 3, comes from the game's clock; the sky table and the night check
			// are indexed by it so the test holds at any hour.
			int phase = G.getPlanetBGCurrentTime();
			string[] sky = { "BGSky_3", "BGSky_1", "BGSky_1", "BGSky_3" };
			var far = background.farShopBG.transform.GetChild(0).GetComponent<farBGManager>();
			Assert.Equal(sky[phase], background.skyBG[0].spriteName);
			Assert.Equal(phase >= 2, far.nightContainer.activeSelf);

			// Two minutes later the sky turns to the next phase.
			Host.FrameTime = 0.5f;
			// 125 seconds of half-second frames pass one two-minute phase, wrapping from 3 to 0.
			try { Host.Run(125f); } finally { Host.FrameTime = 1f / 30f; }
			Assert.Equal((phase + 1) % 4, G.getPlanetBGCurrentTime());
			Assert.Equal(sky[(phase + 1) % 4], background.skyBG[0].spriteName);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L22_DeployCompleteThenKeepPlayingAsksForATicketAndGoesToTheMap()
		{
			// The first map's last level cleared: its landmark and bonus intro come out and the next map locks; after
			// the intro's help, go to the planet.
			string no = LogIn(20);
			// Clearing level 20 moves puzzle_status to 21.
			ClearLevel();
			Assert.Equal(21, GameServer.Member(no)["puzzle_status"].AsInt);
			// 6.5 seconds let the landmark and bonus intros come out before the help is opened.
			Host.Run(6.5f);
			GameObject.Find("Bonus_Map").GetComponent<EpisodeController>().showHowToPlay();
			Host.Run(1f);
			GameObject.Find("PopUPHowToPlay").GetComponent<PopUpHowToPlay>().closePopUp();
			Host.Run(1f);
			// Going to the planet to deploy opens the edit panel marked as a new deploy, and
			// saving it brings the deploy-complete popup.
			UnityEngine.Object.FindObjectOfType<PopUpAlarmLMDeploy>().goPlanetAndDeploy();
			Host.Run(1.5f);
			var panel = Placed("LM_EditPanel").GetComponent<EditPanelManager>();
			Assert.True(panel.isNewDeploy);
			panel.saveLMPosition();
			Host.Run(1f);
			// Choosing to keep playing opens the ticket popup with its third description; its
			// button returns to the map.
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
