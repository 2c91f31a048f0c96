/*
 * Covers start-up and system behaviour: logo and loading screens, persistent managers, language
 * choice, maintenance and update gates, terms, Facebook login, member login, notices, daily check,
 * settings, help pages, resume checks, scene loads, rewarded ads, picture caching and two small
 * animation scripts. Start-up tests call Serve or StartGame to point AppConfig.ServerURL at
 * GameServer; map tests call Restore before EnterMap. Dispose calls Restore again, so static
 * settings a test changes do not reach the next test. Time moves only through Host.Run or
 * Host.Tick, so every step waits for its coroutine or animation before asserting.
 */
using System;
using System.IO;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class SystemJobTests : EngineTest
	{
		/// <summary>
		/// Static shorthand, read fresh each time so a replaced GameStateManager would be seen.
		/// </summary>
		static GameStateManager G { get { return GameStateManager.instance; } }
		/// <summary>
		/// Captured once when the type loads; Picture redirects the cache path and Restore puts
		/// this value back.
		/// </summary>
		static readonly string cachePath = Application.temporaryCachePath;

		// The server stand-in and the scenes the start reaches, with the default answers and settings.
		static void Serve()
		{
			// Defaults are reset before the server starts, so it answers with the default version
			// and no maintenance.
			Restore();
			AppConfig.ServerURL = GameServer.Start();
			Scenes.Register();
		}

		// The shared settings these tests change, back to their defaults for the next test.
		static void Restore()
		{
			// Both versions equal means neither the optional nor the forced update popup appears.
			GameServer.Version = GameServer.MinVersion = "1.0.0";
			GameServer.Maintenance = false;
			GameServer.Notices.Clear();
			GameServer.DailyCoupon = "";
			// A reachable network keeps the resume check from opening the no-connection popup.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.systemLanguage = SystemLanguage.English;
			Application.temporaryCachePath = cachePath;
			Language.SwitchLanguage(LanguageCode.EN);
			// Logging out and clearing cancelled dialogs and the picture URL undoes S06, S11 and
			// the gift test's login.
			FB.LogOut();
			FB.DialogsCancelled = false;
			FB.LocalUser.pictureUrl = "";
			// Granted is the default; S15 switches it to Declined for its second half.
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Granted;
		}

		public override void Dispose()
		{
			// Restores before the base disposal, so the defaults are in place before the next
			// test's setup.
			Restore();
			base.Dispose();
		}

		/// <summary>
		/// Managers are built only after the server address and scenes are registered.
		/// </summary>
		static void StartGame() { Serve(); Scenes.BuildManagers(); }

		// The logo's load of the loading screen.
		static LoadingManager Loading()
		{
			// The 0.2 s run gives LoadingManager time to set its instance and apply the language.
			SceneManager.LoadScene("postLoading");
			Host.Run(0.2f);
			return LoadingManager.instance;
		}

		// A new member registers and logs in, as the start button does; returns the member number.
		static string LogIn()
		{
			// Runs the registration coroutine on ServerDataManager; after 0.5 s the new member
			// number is read back from GameStateManager.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.registerJoyMember());
			Host.Run(0.5f);
			return G.getKakaoUserID();
		}

		/// <summary>
		/// Runs the opening action, waits one second, then finds the popup by name. GameObject.Find
		/// returns null when nothing matches, so GetComponent then throws.
		/// </summary>
		static T Open<T>(Action open, string name) where T : Component
		{
			open();
			Host.Run(1f);
			return GameObject.Find(name).GetComponent<T>();
		}

		// A picture file the size of a PNG header (64x32), at an address long enough for the loaders.
		static string Picture(string name)
		{
			// A fresh Guid folder per call keeps pictures from different tests apart. Pointing the
			// cache path into that folder means the cache checks see only this test's files.
			string dir = Path.Combine(Path.GetTempPath(), "system-job-tests-pictures", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.temporaryCachePath = Path.Combine(dir, "cache");
			Directory.CreateDirectory(Application.temporaryCachePath);
			// Written unchanged as the whole file; the tests expect a texture 64 wide from it.
			byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 64, 0, 0, 0, 32 };
			File.WriteAllBytes(Path.Combine(dir, name), png);
			// Returned as an absolute file URI so it can be used as a picture URL.
			return new Uri(Path.Combine(dir, name)).AbsoluteUri;
		}

		[Fact]
		public void S01_LogoFadesShowsTheCubeAndLoadsTheLoadingScene()
		{
			Serve();
			Scenes.BuildFirstScene();
			var logo = Object.FindObjectOfType<LogoManager>();
			var store = GameStateManager.instance;
			// At 1.5 s the logo is mid-fade with the cube hidden, and by 1.9 s the cube shows. By
			// 3.2 s the loading scene is current, the logo object is gone, and the same
			// GameStateManager survived the scene load.
			Host.Run(1.5f);
			Assert.InRange(logo.BG_Logo.alpha, 0.1f, 0.79f);
			Assert.False(logo.LogoCubeBG.activeSelf);
			Host.Run(0.4f);
			Assert.True(logo.LogoCubeBG.activeSelf);
			Host.Run(1.3f);
			Assert.Equal("postLoading", Host.CurrentScene);
			Assert.True(logo == null);
			Assert.False(LoadingManager.instance == null);
			Assert.Same(store, GameStateManager.instance);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S02_PersistentServicesStaySingleAcrossSceneLoads()
		{
			StartGame();
			Host.Tick(0f);
			Component[] first = { G, SceneCallManager.instance, ServerDataManager.instance, FacebookManager.instance,
				SoundManager.instance, LevelMusicManager.instance, FGLManager.instance };
			// A second BuildManagers plus a scene load must still leave exactly one of each first
			// instance once the member reaches the map.
			Scenes.BuildManagers();
			Host.Tick(0f);
			SceneManager.LoadScene("postLoading");
			Host.Tick(0f);
			string member = LogIn();
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			foreach (Component c in first)
			{
				Assert.False(c == null);
				Assert.Same(c, Assert.Single(Object.FindObjectsOfType(c.GetType())));
			}
			// The push registration id must be set and saved on the member's server record during
			// login.
			Assert.NotEqual("", SceneCallManager.instance.GCM_REGID);
			Assert.Equal(SceneCallManager.instance.GCM_REGID, GameServer.Member(member)["gcm_regid"].Value);
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			Assert.False(Screen.autorotateToPortrait);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S03_LanguageFromTheDeviceThenChangedInSettings()
		{
			StartGame();
			// The device reports Japanese before the loading scene starts, giving language index 4
			// and the second logo.
			Application.systemLanguage = SystemLanguage.Japanese;
			var loading = Loading();
			Assert.Equal(4, G.getLang());
			Assert.Equal("ゲームスタート", loading.LB_Restart.text);
			Assert.True(loading.GameLogo[1].activeSelf && !loading.GameLogo[0].activeSelf);

			loading.checkStartGame();
			Host.Run(0.5f);
			var settings = Open<PopUpSettingController>(MapGUIControl.instance.ShowSettingMenu, "Container_Setting");
			settings.openLangSelect();
			Host.Tick(0f);
			var select = Object.FindObjectOfType<PopUpLangaugeSelect>();
			Assert.True(select.CHECK_LANGS[4].activeSelf);
			// Picking index 1 updates the settings label at once. After 0.2 s the loading scene
			// reloads in that language with the first logo.
			select.changeLangauge(1);
			Assert.Equal("한국어", settings.LB_LangSelected.text);
			Host.Run(0.2f);
			Assert.Equal("postLoading", Host.CurrentScene);
			Assert.Equal(1, G.getLang());
			Assert.Equal("게임 시작", LoadingManager.instance.LB_Restart.text);
			Assert.True(LoadingManager.instance.GameLogo[0].activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S04_MaintenanceAndUpdateGateTheLoadingScreen()
		{
			StartGame();
			GameServer.Maintenance = true;
			// The "|" in WorkTime is shown as " ~ ", and the content text names the end time.
			GameServer.WorkTime = "10:00|12:00";
			Loading();
			Host.Run(0.5f);
			var maintenance = Object.FindObjectOfType<PopUpMaintenance>();
			Assert.Equal("10:00 ~ 12:00", maintenance.LB_Time.text);
			Assert.Contains("12:00", maintenance.LB_Content.text);
			// Cleared first so only this close can set it.
			Application.QuitCalled = false;
			maintenance.closeAlarmDialog();
			Host.Run(0.5f);
			Assert.True(Application.QuitCalled);

			GameServer.Maintenance = false;
			// The server version is raised while the minimum stays 1.0.0, so the update popup
			// offers a cancel. Notice records are filled only after cancel is pressed.
			GameServer.Version = "1.1.0";
			GameServer.Notices.Add(new[] { "http://example.com/notice.png", "" });
			SceneManager.LoadScene("postLoading");
			Host.Run(0.7f);
			var update = Object.FindObjectOfType<PopUpGameUpdate>();
			Assert.Equal(GameServer.StoreURL, update.openStoreURL);
			Assert.Equal(Language.Get("T_UPDATEDESC"), update.LB_Desc.text);
			Assert.Empty(G.getNoticeRecords());
			update.cancelUpdate();
			Host.Run(1.1f);
			Assert.Single(G.getNoticeRecords());
			Assert.True(update == null);

			// Raising the minimum too makes the update forced: no cancel label, and closing opens
			// the store address.
			GameServer.MinVersion = "1.1.0";
			SceneManager.LoadScene("postLoading");
			Host.Run(0.7f);
			update = Object.FindObjectOfType<PopUpGameUpdate>();
			Assert.Null(update.LB_Cancel);
			update.closeAlarmDialog();
			Host.Run(0.3f);
			Assert.Equal(GameServer.StoreURL, Application.OpenedURLs[Application.OpenedURLs.Count - 1]);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S05_TermsAndPrivacyBoxesLinksAndAgreement()
		{
			StartGame();
			var loading = Loading();
			loading.checkTerms();
			loading.checkPrivacy();
			Assert.True(loading.UI_CheckTerms.activeSelf && loading.UI_CheckPrivacy.activeSelf);
			// checkTerms toggles its box, so a second call clears it while privacy stays checked.
			loading.checkTerms();
			Assert.False(loading.UI_CheckTerms.activeSelf);
			loading.openTermsURL();
			Assert.EndsWith("termsofuse.html", Application.OpenedURLs[Application.OpenedURLs.Count - 1]);
			loading.openPrivacyURL();
			Assert.EndsWith("privacypolicy.html", Application.OpenedURLs[Application.OpenedURLs.Count - 1]);
			loading.openGameAgree();
			Host.Run(0.4f);
			// The agreement popup is a clone under UI Root; after 0.4 s its scale-in has reached
			// full size.
			Transform agree = GameObject.Find("UI Root").transform.Find("PopUp_GameAgree(Clone)");
			Assert.Equal(Vector3.one, agree.localScale);
			Assert.Equal(Language.Get("MSG_GAMEAGREE"), agree.GetComponent<PopUpCommon>().LB_Desc.text);
			agree.GetComponent<PopUpCommon>().closePopUp();
			Host.Run(0.4f);
			Assert.True(agree == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S06_FacebookLoginAndLogoutOnTheLoadingScreen()
		{
			StartGame();
			var loading = Loading();
			// A cancelled dialog leaves the button on Login and the user logged out.
			FB.DialogsCancelled = true;
			loading.callFBLogin();
			Host.Run(0.2f);
			Assert.Equal("Login", loading.LB_Login.text);
			Assert.False(FB.IsLoggedIn);

			FB.DialogsCancelled = false;
			loading.callFBLogin();
			Host.Run(0.2f);
			// A successful login copies the Facebook id and name into GameStateManager and sets
			// connected to 100. Pressing again logs out, giving id "-" and connected -1.
			Assert.Equal("Logout", loading.LB_Login.text);
			Assert.True(loading.FBLoginCollider.enabled);
			Assert.False(loading.UIProcessing.activeSelf);
			Assert.Equal(FB.LocalUser.id, G.getFBUserID());
			Assert.Equal(FB.LocalUser.name, G.getFBName());
			Assert.Equal(100, G.getFBConnected());

			loading.callFBLogin();
			Host.Run(0.2f);
			Assert.Equal("Login", loading.LB_Login.text);
			Assert.Equal("-", G.getFBUserID());
			Assert.Equal(-1, G.getFBConnected());
			AssertNoScriptErrors();
		}

		[Fact]
		public void S07_NewAndReturningMemberLogInAndReachTheMap()
		{
			StartGame();
			Loading().checkStartGame();
			Host.Run(0.5f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			string no = G.getKakaoUserID();
			// A new member gets a 17-character number, kept encrypted as the member id; decrypting
			// yields the same number once trailing NUL characters are trimmed.
			Assert.Equal(17, no.Length);
			Assert.Equal(no, SecurityUtility.DecryptData(G.getJoyMemberID()).TrimEnd('\0'));
			Assert.Equal(SceneCallManager.instance.GCM_REGID, GameServer.Member(no)["gcm_regid"].Value);
			Assert.Equal(5, G.getHeartNowCount());
			Assert.Equal(10, G.getMyPlanetSector());

			// Editing the server record and logging in again proves a returning member loads coin,
			// level and daily count from the server.
			GameServer.Member(no)["coin"] = "500";
			GameServer.Member(no)["puzzle_level"] = "7";
			GameServer.Member(no)["daily_count"] = "3";
			SceneManager.LoadScene("postLoading");
			Host.Run(0.2f);
			LoadingManager.instance.checkStartGame();
			Host.Run(0.5f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			Assert.Equal(no, G.getKakaoUserID());
			Assert.Equal(500, G.getCoin());
			Assert.Equal(7, G.getMyPuzzleLevel());
			Assert.Equal(3, G.getDailyCheckCount());
			AssertNoScriptErrors();
		}

		[Fact]
		public void S07_LoginTheServerRefusesOpensNoConnectionAndRestartsTheLoadingScene()
		{
			StartGame();
			// Stores an encrypted member id that the server refuses. The no-connection popup opens
			// and the start button hides; closing it reloads the loading scene with a new
			// LoadingManager.
			G.setJoyMemberID(SecurityUtility.EncryptData("99999999999999999"));
			var loading = Loading();
			loading.checkStartGame();
			Host.Run(0.7f);
			var noConnect = GameObject.Find("UI Root/UI_NoConnect").GetComponent<PopUpCommon>();
			Assert.Equal(Language.Get("POPUP_100"), noConnect.LB_Desc.text);
			Assert.False(loading.gameStart.activeSelf);
			noConnect.closePopUp();
			Host.Run(0.3f);
			Assert.Equal("postLoading", Host.CurrentScene);
			Assert.True(loading == null);
			Assert.True(LoadingManager.instance.gameStart.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S08_NoticesShowOneAfterAnotherThenTheMapOpens()
		{
			Restore();
			// Each Picture call redirects the cache path, so both notices share the second call's
			// cache folder.
			string first = Picture("notice1.png"), second = Picture("notice2.png");
			GameServer.Notices.Add(new[] { first, "http://example.com/event" });
			GameServer.Notices.Add(new[] { second, "" });
			EnterMap();
			Assert.Equal(2, G.getNoticeRecords().Count);
			Host.Run(1.5f);
			var notice = Object.FindObjectOfType<PopupNoticeManager>();
			// The first notice's picture loads at width 64 and is written to the cache under its
			// file name.
			Assert.Equal(64, notice.NoticeImg.GetComponent<UITexture>().mainTexture.width);
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "notice1.png")));
			notice.openNoticeURL();
			Assert.Equal("http://example.com/event", Application.OpenedURLs[Application.OpenedURLs.Count - 1]);
			// The no-show box is checked on the first notice only. After both are closed the
			// records are empty, and fetching again in this run leaves them empty.
			notice.checkNoShow();
			notice.closeWindow();
			Host.Run(1.6f);
			Assert.True(notice == null);
			notice = Object.FindObjectOfType<PopupNoticeManager>();
			Assert.Equal(second, notice.NoticeImg.url);
			notice.closeWindow();
			Host.Run(0.2f);
			Assert.Empty(G.getNoticeRecords());
			Assert.True(MapGUIControl.instance.Container_Guage.activeSelf);
			Assert.False(MapGUIControl.instance.Container_Modal.activeSelf);

			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.getGameNoticeData());
			Host.Run(0.2f);
			Assert.Empty(G.getNoticeRecords());
			AssertNoScriptErrors();
		}

		[Fact]
		public void S09_DailyCheckStampsTodaysRewardAndShowsTheCoupon()
		{
			Restore();
			GameServer.DailyCoupon = "CPN-7";
			string no = EnterMap(m => {
				// operation[0] set to 1 with daily_until nine days ahead makes the daily check
				// open on entering the map.
				m["operation"][0] = N(1);
				m["daily_until"] = N(int.Parse(DateTime.Now.AddDays(9).ToString("yyyyMMdd")));
			});
			Host.Run(2f);
			var daily = GameObject.Find("Container_DailyCheck").GetComponent<PopUpDailyCheckController>();
			Assert.Equal("Y", G.getDailyCheckToday());
			Assert.Equal(1, G.getDailyCheckCount());
			Assert.Equal(1, G.getMyPuzzleItem(1));
			Assert.Equal(1, GameServer.Member(no)["daily_count"].AsInt);
			Assert.True(daily.Reward_Stamp[0].activeSelf);
			Assert.Equal("CPN-7", daily.LB_CouponNo.text);
			var reward = GameObject.Find("Popup_DailyReward").GetComponent<PopUpCheckComplete>();
			Assert.True(reward.UI_Reward[0].activeSelf);
			// The close button stays disabled while the reward popup is up and is enabled again as
			// soon as it closes.
			Assert.False(daily.BTN_Close.GetComponent<BoxCollider>().enabled);

			reward.closePopUp();
			Assert.True(daily.BTN_Close.GetComponent<BoxCollider>().enabled);
			daily.closeWindow();
			Host.Run(1f);
			Assert.True(daily == null);
			Assert.True(MapGUIControl.instance.Container_Guage.activeSelf);
			AssertNoScriptErrors();
		}

		// The invite was already shown in this run: closing the daily check gives the map back.
		[Fact]
		public void S09_ClosingTheDailyCheckAfterTheInviteWasSeenGivesTheMapBack()
		{
			Restore();
			EnterMap(m => {
				// Runs before login, so the invite counts as already seen. operation[1] would
				// otherwise bring the friend popup after the daily check.
				G.checkfriendInviteEvent();
				m["operation"][0] = N(1);
				m["operation"][1] = N(1);
				m["daily_until"] = N(int.Parse(DateTime.Now.AddDays(9).ToString("yyyyMMdd")));
			});
			Host.Run(2f);
			GameObject.Find("Popup_DailyReward").GetComponent<PopUpCheckComplete>().closePopUp();
			GameObject.Find("Container_DailyCheck").GetComponent<PopUpDailyCheckController>().closeWindow();
			Host.Run(1f);
			Assert.True(MapGUIControl.instance.Container_Guage.activeSelf);
			Assert.False(MapGUIControl.instance.Container_Modal.activeSelf);
			Assert.Null(GameObject.Find("Container_Friend"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void S11_SettingsTogglesLogoutAndWithdrawal()
		{
			Restore();
			string no = EnterMap();
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			var settings = Open<PopUpSettingController>(MapGUIControl.instance.ShowSettingMenu, "Container_Setting");
			Assert.Equal("Logout", settings.LB_Logout.text);
			// Trailing NUL characters are trimmed before comparing, as with the decrypted id in
			// S07.
			Assert.Equal("User No. : " + no, settings.LB_KakaoUserNo.text.TrimEnd('\0'));
			Assert.True(settings.UI_CheckMusic[0].activeSelf);

			// Music option 0 mutes the level music at once. Turning push off reaches the server
			// record after 0.1 s.
			settings.setMusicOption(0);
			Assert.Equal(0, G.getSettingMusic());
			Assert.Equal(0f, LevelMusicManager.instance.GetComponent<AudioSource>().volume);
			settings.setKakaoAlarmOption(0);
			Assert.True(settings.UI_CheckKakaoAlarm[1].activeSelf);
			settings.setPushAlarmOption(0);
			Host.Run(0.1f);
			Assert.Equal(0, GameServer.Member(no)["push_yn"].AsInt);

			// Option 1 opens the logout confirmation, which logs out of Facebook and sets the
			// label back to Login.
			settings.ShowConfirmPopUp(1);
			Host.Run(0.3f);
			var confirm = GameObject.Find("Popup_SettingConfrim").GetComponent<PopUpAlarmSetting>();
			Assert.Equal(Language.Get("SETTING_LOGOUT"), confirm.LB_Desc.text);
			confirm.LogoutWithdrawalGame();
			Host.Run(0.7f);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("Login", settings.LB_Logout.text);
			Assert.Equal("-", G.getFBUserID());

			// Option -100 opens the withdrawal confirmation. Confirming deletes the server member,
			// clears the stored id to "-" and returns to the loading scene.
			settings.ShowConfirmPopUp(-100);
			Host.Run(0.3f);
			GameObject.Find("Popup_SettingConfrim").GetComponent<PopUpAlarmSetting>().LogoutWithdrawalGame();
			Host.Run(0.5f);
			Assert.Null(GameServer.Member(no));
			Assert.Equal("-", G.getJoyMemberID());
			Assert.Equal("postLoading", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S12_HowToPlayPagesWrapAndCloseBackToTheMap()
		{
			Restore();
			EnterMap();
			var map = MapGUIControl.instance;
			Open<PopUpSettingController>(map.ShowSettingMenu, "Container_Setting").openHowToPlay();
			Host.Run(0.5f);
			var help = GameObject.Find("PopUPHowToPlay").GetComponent<PopUpHowToPlay>();
			// Seventeen pages: next from page 1 gives 2, and prev twice wraps from 1 back to 17,
			// showing only the last page object.
			Assert.Equal("1/17", help.LB_PageNo.text);
			Assert.Equal(Language.Get("T_HOWTOTITLE_0"), help.LB_TitlePage[0].text);
			Assert.True(help.PageObjects[0].activeSelf && !help.PageObjects[1].activeSelf);
			Assert.True(map.Container_Modal.activeSelf);
			help.toNext();
			Assert.Equal("2/17", help.LB_PageNo.text);
			help.toPrev();
			help.toPrev();
			Assert.Equal("17/17", help.LB_PageNo.text);
			Assert.True(help.PageObjects[16].activeSelf && !help.PageObjects[0].activeSelf);
			help.closePopUp();
			Host.Run(1.6f);
			Assert.True(help == null);
			Assert.False(map.Container_Modal.activeSelf);
			Assert.True(map.Container_Guage.activeSelf);

			// The shop's help (Roy's page) is the same popup: a second one does not open, and Escape closes it.
			map.openPopUpHowToPlayRoy();
			// Opening the general help while Roy's page is up leaves a single PopUpHowToPlay.
			map.openPopUpHowToPlay();
			Host.Tick(0f);
			Assert.Single(Object.FindObjectsOfType<PopUpHowToPlay>());
			// The key is queued, then one frame is ticked so the Escape handling runs once. It
			// closes the help and opens the quit popup.
			Input.KeysDown.Add(KeyCode.Escape);
			Host.Tick(Host.FrameTime);
			Assert.Empty(Object.FindObjectsOfType<PopUpHowToPlay>());
			Assert.NotNull(GameObject.Find("PopupToQuit"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void S13_ResumeChecksTheConnectionAndALostOneOffersARestart()
		{
			Restore();
			EnterMap();
			// A pause and resume always shows the network check; while reachable it disappears
			// within 0.7 s.
			Host.Pause(true);
			Host.Pause(false);
			Assert.NotNull(GameObject.Find("UI_NetworkCheck"));
			Host.Run(0.7f);
			Assert.Null(GameObject.Find("UI_NetworkCheck"));

			// With no network, the no-connection popup opens as a child of the network check.
			// Reachability is restored before closing it so the restart can reach the loading
			// scene.
			Application.internetReachability = NetworkReachability.NotReachable;
			Host.Pause(true);
			Host.Pause(false);
			Host.Run(1.6f);
			GameObject noConnect = GameObject.Find("UI_NoConnect");
			Assert.Equal("UI_NetworkCheck", noConnect.transform.parent.name);
			Assert.Equal(Language.Get("POPUP_100"), noConnect.GetComponent<PopUpCommon>().LB_Desc.text);

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			noConnect.GetComponent<PopUpCommon>().closePopUp();
			Host.Run(0.3f);
			Assert.Equal("postLoading", Host.CurrentScene);
			Assert.True(MapGUIControl.instance == null);
			Assert.False(LoadingManager.instance == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S14_SceneChangesBehindTheLoadingOverlay()
		{
			Restore();
			EnterMap();
			var scenes = SceneCallManager.instance;
			var root = GameObject.Find("UI Root");
			var gallery = MapGUIControl.instance.UniFlowGalleryObj;
			MapGUIControl.instance.LoadMyPlanet();
			// The loading overlay appears at once. By 0.15 s the gallery and UI root are hidden,
			// and one tick later myPlanet is current and the overlay is gone.
			Assert.NotNull(GameObject.Find("loadingGUI"));
			Host.Run(0.15f);
			Assert.False(gallery.activeSelf || root.activeSelf);
			Host.Tick(0f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			Assert.Null(GameObject.Find("loadingGUI"));

			Assert.Equal("PLANET", G.getCurrentScene());
			// An additive load keeps myPlanet current on the first tick behind a cloned overlay;
			// the loading scene takes over after 0.2 s.
			scenes.StartCoroutine(scenes.LoadALevelAdditive("postLoading"));
			Host.Tick(0f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			Assert.NotNull(GameObject.Find("loadingGUI(Clone)"));
			Host.Run(0.2f);
			Assert.Equal("postLoading", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		// Out of hearts at the stage window: a watched ad gives a heart, a closed one says so.
		[Fact]
		public void S15_RewardedAdGivesAHeartOrOpensTheFailedPopup()
		{
			Restore();
			// Zero hearts makes checkHeartAndPlay open the out-of-heart popup instead of starting
			// a stage.
			string no = EnterMap(m => m["heart_count"] = N(0));
			MapGUIControl.instance.openShortCutPuzzleStarting();
			Host.Run(1f);
			GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().checkHeartAndPlay();
			Host.Run(1.2f);
			var outOfHeart = GameObject.Find("PopUp_OutOfHeart").GetComponent<PuzzleOutOfHeartManager>();
			// A granted ad adds one heart on client, server and gauge, raises the ad heart count
			// to 1 and closes the modal background.
			outOfHeart.showRewardAd();
			Host.Run(1f);
			Assert.Equal(1, G.getHeartNowCount());
			Assert.Equal(1, G.getAdHeartCount());
			Assert.Equal(1, GameServer.Member(no)["heart_count"].AsInt);
			Assert.Equal("1", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			Assert.False(outOfHeart.Modal_BG.activeSelf);

			// A declined ad opens popup 810, destroys the out-of-heart popup and leaves the map
			// modal up with hearts still at 1.
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Declined;
			outOfHeart.showRewardAd();
			Host.Run(1f);
			var failed = GameObject.Find("PopupADReward").GetComponent<PopUpCommon>();
			Assert.Equal(Language.Get("POPUP_810"), failed.LB_Desc.text);
			Assert.True(outOfHeart == null);
			Assert.True(MapGUIControl.instance.Container_Modal.activeSelf);
			Assert.Equal(1, G.getHeartNowCount());
			AssertNoScriptErrors();
		}

		// A friend's picture on the map: the gallery's frame downloads it and keeps it, the rolling map's frame
		// takes it from the cache.
		[Fact]
		public void S16_RemotePictureIsShownThenLoadedFromTheCache()
		{
			Restore();
			string url = Picture("profile.png");
			EnterMap(m => {
				m["puzzle_level"] = N(7);
				m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":3,\"fb_id\":\"201\",\"pic_url\":\"" + url + "\"}]");
			});
			Host.Run(0.5f);
			var gallery = MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>();
			var frame = gallery.objectSubList[0].GetComponent<MainMapControl>().friendFrameContainer.GetComponentInChildren<FriendFrameManager>();
			Assert.Equal(64, frame.friendProfileImg.GetComponent<Renderer>().material.mainTexture.width);
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "profile.png")));

			// Deleting the source after the first load means the rolling map's frame can only get
			// its picture from the cache.
			File.Delete(new Uri(url).LocalPath);
			gallery.SetupThumbnailZoom();
			Host.Run(2f);
			var texture = GameObject.Find("friendFrame3").GetComponent<FriendFrameNguiManager>().friendProfileImgN.GetComponent<UITexture>();
			Assert.Equal(64, texture.mainTexture.width);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S16_AFailedPictureDownloadIsNotCached()
		{
			Restore();
			string url = Picture("profile.png");
			// The source is removed before the map loads, so the download fails and no cache file
			// may be written.
			File.Delete(new Uri(url).LocalPath);
			EnterMap(m => {
				m["puzzle_level"] = N(7);
				m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":3,\"fb_id\":\"201\",\"pic_url\":\"" + url + "\"}]");
			});
			Host.Run(0.5f);
			MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().SetupThumbnailZoom();
			Host.Run(2f);
			Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "profile.png")));
			AssertNoScriptErrors();
		}

		[Fact]
		public void S19_AnimateBlinkingShowsAndHidesOnItsDurations()
		{
			// Durations 2 and 0.5: visible at 1.9 s, hidden at 2.1 s, visible again at 2.6 s.
			var blink = Make<animateBlinking>(setup: b => b.showDuration = new[] { 2f, 0.5f });
			Host.Tick(0f);
			Assert.True(blink.cellSprite.activeSelf);
			Host.Run(1.9f);
			Assert.True(blink.cellSprite.activeSelf);
			Host.Run(0.2f);
			Assert.False(blink.cellSprite.activeSelf);
			Host.Run(0.5f);
			Assert.True(blink.cellSprite.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S19_FadeOutDestroyDriftsFadesAndDestroysOnTheClock()
		{
			var fade = Make<tk2dFadeOutDestroy>();
			Host.Tick(0f);
			float startY = fade.transform.localPosition.y;
			// Over one second the sprite rises and fades; at 0.6 s it has moved 0.4 to 0.8 up with
			// alpha 0.3 to 0.8, and by 1.4 s it is destroyed.
			fade.spriteMoveFadeOut(1f);
			Host.Run(0.6f);
			Assert.InRange(fade.transform.localPosition.y - startY, 0.4f, 0.8f);
			Assert.InRange(fade.assignSprite.color.a, 0.3f, 0.8f);
			Host.Run(0.8f);
			Assert.True(fade == null);
			AssertNoScriptErrors();
		}
	}
}
