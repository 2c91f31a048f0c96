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
	static GameObject Row<T>(string name, Action<T> prefabs = null) where T : Component
	{
		return Once<T>(name, r => r.gameObject.AddComponent<UIDragScrollView>(), prefabs);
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

	public static GameObject OutOfHeart() { return Once<PuzzleOutOfHeartManager>("PopUp_OutOfHeart"); }

	public static GameObject MessageConfirm() { return Once<PopUpMessageConfirm>("PopUp_MessageConfirm", p => p.UI_FGift = Scenes.Children(p, "UI_FGift", 3)); }

	public static GameObject KakaoConfirm() { return Once<PopUpKakaoConfirm>("Popup_FriendConfirm"); }

	public static GameObject NotEnough() { return Once<PopUpAlarmNotEnough>("Popup_Alarm_NotEnough"); }

	public static GameObject HowToPlay()
	{
		return Once<PopUpHowToPlay>("Popup_HowToPlay", h => {
			h.LB_TitleSection = Scenes.Children<UILabel>(h, "LB_TitleSection", 17);
			h.LB_TitlePage = Scenes.Children<UILabel>(h, "LB_TitlePage", 17);
			h.LB_PageDesc = Scenes.Children<UILabel>(h, "LB_PageDesc", 25);
			h.PageObjects = Scenes.Children(h, "Page", 17);
		});
	}

	// The shop: tabs (planet, puzzle, charge, gift) with their left menus and panels, the rows of the
	// puzzle items and charges, the planet lists' row, the coupon, and its popups.
	public static GameObject Shop()
	{
		return Once<PopUpShopController>("ShopWindowPrefab", s => {
			s.ShopMenuUpA = Scenes.Children(s, "ShopMenuUpA", 4);
			s.ShopInnerPanel = Scenes.Children(s, "ShopInnerPanel", 4);
			s.ShopMenuLeft1A = Scenes.Children(s, "ShopMenuLeft1A", 5);
			s.ShopPlanetPanel = Scenes.Children(s, "ShopPlanetPanel", 5);
			s.ShopPlanetScrollView = Scenes.Children<UIScrollView>(s, "ShopPlanetScrollView", 5);
			s.ShopPlanetGrid = Scenes.Children<UIGrid>(s, "ShopPlanetGrid", 5);
			s.ShopMenuLeftPuzzleA = Scenes.Children(s, "ShopMenuLeftPuzzleA", 2);
			s.ShopPlanetPanelPuzzle = Scenes.Children(s, "ShopPlanetPanelPuzzle", 2);
			s.ShopMenuLeftChargeA = Scenes.Children(s, "ShopMenuLeftChargeA", 4);
			s.ShopPlanetPanelCharge = Scenes.Children(s, "ShopPlanetPanelCharge", 4);
			s.ShopMenuLeftGiftA = Scenes.Children(s, "ShopMenuLeftGiftA", 2);
			s.ShopPlanetPanelGift = Scenes.Children(s, "ShopPlanetPanelGift", 2);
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
					r.PriceType = Scenes.Children(r, "PriceType", 3);
					r.ObjectSize = Scenes.Children(r, "ObjectSize", 3);
					r.PetReward = Scenes.Children(r, "PetReward", 2);
					r.UI_Gem = Scenes.Child(r, "UI_Gem");
					r.UI_Gem.AddComponent<UISprite>();
				});
			s.PopupBuyConfirm = Once<PopUpBuyConfirmManager>("Popup_BuyConfirm");
			s.PopupBuyDeploy = Once<PopUpBuyDeployManager>("Popup_BuyDeploy");
			s.PopupBuyComplete = s.PopupApplyComplete = s.PopupNoEmptySector = s.PopupNoEoughMoney = s.PopupPuzzleOnly = s.PopupHeartFull = Common();
			s.PopupFriendGift = FriendGift();
		});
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
			f.FriendMenuUpA = Scenes.Children(f, "FriendMenuUpA", 2);
			f.FriendContent = Scenes.Children(f, "FriendContent", 2);
			f.InviteBubble = Scenes.Children(f, "InviteBubble", 2);
			f.FriendJoyScrollObject = Scenes.Make<ScrollObjectGameFriendJoy>("FriendJoyScrollObject", f.transform).gameObject;
			f.FriendListScrollView.movement = f.FriendInviteScrollView.movement = UIScrollView.Movement.Vertical;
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
			s.UI_CheckMusic = Scenes.Children(s, "UI_CheckMusic", 2);
			s.UI_CheckSound = Scenes.Children(s, "UI_CheckSound", 2);
			s.UI_CheckAlarm = Scenes.Children(s, "UI_CheckAlarm", 2);
			s.UI_CheckKakaoAlarm = Scenes.Children(s, "UI_CheckKakaoAlarm", 2);
		}, s => {
			s.Popup_SettingConfirm = Once<PopUpAlarmSetting>("Popup_SettingConfirm");
			s.LangWindowPrefab = Once<PopUpLangaugeSelect>("PopUp_LangSelect", l => l.CHECK_LANGS = Scenes.Children(l, "CHECK_LANG", 5));
		});
	}

	// The bonus-quest window: the puzzle and planet quest lists, the five keys and the chest.
	public static GameObject BonusQ()
	{
		return Once<PopUpBonusQController>("BonusQWindowPrefab", b => {
			b.BonusQMenuUpA = Scenes.Children(b, "BonusQMenuUpA", 2);
			b.BonusQContent = Scenes.Children(b, "BonusQContent", 2);
			b.KeyActive = Scenes.Children(b, "KeyActive", 5);
			b.KeyBG = Scenes.Children<UISprite>(b, "KeyBG", 5);
			b.UI_New = Scenes.Children(b, "UI_New", 2);
			b.LB_NewCount = Scenes.Children<UILabel>(b, "LB_NewCount", 2);
			b.UI_Reward = Scenes.Children(b, "UI_Reward", 1);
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
			m.MessageMenuUpA = Scenes.Children(m, "MessageMenuUpA", 2);
			m.MessageContent = Scenes.Children(m, "MessageContent", 2);
			m.UI_NoMessage = Scenes.Children(m, "UI_NoMessage", 2);
			m.UI_New = Scenes.Children(m, "UI_New", 2);
			m.LB_NewCount = Scenes.Children<UILabel>(m, "LB_NewCount", 2);
			m.BTN_Close.AddComponent<BoxCollider>();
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
			t.UI_TicketsGet = Scenes.Children(t, "UI_TicketsGet", 3);
			t.UI_TicketsFriend = Scenes.Children(t, "UI_TicketsFriend", 3);
			t.UI_TicketsAgency = Scenes.Children(t, "UI_TicketsAgency", 3);
			t.UI_TicketsAD = Scenes.Children(t, "UI_TicketsAD", 3);
			t.UI_TicketsBG = Scenes.Children(t, "UI_TicketsBG", 3);
			t.profileImg = new[] { Picture(t, "profileImg0"), Picture(t, "profileImg1"), Picture(t, "profileImg2") };
			t.BTN_Ticket = Scenes.Children(t, "BTN_Ticket", 4);
			foreach (GameObject b in t.BTN_Ticket) b.AddComponent<BoxCollider>();
		});
	}
}
