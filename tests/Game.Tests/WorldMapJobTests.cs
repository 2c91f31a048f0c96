using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldMapJobTests : EngineTest
	{
		MapGUIControl map;
		UniflowGallery gallery;
		Action<MapGUIControl> sceneSetup;
		GameStateManager g { get { return GameStateManager.instance; } }

		static JSONNode N(int v) { return JSON.Parse(v.ToString()); }

		// The first scene's managers, the game server and a member logged in through loginService, whose
		// load of "mainMapSelect" builds the map scene; `before` sets what a previous scene left in the store.
		string Login(Action<JSONObject> record = null, Action before = null)
		{
			AppConfig.ServerURL = GameServer.Start();
			string no = GameServer.AddMember();
			GameServer.Member(no)["tutorial"] = N(99);
			record?.Invoke(GameServer.Member(no));
			Make<GameStateManager>("GameStateManager");
			Make<SoundManager>("SoundManager");
			Make<LevelMusicManager>("LevelMusicManager");
			Make<SceneCallManager>("SceneCallManager", s => s.popupNoConnect = Prefab<PopUpCommon>("UI_NoConnect").gameObject);
			Make<ServerDataManager>("ServerDataManager");
			Make<FacebookManager>("FacebookManager");
			Make<FGLManager>("FGLManager");
			g.setMapLoadFromPuzzle(false);
			g.setCarrierMoveForward(false);
			g.setNextStartingPopup(false);
			g.setOpenTicketFromAgency(false);
			g.setNowRollingMapID(0);
			g.setOpenedRollingMapID(0);
			g.setMessageCount(0);
			g.setNewLandmarkID(string.Empty);
			g.setNoticeRecordsNull();
			before?.Invoke();
			Host.RegisterScene("mainMapSelect", MapScene);
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			for (int i = 0; i < 300 && Host.CurrentScene != "mainMapSelect"; i++) Host.Tick(Host.FrameTime);
			Host.Tick(Host.FrameTime);
			return no;
		}

		void MapScene()
		{
			new GameObject("UI Root");
			Make<RollingMapManager>(null, r => r.scrollingObject = r.scrollingView = null);
			foreach (string b in new[] { "BTN_SubMenu", "BTN_Guage", "BTN_Friends", "BTN_Message", "BTN_Setting", "BTN_Shop", "BTN_R1_Close" }) Button(b, null);
			Button("BTN_MyPlanet", new GameObject("Align_RightTop").transform);
			Transform bottom = new GameObject("Align_RightBottom").transform;
			Button("BTN_MyPuzzle", bottom);
			Button("BTN_QuestBox", bottom);
			gallery = Gallery(2);
			map = Make<MapGUIControl>(null, c => {
				c.Title_Quest = c.Title_Puzzle = c.Title_Planet = c.Title_SaleEvent = c.Title_FriendMake = new GameObject[0];
				c.UniFlowGalleryObj = gallery.gameObject;
				Add<MessageComeupManager>(c.Icon_MessageComeup);
				Add<BonusQuestManager>(c.Icon_BonusQ);
				c.Container_Modal.AddComponent<UIPanel>();
				c.SubMenu_BTN.AddComponent<UISprite>();
				c.effectLandmarkComeOut.AddComponent<ParticleSystem>();
				c.friendFrameTk2dPrefab = Prefab<FriendFrameManager>("FrameTk2d", f => {
					GameObject img = Child(f, "Img");
					img.AddComponent<tk2dSprite>();
					f.friendProfileImg = img.AddComponent<WWWTk2dSpriteF>();
				}).gameObject;
				c.friendFrameNguiPrefab = Prefab<FriendFrameNguiManager>("FrameNgui", f => {
					f.gameObject.AddComponent<UISprite>();
					f.dupFrames = new GameObject[0];
					f.friendProfileImgN = Tex(Child(f, "Img"));
				}).gameObject;
				sceneSetup?.Invoke(c);
			});
		}

		// The gallery with one thumbnail, preview and rolling map per world map.
		static UniflowGallery Gallery(int count)
		{
			Host.RegisterPrefab(UniflowGallery.mc_oZoomMaterialPath, new Material((Shader)null));
			GameObject thumb = Host.NewPrefab("Thumb");
			thumb.AddComponent<MeshRenderer>();
			Host.RegisterPrefab(UniflowGallery.mc_oThumbnailPrefabPath, thumb);
			GameObject back = Host.NewPrefab("Back");
			back.AddComponent<UniflowZoomBackground>();
			Host.RegisterPrefab(UniflowGallery.mc_oBackgroundPrefabPath, back);
			return Make<UniflowGallery>("prefab_UniflowGallery", u => {
				u.photoList = new List<Texture2D>();
				u.objectList = new List<GameObject>();
				u.objectSubList = new List<GameObject>();
				u.rollingMapList = new List<GameObject>();
				u.rollMapScrollObject = new List<GameObject>();
				u.rollMapScrollView = new List<GameObject>();
				u.rollMapPrefabList = new List<GameObject>();
				for (int id = 1; id <= count; id++)
				{
					u.photoList.Add(new Texture2D(4, 4));
					u.objectList.Add(Prefab<MainMapControl>("Map", c => {
						c.mapTitleUI = c.Title_Update = c.Title_TicketDone = c.Title_TicketReq = new GameObject[0];
						c.carrierPosition = Kids(c, "Pos", 4);
						c.mapLock.AddComponent<MapLockAnimate>();
					}).gameObject);
					u.objectList[id - 1].GetComponent<MainMapControl>().mainMapID = id;
					u.objectSubList.Add(null);
					GameObject rolling = new GameObject("RollingMap" + id);
					rolling.SetActive(false);
					GameObject view = Child(rolling.transform, "View");
					view.AddComponent<UIPanel>();
					view.AddComponent<UIScrollView>();
					ScrollObjectManager strip = Strip(id);
					strip.transform.SetParent(view.transform, false);
					u.rollingMapList.Add(rolling);
					u.rollMapScrollView.Add(view);
					u.rollMapScrollObject.Add(strip.gameObject);
					u.rollMapPrefabList.Add(Host.NewPrefab("Preview"));
				}
			});
		}

		// A rolling map's strip: 20 level markers 100 apart (PassportPrefab###), 4 landmarks, 3 bonus items.
		static ScrollObjectManager Strip(int id)
		{
			return Make<ScrollObjectManager>("Strip" + id, s => {
				s.puzzleMapID = id;
				s.UI_Title = new GameObject[0];
				s.UI_LMName = Array.ConvertAll(Kids(s, "Name", 4), k => k.AddComponent<UILabel>());
				s.carrierMovePoints = new GameObject[20];
				for (int j = 0; j < 20; j++)
				{
					s.carrierMovePoints[j] = Child(s, "PassportPrefab" + (20 * id - 19 + j).ToString("D3"));
					s.carrierMovePoints[j].transform.localPosition = new Vector3(100 * j, 0, 0);
				}
				s.PassportsAfterLM = new[] { s.carrierMovePoints[5], s.carrierMovePoints[10], s.carrierMovePoints[15] };
				foreach (GameObject p in s.PassportsAfterLM) p.AddComponent<PassportManager>();
				s.LandmarkObjects = Kids(s, "LM", 4);
				foreach (GameObject lm in s.LandmarkObjects) Add<LMAnimManager>(lm, a => a.Dot_Active = Kids(a, "Dot", 3));
				s.bonusObject = Kids(s, "Bonus", 3);
				foreach (GameObject b in s.bonusObject) b.SetActive(false);
			});
		}

		static T Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			T c = Host.NewPrefab(name).AddComponent<T>();
			Fill(c);
			setup?.Invoke(c);
			return c;
		}

		static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			Fill(c);
			setup?.Invoke(c);
			return c;
		}

		static GameObject[] Kids(Component parent, string name, int n)
		{
			var kids = new GameObject[n];
			for (int i = 0; i < n; i++) kids[i] = Child(parent, name + i);
			return kids;
		}

		static UILabel[] Labels(Component parent, int n) { return Array.ConvertAll(Kids(parent, "Label", n), k => k.AddComponent<UILabel>()); }

		static WWWUITextureF Tex(GameObject go)
		{
			go.AddComponent<UITexture>();
			return go.AddComponent<WWWUITextureF>();
		}

		static void Button(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.AddComponent<BoxCollider>();
			if (parent != null) go.transform.SetParent(parent, false);
		}

		static void Typing(params UILabel[] labels) { foreach (UILabel l in labels) l.gameObject.AddComponent<TypewriterEffect>(); }

		MainMapControl Preview(int i) { return gallery.objectSubList[i].GetComponent<MainMapControl>(); }

		ScrollObjectManager StripOf(int i) { return gallery.rollMapScrollObject[i].GetComponent<ScrollObjectManager>(); }

		// The store as a finished level leaves it for the map: back from the puzzle, the carrier moving on.
		Action FromPuzzle(int reached)
		{
			return () => {
				g.setMapLoadFromPuzzle(true);
				g.setCarrierMoveForward(true);
				g.setMyPuzzleStartAt(reached);
				g.setNextStartingPopup(true);
			};
		}

		static Action<JSONObject> Locked(int tickets, string sources, int cash = 0)
		{
			return m => {
				m["puzzle_level"] = N(21);
				m["puzzle_status"] = N(21);
				m["ticket_count"] = N(tickets);
				m["ticket_info"] = JSON.Parse(sources);
				m["cash"] = N(cash);
			};
		}

		static PopUpTicketManager TicketPopup()
		{
			return Prefab<PopUpTicketManager>("Ticket", t => {
				t.UI_TicketsGet = Kids(t, "Get", 3);
				t.UI_TicketsFriend = Kids(t, "Friend", 3);
				t.UI_TicketsAgency = Kids(t, "Agency", 3);
				t.UI_TicketsAD = Kids(t, "AD", 3);
				t.UI_TicketsBG = Kids(t, "BG", 3);
				t.profileImg = Array.ConvertAll(Kids(t, "Img", 3), Tex);
				t.BTN_Ticket = Kids(t, "BTN", 4);
				foreach (GameObject b in t.BTN_Ticket) b.AddComponent<BoxCollider>();
			});
		}

		PopUpTicketManager OpenTicketPopup()
		{
			map.StartCoroutine(map.openPopupTicketRequest(0f));
			Host.Run(0.5f);
			return PopUpTicketManager.instance;
		}

		[Fact]
		public void M01_GalleryOpensAnUnlockedMapIntoTheRollingMapAndClosesIt()
		{
			Login(m => m["puzzle_level"] = N(7));
			Host.Run(0.5f);
			Assert.False(Preview(0).mapLock.activeSelf);
			Assert.Equal("7", Preview(0).carrierLevelNo.Text);
			Assert.True(Preview(0).landmark01.activeSelf);
			Assert.False(Preview(0).landmark02.activeSelf);
			Assert.True(Preview(1).mapLock.activeSelf);
			Assert.False(Preview(1).Carrier.activeSelf);

			gallery.SetupThumbnailZoom();
			Host.Run(2f);
			ScrollObjectManager strip = StripOf(0);
			Assert.Same(strip.gameObject, RollingMapManager.instance.scrollingObject);
			Assert.True(gallery.rollingMapList[0].activeSelf);
			Assert.Equal(1f, gallery.rollingMapList[0].transform.localScale.x, 2);
			Assert.False(gallery.mapSelect.activeSelf);
			Assert.Equal(600f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.True(strip.LandmarkObjects[0].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.False(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.True(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkName.activeSelf);
			Assert.Equal("Gyeongbokgung", strip.UI_LMName[0].text);
			Assert.Equal(-700f, gallery.rollMapScrollView[0].transform.localPosition.x, 1);

			gallery.CloseThumbnailZoom();
			Host.Run(1f);
			Assert.False(gallery.rollingMapList[0].activeSelf);
			Assert.True(gallery.mapSelect.activeSelf);
			Assert.True(gallery.enabled);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M02_ReturnFromAClearedLevelMovesTheCarrierAndShowsTheBadges()
		{
			string no = Login(m => {
				m["puzzle_level"] = N(8);
				m["quest_lmdeco"] = JSON.Parse("[[\"LM_001_01\", 1]]");
			}, () => {
				FromPuzzle(8)();
				g.setMessageCount(2);
			});
			ScrollObjectManager strip = StripOf(0);
			Assert.True(gallery.rollingMapList[0].activeSelf);
			Assert.False(map.Container_MainUI.activeSelf);
			Assert.False(gallery.enabled);
			Assert.Equal(600f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.False(g.getCarrierMoveForward());
			Assert.False(g.getMapLoadFromPuzzle());
			Assert.True(map.Icon_MessageComeup.activeSelf);
			Assert.Equal("2", map.Icon_MessageComeup.GetComponent<MessageComeupManager>().LB_Count.text);
			Assert.False(map.Icon_ShopNew.activeSelf);

			Host.Run(3.5f);
			Assert.Equal(700f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));
			Assert.False(g.getNextStartingPopup());
			Assert.Equal("1", map.Icon_BonusQ.GetComponent<BonusQuestManager>().LB_Count.text);
			Assert.Equal(SceneCallManager.instance.GCM_REGID, GameServer.Member(no)["gcm_regid"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M03_MapWindowsFreezeTheGalleryAndTheQuitPopupQuits()
		{
			Application.QuitCalled = false;
			sceneSetup = c => c.Popup_QuitGame = Prefab<PopUpCommon>("Quit").gameObject;
			Login();
			map.ShowSettingMenu();
			Host.Run(0.5f);
			Assert.NotNull(GameObject.Find("Container_Setting"));
			Assert.True(gallery.mapModal.activeSelf && map.Container_Modal.activeSelf);
			Assert.False(gallery.enabled);
			map.ShowFriendMenu();
			Assert.Null(GameObject.Find("Container_Friend"));
			map.StartCoroutine(map.closeMapModal(0f));
			Host.Run(0.1f);
			Assert.True(gallery.enabled);
			Assert.False(gallery.mapModal.activeSelf || map.Container_Modal.activeSelf);

			map.OpenCloseSubMenu();
			Host.Run(0.5f);
			Assert.Equal(310f, map.SubMenu_SlideBG.transform.localPosition.x, 1);
			Assert.Equal("main-UI-bar button2", map.SubMenu_BTN.GetComponent<UISprite>().spriteName);
			map.OpenCloseSubMenu();
			Host.Run(0.5f);
			Assert.Equal(-210f, map.SubMenu_SlideBG.transform.localPosition.x, 1);

			Input.KeysDown.Add(KeyCode.Escape);
			Host.Run(0.1f);
			Assert.Null(GameObject.Find("Container_Setting"));
			GameObject.Find("PopupToQuit").GetComponent<PopUpCommon>().quitGame();
			Host.Run(0.5f);
			Assert.True(Application.QuitCalled);
			Assert.False(map.Container_Modal.activeSelf);

			map.LoadMyPlanet();
			Host.Run(0.5f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_ThreeTicketsUnlockTheNextMapAndTheLockOpens()
		{
			sceneSetup = c => c.Popup_TicketRequest = TicketPopup().gameObject;
			string no = Login(Locked(3, "[\"T_AGENCY\",\"T_AD\",\"CASH\"]"));
			Host.Run(0.5f);
			Assert.True(Preview(1).mapLock.activeSelf);
			Assert.True(Preview(0).BTN_TicketUse.activeSelf);
			Preview(0).openPopupTicketManager();
			Host.Run(0.5f);
			PopUpTicketManager popup = PopUpTicketManager.instance;
			Assert.True(popup.BTN_OpenMap.activeSelf);
			Assert.True(popup.UI_TicketsAD[1].activeSelf);

			popup.useTicket();
			Host.Run(1f);
			Assert.Equal(0, g.getMyPuzzleStatus());
			Assert.Equal(0, g.getTicketCount());
			Assert.Equal(0, GameServer.Member(no)["puzzle_status"].AsInt);
			Assert.Equal(0, GameServer.Member(no)["ticket_info"].Count);
			Host.Run(6f);
			Assert.False(Preview(1).mapLock.activeSelf);
			Assert.True(Preview(1).Carrier.activeSelf);
			Assert.Equal("21", Preview(1).carrierLevelNo.Text);
			Assert.False(Preview(0).Carrier.activeSelf);
			Assert.False(Preview(0).popupTicketRequest.activeSelf);
			Assert.Equal(1, gallery.selectedThumbnail);
			Assert.NotNull(GameObject.Find("Episode_Map"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void M05_CashUnlockChargesTheShopPriceOrOpensNotEnough()
		{
			sceneSetup = c => {
				c.Popup_TicketRequest = TicketPopup().gameObject;
				c.Popup_Alarm_NotEnough = Prefab<PopUpAlarmNotEnough>("NotEnough").gameObject;
			};
			string no = Login(Locked(1, "[\"T_AGENCY\"]", 15));
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.Equal("20", popup.LB_Cash.text);
			popup.BuyInstant();
			Host.Run(0.5f);
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH"), UnityEngine.Object.FindObjectOfType<PopUpAlarmNotEnough>().LB_Desc1.text);
			Assert.DoesNotContain(GameServer.Received, f => f["request"] == "buyPuzzleUnlockTicketByCash");
			Assert.Equal(21, g.getMyPuzzleStatus());

			GameServer.Member(no)["cash"] = N(25);
			g.setCash(25);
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
			sceneSetup = c => c.Popup_TicketRequest = TicketPopup().gameObject;
			string no = Login(m => {
				Locked(0, "[]")(m);
				m["heart_day_ticket"] = N(48);
			});
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.True(popup.BTN_FreePass.activeSelf);
			Assert.False(popup.BTN_Ticket[0].activeSelf || popup.BTN_OpenMap.activeSelf);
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
			FGLEnhance.RewardedAdReady = true;
			FGLEnhance.RewardedAdOutcome = FGLEnhance.RewardOutcome.Granted;
			FGLEnhance.GrantedRewardType = FGLEnhance.RewardType.Gems;
			sceneSetup = c => c.Popup_TicketRequest = TicketPopup().gameObject;
			string no = Login(m => {
				Locked(2, "[\"T_AGENCY\",\"CASH\"]")(m);
				m["ad_ticket_at"] = N((int)DateTimeOffset.Now.ToUnixTimeSeconds() - 7100);	// an ad gave a ticket 7100 s ago
			});
			PopUpTicketManager popup = OpenTicketPopup();
			Assert.True(popup.UI_ADTime.activeSelf);
			Assert.Equal("3hrs", popup.LB_ADTime.text);
			Assert.False(popup.BTN_Ticket[3].GetComponent<BoxCollider>().enabled);
			popup.showRewardAd();	// an ad during the cooldown gives no ticket
			Host.Run(1.5f);
			Assert.Equal(2, g.getTicketCount());
			Assert.Equal(2, GameServer.Member(no)["ticket_count"].AsInt);

			Host.Tick(7300f);
			popup.StartCoroutine(ServerDataManager.instance.getADTicketReward());
			Host.Run(0.5f);
			Assert.True(popup.BTN_Ticket[3].GetComponent<BoxCollider>().enabled);
			Assert.True(popup.UI_ADTicketPlus.activeSelf);

			popup.showRewardAd();
			Host.Run(1.5f);
			Assert.Equal(3, GameServer.Member(no)["ticket_count"].AsInt);
			Assert.Equal(3, g.getTicketCount());
			Assert.True(popup.UI_TicketsAD[2].activeSelf);
			Assert.True(popup.BTN_OpenMap.activeSelf);
			Assert.True(Preview(0).BTN_TicketUse.activeSelf);
			AssertNoScriptErrors();
		}

		static PopUpFriendTicketController FriendTicketPopup()
		{
			return Prefab<PopUpFriendTicketController>("TicketFriends", p => {
				p.BTN_Close.AddComponent<BoxCollider>();
				p.FriendRequestScrollObject = Prefab<ScrollObjectFriendTicket>("Row", r => {
					r.gameObject.AddComponent<UIDragScrollView>();
					r.profileImg = Tex(Child(r, "Img"));
				}).gameObject;
				p.PopUpMessageConfirm = Prefab<PopUpMessageConfirm>("Confirm", m => m.UI_FGift = new GameObject[0]).gameObject;
			});
		}

		// Two Facebook friends who play (Ann 201, Bob 202); the map locked at 21 with one ticket.
		PopUpFriendTicketController OpenFriendTickets(out string no, bool loggedIn)
		{
			FB.Friends = new List<FBUser> { new FBUser("201", "Ann"), new FBUser("202", "Bob") };
			FB.DialogsCancelled = false;
			FB.SentAppRequests.Clear();
			FB.LogOut();
			sceneSetup = c => {
				c.Popup_TicketRequest = TicketPopup().gameObject;
				c.Popup_TicketFriend = FriendTicketPopup().gameObject;
			};
			no = Login(m => {
				Locked(1, "[\"T_AGENCY\"]")(m);
				m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":30,\"fb_id\":\"201\"},"
					+ "{\"mem_no\":\"10000000000000102\",\"name\":\"Bob\",\"level\":25,\"fb_id\":\"202\"}]");
			});
			if (loggedIn) { FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }); g.setFBUserID(FB.LocalUser.id); }
			OpenTicketPopup().requestFriends();
			Host.Run(1.5f);
			return GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>();
		}

		static ScrollObjectFriendTicket[] Rows(PopUpFriendTicketController popup)
		{
			return popup.FriendRequestTable.GetComponentsInChildren<ScrollObjectFriendTicket>();
		}

		[Fact]
		public void M06_FriendsAskedForTicketsGetTheRequestAndCoolDown()
		{
			string no;
			PopUpFriendTicketController popup = OpenFriendTickets(out no, true);
			ScrollObjectFriendTicket[] rows = Rows(popup);
			Assert.Equal(new[] { "Ann", "Bob" }, Array.ConvertAll(rows, r => r.LB_Nickname.text));
			Assert.False(popup.Popup_Modal.activeSelf);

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
			Assert.True(Rows(GameObject.Find("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController>())[0].BTN_Request.activeSelf);
			AssertNoScriptErrors();
		}

		// Logging in from the popup lists the friends (the table hidden for the login is shown again);
		// a closed request dialog sends nothing and says so.
		[Fact]
		public void M06_LoginFromThePopupListsFriendsAndACancelledDialogSendsNothing()
		{
			string no;
			PopUpFriendTicketController popup = OpenFriendTickets(out no, false);
			Assert.True(popup.BTN_FBLogin.activeSelf);
			Assert.Empty(Rows(popup));
			popup.callFBLogin();
			Host.Run(0.5f);
			Assert.False(popup.BTN_FBLogin.activeSelf);
			Assert.Equal(2, Rows(popup).Length);
			Assert.True(popup.BTN_Close.GetComponent<BoxCollider>().enabled);

			FB.DialogsCancelled = true;
			Rows(popup)[1].sendTicketRequest();
			Host.Run(1f);
			Assert.Empty(FB.SentAppRequests);
			Assert.DoesNotContain(GameServer.Received, f => f["request"] == "requestFriendTicket" && f["mem_no"] == no);
			Assert.True(Rows(popup)[1].BTN_Request.activeSelf);
			Assert.Equal(Language.Get("MSG_CONFIRM_TICKETREQUESTFAIL"), UnityEngine.Object.FindObjectOfType<PopUpMessageConfirm>().LB_Desc.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M07_FirstRunTutorialChoosesTheCharacterAndLeadsToMyPlanet()
		{
			sceneSetup = c => c.Tutorial_Modal = Prefab<TutorialMapController>("Tutorial", t => {
				Typing(t.Tut_Text1, t.Tut_Text2);
				t.Tut_Scene = Kids(t, "Scene", 4);
				t.BG_Modal.AddComponent<UIPanel>();
				t.BG_Modal2.AddComponent<UIPanel>();
				t.Popup_Characater = Prefab<PopUpCharacterChoice>("Choice", p => {
					p.BG_Select = Kids(p, "Select", 2);
					p.BTN_Close.AddComponent<BoxCollider>();
					p.BTN_Confirm.AddComponent<BoxCollider>();
				}).gameObject;
				t.Guage_Finger1 = Prefab<TutorialGuageFinger>("Finger1").gameObject;
				t.Guage_Finger2 = Prefab<TutorialGuageFinger>("Finger2").gameObject;
			}).gameObject;
			string no = Login(m => m["tutorial"] = N(0));
			TutorialMapController tut = GameObject.Find("Tutorial_Map").GetComponent<TutorialMapController>();
			Assert.False(gallery.enabled);
			Assert.Null(GameObject.Find("BTN_SubMenu"));
			Host.Run(3f);
			Assert.Equal(Language.Get("TUT_1", "Sheet2"), tut.Tut_Text1.text);
			Action next = () => { tut.goNext(); Host.Run(0.5f); };
			next(); next(); next();
			PopUpCharacterChoice choice = UnityEngine.Object.FindObjectOfType<PopUpCharacterChoice>();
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
			Assert.True(map.Container_Guage.activeSelf);
			Assert.Equal(Language.Get("GAUGE_NAME0", "Sheet2"), GameObject.Find("BTN_Guage").GetComponentInChildren<TutorialGuageFinger>().LB_GugageName.text);
			next();
			Host.Run(1f);
			Assert.False(GameObject.Find("BTN_Friends").GetComponent<BoxCollider>().enabled);
			next();
			Host.Run(0.5f);
			Assert.NotNull(GameObject.Find("BTN_MyPuzzle"));
			next();
			Host.Run(2f);
			Assert.True(GameObject.Find("BTN_MyPlanet").GetComponent<BoxCollider>().enabled);
			Assert.Equal(Language.Get("TUT_13", "Sheet2"), tut.Tut_Text1.text);
			map.LoadMyPlanet();
			Host.Run(0.5f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M08_EpisodeStoryBonusIntroAndStageHint()
		{
			sceneSetup = c => {
				c.Episode_Modal = Prefab<EpisodeController>("Episode", e => {
					Typing(e.Tut_Text, e.Tut_Text2);
					e.UI_Episode = Kids(e, "Episode", 5);
					e.BG_Modal.AddComponent<UIPanel>();
				}).gameObject;
				c.Popup_HowToPlay = Prefab<PopUpHowToPlay>("HowTo", h => {
					h.LB_TitleSection = Labels(h, 17);
					h.LB_TitlePage = Labels(h, 17);
					h.LB_PageDesc = Labels(h, 25);
					h.PageObjects = Kids(h, "Page", 17);
				}).gameObject;
				c.Tutorial_Modal2 = Prefab<TutorialMapPopupController>("Hint", t => Typing(t.Tut_Text)).gameObject;
			};
			string no = Login(m => m["tutorial"] = N(3));
			Host.Run(2.5f);
			Assert.Equal(99, GameServer.Member(no)["tutorial"].AsInt);
			Assert.Equal(3, g.getTutorialStep());
			EpisodeController story = GameObject.Find("Episode_Map").GetComponent<EpisodeController>();
			Assert.Equal(Language.Get("EPISODE_0", "Sheet3"), story.Tut_Text.text);
			story.showGoBTN();
			Assert.True(story.BTN_Next.activeSelf);
			story.goThemeMap();
			Host.Run(1.5f);
			Assert.False(gallery.mapModal.activeSelf || gallery.enabled);
			Assert.True(story.UI_Finger.activeSelf);
			gallery.SetupThumbnailZoom();
			Host.Run(2.5f);
			Assert.False(RollingMapManager.instance.scrollingView.GetComponent<UIScrollView>().enabled);
			Assert.False(GameObject.Find("BTN_R1_Close").GetComponent<BoxCollider>().enabled);
			Assert.True(story.UI_Finger.activeSelf);

			map.showBonusTutModal(1, "LM_001_02");
			Host.Run(2f);
			EpisodeController bonus = GameObject.Find("Bonus_Map").GetComponent<EpisodeController>();
			Assert.Equal(Language.Get("BONUS_1", "Sheet3"), bonus.Tut_Text2.text);
			bonus.showHowToPlay();
			Host.Run(1f);
			Assert.True(GameObject.Find("PopUPHowToPlay").GetComponent<PopUpHowToPlay>().PageObjects[14].activeSelf);

			map.openPuzzleStartingGUI();
			map.showTutorialModal2(8);
			Host.Run(5f);
			TutorialMapPopupController hint = GameObject.Find("Tutorial_MapPopup").GetComponent<TutorialMapPopupController>();
			Assert.Equal(Language.Get("TUT_P8", "Sheet4"), hint.Tut_Text.text);
			Assert.Equal(-630f, GameObject.Find("PuzzleStartingUI").transform.GetChild(0).localPosition.x, 1);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M09_PassingAFriendOpensTheOvertakePopupThenTheStageWindow()
		{
			sceneSetup = c => c.Popup_Overtake = Prefab<PopUpOvertake>("Overtake", o => {
				o.FrameFProfile = Add<FriendFrameNguiManager>(Child(o, "Frame"), f => f.friendProfileImgN = Tex(Child(f, "Img")));
			}).gameObject;
			string no = Login(m => {
				m["puzzle_level"] = N(8);
				m["friends"] = JSON.Parse("[{\"mem_no\":\"10000000000000101\",\"name\":\"Ann\",\"level\":7,\"fb_id\":\"201\"}]");
			}, FromPuzzle(8));
			Host.Run(4f);
			Assert.Equal("PassportPrefab007", GameObject.Find("friendFrame7").transform.parent.name);
			PopUpOvertake popup = GameObject.Find("PopUp_Overtake").GetComponent<PopUpOvertake>();
			Assert.Equal("Ann", popup.LB_NameDown.text);
			Assert.Equal("8", popup.LB_StageUp.text);
			Assert.Equal("7", popup.LB_StageDown.text);
			Assert.Equal("Ann", map.overtakeFriendName);
			Assert.Equal("8", GameServer.Member(no)["overtakes"][0].Value);
			Assert.Null(GameObject.Find("PuzzleStartingUI"));
			Host.Run(5f);
			Assert.False(popup.BG_Modal.activeSelf);
			popup.closePopUp();
			Host.Run(1f);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));
			Assert.Null(GameObject.Find("PopUp_Overtake"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void M10_NewLandmarkPopupKeepsPlayingOrGoesToThePlanet()
		{
			sceneSetup = c => c.Popup_LMDeploy = Prefab<PopUpAlarmLMDeploy>("LMDeploy").gameObject;
			Login(m => m["puzzle_level"] = N(16), () => {
				FromPuzzle(16)();
				g.setNewLandmarkID("LM_001_03");
			});
			GameObject puzzleScene = new GameObject("PuzzleGUI");
			puzzleScene.SetActive(false);
			PuzzleGUIControl.instance = puzzleScene.AddComponent<PuzzleGUIControl>();
			PuzzleGUIControl.instance.PopUp_Starting = Host.NewPrefab("Starting");
			ScrollObjectManager strip = StripOf(0);
			Assert.False(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Host.Run(4f);
			Assert.True(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			PopUpAlarmLMDeploy popup = UnityEngine.Object.FindObjectOfType<PopUpAlarmLMDeploy>();
			Assert.Equal("Yuki", popup.characterName.text);
			Assert.Equal("2 new items in the shop", popup.itemCount.text);

			popup.keepPuzzlePlaying();
			Host.Run(1.5f);
			Assert.Equal("", g.getNewLandmarkID());
			Assert.Equal(-700f, strip.transform.localPosition.x, 1);
			Host.Run(5f);
			Assert.Equal(1500f, strip.carrierObject.transform.localPosition.x, 1);
			Assert.NotNull(GameObject.Find("PuzzleStartingUI"));

			map.StartCoroutine(map.openPopupLMDeploy(0f, "LM_001_03"));
			Host.Run(0.5f);
			UnityEngine.Object.FindObjectOfType<PopUpAlarmLMDeploy>().goPlanetAndDeploy();
			Host.Run(0.5f);
			Assert.Equal("LM_001_03", g.getNewLandmarkID());
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M11_PinchShrinksTheMapAndTheWheelBringsItBack()
		{
			GameObject strip = new GameObject("Strip");
			ZoomOutMap zoom = Make<ZoomOutMap>(null, z => z.scrollingObject = strip);
			Make<DragDetector>();
			Host.Tick(Host.FrameTime);
			for (int i = 0; i < 10; i++)
			{
				Input.touches = new[] {
					new Touch { fingerId = 0, position = new Vector2(100 + 20 * i, 0), phase = TouchPhase.Moved },
					new Touch { fingerId = 1, position = new Vector2(900 - 20 * i, 0), phase = TouchPhase.Moved } };
				Host.Tick(Host.FrameTime);
			}
			Input.touches = new Touch[0];
			Host.Run(1f);
			Assert.InRange(strip.transform.localScale.x, 0.5f, 0.9f);

			Input.Axes["Mouse ScrollWheel"] = -1f;
			Host.Run(1.5f);
			Assert.Equal(1f, strip.transform.localScale.x, 3);
			AssertNoScriptErrors();
		}

		[Fact]
		public void M12_FriendFramesAndLandmarksFollowTheLevels()
		{
			Login(m => {
				m["puzzle_level"] = N(12);
				m["friends"] = JSON.Parse("[" + string.Join(",", Array.ConvertAll(new[] { 3, 3, 3, 3, 25 }, l =>
					"{\"mem_no\":\"" + Guid.NewGuid().ToString("N") + "\",\"name\":\"F\",\"level\":" + l + ",\"fb_id\":\"" + Guid.NewGuid() + "\"}")) + "]");
			});
			Host.Run(0.5f);
			Assert.Equal(4, Preview(0).friendFrameContainer.transform.childCount);
			Assert.Equal("3", Preview(0).friendFrameContainer.GetComponentInChildren<FriendFrameManager>().friendLevelNo.Text);
			Assert.Equal(1, Preview(1).friendFrameContainer.transform.childCount);

			gallery.SetupThumbnailZoom();
			Host.Run(2f);
			Assert.Equal(3, GameObject.Find("PassportPrefab003").transform.childCount);
			FriendFrameNguiManager first = GameObject.Find("friendFrame3").GetComponent<FriendFrameNguiManager>();
			first.showhideFrame();
			Host.Run(0.5f);
			Assert.Equal(105f, first.dupFrames[0].transform.localPosition.x, 1);
			Assert.Equal(220f, first.dupFrames[1].transform.localPosition.x, 1);
			ScrollObjectManager strip = StripOf(0);
			Assert.True(strip.LandmarkObjects[1].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.False(strip.LandmarkObjects[2].GetComponent<LMAnimManager>().LandmarkObjectA.activeSelf);
			Assert.True(strip.bonusObject[1].activeSelf);
			Assert.False(strip.bonusObject[2].activeSelf);
			AssertNoScriptErrors();
		}
	}
}
