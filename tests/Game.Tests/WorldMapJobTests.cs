/*
 * Exercises the world map screen end to end: the gallery of map previews, the rolling map opened
 * from a thumbnail, the ticket popup that unlocks the next map, friend ticket requests, tutorials
 * and story episodes, the overtake and landmark popups, and pinch zoom. Each test first shapes the
 * member record with a lambda over its JSON and then enters the map or logs in. It then alternates
 * actions with Host.Run, so animations finish before the asserts. Asserts check both the
 * GameStateManager and the GameServer member record. Static doubles such as FB, FGLEnhance,
 * Application and Input are set inside the tests that use them, because static state lives on from
 * one test to the next.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldMapJobTests : PuzzleTest
	{
		/// <summary>
		/// Reads the GameStateManager singleton on every access instead of caching it, so each
		/// assert sees whatever instance is current at that moment.
		/// </summary>
		GameStateManager g { get { return GameStateManager.instance; } }

		/// <summary>
		/// Thumbnail i of the gallery list; index 0 is the first map and index 1 the next one,
		/// which the tests expect to be locked unless it has been unlocked.
		/// </summary>
		static MainMapControl Preview(int i) { return Gallery.objectSubList[i].GetComponent<MainMapControl>(); }

		/// <summary>
		/// Scroll manager of rolling map i, which holds the carrier, landmarks and bonus objects
		/// that the zoomed-in map shows.
		/// </summary>
		static ScrollObjectManager StripOf(int i) { return Gallery.rollMapScrollObject[i].GetComponent<ScrollObjectManager>(); }

		/// <summary>
		/// Builds a record setup for a player stopped at a locked map, for use as the EnterMap
		/// argument or composed inside a larger lambda. sources is parsed as a JSON array of ticket
		/// origins, and cash defaults to 0.
		/// </summary>
		static Action<JSONObject> Locked(int tickets, string sources, int cash = 0)
		{
			return m => {
				// puzzle_level and puzzle_status are both set to 21. The unlock tests later expect
				// puzzle_status to drop to 0, so a nonzero status marks the map as locked at that
				// level.
				m["puzzle_level"] = N(21);
				m["puzzle_status"] = N(21);
				m["ticket_count"] = N(tickets);
				m["ticket_info"] = JSON.Parse(sources);
				m["cash"] = N(cash);
			};
		}

		// The puzzle button of a locked map opens the ticket popup.
		static PopUpTicketManager OpenTicketPopup()
		{
			// Callers depend on the map being locked through Locked. With an unlocked level, the
			// same call opens the stage window instead, as the stage-eight test shows.
			Map.openShortCutPuzzleStarting();
			Host.Run(0.5f);
			return PopUpTicketManager.instance;
		}

		[Fact]
		public void M01_GalleryOpensAnUnlockedMapIntoTheRollingMapAndClosesIt()
		{
			// Level 7 puts the carrier on the first map, so thumbnail 1 shows a lock and no
			// carrier.
			EnterMap(m => m["puzzle_level"] = N(7));
			Host.Run(0.5f);
			Assert.False(Preview(0).mapLock.activeSelf);
			Assert.Equal("7", Preview(0).carrierLevelNo.Text);
			Assert.True(Preview(0).landmark01.activeSelf);
			Assert.False(Preview(0).landmark02.activeSelf);
			Assert.True(Preview(1).mapLock.activeSelf);
			Assert.False(Preview(1).Carrier.activeSelf);
			// A swipe starting at x 500 that moves 300 to the left selects thumbnail 1. The zoom
			// that follows on that locked map leaves its rolling map hidden.
			Host.Touch(new Vector2(500, 640), new Vector2(-300, 0));
			Host.Run(1f);
			Assert.Equal(1, Gallery.selectedThumbnail);
			Gallery.SetupThumbnailZoom();
			Host.Run(1f);
			Assert.False(Gallery.rollingMapList[1].activeSelf);
			// Swiping 300 back to the right returns the selection to thumbnail 0, the only map
			// that zoom will open.
			Host.Touch(new Vector2(200, 640), new Vector2(300, 0));
			Host.Run(1f);
			Assert.Equal(0, Gallery.selectedThumbnail);

			Gallery.SetupThumbnailZoom();
			Host.Run(2f);
			ScrollObjectManager strip = StripOf(0);
			Assert.Same(strip.gameObject, RollingMapManager.instance.scrollingObject);
			Assert.True(Gallery.rollingMapList[0].activeSelf);
			Assert.Equal(1f, Gallery.rollingMapList[0].transform.localScale.x, 2);
			Assert.False(Gallery.mapSelect.activeSelf);
			// Every carrier position expected in this class fits 100 × (level − 1): level 7 gives
			// 600 here, level 9 gives 800, level 10 gives 900 and level 16 gives 1500.
			Assert.Equal(600f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.True(strip.LandmarkObjects[0].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.False(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.True(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkName.activeSelf);
			Assert.Equal("Gyeongbokgung", strip.UI_LMName[0].text);
			Assert.Equal(-700f, Gallery.rollMapScrollView[0].transform.localPosition.x, 1);

			Gallery.CloseThumbnailZoom();
			Host.Run(1f);
			Assert.False(Gallery.rollingMapList[0].activeSelf);
			Assert.True(Gallery.mapSelect.activeSelf);
			Assert.True(Gallery.enabled);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M02_ReturnFromAClearedLevelMovesTheCarrierAndShowsTheBadges()
		{
			// A single quest_lmdeco entry is what the bonus quest badge counts, giving "1".
			string no = LogIn(9, m => m["quest_lmdeco"] = JSON.Parse("[[\"LM_001_01\", 1]]"));
			Host.Run(0.5f);
			Assert.Equal("1", Map.Icon_BonusQ.GetComponent<BonusQuestManager>().LB_Count.text);
			Assert.Equal(SceneCallManager.instance.GCM_REGID, GameServer.Member(no)["gcm_regid"].Value);
			// Returning from a cleared level opens the rolling map directly and hides the main UI.
			// Both return flags are already cleared by the first check, before the carrier has
			// moved.
			ClearLevel();
			Host.Run(0.5f);
			ScrollObjectManager strip = StripOf(0);
			Assert.True(Gallery.rollingMapList[0].activeSelf);
			Assert.False(Map.Container_MainUI.activeSelf);
			Assert.False(Gallery.enabled);
			Assert.Equal(800f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.False(g.getCarrierMoveForward());
			Assert.False(g.getMapLoadFromPuzzle());
			Assert.False(Map.Icon_ShopNew.activeSelf);

			// After the walk animation the carrier has moved one level step, from 800 to 900, and
			// the stage window for the next level opens on its own.
			Host.Run(3.5f);
			Assert.Equal(900f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));
			Assert.False(g.getNextStartingPopup());
			AssertNoScriptErrors();
		}

		[Fact]
		public void M03_MapWindowsFreezeTheGalleryAndTheQuitPopupQuits()
		{
			// QuitCalled is static, so it is reset here; otherwise a quit from an earlier test
			// could satisfy the assert further down.
			Application.QuitCalled = false;
			EnterMap();
			Map.ShowSettingMenu();
			Host.Run(0.5f);
			Assert.NotNull(GameObject.Find("Container_Setting"));
			Assert.True(Gallery.mapModal.activeSelf && Map.Container_Modal.activeSelf);
			Assert.False(Gallery.enabled);
			// While the settings modal is open, a second menu request is ignored, so no friend
			// container appears.
			Map.ShowFriendMenu();
			Assert.Null(GameObject.Find("Container_Friend"));
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().closeSettingWindow();
			Host.Run(1f);
			Assert.True(Gallery.enabled);
			Assert.False(Gallery.mapModal.activeSelf || Map.Container_Modal.activeSelf);

			// The sub menu toggles between x 310 when open and −210 when closed, and its button
			// sprite changes with it.
			Map.OpenCloseSubMenu();
			Host.Run(0.5f);
			Assert.Equal(310f, Map.SubMenu_SlideBG.transform.localPosition.x, 1);
			Assert.Equal("main-UI-bar button2", Map.SubMenu_BTN.GetComponent<UISprite>().spriteName);
			Map.OpenCloseSubMenu();
			Host.Run(0.5f);
			Assert.Equal(-210f, Map.SubMenu_SlideBG.transform.localPosition.x, 1);

			Map.ShowShopMenu();
			Host.Run(0.5f);
			// Escape while the shop is open closes the shop and raises the quit popup in the same
			// step.
			Input.KeysDown.Add(KeyCode.Escape);
			Host.Run(0.1f);
			Assert.Null(GameObject.Find("Container_Shop"));
			Assert.Equal(Language.Get("MSG_QUITGAME"), GameObject.Find("PopupToQuit").GetComponent<PopUpCommon>().LB_Desc.text);
			GameObject.Find("PopupToQuit").GetComponent<PopUpCommon>().quitGame();
			Host.Run(0.5f);
			Assert.True(Application.QuitCalled);
			Assert.False(Map.Container_Modal.activeSelf);

			Map.LoadMyPlanet();
			Host.Run(0.5f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_ThreeTicketsUnlockTheNextMapAndTheLockOpens()
		{
			// Three tickets, one from each source, are enough to open the map. The popup therefore
			// shows the open-map button and fills the second slot of the ad ticket row.
			string no = EnterMap(Locked(3, "[\"T_AGENCY\",\"T_AD\",\"CASH\"]"));
			Host.Run(0.5f);
			Assert.True(Preview(1).mapLock.activeSelf);
			Assert.True(Preview(0).BTN_TicketUse.activeSelf);
			Preview(0).openPopupTicketManager();
			Host.Run(0.5f);
			PopUpTicketManager popup = PopUpTicketManager.instance;
			Assert.True(popup.BTN_OpenMap.activeSelf);
			Assert.True(popup.UI_TicketsAD[1].activeSelf);

			// Using the tickets resets puzzle_status to 0 and empties both the ticket count and
			// ticket_info, on the client and on the server alike.
			popup.useTicket();
			Host.Run(1f);
			Assert.Equal(0, g.getMyPuzzleStatus());
			Assert.Equal(0, g.getTicketCount());
			Assert.Equal(0, GameServer.Member(no)["puzzle_status"].AsInt);
			Assert.Equal(0, GameServer.Member(no)["ticket_info"].Count);
			// The longer run covers the unlock animation. Afterwards the carrier sits on map 1 at
			// level 21, the gallery has switched to it and the episode story has started.
			Host.Run(6f);
			Assert.False(Preview(1).mapLock.activeSelf);
			Assert.True(Preview(1).Carrier.activeSelf);
			Assert.Equal("21", Preview(1).carrierLevelNo.Text);
			Assert.False(Preview(0).Carrier.activeSelf);
			Assert.False(Preview(0).popupTicketRequest.activeSelf);
			Assert.Equal(1, Gallery.selectedThumbnail);
			Assert.NotNull(GameObject.Find("Episode_Map"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_CashUnlockChargesTheShopPrice()
		{
			// Cash of 25 against the price of 20 shown in the popup leaves 25 − 20 = 5 after
			// BuyInstant, on the server and on the client.
			string no = EnterMap(Locked(1, "[\"T_AGENCY\"]", 25));
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.Equal("20", popup.LB_Cash.text);
			popup.BuyInstant();
			Host.Run(1f);
			Assert.Equal(5, GameServer.Member(no)["cash"].AsInt);
			Assert.Equal(5, g.getCash());
			Assert.Equal(0, g.getMyPuzzleStatus());
			Assert.Equal(0, GameServer.Member(no)["puzzle_status"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_FreePassOpensTheMapWithoutTickets()
		{
			// Locked is called inside a larger lambda so that the heart_day_ticket field can be
			// added to the same record.
			string no = EnterMap(m => {
				Locked(0, "[]")(m);
				m["heart_day_ticket"] = N(48);
			});
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.True(popup.BTN_FreePass.activeSelf);
			Assert.False(popup.BTN_Ticket[0].activeSelf || popup.BTN_OpenMap.activeSelf);
			// The free pass unlocks the map but leaves heart_day_ticket at 48, so the pass itself
			// is not spent.
			popup.useFreePassUnlock();
			Host.Run(1f);
			Assert.Equal(0, g.getMyPuzzleStatus());
			Assert.Equal(0, GameServer.Member(no)["puzzle_status"].AsInt);
			Assert.Equal(48, GameServer.Member(no)["heart_day_ticket"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_AdButtonWaitsForTheServerAndAWatchedAdAddsTheThirdTicket()
		{
			// The FGLEnhance flags are static and have to be set before entering the map, so the
			// popup finds an ad that is ready and a reward that is granted.
			FGLEnhance.RewardedAdReady = true;
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Granted;
			FGLEnhance.GrantedRewardType = FGLEnhance.RewardType.Gems;
			string no = EnterMap(m => {
				Locked(2, "[\"T_AGENCY\",\"CASH\"]")(m);
				m["ad_ticket_at"] = N((int)DateTimeOffset.Now.ToUnixTimeSeconds() - 7100);	// an ad gave a ticket 7100 s ago
			});
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.True(popup.UI_ADTime.activeSelf);
			Assert.Equal("3hrs", popup.LB_ADTime.text);
			Assert.False(popup.BTN_Ticket[3].GetComponent<BoxCollider>().enabled);
			// While the ad button is disabled, showing an ad leaves the ticket count at 2 on both
			// sides.
			popup.showRewardAd();	// an ad during the cooldown gives no ticket
			Host.Run(1.5f);
			Assert.Equal(2, g.getTicketCount());
			Assert.Equal(2, GameServer.Member(no)["ticket_count"].AsInt);

			// After this jump the ad stamp is 7100 + 7300 = 14400 s old. Once the server reward is
			// fetched again, the ad button is enabled and shows its plus marker.
			Host.Tick(7300f);
			popup.StartCoroutine(ServerDataManager.instance.getADTicketReward());
			Host.Run(0.5f);
			Assert.True(popup.BTN_Ticket[3].GetComponent<BoxCollider>().enabled);
			Assert.True(popup.UI_ADTicketPlus.activeSelf);

			// A watched ad now raises the count from 2 to 3. That fills the third slot and shows
			// the open-map button in the popup as well as on the preview.
			popup.showRewardAd();
			Host.Run(1.5f);
			Assert.Equal(3, GameServer.Member(no)["ticket_count"].AsInt);
			Assert.Equal(3, g.getTicketCount());
			Assert.True(popup.UI_TicketsAD[2].activeSelf);
			Assert.True(popup.BTN_OpenMap.activeSelf);
			Assert.True(Preview(0).BTN_TicketUse.activeSelf);
			AssertNoScriptErrors();
		}

		// Two Facebook friends who play (Ann 201, Bob 202); the map locked at 21 with one ticket.
		PopUpFriendTicketController OpenFriendTickets(out string no, bool loggedIn)
		{
			// Every FB field this helper reads is static, so it is reset here along with the login
			// state. The loggedIn flag then decides whether a Facebook login runs before the popup
			// opens.
			FB.Friends = new List<FBUser> { new FBUser("201", "Ann"), new FBUser("202", "Bob") };
			FB.DialogsCancelled = false;
			FB.SentAppRequests.Clear();
			FB.LogOut();
			// The friends' mem_no values are the keys that the tests later use in
			// getFriendTicketStatus and in the server's ticket_requests.
			no = EnterMap(m => {
				Locked(1, "[\"T_AGENCY\"]")(m);
				m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":30,\"fb_id\":\"201\"},"
					+ "{\"mem_no\":\"10000000000000102\",\"name\":\"Bob\",\"level\":25,\"fb_id\":\"202\"}]");
			});
			if (loggedIn) FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			OpenTicketPopup().requestFriends();
			Host.Run(1.5f);
			return GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>();
		}

		static ScrollObjectFriendTicket[] Rows(PopUpFriendTicketController popup)
		{
			// Reads the rows under the request table at the moment of the call, so callers ask
			// again after a login or a reload.
			return popup.FriendRequestTable.GetComponentsInChildren<ScrollObjectFriendTicket>();
		}

		[Fact]
		public void M06_FriendsAskedForTicketsGetTheRequestAndCoolDown()
		{
			string no;
			PopUpFriendTicketController popup = OpenFriendTickets(out no, true);
			ScrollObjectFriendTicket[] rows = Rows(popup);
			// The rows follow the order of the friends list, Ann and then Bob.
			Assert.Equal(new[] { "Ann", "Bob" }, Array.ConvertAll(rows, r => r.LB_Nickname.text));
			Assert.False(popup.Popup_Modal.activeSelf);

			// One tap on Ann's row sends a single app request addressed to both friends. The
			// server stores one request for each friend, each with lock_level 21, and both rows
			// start a timer.
			rows[0].sendTicketRequest();
			Host.Run(1f);
			Assert.Equal(new[] { "201", "202" }, FB.SentAppRequests[0].to.ToArray());
			JSONNode asked = GameServer.Member(no)["ticket_requests"];
			Assert.Equal(2, asked.Count);
			Assert.Equal("10000000000000102", asked[1]["friend_id"].Value);
			Assert.Equal(21, asked[1]["lock_level"].AsInt);
			Assert.True(rows[0].BG_Timer.activeSelf && rows[1].BG_Timer.activeSelf);
			Assert.False(rows[0].BTN_Request.activeSelf);
			Assert.Equal(1, g.getFriendTicketStatus()["10000000000000101"]);
			Assert.Equal(Language.Get("MSG_CONFIRM_TICKETREQUEST"), UnityEngine.Object.FindObjectOfType<PopUpMessageConfirm>().LB_Desc.text);

			// A day later the cooldown is over: the list opened again offers the request.
			Host.Tick(86400f);
			popup.closeFriendWindow();
			Host.Run(1f);
			OpenTicketPopup().requestFriends();
			Host.Run(1.5f);
			// A fresh lookup is needed here, because closing the window replaced the earlier popup
			// and rows.
			Assert.True(Rows(GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>())[0].BTN_Request.activeSelf);
			AssertNoScriptErrors();
		}

		// Logging in from the popup lists the friends (the table hidden for the login is shown again);
		// a closed request dialog sends nothing and says so.
		[Fact]
		public void M06_LoginFromThePopupListsFriendsAndACancelledDialogSendsNothing()
		{
			string no;
			// Without a login the table has no rows and only the login button shows.
			PopUpFriendTicketController popup = OpenFriendTickets(out no, false);
			Assert.True(popup.BTN_FBLogin.activeSelf);
			Assert.Empty(Rows(popup));
			popup.callFBLogin();
			Host.Run(0.5f);
			Assert.False(popup.BTN_FBLogin.activeSelf);
			Assert.Equal(2, Rows(popup).Length);
			Assert.True(popup.BTN_Close.GetComponent<BoxCollider>().enabled);

			// With the dialog cancelled, no requestFriendTicket frame reaches the server for this
			// member. Bob's status stays 0 and his row keeps its request button.
			FB.DialogsCancelled = true;
			Rows(popup)[1].sendTicketRequest();
			Host.Run(1f);
			Assert.DoesNotContain(GameServer.Received, f => f["request"] == "requestFriendTicket" && f["mem_no"] == no);
			Assert.True(Rows(popup)[1].BTN_Request.activeSelf);
			Assert.False(Rows(popup)[1].BG_Timer.activeSelf);
			Assert.Equal(0, g.getFriendTicketStatus()["10000000000000102"]);
			Assert.Equal(Language.Get("MSG_CONFIRM_TICKETREQUESTFAIL"), UnityEngine.Object.FindObjectOfType<PopUpMessageConfirm>().LB_Desc.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M07_FirstRunTutorialChoosesTheCharacterAndLeadsToMyPlanet()
		{
			// A tutorial value of 0 starts the first-run tutorial, which disables the gallery and
			// hides the sub menu button.
			string no = EnterMap(m => m["tutorial"] = N(0));
			TutorialMapController tut = GameObject.Find("Tutorial_Map").GetComponent<TutorialMapController>();
			Assert.False(Gallery.enabled);
			Assert.Null(GameObject.Find("BTN_SubMenu"));
			Host.Run(3f);
			Assert.Equal(Language.Get("TUT_1", "Sheet2"), tut.Tut_Text1.text);
			// Each step advances the tutorial and runs 0.5 s; three steps in a row reach the
			// character choice.
			Action next = () => { tut.goNext(); Host.Run(0.5f); };
			next(); next(); next();
			PopUpCharacterChoice choice = UnityEngine.Object.FindObjectOfType<PopUpCharacterChoice>();
			// Confirm with nothing chosen: the warning shows its label until it is closed.
			Assert.False(choice.LB_DescChoose.gameObject.activeInHierarchy);
			choice.confirmCharacter();
			Assert.True(choice.LB_DescChoose.gameObject.activeInHierarchy);
			Assert.Equal(Language.Get("CHOOSEFIRST", "Sheet2"), choice.LB_DescChoose.text);
			choice.closePopup();
			Assert.False(choice.LB_DescChoose.gameObject.activeInHierarchy);
			// Choosing character 2 stores main_character 2 on the server and on the client, and
			// the tutorial resumes at its first scene.
			choice.selectCharacter(2);
			choice.confirmCharacter();
			Host.Run(1f);
			Assert.Equal(2, GameServer.Member(no)["main_character"].AsInt);
			Assert.Equal(2, g.getMyMainCharacters());
			Assert.True(tut.Tut_Scene[0].activeSelf);
			Assert.Equal(Language.Get("TUT_4", "Sheet2"), tut.Tut_Text2.text);
			next(); next(); next();
			Assert.True(tut.Tut_Scene[3].activeSelf);
			next();
			Host.Run(3f);
			Assert.Equal(Language.Get("TUT_9", "Sheet2"), tut.Tut_Text1.text);
			next();
			Host.Run(2f);
			Assert.True(Map.Container_Guage.activeSelf);
			Assert.Equal(Language.Get("GAUGE_NAME0", "Sheet2"), GameObject.Find("BTN_Guage").GetComponentInChildren<TutorialGuageFinger>().LB_GugageName.text);
			next();
			Host.Run(1f);
			// At this step the friends button does not respond, while the final step enables the
			// planet button that the test then uses.
			Assert.False(GameObject.Find("BTN_Friends").GetComponent<BoxCollider>().enabled);
			next();
			Host.Run(0.5f);
			Assert.NotNull(GameObject.Find("BTN_MyPuzzle"));
			next();
			Host.Run(2f);
			Assert.True(GameObject.Find("BTN_MyPlanet").GetComponent<BoxCollider>().enabled);
			Assert.Equal(Language.Get("TUT_13", "Sheet2"), tut.Tut_Text1.text);
			Map.LoadMyPlanet();
			Host.Run(0.5f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M08_EpisodeStoryLeadsToTheFirstMap()
		{
			// A tutorial value of 3 starts the episode story. The server value becomes 99 while
			// the client keeps step 3 for this session.
			string no = EnterMap(m => m["tutorial"] = N(3));
			Host.Run(2.5f);
			Assert.Equal(99, GameServer.Member(no)["tutorial"].AsInt);
			Assert.Equal(3, g.getTutorialStep());
			EpisodeController story = GameObject.Find("Episode_Map").GetComponent<EpisodeController>();
			Assert.Equal(Language.Get("EPISODE_0", "Sheet3"), story.Tut_Text.text);
			story.showGoBTN();
			Assert.True(story.BTN_Next.activeSelf);
			// Going to the theme map disables the gallery and shows the guiding finger.
			story.goThemeMap();
			Host.Run(1.5f);
			Assert.False(Gallery.mapModal.activeSelf || Gallery.enabled);
			Assert.True(story.UI_Finger.activeSelf);
			// In the zoomed map, scrolling and the close button stay disabled, so the finger guide
			// is the only way forward.
			Gallery.SetupThumbnailZoom();
			Host.Run(2.5f);
			Assert.False(RollingMapManager.instance.scrollingView.GetComponent<UIScrollView>().enabled);
			Assert.False(GameObject.Find("BTN_R1_Close").GetComponent<BoxCollider>().enabled);
			Assert.True(story.UI_Finger.activeSelf);
			AssertNoScriptErrors();
		}

		// The tenth level of the first map cleared: its landmark and bonus item come out, then the bonus intro,
		// whose help opens the bonus page.
		[Fact]
		public void M08_ClearingLevelTenBringsTheBonusIntroAndItsHelpPage()
		{
			// LogIn(10) followed by ClearLevel is the path the bonus intro needs; its help opens
			// page 14 of the how-to-play pages.
			LogIn(10);
			ClearLevel();
			Host.Run(6.5f);
			EpisodeController bonus = GameObject.Find("Bonus_Map").GetComponent<EpisodeController>();
			Assert.Equal(Language.Get("BONUS_1", "Sheet3"), bonus.Tut_Text2.text);
			bonus.showHowToPlay();
			Host.Run(1f);
			Assert.True(GameObject.Find("PopUPHowToPlay").GetComponent<PopUpHowToPlay>().PageObjects[14].activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M08_StageEightShowsItsHintOverTheStageWindow()
		{
			// Level 8 is unlocked, so the same shortcut opens the stage window, and after 5 s the
			// hint is laid over it.
			EnterMap(m => m["puzzle_level"] = N(8));
			Map.openShortCutPuzzleStarting();
			Host.Run(5f);
			TutorialMapPopupController hint = GameObject.Find("Tutorial_MapPopup").GetComponent<TutorialMapPopupController>();
			Assert.Equal(Language.Get("TUT_P8", "Sheet4"), hint.Tut_Text.text);
			Assert.Equal(-630f, GameObject.Find("PuzzleStartingUI").transform.Find("UI_Finger(Clone)").localPosition.x, 1);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M09_PassingAFriendOpensTheOvertakePopupThenTheStageWindow()
		{
			// Ann is at level 1, so clearing level 1 moves the player to 2 and passes her.
			string no = LogIn(1, m => m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":1,\"fb_id\":\"201\"}]"));
			ClearLevel();
			Host.Run(4f);
			// Ann's frame sits on the passport of level 1, where she stays.
			Assert.Equal("PassportPrefab001", GameObject.Find("friendFrame1").transform.parent.name);
			PopUpOvertake popup = GameObject.Find("PopUp_Overtake").GetComponent<PopUpOvertake>();
			Assert.Equal("Ann", popup.LB_NameDown.text);
			Assert.Equal("2", popup.LB_StageUp.text);
			Assert.Equal("1", popup.LB_StageDown.text);
			Assert.Equal("Ann", Map.overtakeFriendName);
			// The server records the overtake by the new level, "2".
			Assert.Equal("2", GameServer.Member(no)["overtakes"][0].Value);
			// The stage window is held back while the overtake popup is open, and appears only
			// after the popup is closed.
			Assert.Null(GameObject.Find("PuzzleStartingUI"));
			Host.Run(5f);
			Assert.False(popup.BG_Modal.activeSelf);
			popup.closePopUp();
			Host.Run(1f);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));
			Assert.Null(GameObject.Find("PopUp_Overtake"));
			AssertNoScriptErrors();
		}

		// The overtake's boast: the screenshot goes to Facebook, then the confirm popup offers to tell the
		// friend; cancelled, it gives the overtake popup back.
		[Fact]
		public void S18_BoastConfirmNamesTheFriendAndReleasesTheOvertakePopup()
		{
			// Logging out at the start and at the end keeps Facebook login state from carrying
			// into other tests.
			FB.LogOut();
			LogIn(1, m => m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":1,\"fb_id\":\"201\"}]"));
			ClearLevel();
			Host.Run(9f);
			PopUpOvertake overtake = GameObject.Find("PopUp_Overtake").GetComponent<PopUpOvertake>();
			// The boast brings up a confirm popup with {x} replaced by the friend's name, and it
			// puts the overtake popup behind a modal.
			overtake.showupOvertake();
			Host.Run(1f);
			PopUpKakaoConfirm confirm = UnityEngine.Object.FindObjectOfType<PopUpKakaoConfirm>();
			Assert.Equal(Language.Get("MSG_OVERTAKE_KAKAO").Replace("{x}", "Ann"), confirm.LB_Main.text);
			Assert.Equal(Language.Get("T_SEND"), confirm.LB_Confirm.text);
			Assert.True(overtake.BG_Modal.activeSelf);
			confirm.closePopUp();
			Host.Run(0.3f);
			// The comparison goes through Unity's overloaded == operator, which also treats a
			// destroyed object as null; Assert.Null would check only the plain reference.
			Assert.True(confirm == null);
			Assert.False(overtake.BG_Modal.activeSelf);
			FB.LogOut();
			AssertNoScriptErrors();
		}

		[Fact]
		public void M10_NewLandmarkPopupGoesToThePlanetToDeployIt()
		{
			// Clearing level 15 reveals landmark 2 on the strip; before the animation it is
			// hidden.
			LogIn(15);
			ClearLevel();
			ScrollObjectManager strip = StripOf(0);
			Assert.False(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Host.Run(4f);
			Assert.True(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			PopUpAlarmLMDeploy popup = UnityEngine.Object.FindObjectOfType<PopUpAlarmLMDeploy>();
			Assert.Equal("Yuki", popup.characterName.text);
			Assert.Equal("2 new items in the shop", popup.itemCount.text);
			// The new landmark ID is set before the scene change, so the planet knows which
			// landmark to deploy.
			popup.goPlanetAndDeploy();
			Assert.Equal("LM_001_03", g.getNewLandmarkID());
			Host.Run(0.5f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M10_KeepPlayingScrollsOnAndOpensTheStageWindow()
		{
			LogIn(15);
			ClearLevel();
			Host.Run(4f);
			// Choosing to keep playing clears the new landmark ID to an empty string and scrolls
			// the strip to −700.
			UnityEngine.Object.FindObjectOfType<PopUpAlarmLMDeploy>().keepPuzzlePlaying();
			Host.Run(1.5f);
			ScrollObjectManager strip = StripOf(0);
			Assert.Equal("", g.getNewLandmarkID());
			Assert.Equal(-700f, strip.transform.localPosition.x, 1);
			Host.Run(5f);
			// The carrier reaches 1500 for level 16, and the stage window opens.
			Assert.Equal(1500f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void M11_PinchShrinksTheOpenMapAndTheWheelBringsItBack()
		{
			EnterMap(m => m["puzzle_level"] = N(7));
			// A pinch on the gallery, with no map open, leaves the next map at its own size.
			Host.Touch(new Vector2(160, 640), new Vector2(200, 0), 10, new Vector2(560, 640), new Vector2(-200, 0));
			Host.Run(1f);
			Gallery.SetupThumbnailZoom();
			Host.Run(2f);
			Transform strip = StripOf(0).transform;
			Assert.Equal(1f, strip.localScale.x, 3);
			// The same pinch with a map open shrinks the strip to somewhere between 0.5 and 0.9.
			Host.Touch(new Vector2(160, 640), new Vector2(200, 0), 10, new Vector2(560, 640), new Vector2(-200, 0));
			Host.Run(1f);
			Assert.InRange(strip.localScale.x, 0.5f, 0.9f);

			// A negative scroll wheel axis restores the strip to full size.
			Input.Axes["Mouse ScrollWheel"] = -1f;
			Host.Run(1.5f);
			Assert.Equal(1f, strip.localScale.x, 3);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M12_FriendFramesAndLandmarksFollowTheLevels()
		{
			EnterMap(m => {
				m["puzzle_level"] = N(12);
				// Random IDs keep the five friends distinct. The four at level 3 appear on the
				// first map and the one at level 25 on the next map.
				m["friends"] = JSON.Parse("[" + string.Join(",", Array.ConvertAll(new[] { 3, 3, 3, 3, 25 }, l =>
					"{\"mem_no\":\"" + Guid.NewGuid().ToString("N") + "\",\"name\":\"F\",\"level\":" + l + ",\"fb_id\":\"" + Guid.NewGuid() + "\"}")) + "]");
			});
			Host.Run(0.5f);
			Assert.Equal(4, Preview(0).friendFrameContainer.transform.childCount);
			Assert.Equal("3", Preview(0).friendFrameContainer.GetComponentInChildren<FriendFrameManager>().friendLevelNo.Text);
			Assert.Equal(1, Preview(1).friendFrameContainer.transform.childCount);

			Gallery.SetupThumbnailZoom();
			Host.Run(2f);
			Assert.Equal(3, GameObject.Find("PassportPrefab003").transform.childCount);
			FriendFrameNguiManager first = GameObject.Find("friendFrame3").GetComponent<FriendFrameNguiManager>();
			// Showing the frames fans the duplicate frames out to x 105 and 220.
			first.showhideFrame();
			Host.Run(0.5f);
			Assert.Equal(105f, first.dupFrames[0].transform.localPosition.x, 1);
			Assert.Equal(220f, first.dupFrames[1].transform.localPosition.x, 1);
			ScrollObjectManager strip = StripOf(0);
			// With the player at level 12, landmark 1 and bonus 1 show, while landmark 2 and bonus
			// 2 stay hidden.
			Assert.True(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.False(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.True(strip.bonusObject[1].activeSelf);
			Assert.False(strip.bonusObject[2].activeSelf);
			AssertNoScriptErrors();
		}
	}
}
