// The windows, popups and list rows that more than one scene's GUI control holds (the map's, the planet's and
// the puzzle's), as their prefab files hold them: each built once per scene build and shared by its holders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Windows
{
	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	// A scene is built: its prefabs are its own.
	public static void NewScene() { made.Clear(); }

	// The prefab of that name made in this scene build, or a new one.
	public static GameObject Once<T>(string name, Action<T> setup = null, Action<T> prefabs = null) where T : Component
	{
		GameObject go;
		if (!made.TryGetValue(name, out go)) made[name] = go = Scenes.Prefab<T>(name, setup, prefabs).gameObject;
		return go;
	}

	// A list row: the window hands its drag the scroll view.
	static GameObject Row<T>(string name, Action<T> prefabs = null, Action<T> setup = null) where T : Component
	{
		return Once<T>(name, r => {
			r.gameObject.AddComponent<UIDragScrollView>();
			if (setup != null) setup(r);
		}, prefabs);
	}

	public static WWWUITextureF Picture(Component parent, string name = "profileImg")
	{
		return Scenes.Child(parent, name).AddComponent<WWWUITextureF>();
	}

	static GameObject Effect(string name) { return Host.NewPrefab(name); }

	// The notice and confirm popup (PopUpCommon), also the ad reward popup; in the puzzle a failed ad reopens the out-of-hearts popup.
	public static GameObject Common()
	{
		return Once<PopUpCommon>("Popup_Common", null, p => p.PopUp_OutOfHeart = OutOfHeart());
	}

	// The HUD's gauges (hearts with the hearts-full popup, cash, coins) in the scene's gauge container.
	public static void Gauges(GameObject container)
	{
		Scenes.Make<PuzzleHeartTimer>("HeartGauge", container.transform, h => h.UI_Day = Scenes.Children(h, "UI_Day", 4),
			h => h.popupChargeFull = Once<temp_PuzzleHeartFullCharge>("PopUp_HeartFull"));
		Scenes.Make<GuageCashManager>("CashGauge", container.transform);
		Scenes.Make<GuageCoinManager>("CoinGauge", container.transform);
	}

	// The buy-complete popup (PopUpCommon): its own text, or with a popupID the billing result's.
	public static GameObject BuyComplete()
	{
		return Once<PopUpCommon>("Popup_BuyComplete", p => p.LB_Desc.text = Language.Get("MSG_BUYCOMPLETE"));
	}

	public static GameObject OutOfHeart() { return Once<PuzzleOutOfHeartManager>("PopUp_OutOfHeart"); }

	public static GameObject MessageConfirm() { return Once<PopUpMessageConfirm>("PopUp_MessageConfirm", p => p.UI_FGift = Scenes.Children(p, "UI_FGift", 3)); }

	public static GameObject KakaoConfirm() { return Once<PopUpKakaoConfirm>("Popup_FriendConfirm"); }

	public static GameObject NotEnough() { return Once<PopUpAlarmNotEnough>("Popup_Alarm_NotEnough"); }

	public static GameObject HowToPlay()
	{
		return Once<PopUpHowToPlay>("Popup_HowToPlay", h => {
			Scenes.Arrays(h, 17, "LB_TitleSection", "LB_TitlePage");
			h.LB_PageDesc = Scenes.Children<UILabel>(h, "LB_PageDesc", 25);
			h.PageObjects = Scenes.Children(h, "Page", 17);
		});
	}

	// The shop: tabs (planet, puzzle, charge, gift) with their left menus and panels, the rows of the
	// puzzle items and charges, the planet lists' row, the coupon, and its popups.
	public static GameObject Shop()
	{
		return Once<PopUpShopController>("ShopWindowPrefab", s => {
			Scenes.Arrays(s, 4, "ShopMenuUpA", "ShopInnerPanel");
			s.ShopMenuLeft1A = Scenes.Children(s, "ShopMenuLeft1A", 5);
			s.ShopPlanetPanel = Scenes.Children(s.ShopInnerPanel[0].transform, "ShopPlanetPanel", 5);
			s.ShopPlanetScrollView = new UIScrollView[5];
			s.ShopPlanetGrid = new UIGrid[5];
			for (int i = 0; i < 5; i++)
			{
				s.ShopPlanetScrollView[i] = Scenes.Child(s.ShopPlanetPanel[i].transform, "ShopPlanetScrollView").AddComponent<UIScrollView>();
				s.ShopPlanetGrid[i] = Scenes.Child(s.ShopPlanetScrollView[i], "ShopPlanetGrid").AddComponent<UIGrid>();
			}
			s.ShopMenuLeftPuzzleA = Scenes.Children(s, "ShopMenuLeftPuzzleA", 2);
			s.ShopPlanetPanelPuzzle = Scenes.Children(s.ShopInnerPanel[1].transform, "ShopPlanetPanelPuzzle", 2);
			s.ShopMenuLeftChargeA = Scenes.Children(s, "ShopMenuLeftChargeA", 4);
			s.ShopPlanetPanelCharge = Scenes.Children(s.ShopInnerPanel[2].transform, "ShopPlanetPanelCharge", 4);
			s.ShopMenuLeftGiftA = Scenes.Children(s, "ShopMenuLeftGiftA", 2);
			s.ShopPlanetPanelGift = Scenes.Children(s.ShopInnerPanel[3].transform, "ShopPlanetPanelGift", 2);
			// What the planet's tutorial locks while it points at the bench: the list and the other tabs' buttons.
			s.ShopPlanetScrollView[0].name = "Scroll View01_01";
			foreach (string b in new[] { "BTN_UPBG2_B", "BTN_UPBG3_B", "BTN_UPBG4_B", "BTN_Left1_2B", "BTN_Left1_3B", "BTN_Left1_4B", "BTN_Left1_5B" })
				Scenes.Child(s, b).AddComponent<BoxCollider>();
			foreach (Component coupon in new Component[] { s.LB_CouponTitle, s.LB_CouponInput, s.LB_CouponConfirm, s.Input_Coupon, s.BTN_Coupon.transform })
				coupon.transform.SetParent(s.ShopPlanetPanelGift[0].transform, false);
			s.LB_PuzzleItemCount = Scenes.Children<UILabel>(s, "LB_PuzzleItemCount", 9);
			s.ShopHeartSlot = Scenes.Children(s, "ShopHeartSlot", 3);
			s.UI_NewBTN = Scenes.Children(s, "UI_NewBTN", 2);
			s.ShopCashDC = s.ShopPackageDC = new GameObject[0];
			s.LB_ShopCashDC = s.LB_ShopPackageDC = new UILabel[0];
			Rows(s.ShopPlanetPanelPuzzle[0], "PU_SITEM", 4);
			Rows(s.ShopPlanetPanelPuzzle[1], "PU_GITEM", 5);
			Rows(s.ShopPlanetPanelCharge[0], "CA_ITEM", 6);
			Rows(s.ShopPlanetPanelCharge[1], "CO_ITEM", 6);
			Rows(s.ShopPlanetPanelCharge[2], "HA_ITEM", 6);
			Rows(s.ShopPlanetPanelCharge[3], "GE_ITEM", 3);
			Rows(s.ShopPlanetPanelGift[1], "GI_PACK", 3);
			s.Input_Coupon.label = s.LB_CouponInput;
			s.ShopModal.SetActive(false);
			s.ShopModalIndicator.SetActive(false);
		}, s => {
			s.ShopLandmarkScrollObject = s.ShopDecoScrollObject = s.ShopSpecialScrollObject = s.ShopPetScrollObject = s.ShopBGScrollObject =
				Row<ScrollObjectShopPlanet>("ShopPlanetScrollObject", r => {
					Scenes.Arrays(r, 3, "PriceType", "ObjectSize");
					r.PetReward = Scenes.Children(r, "PetReward", 2);
					r.UI_Gem = Scenes.Child(r, "UI_Gem");
					r.UI_Gem.AddComponent<UISprite>();
					Nest(r.ObjectLock = Scenes.Child(r, "ObjectLock"), r.LB_Lock = Label(r, "LB_Lock"), r.LB_LockDesc = Label(r, "LB_LockDesc"));
					Nest(r.BTN_Apply = Scenes.Child(r, "BTN_Apply"), r.LB_Apply = Label(r, "LB_Apply"));
					Nest(r.BTN_Restore = Scenes.Child(r, "BTN_Restore"), r.LB_Restore = Label(r, "LB_Restore"));
					Nest(r.UI_Upgrade = Scenes.Child(r, "UI_Upgrade"), r.ItemUpgrade = Label(r, "ItemUpgrade"));
					Nest(r.ShopDecoRateGroup = Scenes.Child(r, "ShopDecoRateGroup"), r.ItemDecoRate = Label(r, "ItemDecoRate"), r.LB_Increase = Label(r, "LB_Increase"));
				}, r => {
					// A row starts as not owned: setPlanetPetBGInfo shows In Use, Apply and Restore for an owned pet or background.
					r.LB_InApply.gameObject.SetActive(false);
					r.BTN_Apply.SetActive(false);
					r.BTN_Restore.SetActive(false);
				});
			// The confirm starts in buy mode: setApplyInfo shows the apply parts.
			s.PopupBuyConfirm = Once<PopUpBuyConfirmManager>("Popup_BuyConfirm", p => {
				Nest(p.BTN_Buy, p.LB_Buy);
				Nest(p.BTN_Apply, p.LB_Apply);
				p.LB_Desc2.gameObject.SetActive(false);
				p.BTN_Apply.SetActive(false);
			});
			s.PopupBuyDeploy = Once<PopUpBuyDeployManager>("Popup_BuyDeploy");
			s.PopupBuyComplete = BuyComplete();
			s.PopupApplyComplete = s.PopupNoEmptySector = s.PopupNoEoughMoney = s.PopupPuzzleOnly = s.PopupHeartFull = Common();
			s.PopupFriendGift = FriendGift();
		});
	}

	static UILabel Label(Component parent, string name) { return Scenes.Child(parent, name).AddComponent<UILabel>(); }

	// Parts shown and hidden with the part that holds them.
	static void Nest(GameObject holder, params Component[] parts)
	{
		foreach (Component part in parts) part.transform.SetParent(holder.transform, false);
	}

	// A tab's list: its scroll view in the tab's content, the grid or table of rows in the view.
	static void List(GameObject content, UIScrollView view, Component rows)
	{
		Nest(content, view);
		Nest(view.gameObject, rows);
	}

	// The shop's rows of one kind of product, each named by its code (CA_ITEM1...).
	static void Rows(GameObject panel, string code, int count)
	{
		for (int i = 1; i <= count; i++)
		{
			ScrollObjectShopCommon row = Scenes.Make<ScrollObjectShopCommon>(code + i, panel.transform);
			row.ItemCode = code + i;
		}
	}

	public static GameObject FriendGift()
	{
		return Once<PopUpFriendGiftController>("PopUp_FriendGift", g => {
			g.UI_GiftBox = Scenes.Children(g, "UI_GiftBox", 3);
			g.BTN_Close.AddComponent<BoxCollider>();
		}, g => {
			g.PopupNoFriend = Common();
			g.FriendGiftScrollObject = Row<ScrollObjectFriendGift>("FriendGiftScrollObject", r => r.profileImg = Picture(r));
		});
	}

	// The friends window: the friend list (with the mascot's row) and the invite list.
	public static GameObject Friends()
	{
		return Once<PopUpFriendController>("FriendWindowPrefab", f => {
			Scenes.Arrays(f, 2, "FriendMenuUpA", "FriendContent", "InviteBubble");
			f.FriendJoyScrollObject = Scenes.Make<ScrollObjectGameFriendJoy>("FriendJoyScrollObject", f.transform).gameObject;
			f.FriendListScrollView.movement = f.FriendInviteScrollView.movement = UIScrollView.Movement.Vertical;
			List(f.FriendContent[0], f.FriendListScrollView, f.FriendListGrid);
			List(f.FriendContent[1], f.FriendInviteScrollView, f.FriendInviteTable);
			f.BTN_Close.AddComponent<BoxCollider>();
		}, f => {
			f.FriendListScrollObject = Row<ScrollObjectGameFriends>("FriendListScrollObject", r => r.profileImg = Picture(r));
			f.FriendInviteScrollObject = Row<ScrollObjectFriendInvite>("FriendInviteScrollObject", r => r.profileImg = Picture(r));
			f.PopUpMessageConfirm = MessageConfirm();
			f.PopUpKakaoConfirm = KakaoConfirm();
		});
	}

	// The settings window with its confirm popup and the language choice.
	public static GameObject Settings()
	{
		return Once<PopUpSettingController>("SettingWindowPrefab", s => {
			Scenes.Arrays(s, 2, "UI_CheckMusic", "UI_CheckSound", "UI_CheckAlarm", "UI_CheckKakaoAlarm");
		}, s => {
			s.Popup_SettingConfirm = Once<PopUpAlarmSetting>("Popup_SettingConfirm");
			s.LangWindowPrefab = Once<PopUpLangaugeSelect>("PopUp_LangSelect", l => l.CHECK_LANGS = Scenes.Children(l, "CHECK_LANG", 5));
		});
	}

	// The bonus-quest window: the puzzle and planet quest lists, the five keys and the chest.
	public static GameObject BonusQ()
	{
		return Once<PopUpBonusQController>("BonusQWindowPrefab", b => {
			Scenes.Arrays(b, 2, "BonusQMenuUpA", "BonusQContent");
			Scenes.Arrays(b, 5, "KeyActive", "KeyBG");
			Scenes.Arrays(b, 2, "UI_New", "LB_NewCount");
			b.UI_Reward = Scenes.Children(b, "UI_Reward", 1);
			List(b.BonusQContent[0], b.BonusQScrollView, b.BonusQGrid);
			List(b.BonusQContent[1], b.BonusQPlanetScrollView, b.BonusQPlanetGrid);
			// What the planet's tutorial locks and frees.
			b.BonusQPlanetScrollView.name = "Scroll View_BQ";
			Scenes.Child(b, "BTN_BQ_Close").AddComponent<BoxCollider>();
		}, b => {
			b.BonusQScrollObject = Row<ScrollObjectBonusQ>("BonusQScrollObject");
			b.BonusQPlanetScrollObject = Row<ScrollObjectBonusQPlanet>("BonusQPlanetScrollObject");
			b.effectKeyGet = Effect("effectKeyGet");
			b.effectChestOpen = Effect("effectChestOpen");
		});
	}

	// The mailbox: friends' messages and gifts.
	public static GameObject Messages()
	{
		return Once<PopUpMessageController>("MessageWindowPrefab", m => {
			Scenes.Arrays(m, 2, "MessageMenuUpA", "MessageContent", "UI_NoMessage", "UI_New", "LB_NewCount");
			m.BTN_Close.AddComponent<BoxCollider>();
			List(m.MessageContent[0], m.fMessageScrollView, m.fMessageQGrid);
			List(m.MessageContent[1], m.gMessageScrollView, m.gMessageQGrid);
		}, m => {
			m.fMessageScrollObject = Row<ScrollObjectMessageFriend>("fMessageScrollObject", r => r.profileImg = Picture(r));
			m.gMessageScrollObject = Row<ScrollObjectMessageGift>("gMessageScrollObject", r => {
				r.profileImg = Picture(r);
				r.UI_Gift = Scenes.Children(r, "UI_Gift", 18);
				r.UI_Face = Scenes.Children(r, "UI_Face", 3);
			});
			m.PopUpMessageConfirm = MessageConfirm();
			m.PopUpKakaoConfirm = KakaoConfirm();
			m.PopupHeartFull = Common();
		});
	}

	// The popup that unlocks the next map: three ticket slots and the four ways to a ticket.
	public static GameObject TicketRequest()
	{
		return Once<PopUpTicketManager>("Popup_TicketRequest", t => {
			Scenes.Arrays(t, 3, "UI_TicketsGet", "UI_TicketsFriend", "UI_TicketsAgency", "UI_TicketsAD", "UI_TicketsBG");
			t.profileImg = new[] { Picture(t, "profileImg0"), Picture(t, "profileImg1"), Picture(t, "profileImg2") };
			t.BTN_Ticket = Scenes.Children(t, "BTN_Ticket", 4);
			foreach (GameObject b in t.BTN_Ticket) b.AddComponent<BoxCollider>();
		});
	}
}
