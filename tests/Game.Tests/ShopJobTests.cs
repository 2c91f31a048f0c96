/*
 * Exercises the shop flow through the game's own controllers. Each test first logs a member onto
 * the map with a chosen record through Session. It then opens the shop popup from an entry point,
 * buys or applies through the confirm popup, and advances simulated time with Host.Run so server
 * replies arrive. Finally it checks the client state in GameStateManager and the member record on
 * GameServer. Session sets memNo and Record reads it, so Session must run before Record is
 * touched. Store products fail as unpaid until MarkPaidForTest names their product id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class ShopJobTests : EngineTest
	{
		/// <summary>
		/// Member number returned by EnterMap in Session; Record and the gift test's sender check
		/// read it.
		/// </summary>
		string memNo;
		GameStateManager gsm { get { return GameStateManager.instance; } }

		// A member with this much cash on the map scene, logged in from the loading screen.
		void Session(int cash, Action<JSONObject> record = null)
		{
			// The cash field is written before the callback runs, so a callback may add fields
			// such as friends or coin, or overwrite cash itself.
			memNo = EnterMap(m => {
				m["cash"] = N(cash);
				record?.Invoke(m);
			});
		}

		/// <summary>
		/// Looked up through GameServer.Member on every access; B03 writes a payload into it before
		/// calling the purchase handler.
		/// </summary>
		JSONObject Record { get { return GameServer.Member(memNo); } }

		/// <summary>
		/// Waits 0.6 s of simulated time for the popup before finding it by name. The entry picks
		/// where it opens from: entry 0 lands on inner panel 1, and entry 4 builds no planet rows.
		/// </summary>
		static PopUpShopController OpenShop(int entry)
		{
			Map.ShowShopMenu(entry);
			Host.Run(0.6f);
			return GameObject.Find("Container_Shop").GetComponent<PopUpShopController>();
		}

		/// <summary>
		/// Enumerable.Last throws InvalidOperationException when no object of the type exists, so a
		/// popup that never opened fails the test here.
		/// </summary>
		static T Last<T>() where T : Object { return Object.FindObjectsOfType<T>().Last(); }

		// Taps Buy (or Apply) on the confirm popup, then lets the request come back.
		static void Confirm(bool apply = false)
		{
			// Apply goes through useItem and Buy through buyItem; the one-second run lets the
			// request and its reply finish before anything is asserted.
			if (apply) Last<PopUpBuyConfirmManager>().useItem(); else Last<PopUpBuyConfirmManager>().buyItem();
			Host.Run(1f);
		}

		/// <summary>
		/// Both the id and the exact description text must match, so a popup with the right id but
		/// another message still fails.
		/// </summary>
		static void AssertPopUp(int popupID, string text)
		{
			PopUpCommon popup = Last<PopUpCommon>();
			Assert.Equal(popupID, popup.popupID);
			Assert.Equal(text, popup.LB_Desc.text);
		}

		[Fact]
		public void B01_ShopOpensFromTheMapSwitchesTabsAndCloses()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			Assert.True(shop.ShopInnerPanel[1].activeSelf && shop.ShopMenuLeftPuzzleA[0].activeSelf);
			Assert.False(shop.ShopInnerPanel[0].activeSelf);
			// The pet grid (index 3) holds seven rows and the next grid three, the first priced
			// "10".
			Assert.Equal(7, shop.ShopPlanetGrid[3].transform.childCount);
			Assert.Equal(3, shop.ShopPlanetGrid[4].transform.childCount);
			Assert.Equal("10", shop.ShopPlanetGrid[4].transform.GetChild(0).GetComponent<ScrollObjectShopPlanet>().ItemPrice.text);
			Assert.NotEqual(0, PlanetRows(shop));

			shop.showUpMenu(2);
			Host.Run(1f);
			Assert.True(shop.ShopInnerPanel[2].activeSelf && shop.ShopMenuLeftChargeA[0].activeSelf);
			Assert.False(shop.ShopModal.activeSelf);
			shop.showLeftMenuCharge(1);
			Assert.True(shop.ShopPlanetPanelCharge[1].activeSelf && !shop.ShopPlanetPanelCharge[0].activeSelf);

			shop.closeShopWindow();
			Host.Run(1f);
			// A destroyed Unity object compares equal to null through Unity's overloaded ==, which
			// is how closing is proven here and below.
			Assert.True(shop == null);
			Assert.False(Map.UI_Processing.activeSelf);
			Assert.True(Map.Container_Guage.activeSelf);

			// From the puzzle's gauge (entry 4) the planet lists are not built; the gem rows name their packs.
			shop = OpenShop(4);
			Assert.Equal(0, PlanetRows(shop));
			shop.showUpMenu(2);
			shop.showLeftMenuCharge(3);
			Host.Tick(0f);
			// Looks a gem row up by its child name under charge panel 3 and reads the label shown
			// for it.
			Func<string, string> name = id => shop.ShopPlanetPanelCharge[3].transform.Find(id).GetComponent<ScrollObjectShopCommon>().ItemName.text;
			Assert.Equal("Big Gem Pack|Huge Gem Pack", name("GE_ITEM2") + "|" + name("GE_ITEM3"));
			AssertNoScriptErrors();
		}

		/// <summary>
		/// Sums only grids 0 to 2; zero means those planet lists were never filled.
		/// </summary>
		static int PlanetRows(PopUpShopController shop) { return Enumerable.Range(0, 3).Sum(i => shop.ShopPlanetGrid[i].transform.childCount); }

		[Fact]
		public void B02_CashBuysCoinsPuzzleItemsAndAHeartSlot()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			// Worked numbers: 100 cash minus 50 for CO_ITEM2 leaves 50 and adds 55000 coin. The
			// puzzle item and heart slot together cost 36, leaving the 14 checked below.
			shop.buyCoinItem("CO_ITEM2");
			Confirm();
			Assert.Equal(50, gsm.getCash());
			Assert.Equal(GameServer.NewMemberCoin + 55000, gsm.getCoin());
			AssertPopUp(0, Language.Get("MSG_BUYCOMPLETE"));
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
			// Joins four server fields with "|" so one assertion shows every field when any of
			// them differs.
			Assert.Equal("14|" + (GameServer.NewMemberCoin + 55000) + "|3|6", Record["cash"].Value + "|" + Record["coin"].Value + "|" + Record["puzzle_items"][0].Value + "|" + Record["heart_max"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B02_TooLittleCashOpensTheNotEnoughPopUpAndChangesNothing()
		{
			Session(5);
			PopUpShopController shop = OpenShop(0);
			// Cash 5 is below the 50 price, so no confirm popup opens and neither client nor
			// server changes.
			shop.buyCoinItem("CO_ITEM2");
			Host.Run(0.5f);
			Assert.Empty(Object.FindObjectsOfType<PopUpBuyConfirmManager>());
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH"), Last<PopUpCommon>().LB_Desc.text);
			Assert.Equal(5, gsm.getCash());
			Assert.Equal(GameServer.NewMemberCoin, gsm.getCoin());
			Assert.Equal("5", Record["cash"].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B03_MoneyPurchaseIsUnpaidUntilTheTestMarksItPaid()
		{
			Session(0);
			PopUpShopController shop = OpenShop(1);
			// The first attempt runs before the product is marked paid. It fails with popup 73 and
			// response code 1, and cash stays 0.
			shop.buyCashItemArrage("CA_ITEM2");
			Confirm();
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal(1, Last<PopUpCommon>().responseCode);
			Assert.Equal(0, gsm.getCash());
			Assert.Equal("0", Record["cash"].Value);
			Last<PopUpCommon>().confirmPopUp();
			Host.Run(0.5f);

			// After marking, the same purchase adds 55 cash. The 40-second run then checks that
			// popup 72 has not come up in the meantime.
			AndroidInAppPurchaseManager.MarkPaidForTest("joyplanet.cash.55");
			shop.buyCashItemArrage("CA_ITEM2");
			Confirm();
			AssertPopUp(71, "Thank you! Your purchase is complete.");
			Assert.Equal(55, gsm.getCash());
			Assert.Equal("55", Record["cash"].Value);
			Assert.False(gsm.getIABOpen());
			Host.Run(40f);
			Assert.NotEqual(72, Last<PopUpCommon>().popupID);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B03_ReceiptTheStoreDoesNotHoldIsRefusedEvenWithTheServersPayload()
		{
			Session(0);
			PopUpShopController shop = OpenShop(1);
			// The server holds payload p1 and the receipt carries the same payload. The store was
			// never told the product is paid, so it still fails and no cash is granted.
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
		public void B04_GiftPackGoesToTheChosenFriend()
		{
			// The friend is registered first so its member number can go into this member's
			// friends list before login.
			string friend = GameServer.AddMember();
			Session(0, m => m["friends"] = JSON.Parse("[{\"mem_no\":\"" + friend + "\",\"name\":\"Ann\",\"level\":3,\"fb_id\":\"fb-ann\"}]"));
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			PopUpShopController shop = OpenShop(9);
			shop.showFriendGiftPopup("GI_PACK1G");
			Host.Run(1f);
			Last<ScrollObjectFriendGift>().chooseFriend();
			Last<PopUpFriendGiftController>().purchaseGift();
			Host.Run(0.5f);
			AndroidInAppPurchaseManager.MarkPaidForTest("joyplanet.pack.giftstarter");
			// The gift is paid with store money, not cash, so cash stays 0 while message 101 from
			// memNo lands first in the friend's messages.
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
			Session(0, m => m["coin"] = N(100000));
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

			// goToPlanet hands LM_Key to GameStateManager as the new landmark key. The planet
			// scene then opens that landmark's edit panel under the object named id plus "_UP".
			deploy.goToPlanet();
			Assert.Equal(deploy.LM_Key, gsm.getNewLMKey());
			Host.Run(2f);
			Assert.Equal("myPlanet", Host.CurrentScene);
			Assert.Equal(id + "_UP", GameObject.Find("LM_EditPanel").transform.parent.name);
			AssertNoScriptErrors();
		}

		[Fact]
		public void B06_PetAndBackgroundsAreBoughtAppliedAndRestored()
		{
			Session(100);
			PopUpShopController shop = OpenShop(0);
			// Three buys cost 40 together, leaving 60. The pet and the last background bought
			// become active, and each purchased list keeps a colon before every id.
			foreach (string id in new[] { "PE_001_01", "BG_001_01", "BG_002_01" })
			{
				shop.buyPlanetItem(id);
				Confirm();
			}
			Assert.Equal(60, gsm.getCash());
			Assert.Equal("1_1|2|:1_1|:1:2", gsm.getMyPet() + "|" + gsm.getMyBG() + "|" + gsm.getPurchasedPet() + "|" + gsm.getPurchasedBG());
			ScrollObjectShopPlanet petRow = shop.ShopPlanetGrid[3].transform.GetChild(0).GetComponent<ScrollObjectShopPlanet>();
			Assert.True(petRow.LB_InApply.gameObject.activeSelf && !petRow.BTN_Buy.activeSelf);
			shop.showUpMenu(0);
			shop.showLeftMenu(3);
			Host.Run(0.1f);
			Assert.Equal("Roy Lv.1", petRow.ItemName.text);

			shop.usePetBGItem("BG_001_01");
			Confirm(apply: true);
			Assert.Equal("1", gsm.getMyBG());
			AssertPopUp(21, "The item has been applied.");
			// Restoring clears the active background on client and server but keeps the purchased
			// list ":1:2".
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
			// The coupon maps to reward PU_GITEM2_M, which shows up as 10 of puzzle item 5.
			GameServer.Coupons["SPRINGGIFT2024AB"] = "PU_GITEM2_M";
			PopUpShopController shop = OpenShop(0);
			shop.Input_Coupon.value = "SPRINGGIFT2024AB";
			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(61, "Your coupon reward has been added.");
			Assert.Equal(10, gsm.getMyPuzzleItem(5));
			Assert.Equal("10", shop.LB_PuzzleItemCount[5].text);

			// The same code a second time gives popup 63 and the count stays 10. A code as short
			// as "SHORT" gives popup 62.
			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(63, "This coupon has already been used.");
			Assert.Equal("10", Record["puzzle_items"][5].Value);
			shop.Input_Coupon.value = "SHORT";
			shop.checkCouponNo();
			Host.Run(1f);
			AssertPopUp(62, "This coupon code is not valid.");
			AssertNoScriptErrors();
		}

		[Fact]
		public void B08_NotEnoughCashOnTheMapLeadsToTheShopsChargeTab()
		{
			// The next map locked with one ticket; buying the other two costs 20 cash.
			Session(15, m => {
				// Level and status 21 put the member where the next map needs tickets; status must
				// still be 21 after the failed purchase.
				m["puzzle_level"] = m["puzzle_status"] = N(21);
				m["ticket_count"] = N(1);
				m["ticket_info"] = JSON.Parse("[\"T_AGENCY\"]");
			});
			Map.openShortCutPuzzleStarting();
			Host.Run(0.5f);
			PopUpTicketManager.instance.BuyInstant();
			Host.Run(0.5f);
			PopUpAlarmNotEnough alarm = Last<PopUpAlarmNotEnough>();
			Assert.Equal(Language.Get("SHOP_LACKOF_CASH"), alarm.LB_Desc1.text);
			// Proves the client refused before asking the server, since no unlock request for this
			// member reached GameServer.
			Assert.DoesNotContain(GameServer.Received, f => f["request"] == "buyPuzzleUnlockTicketByCash" && f["mem_no"] == memNo);
			Assert.Equal(21, gsm.getMyPuzzleStatus());
			// The alarm's shop button closes the alarm and opens the shop directly on the charge
			// tab's first menu.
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
			// The store's price string is shown on the buy label exactly as given.
			AndroidInAppPurchaseManager.Prices["joyplanet.event.pack4"] = "₩33,000";
			Session(0, m => {
				m["event_package"][0] = "4";
				// Sets operation[3] to tomorrow as a yyyyMMdd number, which keeps the package icon
				// on the map.
				m["operation"][3] = N(int.Parse(DateTime.Now.AddDays(1).ToString("yyyyMMdd")));
			});
			Assert.True(Map.Icon_PackageEvent.activeSelf);
			Map.showPackageEvent();
			Host.Run(1f);
			PopupEventPackage package = GameObject.Find("Poup_PackageEvent").GetComponent<PopupEventPackage>();
			Assert.Equal("₩33,000", package.LB_PriceBuy.text);
			Assert.True(package.BTN_Buy.GetComponent<BoxCollider>().enabled);

			package.buyPackageItemArrange();
			// Unpaid, the package fails like a cash purchase and grants no day tickets. Once
			// marked paid it grants 300 cash and 48 day tickets on client and server.
			Confirm();
			AssertPopUp(73, "The purchase failed.");
			Assert.Equal(1, Last<PopUpCommon>().responseCode);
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
