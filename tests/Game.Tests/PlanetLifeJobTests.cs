/*
 * Drives the member's planet scene through its everyday features in simulated time, checking the
 * scene objects and the test server's member record after each step. Each test builds a record
 * with Planet and a per-test edit, then enters or logs in. It acts through Click or direct calls
 * on the UI controllers. Between steps it moves the clock with Host.Run, Host.Tick or RunUntil.
 * Assertions come in pairs where they can: the client getter on G, the visible label, and
 * GameServer.Member for the stored value. Every test ends with AssertNoScriptErrors.
 */
using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PlanetLifeJobTests : PlanetTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this reset runs before every test and the
		/// fixed slot set by one wheel test does not carry into another.
		/// </summary>
		public PlanetLifeJobTests() { GameServer.WheelSlot = -1; }

		/// <summary>
		/// Reads a non-public instance field by reflection. The field must be declared on the
		/// object's own runtime type, because private fields of base classes are not returned. A
		/// wrong name makes GetField return null, and the GetValue call then throws.
		/// </summary>
		static T Private<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

		[Fact]
		public void L12_GemsComeWithThePlanetAndATappedGemAddsItsValue()
		{
			// Ten gems to start with, so tapping the level-0 gem worth one should give 10 + 1 =
			// 11.
			string no = Enter(Planet(m => { m["planet_sector"] = N(30); m["gem"] = N(10); }));
			// Sectors 0-39 place one random level-0 gem on the path.
			GemGenerateManager gems = GemGenerateManager.instance;
			// Exactly one gem is placed for a 30-sector planet.
			Assert.Equal(1, gems.gemContainer.transform.childCount);
			GemObjectManager gem = gems.gemContainer.GetComponentInChildren<GemObjectManager>();
			// Vector3 equality here means the gem stands on one of the path points, not merely
			// near the path.
			Assert.Contains(gem.transform.position, GameObject.Find("CharacterMovePath").GetComponent<CharacterMovePath>().pathPosition);

			Click(gem.gameObject);
			// Half a second lets the gem request reach the server and its reply come back before
			// the balances are compared.
			Host.Run(0.5f);
			Assert.Equal(11, G.getGem());
			Assert.Equal("11", Gui.GemGauge_LBCount.text);
			Assert.Equal("+1", gem.gemCount.text);
			Assert.Equal(11, GameServer.Member(no)["gem"].AsInt);
			// The first entry of gem_get_count is the one the level-0 gem raises.
			Assert.Equal(1, GameServer.Member(no)["gem_get_count"][0].AsInt);
			Host.Run(2.5f);
			// Unity's overloaded == makes a destroyed object equal null, so this shows the gem was
			// destroyed within the 2.5 s; Assert.Null would not see that.
			Assert.True(gem == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L13_AVehicleMissionPicksUpTheAskedResidentPaysAndDropsItOff()
		{
			string no = Enter(Planet(m => { m["puzzle_level"] = N(15); m["planet_sector"] = N(30); }));
			TransportBehavior vehicle = null;
			// The closure stores the found vehicle, so when RunUntil returns the variable holds
			// the first TransportBehavior to appear within 40 s.
			RunUntil(() => (vehicle = Object.FindObjectOfType<TransportBehavior>()) != null, 40f);
			// Levels 11-20 send one vehicle, a mission one first; its "?" grows in after 6 s.
			GameObject bubble = vehicle.missionUI;
			// A scale of 0.99 or more counts as fully grown; waiting for exactly 1 could miss
			// through float steps.
			RunUntil(() => bubble.transform.localScale.x >= 0.99f, 10f);

			TransportUIControl mission = bubble.GetComponent<TransportUIControl>();
			// Opening the mission directly sets missionCharIndex, which is read next.
			mission.showMission();
			Host.Run(0.5f);
			int asked = TransportManager.instance.missionCharIndex;
			// The asked index must be one of the three residents 0 to 2.
			Assert.InRange(asked, 0, 2);
			Assert.True(mission.UI_Object[asked].activeSelf && mission.UI_Activate.activeSelf && !mission.UI_Question.activeSelf);
			// The passenger face sprite is named from the index, for example "pa-2" when resident
			// 2 is asked.
			Assert.Equal("pa-" + asked, vehicle.passengerFace.GetComponent<tk2dSprite>().spriteName);

			// Single throws unless exactly one resident carries the asked index.
			CharacterBehavior resident = Object.FindObjectsOfType<CharacterBehavior>().Single(c => c.characterIndex == asked);
			// Tapping the asked resident pays 10 mileage, shown in the store, the client and the
			// gauge out of 300.
			Click(resident.gameObject);
			Host.Run(0.5f);
			Assert.Equal(10, GameServer.Member(no)["mileage"].AsInt);
			Assert.Equal(10, G.getMileage());
			Assert.Equal("10/300", Gui.MGauge_LBCount.text);

			// Picked up: the resident's body hides while the vehicle shows its face.
			RunUntil(() => !resident.characterBody.activeSelf && vehicle.passengerFace.activeSelf, 60f);
			Assert.True(mission.UI_Check.activeSelf);
			// Dropped off: the body shows again and the vehicle object is destroyed; the long 120
			// s cap covers the whole drive.
			RunUntil(() => resident.characterBody.activeSelf && vehicle == null, 120f);
			Assert.True(TransportManager.instance.missionVehicleObj1 == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L14_ResidentsWalkTheStageCountAndGreetOrGiveTipsWhenTapped()
		{
			Enter(Planet(m => { m["puzzle_level"] = N(15); m["planet_sector"] = N(30); }));
			// Stage 15: the two main characters and three residents, walking.
			CharacterBehavior[] walkers = GameObject.Find("CharactersContainer").GetComponentsInChildren<CharacterBehavior>();
			// OrderBy puts the names in a fixed order, so the found order of the children does not
			// matter; the two Character1000 entries are the main characters.
			Assert.Equal(new[] { "Character0", "Character1", "Character1000", "Character1000", "Character2" }, walkers.Select(w => w.name).OrderBy(n => n));
			Vector3[] from = walkers.Select(w => w.transform.position).ToArray();
			Host.Run(3f);
			// Each walker is matched to its own start position through its index in the array and
			// must have moved within 3 s.
			Assert.All(walkers, w => Assert.NotEqual(from[Array.IndexOf(walkers, w)], w.transform.position));

			Click(walkers.Single(w => w.name == "Character1").gameObject);
			// The hello balloon is found by the tapped character's name prefix.
			var hello = GameObject.Find("Character1_HelloBalloon").GetComponent<BubbleHelloManager>();
			Assert.Equal("Mina", hello.CharacterName.text);
			Assert.Equal("flag_korea", hello.Flag.spriteName);
			Assert.Equal("Korea\nSeoul\nAnnyeong! Try the street food.", hello.CharacterHello.text);

			CharacterBehavior[] mains = walkers.Where(w => w.characterIndex == 1000).ToArray();
			// The guide is the one main character whose second symbol is shown; Single fails if
			// both or neither show it.
			CharacterBehavior guide = mains.Single(w => w.characterSymbol[1].activeSelf);
			Click(guide.gameObject);
			// Opening the guide's balloon destroys the open hello balloon.
			Assert.True(hello == null);
			string tip = GameObject.Find("Character1000_GuideBalloon").GetComponent<BubbleGuideManager>().CharacterTips.text;
			Assert.Contains(tip, new[] { "Tap a landmark to see its visitors.", "Upgrade landmarks to bring more visitors." });
			Host.Run(5.1f);
			// The tip balloon is gone after 5.1 s.
			Assert.Null(GameObject.Find("Character1000_GuideBalloon"));

			Click(mains.Single(w => w != guide).gameObject);
			Assert.True(Gui.PlanetStatInfo.activeSelf);
			// The other main character opens the planet's stat panel with the stage number.
			Assert.Equal("15 Stage", Gui.PlanetStatInfo.GetComponent<PlanetStatInfoControl>().LB_PuzzleState.text);
			// The guide also gives a tip while walking, from 15 s on.
			Host.Run(7f);
			// Run time since entering is now 3 + 5.1 + 7 = 15.1 s, past the 15 s mark, so the
			// guide has put up a balloon on its own.
			Assert.NotNull(GameObject.Find("Character1000_GuideBalloon"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void L14_L15_AResidentOrPetTurningAroundDrawsTheWalkLimitOfItsNewDirection()
		{
			Enter(Planet(m => { m["puzzle_level"] = N(10); m["planet_sector"] = N(20); m["my_pet"] = "1_1"; m["my_pet2"] = "2_1"; }));
			// Stage 10 (no vehicles yet): four residents and two pets. At its first turn each walker draws the new direction's limit: residents 5 to 9 steps on 20 sectors, pets 3 to 5 (10 is the unset one).
			var walkers = Object.FindObjectsOfType<CharacterBehavior>().Select(c => Tuple.Create((Component)c, (Func<int>)(() => c.movingDirection), 9))
				.Concat(Object.FindObjectsOfType<PetController>().Select(p => Tuple.Create((Component)p, (Func<int>)(() => p.movingDirection), 5))).ToList();
			// Each tuple holds the walker as a Component, so residents and pets fit one list, a
			// getter for its live movingDirection, and the top of its limit range: 9 for
			// residents, 5 for pets. Six is four residents plus two pets.
			Assert.Equal(6, walkers.Count);
			// first keeps each walker's starting direction. A 0 in limit marks a walker not yet
			// seen turning.
			int[] first = walkers.Select(w => w.Item2()).ToArray(), limit = new int[6];
			RunUntil(() =>
			{
				// A walker that started in direction 0 has turned the other way, so its backward
				// limit is the new one; otherwise the forward one. Reading only while limit[i] is
				// still 0 keeps the value drawn at the first turn and ignores later ones.
				for (int i = 0; i < 6; i++)
					if (limit[i] == 0 && walkers[i].Item2() != first[i]) limit[i] = Private<int>(walkers[i].Item1, first[i] == 0 ? "backwardRandomLimit" : "forwardRandomLimit");
				return limit.All(l => l > 0);
			}, 300f);
			// The shared lower bound 3 covers both ranges; the upper bound comes from the tuple.
			for (int i = 0; i < 6; i++) Assert.InRange(limit[i], 3, walkers[i].Item3);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L15_AFullPetGaugeClaimedGivesItsRewardAndATappedDashFillsTheGauge()
		{
			// Login rather than Enter, so the pet gauges can be set on the client before the
			// planet is loaded.
			string no = Login(Planet(m => { m["planet_sector"] = N(30); m["heart_count"] = N(3); m["my_pet"] = "1_1"; m["my_pet2"] = "2_3"; }));
			// The pets' gauges, as the device keeps them.
			G.setRoyHeartGauge(100);
			G.setCocoItemGauge(70);
			// The planet loads after the gauges are set, so the pets come up showing 100 and 70.
			Map.LoadMyPlanet();
			Host.Run(1.5f);
			PetController roy = GameObject.Find("PetRoy").GetComponent<PetController>();
			PetController coco = GameObject.Find("PetCoco").GetComponent<PetController>();
			Assert.Equal("70", coco.heartFilltext.text);
			// The halo marks the full gauge.
			Assert.True(roy.heartHalo.activeSelf);

			// Roy's full heart gauge: a heart.
			Click(roy.gameObject);
			// Claiming resets the gauge to 0 and adds a heart, 3 becoming 4 in the store and on
			// the client.
			Host.Run(0.5f);
			Assert.Equal(0, G.getRoyHeartGauge());
			Assert.Equal("0", roy.heartFilltext.text);
			Assert.Equal(4, GameServer.Member(no)["heart_count"].AsInt);
			Assert.Equal(4, G.getHeartNowCount());

			// Coco dashes now and then; a tap on the dash adds the third Coco's 15 item points (its heart point entry would be 10).
			RunUntil(() => coco.heartRunEffect.activeSelf, 600f);
			// The tap has to land while the dash effect shows, so it comes right after RunUntil
			// returns.
			Click(coco.gameObject);
			Host.Run(2.3f);
			// The item gauge goes from 70 to 70 + 15 = 85.
			Assert.Equal(85, G.getCocoItemGauge());
			Assert.Equal("+15", coco.textFillEffect.text);
			Assert.Equal("85", coco.heartFilltext.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L16_TheCasinoPanelShowsGemsAndChipsAndAWatchedAdGivesAChip()
		{
			// The rewarded ad is made ready and set to end granted before the scene is entered.
			FGLEnhance.RewardedAdReady = true;
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Granted;
			FGLEnhance.GrantedRewardType = FGLEnhance.RewardType.Gems;
			string no = Enter(Planet(m => m["gem"] = N(30)));
			CasinoManager casino = GameObject.Find("CM_002_02A").GetComponent<CasinoManager>();
			// With no free chip the building shows no chip badge.
			Assert.False(casino.UI_Chip.activeSelf);

			Click(casino.gameObject);
			CasinoInfoControl panel = Gui.CasinoInfo.GetComponent<CasinoInfoControl>();
			Assert.True(Gui.CasinoInfo.activeSelf);
			// The panel shows the 30 gems and 0 chips, and offers the ad.
			Assert.Equal("30", panel.LB_GemAmount.text);
			Assert.Equal("0", panel.LB_Chip.text);
			Assert.True(panel.BTN_ShowAD.activeSelf);

			panel.showRewardAd();
			// The planet modal covers the scene while the ad runs.
			Assert.True(Gui.Planet_Modal_GUI.activeSelf);
			Host.Run(0.5f);
			// The watched ad gives one free chip in the store, on the client and on the label.
			Assert.Equal(1, GameServer.Member(no)["free_chip"].AsInt);
			Assert.Equal(1, G.getCasinoFreeChip());
			Assert.Equal("1", panel.LB_Chip.text);
			// Once the grant arrives, every ad and modal element is closed and planet rotation is
			// on again.
			Assert.False(panel.BTN_ShowAD.activeSelf || panel.UI_Indicator.activeSelf || panel.Info_Modal.activeSelf);
			Assert.False(Gui.popUpContainerOpen || Gui.Planet_Modal_GUI.activeSelf);
			Assert.True(RotateZoomPlanetAxis.instance.enabled);

			// One ad a day: reopened, the panel offers no second one.
			Gui.CloseLandmarkInfoBTN();
			// Reopening the panel offers no ad button.
			Click(casino.gameObject);
			Assert.False(panel.BTN_ShowAD.activeSelf);

			panel.goGamePlayWheel();
			// A zero-length tick lets the newly opened wheel run its setup before it is found.
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();
			// The wheel shows the chip price, since a free chip is held.
			Assert.True(wheel.UI_Chip.activeSelf && !wheel.UI_Gem.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L17_AChipSpinStopsOnTheDrawnSlotAndGrantsItAndTooFewGemsOpenTheOutOfGemPopup()
		{
			// The server draws slot 4 for this test, so the stopping slot is known.
			GameServer.WheelSlot = 4;
			string no = Enter(Planet(m => m["free_chip"] = N(1)));
			CasinoManager casino = GameObject.Find("CM_002_02A").GetComponent<CasinoManager>();
			Assert.True(casino.UI_Chip.activeSelf);
			Gui.ShowFortuneWheel();
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();
			// The first play shows x5 on the play label.
			Assert.Equal("x5", wheel.LB_PlayAmount.text);

			wheel.playWheel();
			Host.Run(2f);
			// The chip is spent and the play counted on the server, and the client's chip count
			// drops to 0.
			Assert.Equal(0, GameServer.Member(no)["free_chip"].AsInt);
			Assert.Equal(1, GameServer.Member(no)["casino_count"].AsInt);
			Assert.Equal(0, G.getCasinoFreeChip());
			// luckyno holds the slot the server drew.
			Assert.Equal(4, wheel.luckyno);
			Assert.True(wheel.BTN_Stop.activeSelf && !wheel.BTN_Play.activeSelf && !casino.UI_Chip.activeSelf);

			wheel.stopWheel();
			RunUntil(() => GameObject.Find("Popup_WinItem") != null, 10f);
			// A zero tick lets the popup finish its setup before it is read.
			Host.Tick(0f);
			PopUpCasinoReward prize = GameObject.Find("Popup_WinItem").GetComponent<PopUpCasinoReward>();
			// The prize popup shows the drawn slot's sprite.
			Assert.Equal(4, prize.popupID);
			Assert.True(prize.UI_Sprite[4].activeSelf);
			// The wheel comes to rest with its z angle in this range.
			Assert.InRange(wheel.UI_Wheel.transform.localEulerAngles.z, 125f, 145f);
			// The prize is paid on the client and in the store.
			Assert.Equal(1100, G.getCoin());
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
			// The refusal comes from the client alone: the modal background is up, the play button
			// stays tappable, and no gem play request is sent.
			Assert.True(wheel.Modal_BG.activeSelf && wheel.BTN_Play.GetComponent<BoxCollider>().enabled);
			Assert.Equal(0, Requests(no, "playFortuneWheelGem"));
			outOfGem.closePopUp();
			// Closing the popup removes the modal background.
			Assert.False(wheel.Modal_BG.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L17_AChipTheServerNoLongerHasOpensOutOfChipAndAGemSpinPaysThePlayCountPrice()
		{
			string no = Enter(Planet(m => { m["gem"] = N(30); m["casino_count"] = N(2); m["free_chip"] = N(1); }));
			// The chip was spent on another device meanwhile.
			GameServer.Member(no)["free_chip"] = N(0);
			// The client still believes it holds one chip, while the store now has none.
			Gui.ShowFortuneWheel();
			Host.Tick(0f);
			FortuneWheelController wheel = GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>();

			wheel.playWheel();
			// The server refuses the chip play. The client opens the out-of-chip popup with id 23
			// and drops its own chip count to 0.
			Host.Run(0.5f);
			PopUpCommon outOfChip = GameObject.Find("Popup_NoInfo").GetComponent<PopUpCommon>();
			Assert.Equal(23, outOfChip.popupID);
			Assert.Equal(0, G.getCasinoFreeChip());
			Assert.False(wheel.UI_Processing.activeSelf);
			// After the refusal the play and close buttons are tappable again.
			Assert.True(wheel.BTN_Play.GetComponent<BoxCollider>().enabled && wheel.BTN_Close.GetComponent<BoxCollider>().enabled);
			outOfChip.closePopUp();

			// The third play costs 15 of the 30 gems.
			wheel.playWheel();
			// casino_count was 2 and the refused chip play did not count, so this is play 3 at 15
			// gems: 30 - 15 = 15.
			Host.Run(0.5f);
			Assert.Equal(15, GameServer.Member(no)["gem"].AsInt);
			Assert.Equal(15, G.getGem());
			Assert.Equal(3, G.getCasinoPlayCount());
			Assert.True(wheel.BTN_Stop.activeSelf);
			AssertNoScriptErrors();
		}

		/// <summary>The member's planet with the travel agency, its panel opened by a tap on the building.</summary>
		static TravelAgencyManager Agency(Action<JSONObject> record, out string no, out TravelAgencyInfoControl panel)
		{
			// The caller's edit runs after the level fields are set, so it can override them. The
			// building panel is opened by a tap before returning.
			no = Enter(Planet(m => { m["puzzle_level"] = N(21); m["puzzle_status"] = N(21); record(m); }));
			GameObject agency = GameObject.Find("CM_002_01A");
			Click(agency);
			panel = Gui.TourAgencyInfo.GetComponent<TravelAgencyInfoControl>();
			return agency.GetComponent<TravelAgencyManager>();
		}

		/// <summary>
		/// A zero tick lets the confirm popup appear. Its Open_Type must be the expected kind: 1
		/// after starting, 2 after finishing in these tests. Its button is then pressed, and 0.7 s
		/// lets the server reply.
		/// </summary>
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
			string no;
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(m => m["coin"] = N(5100), out no, out panel);
			Assert.Equal("Issue a ticket at the agency.", panel.LB_StatusDesc.text);
			Assert.True(panel.BTN_Ticket[0].activeSelf);

			panel.startAgencyTicketing();
			Confirm(1);
			// Starting costs 5000 coins: 5100 leaves 100.
			Assert.Equal(100, GameServer.Member(no)["coin"].AsInt);
			Assert.Equal(100, G.getCoin());
			// Status 2 while the timer runs.
			Assert.Equal(2, G.getTravelTicketStatus());
			Assert.True(agency.TimerGauge.activeSelf && panel.Ticket_Timer.activeSelf && panel.BTN_Ticket[2].activeSelf);
			Assert.False(Gui.UI_Processing.activeSelf);

			Host.Tick(3600f);
			// After one hour the label shows 7 h left, or one second less depending on how the
			// remaining second is rounded.
			Assert.Contains(agency.LB_TimeRemain.text, new[] { "07:00:00", "06:59:59" });
			// 25200 s more is 7 h, so 8 h have passed in all.
			Host.Tick(25200f);
			Assert.Equal("00:00:00", agency.LB_TimeRemain.text);
			// Status 3 once the timer reaches zero, with the done sign up.
			Assert.Equal(3, G.getTravelTicketStatus());
			Assert.True(agency.TicketDone.activeSelf && !agency.TimerGauge.activeSelf);

			agency.getAgencyTicket();
			Host.Run(0.5f);
			Assert.True(agency.UI_Ticket.activeSelf && !agency.TicketDone.activeSelf);
			// Collecting adds one ticket, noted as T_AGENCY, and sets the status back to 1.
			Assert.Equal(1, GameServer.Member(no)["ticket_count"].AsInt);
			Assert.Equal(1, G.getTicketCount());
			Assert.Equal("T_AGENCY", G.getTicketGetInfo()[0]);
			Assert.Equal(1, G.getTravelTicketStatus());
			Assert.Equal("1", panel.LB_TicketCount.text);
			Assert.True(panel.BTN_Ticket[1].activeSelf);
			Host.Run(1f);
			// The ticket icon over the building hides within the next second.
			Assert.False(agency.UI_Ticket.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L18_FinishingWithCashEndsTheTicketingAtOnce()
		{
			string no;
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(m => { m["coin"] = N(5000); m["cash"] = N(12); }, out no, out panel);
			panel.startAgencyTicketing();
			Confirm(1);

			panel.finishAgencyTicketing();
			// The finish confirm has Open_Type 2.
			Confirm(2);
			// Finishing at once costs 10 cash: 12 leaves 2.
			Assert.Equal(2, GameServer.Member(no)["cash"].AsInt);
			Assert.Equal(2, G.getCash());
			Assert.Equal(3, G.getTravelTicketStatus());
			Assert.True(agency.TicketDone.activeSelf);
			Assert.Equal("Your ticket is ready. Tap the agency to get it.", panel.LB_StatusDesc.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L18_TooLittleCashToFinishOpensTheNotEnoughCashPopup()
		{
			string no;
			TravelAgencyInfoControl panel;
			TravelAgencyManager agency = Agency(m => { m["coin"] = N(5000); m["cash"] = N(5); }, out no, out panel);
			panel.startAgencyTicketing();
			Confirm(1);

			panel.finishAgencyTicketing();
			// A zero tick lets the not-enough popup appear.
			Host.Tick(0f);
			PopUpAlarmNotEnough alarm = Object.FindObjectOfType<PopUpAlarmNotEnough>();
			Assert.Equal(2, alarm.COST_TYPE);
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH", "Sheet1"), alarm.LB_Desc1.text);
			// No confirm opens and the cash stays at 5.
			Assert.Null(GameObject.Find("PopUpTicketConfirm"));
			Assert.Equal(5, GameServer.Member(no)["cash"].AsInt);

			// The ticketing runs on: an hour later collecting is refused, and a new login carries the hour gone.
			Host.Tick(3600f);
			// With the timer still running an hour in, collecting gives no ticket on either side.
			agency.getAgencyTicket();
			Host.Run(0.5f);
			Assert.Equal(0, G.getTicketCount());
			Assert.Equal(0, GameServer.Member(no)["ticket_count"].AsInt);
			// Logging in again reloads the member, so the ticket timer is rebuilt from the
			// server's record.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			Host.Run(0.5f);
			// The elapsed time is the 3600 s tick plus up to two seconds of the other runs.
			Assert.InRange(G.getTicketTimeDiff(), 3600, 3602);
			Assert.Equal(2, G.getTravelTicketStatus());
			AssertNoScriptErrors();
		}

		[Fact]
		public void L19_TheCurrencyGaugesShowTheBalancesAndCountUpToANewOne()
		{
			Enter(Planet(m => { m["coin"] = N(100); m["cash"] = N(5); m["gem"] = N(7); m["free_chip"] = N(2); m["mileage"] = N(300); }));
			var coin = GameObject.Find("Guage_Coin").GetComponent<GuageCoinManager>();
			var cash = GameObject.Find("Guage_Cash").GetComponent<GuageCashManager>();
			var gem = GameObject.Find("Guage_Gem").GetComponent<GuageGemManager>();
			// The chip count is shown by the gem gauge.
			Assert.Equal(new[] { "100", "5", "7", "2" }, new[] { coin.Guage_Coin.text, cash.Guage_Cash.text, gem.Guage_Gem.text, gem.Guage_Chip.text });

			// The full mileage gauge paid out: 300 coins; back from the reward, the coin gauge sees them within its 1 s poll and counts up.
			Gui.getMileageReward();
			// The mileage reward pays 300 coins: 100 becomes 400.
			Host.Run(0.2f);
			Assert.Equal(400, G.getCoin());
			GameObject.Find("Popup_MileageReward(Clone)").GetComponent<PopUpCommon>().closePopUp();
			// Stepping one frame at a time catches the first counted-up value before it reaches
			// the end.
			RunUntil(() => coin.Guage_Coin.text != "100", 3f, Host.FrameTime);
			// Commas are stripped before parsing. A value strictly between 100 and 400 shows the
			// gauge counting up rather than jumping.
			Assert.InRange(int.Parse(coin.Guage_Coin.text.Replace(",", "")), 101, 399);
			Host.Run(0.4f);
			// The count reaches 400 within 0.4 s more.
			Assert.Equal("400", coin.Guage_Coin.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L20_ThePlanetTutorialMovesTheAgencyBuildsAndUpgradesTheBenchAndEndsWithItsReward()
		{
			// A new device: the start button registers a new member, with the agency and the bench's coins and cash.
			string no = EnterMap(newDevice: true);
			// The map's first-run tutorial, Next after Next (the first character chosen), ends at its planet button.
			TutorialMapController first = GameObject.Find("Tutorial_Map").GetComponent<TutorialMapController>();
			// The button is looked up again on each call, since it may not exist yet.
			Func<GameObject> planetButton = () => GameObject.Find("BTN_MyPlanet");
			// At most 30 rounds of 3 s, ending once the planet button exists and its collider is
			// on. Each round either chooses character 1 and confirms when the choice popup is up,
			// or presses Next.
			for (int i = 0; i < 30 && !(planetButton() != null && planetButton().GetComponent<BoxCollider>().enabled); i++)
			{
				PopUpCharacterChoice choice = Object.FindObjectOfType<PopUpCharacterChoice>();
				if (choice != null) { choice.selectCharacter(1); choice.confirmCharacter(); } else first.goNext();
				Host.Run(3f);
			}
			// Each tutorial step is a press and then a fixed wait for the step's animations.
			Action<Action, float> step = (press, wait) => { press(); Host.Run(wait); };
			step(Map.LoadMyPlanet, 6f);
			TutorialPlanetController tutorial = GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>();
			Assert.Equal(Language.Get("TUT_P1", "Sheet2"), tutorial.Tut_Text1.text);
			Assert.True(tutorial.BTN_Next1.activeSelf);
			// The gauges, the menus, then edit mode: the agency dragged to where the finger says.
			step(tutorial.goNext, 6f);
			// The tutorial's Temp_Object is reparented to the element the step points at; here the
			// top-right gauges.
			Assert.Equal("Container_TopRight", tutorial.Temp_Object.transform.parent.name);
			step(tutorial.goNext, 6f);
			step(Gui.ArrowShowHideMenu, 4f);
			step(Gui.ShowEditMenu, 2f);
			Assert.Equal("CM_002_01A", tutorial.Temp_Object.transform.parent.name);
			// The agency is dragged 240 pixels to the left.
			Host.MouseDrag(GameObject.Find("CM_002_01A"), new Vector2(-240, 0));
			Host.Run(2f);
			// On sector 1 the tutorial unlocks Confirm.
			Assert.True(GameObject.Find("BTN_EditConfirm").GetComponent<BoxCollider>().enabled);
			step(GameObject.Find("LM_EditPanel").GetComponent<EditPanelManager>().saveLMPosition, 4f);
			// The saved landmark position in record 1 is sector 1, within float error.
			Assert.InRange(Record(no, 1)["lm_position"].AsFloat, 0.99f, 1.01f);
			// The mileage gauge and the quests, then the shop's bench, placed where it comes.
			step(Gui.ShowEditMenu, 6f);
			step(tutorial.goNext, 6f);
			step(tutorial.goNext, 6f);
			step(Gui.ShowBonusQMenu, 4f);
			step(GameObject.Find("Container_BonusQ").GetComponent<PopUpBonusQController>().closeBonusQWindow, 4f);
			step(tutorial.goNext, 6f);
			step(() => Gui.ShowShopMenu(), 4f);
			step(() => GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyPlanetItem("DC_001_01"), 1f);
			step(GameObject.Find("Popup_BuyConfirm").GetComponent<PopUpBuyConfirmManager>().buyItem, 4f);
			// Buying the bench moves the stored tutorial value to 3.
			Assert.Equal(3, GameServer.Member(no)["tutorial"].AsInt);
			step(GameObject.Find("LM_EditPanel").GetComponent<EditPanelManager>().saveLMPosition, 10f);
			// The quests again: the bench's quest claimed where the finger points, the bench finished at once, then
			// upgraded by its own button.
			step(Gui.ShowBonusQMenu, 3f);
			// The quest window cannot be closed until the reward is claimed.
			Assert.False(GameObject.Find("BTN_BQ_Close").GetComponent<BoxCollider>().enabled);
			step(Object.FindObjectOfType<ScrollObjectBonusQPlanet>().rewardRecieve, 6f);
			Assert.True(GameObject.Find("BTN_BQ_Close").GetComponent<BoxCollider>().enabled);
			// The stored quest record after the claim.
			Assert.Equal("[100,2]", GameServer.Member(no)["quest_records"][0].ToString());
			step(GameObject.Find("Container_BonusQ").GetComponent<PopUpBonusQController>().closeBonusQWindow, 6f);
			step(tutorial.goNext, 4f);
			Click(GameObject.Find("DC_001_01_UP"));
			Host.Run(2f);
			// The construction is finished at once from the landmark panel.
			step(Gui.LandmarkInfo.GetComponent<LandmarkInfoControl>().completeConstruction, 6f);
			step(tutorial.goNext, 4f);
			step(GameObject.Find("DC_001_01A").GetComponent<TutorialBenchManager>().upgradeBench, 6f);
			Assert.Equal(Language.Get("TUT_P16", "Sheet2"), tutorial.Tut_Text1.text);
			step(tutorial.goNext, 4f);
			// The tutorial's end leaves the member with 1000 coins on both sides.
			Assert.Equal(1000, GameServer.Member(no)["coin"].AsInt);
			Assert.Equal(1000, G.getCoin());
			// The reward popup is found by name as a child of UI Root.
			PopUpCommon reward = GameObject.Find("UI Root").transform.Find("Popup_Reward(Clone)").GetComponent<PopUpCommon>();
			Assert.Equal(Language.Get("MSG_TUTORIALREWARD"), reward.LB_Desc.text);
			reward.confirmPopUp();
			Host.Run(0.5f);
			// Confirming destroys the popup and turns planet rotation back on.
			Assert.True(reward == null && RotateZoomPlanetAxis.instance.enabled);
			AssertNoScriptErrors();
		}

		[Fact]
		public void L01_L21_AFriendsPlanetShowsTheirLandmarksAndThreeHelpsAreSentAndEndTheVisitsHelp()
		{
			// The friend's planet has five buildings; the third Lm argument is the sector each one
			// is placed on.
			string friend = Member(Planet(m => { m["puzzle_level"] = N(7); m["planet_sector"] = N(30); },
				Lm("LM_001_01", 9, 3f, 1), Lm("LM_002_01", 10, 5f), Lm("DC_001_01", 11, 6.5f), Lm("LM_001_01", 12, 8f), Lm("LM_002_01", 13, 10f)));
			string no = Visit(Planet(), friend, "Ann");
			Assert.Equal("7", Gui.LB_FriendPuzzleNo.text);
			Assert.Equal("Ann", Gui.LB_FriendNickName.text);
			// The first landmark stands on sector 3, within float error.
			Assert.InRange(Sector(GameObject.Find("LM_001_01B")), 2.99f, 3.01f);
			// The limit post sits at sector 30.5 on this 30-sector planet.
			Assert.InRange(Sector(LandmarkManager.instance.LimitPostObject), 30.49f, 30.51f);
			// Four of the five buildings are LM_ landmarks, matching the count of 4 and the four
			// help buttons.
			Assert.Equal("4", Gui.LB_FriendLandmark.text);
			// The help buttons the friend's landmarks carry.
			HelpButtonManager[] buttons = Object.FindObjectsOfType<HelpButtonManager>();
			Assert.Equal(4, buttons.Length);

			buttons[0].helpFriendLandmark();
			Host.Run(0.2f);
			Assert.Equal("1", Gui.LB_FriendHelp.text);
			Assert.False(buttons[0].gameObject.activeSelf);
			// A help hides its button and shows +50 over the landmark.
			Assert.Equal("+50", buttons[0].transform.parent.GetComponentInChildren<tk2dTextMesh>().text);
			buttons[1].helpFriendLandmark();
			buttons[2].helpFriendLandmark();
			// After the third help the done text replaces the description, and the fourth button
			// is hidden too.
			Host.Run(1.2f);
			Assert.Equal("3", Gui.LB_FriendHelp.text);
			Assert.True(Gui.LB_FriendHelpDone.gameObject.activeSelf && !Gui.LB_FriendHelpDesc.gameObject.activeSelf);
			Assert.False(buttons[3].gameObject.activeSelf);
			PopUpFriendHelpDone toast = Object.FindObjectOfType<PopUpFriendHelpDone>();
			Assert.Equal(Language.Get("POPUP_FRIEND_HELPDONE"), toast.LB_Desc.text);
			// Exactly three help requests reached the server.
			Assert.Equal(3, Requests(no, "insertMemberFriendVisit"));
			// Received is enumerated inside a lock on itself, and every help names the visited
			// friend.
			lock (GameServer.Received) Assert.All(GameServer.Received.Where(f => f["request"] == "insertMemberFriendVisit"), f => Assert.Equal(friend, f["friend_id"]));
			Host.Run(3f);
			// After 3 s the toast and all four buttons have been destroyed.
			Assert.True(toast == null && buttons.All(b => b == null));

			// Visited again the same day: the helps are done, no help buttons.
			Gui.LoadMainMapSelect();
			Host.Run(1.5f);
			Map.ShowFriendMenu(0);
			Host.Run(1f);
			// The first friend row loads the same friend's planet again.
			GameObject.Find("Container_Friend").GetComponentInChildren<ScrollObjectGameFriends>().loadFriendPlanet();
			Host.Run(1.5f);
			Assert.Equal("3", Gui.LB_FriendHelp.text);
			Assert.True(Gui.LB_FriendHelpDone.gameObject.activeSelf);
			// No help buttons are built on this second visit.
			Assert.Empty(Object.FindObjectsOfType<HelpButtonManager>());

			// The friend, on their own planet, is shown each help with its mileage, which the friend has got.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(friend, ""));
			// Logging in as the friend switches the client to that member.
			Host.Run(1f);
			Map.LoadMyPlanet();
			Host.Run(1.5f);
			// Each help shows 50 points.
			Assert.Equal("50", Object.FindObjectOfType<PopUpFriendHelpManager>().LB_Point.text);
			// Three helps of 50 give the friend 150 mileage.
			Assert.Equal(150, G.getMileage());
			AssertNoScriptErrors();
		}
	}
}
