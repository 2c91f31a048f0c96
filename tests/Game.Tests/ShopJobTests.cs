using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopJobTests : EngineTest
	{
		string memNo;
		GameStateManager gsm;
		MapGUIControl map;

		// A member on the map scene with the persistent services; billing (GPaymnetManager) runs unless told not to.
		void Session(int cash, bool billing = true)
		{
			AppConfig.ServerURL = GameServer.Start();
			AppConfig.OSType = 1;
			typeof(AndroidInAppPurchaseManager).GetField("client", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			GPaymnetManager.isInited = false;
			GPaymnetManager.prodInfo = null;
			gsm = Make<GameStateManager>("GameStateManager");
			Make<SoundManager>("SoundManager");
			Make<ServerDataManager>("ServerDataManager");
			Make<SceneCallManager>("SceneCallManager");
			if (billing) Make<GPaymnetManager>("GPaymnetManager");
			new GameObject("UI Root");
			memNo = GameServer.AddMember();
			Record["cash"] = JSON.Parse(cash.ToString());
			gsm.setKakaoUserID(memNo);
			gsm.setCash(cash);
			gsm.setHeartDayTicket(0);
			for (int i = 0; i < 8; i++) gsm.setOperationPropertyOn(i, 0);
			gsm.setCurrentScene("MAP");
			map = Make<MapGUIControl>("MapGUIControl", m =>
			{
				m.enabled = false;
				m.ShopWindowPrefab = ShopPrefab();
				m.Popup_Alarm_NotEnough = Prefab<PopUpAlarmNotEnough>("PopUp_Alarm_NotEnough");
				m.UniFlowGalleryObj.SetActive(false);
				UniflowGallery gallery = m.UniFlowGalleryObj.AddComponent<UniflowGallery>();
				gallery.mapModal = new GameObject("mapModal");
				gallery.rollingMapList = new List<GameObject>();
			});
			Host.Tick(0f);
		}

		JSONObject Record { get { return GameServer.Member(memNo); } }

		PopUpShopController OpenShop(int entry)
		{
			map.ShowShopMenu(entry);
			Host.Run(0.6f);
			return GameObject.Find("Container_Shop").GetComponent<PopUpShopController>();
		}

		static T Last<T>() where T : Object { return Object.FindObjectsOfType<T>().Last(); }

		// Taps Buy (or Apply) on the confirm popup, then lets the request come back.
		static void Confirm(bool apply = false)
		{
			if (apply) Last<PopUpBuyConfirmManager>().useItem(); else Last<PopUpBuyConfirmManager>().buyItem();
			Host.Run(1f);
		}

		static void AssertPopUp(int popupID, string text)
		{
			PopUpCommon popup = Last<PopUpCommon>();
			Assert.Equal(popupID, popup.popupID);
			Assert.Equal(text, popup.LB_Desc.text);
		}

		// The prefabs as the scene holds them: the shop window with its rows and popups.
		static GameObject ShopPrefab()
		{
			GameObject row = Prefab<ScrollObjectShopPlanet>("ShopPlanetRow", r =>
			{
				r.gameObject.AddComponent<UIDragScrollView>();
				r.UI_Gem.AddComponent<UISprite>();
			});
			GameObject common = Prefab<PopUpCommon>("Popup_Common");
			return Prefab<PopUpShopController>("Container_Shop", s =>
			{
				s.ShopLandmarkScrollObject = s.ShopDecoScrollObject = s.ShopSpecialScrollObject = s.ShopPetScrollObject = s.ShopBGScrollObject = row;
				s.PopupBuyConfirm = Prefab<PopUpBuyConfirmManager>("Popup_BuyConfirm");
				s.PopupBuyComplete = s.PopupApplyComplete = s.PopupNoEmptySector = s.PopupNoEoughMoney = s.PopupPuzzleOnly = s.PopupHeartFull = common;
				s.PopupBuyDeploy = Prefab<PopUpBuyDeployManager>("Popup_BuyDeploy");
				s.PopupFriendGift = Prefab<PopUpFriendGiftController>("PopUp_FriendGift", g =>
				{
					g.PopupNoFriend = common;
					g.FriendGiftScrollObject = Prefab<ScrollObjectFriendGift>("FriendGiftRow", f =>
					{
						f.gameObject.AddComponent<UIDragScrollView>();
						f.profileImg = Child(f, "profileImg").AddComponent<WWWUITextureF>();
					});
				});
				s.ShopModal.SetActive(false);
				s.ShopModalIndicator.SetActive(false);
			});
		}

		static GameObject Prefab<T>(string name, System.Action<T> setup = null) where T : Component
		{
			GameObject go = Host.NewPrefab(name);
			T c = go.AddComponent<T>();
			Fill(c);
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				System.Type e = f.FieldType.GetElementType();
				if (e == null || f.GetValue(c) != null || e != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(e) && e.Assembly != typeof(T).Assembly)) continue;
				System.Array a = System.Array.CreateInstance(e, 9);
				for (int i = 0; i < a.Length; i++)
				{
					GameObject item = Child(c, f.Name + i);
					a.SetValue(e == typeof(GameObject) ? (object)item : item.AddComponent(e), i);
				}
				f.SetValue(c, a);
			}
			setup?.Invoke(c);
			return go;
		}

		[Fact]
		public void B01_ShopOpensFromTheMapSwitchesTabsAndCloses()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			Assert.True(shop.ShopInnerPanel[1].activeSelf && shop.ShopMenuLeftPuzzleA[0].activeSelf);
			Assert.False(shop.ShopInnerPanel[0].activeSelf);
			Assert.Equal(7, shop.ShopPlanetGrid[3].transform.childCount);
			Assert.Equal(3, shop.ShopPlanetGrid[4].transform.childCount);
			Assert.Equal("10", shop.ShopPlanetGrid[4].transform.GetChild(0).GetComponent<ScrollObjectShopPlanet>().ItemPrice.text);

			shop.showUpMenu(2);
			Host.Run(1f);
			Assert.True(shop.ShopInnerPanel[2].activeSelf && shop.ShopMenuLeftChargeA[0].activeSelf);
			Assert.False(shop.ShopModal.activeSelf);
			shop.showLeftMenuCharge(1);
			Assert.True(shop.ShopPlanetPanelCharge[1].activeSelf && !shop.ShopPlanetPanelCharge[0].activeSelf);

			shop.closeShopWindow();
			Host.Run(1f);
			Assert.True(shop == null);
			Assert.False(map.UI_Processing.activeSelf);
			Assert.True(map.Container_Guage.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B02_CashBuysCoinsPuzzleItemsAndAHeartSlot()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			shop.buyCoinItem("CO_ITEM2");
			Confirm();
			Assert.Equal(50, gsm.getCash());
			Assert.Equal(55000, gsm.getCoin());
			Assert.Equal(0, Last<PopUpCommon>().popupID);
			Last<PopUpCommon>().confirmPopUp();
			Host.Run(0.5f);
			Assert.False(shop.ShopModal.activeSelf);

			shop.buyPuzzleItem("PU_SITEM1_S");
			Confirm();
			shop.buyHeartItem("HA_ITEM3");
			Confirm();
			Assert.Equal(14, gsm.getCash());
			Assert.Equal("3", shop.LB_PuzzleItemCount[0].text);
			Assert.Equal(6, gsm.getHeartMaxCount());
			Assert.True(shop.ShopHeartSlot[0].activeSelf && !shop.ShopHeartSlot[1].activeSelf);
			Assert.Equal("14|55000|3|6", Record["cash"].Value + "|" + Record["coin"].Value + "|" + Record["puzzle_items"][0].Value + "|" + Record["heart_max"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B02_TooLittleCashOpensTheNotEnoughPopUpAndChangesNothing()
		{
			Session(5);
			PopUpShopController shop = OpenShop(0);
			shop.buyCoinItem("CO_ITEM2");
			Host.Run(0.5f);
			Assert.Empty(Object.FindObjectsOfType<PopUpBuyConfirmManager>());
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH"), Last<PopUpCommon>().LB_Desc.text);
			Assert.Equal(5, gsm.getCash());
			Assert.Equal(0, gsm.getCoin());
			Assert.Equal("5", Record["cash"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B03_MoneyPurchaseIsUnpaidUntilTheTestMarksItPaid()
		{
			Session(0);
			PopUpShopController shop = OpenShop(1);
			shop.buyCashItemArrage("CA_ITEM2");
			Confirm();
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal(1, Last<PopUpCommon>().responseCode);
			Assert.Equal(0, gsm.getCash());
			Assert.Equal("0", Record["cash"].Value);

			AndroidInAppPurchaseManager.MarkPaidForTest("joyplanet.cash.55");
			shop.buyCashItemArrage("CA_ITEM2");
			Confirm();
			AssertPopUp(71, "Thank you! Your purchase is complete.");
			Assert.Equal(55, gsm.getCash());
			Assert.Equal("55", Record["cash"].Value);
			Assert.Empty(AndroidInAppPurchaseManager.Client.Inventory.Purchases);
			Assert.False(gsm.getIABOpen());

			// The mark paid for one purchase only.
			shop.buyCashItemArrage("CA_ITEM2");
			Confirm();
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal("55", Record["cash"].Value);
			Host.Run(40f);
			Assert.NotEqual(72, Last<PopUpCommon>().popupID);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B03_ReceiptTheStoreDoesNotHoldIsRefusedEvenWithTheServersPayload()
		{
			Session(0);
			PopUpShopController shop = OpenShop(1);
			Record["payload"] = "p1";
			shop.purchaseCashHandle("joyplanet.cash.1500", "p1",
				"{\"orderId\":\"X.1\",\"productId\":\"joyplanet.cash.1500\",\"developerPayload\":\"p1\",\"purchaseToken\":\"t\"}", "");
			Host.Run(1f);
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal(0, gsm.getCash());
			Assert.Equal("0", Record["cash"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B03_StoreThatNeverAnswersTimesOutWithPopUp72()
		{
			Session(0, billing: false);
			PopUpShopController shop = OpenShop(0);
			shop.buyCashItemArrage("CA_ITEM1");
			Confirm();
			Host.Run(28f);
			Assert.True(shop.ShopModal.activeSelf);
			Assert.Empty(Object.FindObjectsOfType<PopUpCommon>());
			Host.Run(2f);
			AssertPopUp(72, "The purchase is taking too long. Please try again later.");
			Assert.False(shop.ShopModal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B04_GiftPackGoesToTheChosenFriend()
		{
			Session(0);
			string friend = GameServer.AddMember();
			gsm.resetMyFriendList();
			gsm.setMyFriendList(friend, new[] { "Ann", "", "3", "fb-ann" });
			FB.Init();
			FB.LogInWithReadPermissions();
			gsm.setFBUserID(FB.LocalUser.id);
			PopUpShopController shop = OpenShop(9);
			shop.showFriendGiftPopup("GI_PACK1G");
			Host.Run(1f);
			Last<ScrollObjectFriendGift>().chooseFriend();
			Last<PopUpFriendGiftController>().purchaseGift();
			Host.Run(0.5f);
			AndroidInAppPurchaseManager.MarkPaidForTest("joyplanet.pack.giftstarter");
			Confirm();
			AssertPopUp(75, "Your gift has been sent.");
			Assert.Equal(3, Last<PopUpCommon>().openFrom);
			JSONNode message = GameServer.Member(friend)["messages"][0];
			Assert.Equal("101|" + memNo, message["message_id"].Value + "|" + message["friend_id"].Value);
			Assert.Equal("0", Record["cash"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B05_LandmarkBoughtOnTheMapIsPaidAndOffersToPlaceIt()
		{
			Session(0);
			Record["coin"] = JSON.Parse("100000");
			gsm.setCoin(100000);
			JSONNode info = JSON.Parse(((TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset))).text);
			int n = 0;
			while (info[n][0].Value.Substring(0, 2) != "LM" || info[n][3][0].AsInt != 1) n++;
			string id = info[n][0].Value;
			PopUpShopController shop = OpenShop(0);
			shop.buyPlanetItem(id);
			Host.Run(0.5f);
			Confirm();
			PopUpBuyDeployManager deploy = Last<PopUpBuyDeployManager>();
			Assert.True(deploy.LM_Key > 0);
			Assert.Equal(100000 - info[n][3][1].AsInt, gsm.getCoin());
			Assert.Equal(gsm.getCoin().ToString(), Record["coin"].Value);
			Assert.Contains("\"lm_id\":\"" + id + "\"", Record["landmark_data"].Value);

			new GameObject("prefab_UniflowGallery");
			deploy.goToPlanet();
			Host.Run(1f);
			Assert.Equal(deploy.LM_Key, gsm.getNewLMKey());
			Assert.Equal("myPlanet", Host.CurrentScene);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B06_PetAndBackgroundsAreBoughtAppliedAndRestored()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			foreach (string id in new[] { "PE_001_01", "BG_001_01", "BG_002_01" })
			{
				shop.buyPlanetItem(id);
				Confirm();
			}
			Assert.Equal(60, gsm.getCash());
			Assert.Equal("1_1|2|:1_1|:1:2", gsm.getMyPet() + "|" + gsm.getMyBG() + "|" + gsm.getPurchasedPet() + "|" + gsm.getPurchasedBG());
			ScrollObjectShopPlanet petRow = shop.ShopPlanetGrid[3].transform.GetChild(0).GetComponent<ScrollObjectShopPlanet>();
			Assert.True(petRow.LB_InApply.gameObject.activeSelf && !petRow.BTN_Buy.activeSelf);

			shop.usePetBGItem("BG_001_01");
			Confirm(apply: true);
			Assert.Equal("1", gsm.getMyBG());
			AssertPopUp(21, "The item has been applied.");
			shop.retoreBGItem();
			Host.Run(1f);
			Assert.Equal("", gsm.getMyBG());
			AssertPopUp(22, "The default background has been restored.");
			Assert.Equal("60||:1:2", Record["cash"].Value + "|" + Record["my_bg"].Value + "|" + Record["buy_bg"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B07_CouponGrantsItsRewardOnce()
		{
			Session(0);
			GameServer.Coupons["JOYPLANET2024ABC"] = "PU_GITEM2_M";
			PopUpShopController shop = OpenShop(0);
			shop.LB_CouponInput.text = "JOYPLANET2024ABC";
			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(61, "Your coupon reward has been added.");
			Assert.Equal(10, gsm.getMyPuzzleItem(5));
			Assert.Equal("10", shop.LB_PuzzleItemCount[5].text);

			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(63, "This coupon has already been used.");
			Assert.Equal("10", Record["puzzle_items"][5].Value);
			shop.LB_CouponInput.text = "SHORT";
			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(62, "This coupon code is not valid.");
			AssertNoScriptErrors();
		}

		[Fact]
		public void B08_NotEnoughCashOnTheMapLeadsToTheShopsChargeTab()
		{
			Session(0);
			map.showNotEnoughAlarm(2);
			Host.Run(0.5f);
			PopUpAlarmNotEnough alarm = Last<PopUpAlarmNotEnough>();
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH"), alarm.LB_Desc1.text);
			alarm.showShopCoinMenu();
			Host.Run(1f);
			Assert.True(alarm == null);
			PopUpShopController shop = GameObject.Find("Container_Shop").GetComponent<PopUpShopController>();
			Assert.True(shop.ShopInnerPanel[2].activeSelf && shop.ShopMenuLeftChargeA[0].activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void S10_EventPackageIsUnpaidUntilTheTestMarksItPaid()
		{
			AndroidInAppPurchaseManager.Prices["joyplanet.event.pack4"] = "₩33,000";
			Session(0);
			gsm.setEventPackageAttr(0, "4");
			gsm.setOperationPropertyOn(3, int.Parse(gsm.getNowDate()) + 1);
			PopupEventPackage package = Make<PopupEventPackage>("Poup_PackageEvent", p =>
			{
				p.PopupBuyConfirm = Prefab<PopUpBuyConfirmManager>("Popup_BuyConfirm");
				p.PopupBuyComplete = Prefab<PopUpCommon>("Popup_Common");
				p.UI_Package = p.UI_EventTitle = Enumerable.Range(0, 5).Select(i => Child(p, "UI" + i)).ToArray();
				p.BTN_Buy.AddComponent<BoxCollider>();
			});
			Host.Run(1f);
			Assert.Equal("₩33,000", package.LB_PriceBuy.text);
			Assert.True(package.BTN_Buy.GetComponent<BoxCollider>().enabled);

			package.buyPackageItemArrange();
			Confirm();
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal(0, gsm.getHeartDayTicket());
			Last<PopUpCommon>().confirmPopUp();
			Host.Run(0.5f);
			Assert.False(package.ShopModal.activeSelf);

			AndroidInAppPurchaseManager.MarkPaidForTest("joyplanet.event.pack4");
			package.buyPackageItemArrange();
			Confirm();
			AssertPopUp(71, "Thank you! Your purchase is complete.");
			Assert.Equal(300, gsm.getCash());
			Assert.Equal(48, gsm.getHeartDayTicket());
			Assert.Equal("300|48", Record["cash"].Value + "|" + Record["heart_day_ticket"].Value);
			AssertNoScriptErrors();
		}
	}
}
