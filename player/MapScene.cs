// The map scene ("mainMapSelect") as its scene file holds it: the camera, the rolling-map manager, the gallery of
// world maps with their rolling maps, the HUD's buttons, MapGUIControl with the windows and popups it opens, and
// the puzzle's GUI control that opens the stage window.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MapScene
{
	/// <summary>
	/// The number of world maps. Gallery makes ids 1 to Maps, so every gallery list gets exactly
	/// this many entries.
	/// </summary>
	public const int Maps = 2;

	public static void Build()
	{
		Transform root = Scenes.UIRoot();
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		// The MainCamera tag is what makes Camera.main return this camera.
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		Scenes.Make<RollingMapManager>("RollingMapManager", null, r => r.scrollingObject = r.scrollingView = null);
		Scenes.Make<DragDetector>("DragDetector");
		// NGUI sends clicks only to objects that have a collider, so each HUD button gets a
		// BoxCollider.
		foreach (string b in new[] { "BTN_SubMenu", "BTN_Guage", "BTN_Friends", "BTN_Message", "BTN_Setting", "BTN_Shop", "BTN_R1_Close", "UI_ChipUp" }) Button(b, root);
		Button("BTN_MyPlanet", Scenes.Child(root, "Align_RightTop").transform);
		Transform bottom = Scenes.Child(root, "Align_RightBottom").transform;
		Button("BTN_MyPuzzle", bottom);
		Button("BTN_QuestBox", bottom);
		// Built before MapGUIControl, so that its GameObject can be handed over at the
		// UniFlowGalleryObj assignment below.
		UniflowGallery gallery = Gallery();
		// The map holds the puzzle's GUI for the stage window and the ad popups; its Start belongs to the puzzle scene.
		PuzzleGUI.Build(root).enabled = false;
		Scenes.Make<MapGUIControl>("MapGUIControl", root, m => {
			Scenes.Arrays(m, 5, "Title_Quest", "Title_Puzzle", "Title_Planet", "Title_SaleEvent", "Title_FriendMake");
			m.Container_Modal.AddComponent<UIPanel>();
			m.SubMenu_BTN.AddComponent<UISprite>();
			m.effectLandmarkComeOut.AddComponent<ParticleSystem>();
			Windows.Gauges(m.Container_Guage);
		}, m => {
			m.UniFlowGalleryObj = gallery.gameObject;
			m.Icon_MessageComeup = Scenes.Make<MessageComeupManager>("Icon_MessageComeup", m.transform).gameObject;
			m.Icon_BonusQ = Scenes.Make<BonusQuestManager>("Icon_BonusQ", m.transform).gameObject;
			m.ShopWindowPrefab = Windows.Shop();
			m.FriendWindowPrefab = Windows.Friends();
			m.SettingWindowPrefab = Windows.Settings();
			m.BonusQWindowPrefab = Windows.BonusQ();
			m.MessageWindowPrefab = Windows.Messages();
			m.DailyCheckWindowPrefab = DailyCheck();
			m.FriendMakeWindowPrefab = FriendMake();
			m.Popup_LMDeploy = Scenes.Prefab<PopUpAlarmLMDeploy>("Popup_LMDeploy").gameObject;
			m.Popup_TicketRequest = Windows.TicketRequest();
			m.Popup_TicketFriend = TicketFriends();
			m.Popup_Alarm_NotEnough = Windows.NotEnough();
			m.Popup_HowToPlay = Windows.HowToPlay();
			m.Popup_Overtake = Scenes.Prefab<PopUpOvertake>("Popup_Overtake", null, o => {
				// The overtake popup's friend frame shows its picture in the Img child.
				o.FrameFProfile = Scenes.Make<FriendFrameNguiManager>("FrameFProfile", o.transform, null, f => f.friendProfileImgN = Windows.Picture(f, "Img"));
				o.PopUpKakaoConfirm = Windows.KakaoConfirm();
			}).gameObject;
			m.Popup_Notice = Scenes.Prefab<PopupNoticeManager>("Popup_Notice", null, n => n.NoticeImg = Scenes.Child(n, "NoticeImg").AddComponent<WWWUINotice>()).gameObject;
			m.Popup_PackageEvent = Scenes.Prefab<PopupEventPackage>("Popup_PackageEvent", p => {
				p.UI_Package = Scenes.Children(p, "UI_Package", 4);
				p.UI_EventTitle = Scenes.Children(p, "UI_EventTitle", 5);
				p.BTN_Buy.AddComponent<BoxCollider>();
			}, p => {
				p.PopupBuyConfirm = Windows.Once<PopUpBuyConfirmManager>("Popup_BuyConfirm");
				p.PopupBuyComplete = Windows.BuyComplete();
			}).gameObject;
			// The quit popup's description is taken from the MSG_QUITGAME language entry.
			m.Popup_QuitGame = Scenes.Prefab<PopUpCommon>("Popup_QuitGame", p => p.LB_Desc.text = Language.Get("MSG_QUITGAME")).gameObject;
			m.Popup_ADReward = Windows.Common();
			m.PuzzleStarting = PuzzleGUI.StageWindow();
			m.friendFrameTk2dPrefab = Scenes.Prefab<FriendFrameManager>("friendFrameTk2dPrefab", null,
				f => f.friendProfileImg = Scenes.Child(f, "Img").AddComponent<MeshRenderer>().gameObject.AddComponent<WWWTk2dSpriteF>()).gameObject;
			m.friendFrameNguiPrefab = Scenes.Prefab<FriendFrameNguiManager>("friendFrameNguiPrefab", f => {
				f.gameObject.AddComponent<UISprite>();
				// The NGUI frame starts with no duplicate frames, as an empty array rather than
				// null.
				f.dupFrames = new GameObject[0];
			}, f => f.friendProfileImgN = Windows.Picture(f, "Img")).gameObject;
			m.Tutorial_Modal = Tutorial();
			m.Tutorial_Modal2 = Scenes.Prefab<TutorialMapPopupController>("Tutorial_Modal2", t => Typing(t.Tut_Text)).gameObject;
			m.Episode_Modal = Scenes.Prefab<EpisodeController>("Episode_Modal", e => {
				Typing(e.Tut_Text, e.Tut_Text2);
				e.UI_Episode = Scenes.Children(e, "UI_Episode", 5);
				e.BG_Modal.AddComponent<UIPanel>();
			}).gameObject;
		});
	}

	static void Button(string name, Transform parent)
	{
		Scenes.Child(parent, name).AddComponent<BoxCollider>();
	}

	// The tutorial's labels type their text and tell when they are done.
	static void Typing(params UILabel[] labels)
	{
		foreach (UILabel l in labels) l.gameObject.AddComponent<TypewriterEffect>();
	}

	// The gallery with one thumbnail, preview and rolling map per world map.
	static UniflowGallery Gallery()
	{
		// The three resources are registered under the gallery's paths before the gallery itself
		// is made.
		Host.RegisterPrefab(UniflowGallery.mc_oZoomMaterialPath, new Material((Shader)null));
		Host.RegisterPrefab(UniflowGallery.mc_oThumbnailPrefabPath, Host.NewPrefab("Thumbnail").AddComponent<MeshRenderer>().gameObject);
		Host.RegisterPrefab(UniflowGallery.mc_oBackgroundPrefabPath, Host.NewPrefab("Background").AddComponent<UniflowZoomBackground>().gameObject);
		return Scenes.Make<UniflowGallery>("prefab_UniflowGallery", null, null, u => {
			u.photoList = new List<Texture2D>();
			u.objectList = new List<GameObject>();
			u.objectSubList = new List<GameObject>();
			u.rollingMapList = new List<GameObject>();
			u.rollMapScrollObject = new List<GameObject>();
			u.rollMapScrollView = new List<GameObject>();
			u.rollMapPrefabList = new List<GameObject>();
			// Each pass adds exactly one entry to each of the seven lists, so index id - 1 refers
			// to the same map in all of them.
			for (int id = 1; id <= Maps; id++)
			{
				u.photoList.Add(new Texture2D(4, 4));
				u.objectList.Add(Preview(id));
				// The null keeps objectSubList aligned with the other lists.
				u.objectSubList.Add(null);
				GameObject rolling = new GameObject("RollingMap" + id);
				// Rolling maps start inactive. Only their View child gets the panel and the scroll
				// view.
				rolling.SetActive(false);
				GameObject view = Scenes.Child(rolling.transform, "View");
				view.AddComponent<UIPanel>();
				view.AddComponent<UIScrollView>();
				u.rollingMapList.Add(rolling);
				u.rollMapScrollView.Add(view);
				u.rollMapScrollObject.Add(Strip(id, view.transform).gameObject);
				u.rollMapPrefabList.Add(Host.NewPrefab("RollMapPrefab" + id));
			}
		});
	}

	// A world map's picture in the gallery: its lock, carrier, landmarks, ticket bubble and friend frames.
	static GameObject Preview(int id)
	{
		return Scenes.Prefab<MainMapControl>("MainMap" + id, c => {
			c.mainMapID = id;
			Scenes.Arrays(c, 5, "mapTitleUI", "Title_Update", "Title_TicketDone", "Title_TicketReq");
			c.carrierPosition = Scenes.Children(c, "carrierPosition", 4);
			c.mapLock.AddComponent<MapLockAnimate>();
		}).gameObject;
	}

	// A rolling map's strip: 20 level markers 100 apart (PassportPrefab###, the ones after a landmark pop),
	// 4 landmarks, 3 bonus items, the carrier.
	static ScrollObjectManager Strip(int id, Transform view)
	{
		return Scenes.Make<ScrollObjectManager>("Strip" + id, view, s => {
			s.puzzleMapID = id;
			s.UI_Title = Scenes.Children(s, "UI_Title", 5);
			s.UI_LMName = Scenes.Children<UILabel>(s, "UI_LMName", 4);
			s.carrierMovePoints = new GameObject[20];
			for (int j = 0; j < 20; j++)
			{
				// Markers are numbered on from map to map. Example: for id 2 and j 0, 20*2 - 19 +
				// 0 = 21 gives PassportPrefab021, so map 1 holds 001 to 020 and map 2 holds 021 to
				// 040.
				s.carrierMovePoints[j] = Scenes.Child(s, "PassportPrefab" + (20 * id - 19 + j).ToString("D3"));
				// The markers lie on one line at x = 0, 100, ... up to 1900.
				s.carrierMovePoints[j].transform.localPosition = new Vector3(100 * j, 0, 0);
			}
			s.carrierLandmarkPoints = new GameObject[0];
			// The markers at indices 5, 10 and 15 come after the landmarks. For map 1 they are
			// PassportPrefab006, 011 and 016, and only these get a PassportManager.
			s.PassportsAfterLM = new[] { s.carrierMovePoints[5], s.carrierMovePoints[10], s.carrierMovePoints[15] };
			foreach (GameObject p in s.PassportsAfterLM) p.AddComponent<PassportManager>();
			s.LandmarkObjects = new GameObject[4];
			for (int j = 0; j < 4; j++)
				s.LandmarkObjects[j] = Scenes.Make<LMAnimManager>("LM" + j, s.transform, a => a.Dot_Active = Scenes.Children(a, "Dot_Active", 3)).gameObject;
			s.bonusObject = Scenes.Children(s, "Bonus", 3);
			// The three bonus items start hidden.
			foreach (GameObject b in s.bonusObject) b.SetActive(false);
		});
	}

	// The first-run tutorial with the character choice and the gauge fingers.
	static GameObject Tutorial()
	{
		return Scenes.Prefab<TutorialMapController>("Tutorial_Modal", t => {
			Typing(t.Tut_Text1, t.Tut_Text2);
			t.Tut_Scene = Scenes.Children(t, "Tut_Scene", 4);
			t.BG_Modal.AddComponent<UIPanel>();
			t.BG_Modal2.AddComponent<UIPanel>();
		}, t => {
			t.Popup_Characater = Scenes.Prefab<PopUpCharacterChoice>("Popup_Characater", p => {
				p.BG_Select = Scenes.Children(p, "BG_Select", 2);
				p.BTN_Close.AddComponent<BoxCollider>();
				p.BTN_Confirm.AddComponent<BoxCollider>();
				// The warning with nothing chosen holds its label; closed until Confirm finds nothing chosen.
				p.LB_DescChoose.transform.SetParent(p.Popup_NoSelect.transform, false);
				p.Popup_NoSelect.SetActive(false);
			}).gameObject;
			t.Guage_Finger1 = Scenes.Prefab<TutorialGuageFinger>("Guage_Finger1").gameObject;
			t.Guage_Finger2 = Scenes.Prefab<TutorialGuageFinger>("Guage_Finger2").gameObject;
		}).gameObject;
	}

	// The popup that asks Facebook friends for tickets.
	static GameObject TicketFriends()
	{
		return Scenes.Prefab<PopUpFriendTicketController>("Popup_TicketFriend", p => p.BTN_Close.AddComponent<BoxCollider>(), p => {
			p.FriendRequestScrollObject = Windows.Once<ScrollObjectFriendTicket>("FriendRequestScrollObject", r => {
				r.gameObject.AddComponent<UIDragScrollView>();
				r.BG_Timer.SetActive(false);
			}, r => r.profileImg = Windows.Picture(r));
			p.PopUpMessageConfirm = Windows.MessageConfirm();
			p.PopUpKakaoConfirm = Windows.KakaoConfirm();
		}).gameObject;
	}

	// The attendance window with its ten stamps and the reward popup.
	static GameObject DailyCheck()
	{
		return Scenes.Prefab<PopUpDailyCheckController>("DailyCheckWindowPrefab", d => {
			Scenes.Arrays(d, 10, "Reward_Stamp", "Stamp_BG");
			// The stamps start hidden, and so does the coupon number background.
			foreach (GameObject o in d.Reward_Stamp) o.SetActive(false);
			d.BG_CouponNo.SetActive(false);
			d.BTN_Close.AddComponent<BoxCollider>();
		}, d => d.PopUpRewardComplete = Scenes.Prefab<PopUpCheckComplete>("Popup_DailyReward", c => {
			c.UI_Reward = Scenes.Children(c, "UI_Reward", 10);
			// All ten reward slots of the reward popup start hidden.
			foreach (GameObject o in c.UI_Reward) o.SetActive(false);
		}).gameObject).gameObject;
	}

	// The new-friend event window: the friends who joined and the five reward stamps.
	static GameObject FriendMake()
	{
		return Scenes.Prefab<PopUpEventNewFriendController>("FriendMakeWindowPrefab", f => {
			f.rewardStamp = Scenes.Children(f, "rewardStamp", 5);
			// All five reward stamps start hidden, and the close button gets a collider for NGUI
			// clicks.
			foreach (GameObject stamp in f.rewardStamp) stamp.SetActive(false);
			f.BTN_Close.AddComponent<BoxCollider>();
		}, f => f.FriendNewScrollObject = Windows.Once<ScrollObjectFriendMake>("FriendNewScrollObject", r => r.gameObject.AddComponent<UIDragScrollView>(), r => r.profileImg = Windows.Picture(r))).gameObject;
	}
}
