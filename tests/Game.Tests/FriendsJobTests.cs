using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FriendsJobTests : EngineTest
	{
		string me, ann, bob, annFB, bobFB;
		static int run;
		GameObject templates;

		// The persistent managers, the server with the player and two friends who play (Ann, level 7, and
		// Bob, level 3), some Facebook friends to invite, and the player signed in to Facebook.
		void StartGame(int invitable = 0)
		{
			Make<GameStateManager>("GameStateManager");
			Make<SoundManager>("SoundManager");
			Make<SceneCallManager>("SceneCallManager");
			Make<ServerDataManager>("ServerDataManager");
			Make<FacebookManager>("FacebookManager");
			new GameObject("UI Root");
			GameStateManager.instance.deleteAll();
			AppConfig.ServerURL = GameServer.Start();
			me = GameServer.AddMember();
			// Facebook ids of this test only: the server keeps the members of earlier tests.
			run++;
			annFB = "200" + run;
			bobFB = "300" + run;
			ann = Player(annFB, "Ann", 7);
			bob = Player(bobFB, "Bob", 3);
			FB.LogOut();
			FB.DialogsCancelled = false;
			FB.SentAppRequests.Clear();
			FB.LocalUser = new FBUser("100", "Me");
			FB.Friends = new List<FBUser> { new FBUser(annFB, "Ann"), new FBUser(bobFB, "Bob") };
			for (int i = 0; i < invitable; i++) FB.Friends.Add(new FBUser("inv" + i, "Inv " + i) { installed = false });
			GameStateManager.instance.setKakaoUserID(me);
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
		}

		static string Player(string fbID, string name, int level)
		{
			string no = GameServer.AddMember();
			JSONObject m = GameServer.Member(no);
			m["fb_id"] = fbID;
			m["fb_name"] = name;
			m["puzzle_level"] = JSON.Parse(level.ToString());
			return no;
		}

		// A window as the scene holds it: Make's fill plus arrays, the game's own parts and a collider on the close button.
		static T Window<T>(string name, Action<T> setup = null) where T : Component
		{
			return Make<T>(name, c => { FillDeep(c); setup?.Invoke(c); });
		}

		static void FillDeep(Component c)
		{
			Fill(c);
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Type e = f.FieldType.GetElementType();
					if (v == null && e == typeof(GameObject))
						f.SetValue(c, Enumerable.Range(0, 18).Select(i => Child(c, f.Name + i)).ToArray());
					else if (v == null && e != null && typeof(Component).IsAssignableFrom(e))
					{
						Array a = Array.CreateInstance(e, 18);
						for (int i = 0; i < 18; i++) a.SetValue(Child(c, f.Name + i).AddComponent(e), i);
						f.SetValue(c, a);
					}
					else if (v == null && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
					{
						Component part = Child(c, f.Name).AddComponent(f.FieldType);
						FillDeep(part);
						f.SetValue(c, part);
					}
					else if (f.Name == "BTN_Close" && v is GameObject b && b.GetComponent<BoxCollider>() == null)
						b.AddComponent<BoxCollider>();
				}
		}

		// A prefab: a filled row kept under an inactive holder, cloned by the window.
		GameObject Prefab<T>() where T : Component
		{
			if (templates == null) { templates = new GameObject("Templates"); templates.SetActive(false); }
			T row = Window<T>(typeof(T).Name, r => r.gameObject.AddComponent<UIDragScrollView>());
			row.transform.SetParent(templates.transform, false);
			return row.gameObject;
		}

		PopUpFriendController FriendWindow(int openMenu = 0)
		{
			return Window<PopUpFriendController>("Container_Friend", w =>
			{
				typeof(PopUpFriendController).GetField("openMenu", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(w, openMenu);
				w.FriendListScrollObject = Prefab<ScrollObjectGameFriends>();
				w.FriendInviteScrollObject = Prefab<ScrollObjectFriendInvite>();
				w.FriendJoyScrollObject = Window<ScrollObjectGameFriendJoy>("FriendJoy").gameObject;
				w.PopUpMessageConfirm = Prefab<PopUpMessageConfirm>();
			});
		}

		// An internal field of a game script, as the game's own classes read it.
		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
		}

		static List<T> Rows<T>(Component grid) where T : Component
		{
			return grid.GetComponentsInChildren<T>().ToList();
		}

		static string Confirm(string name)
		{
			return GameObject.Find(name).GetComponent<PopUpMessageConfirm>().LB_Desc.text;
		}

		[Fact]
		public void F01_FriendsWindowListsFriendsAndASentHeartStartsTheCooldown()
		{
			StartGame();
			var window = FriendWindow();
			Host.Run(1f);
			var rows = Rows<ScrollObjectGameFriends>(window.FriendListGrid);
			Assert.Equal(new[] { "Ann", "Bob" }, rows.Select(r => r.LB_Nickname.text));
			Assert.Equal(new[] { ann, bob }, rows.Select(r => (string)Field(r, "friendMEMID")));
			Assert.False(window.Popup_Modal.activeSelf);

			window.selectAllNone();
			Assert.Equal("Select All", window.LB_SelectAll.text);
			Assert.True(rows.All(r => !(bool)Field(r, "FBCallCheck")));
			rows[0].sendHeartSend();
			Host.Run(1f);
			Assert.Equal(new[] { annFB }, FB.SentAppRequests.Single().to);
			Assert.Equal(1, (int)Field(rows[0], "heartSendTimer"));
			Assert.False(rows[0].BTN_HeartSend.activeSelf);
			Assert.Equal(0, (int)Field(rows[1], "heartSendTimer"));
			Assert.Equal("The heart has been sent.", Confirm("Popup_FriendCofirm"));
			JSONNode heart = GameServer.Member(ann)["messages"][0];
			Assert.Equal(11, heart["message_id"].AsInt);
			Assert.Equal(me, heart["friend_id"].Value);

			window.closeFriendWindow();
			Host.Run(1f);
			var reopened = FriendWindow();
			Host.Run(1f);
			rows = Rows<ScrollObjectGameFriends>(reopened.FriendListGrid);
			Assert.Equal(1, (int)Field(rows[0], "heartSendTimer"));
			Assert.StartsWith("11:59:5", rows[0].LB_SendTimer.text);
			Assert.Equal(0, (int)Field(rows[1], "heartSendTimer"));
			AssertNoScriptErrors();
		}

		[Fact]
		public void F01_CooldownsCarryTheirElapsedTimeAndEnd()
		{
			StartGame();
			int now = (int)DateTimeOffset.Now.ToUnixTimeSeconds();
			JSONObject m = GameServer.Member(me);
			m["friend_sends"][ann]["send"] = JSON.Parse((now - 600).ToString());
			m["friend_sends"][ann]["request"] = JSON.Parse((now - 21595).ToString());
			m["friend_sends"][bob]["send"] = JSON.Parse((now - 43195).ToString());
			var window = FriendWindow();
			Host.Run(1f);
			var rows = Rows<ScrollObjectGameFriends>(window.FriendListGrid);
			Assert.Contains(rows[0].LB_SendTimer.text, new[] { "11:50:00", "11:49:59" });
			Assert.StartsWith("00:00:0", rows[1].LB_SendTimer.text);
			Host.Run(5f);
			Assert.True(rows[0].BTN_HeartRequest.activeSelf && rows[1].BTN_HeartSend.activeSelf);

			// Bob's send time is over: a heart sent from his row goes to him (Ann's is still running).
			rows[1].sendHeartSend();
			Host.Run(1f);
			Assert.Equal(new[] { bobFB }, FB.SentAppRequests.Single().to);
			GameObject.Find("Popup_FriendCofirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			// A heart asked of both: Ann's request time is over too, so both are asked and recorded.
			rows[1].sendHeartRequest();
			Host.Run(1f);
			Assert.Equal(new[] { annFB, bobFB }, FB.SentAppRequests.Last().to);
			Assert.True(rows.All(r => (int)Field(r, "heartRequestTimer") == 1));
			Assert.Equal("Your heart request has been sent.", Confirm("Popup_FriendCofirm"));
			Assert.Equal(12, GameServer.Member(bob)["messages"][1]["message_id"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F01_F04_SignedInToFacebookWithoutAStoredIdTheWindowsOfferTheLoginInsteadOfTheLists()
		{
			StartGame(2);
			GameServer.AddMessage(me, 1, 11, ann);
			FacebookManager.instance.CallFBFriendList(0);
			Host.Run(0.5f);
			GameStateManager.instance.resetFBUserID();	// as a withdrawal leaves it, with Facebook still signed in
			var friends = FriendWindow(1);
			var mailbox = Window<PopUpMessageController>("Container_Message", w =>
			{
				w.fMessageScrollObject = Prefab<ScrollObjectMessageFriend>();
				w.gMessageScrollObject = Prefab<ScrollObjectMessageGift>();
			});
			var gift = Window<PopUpFriendGiftController>("PopUp_FriendGift", w => { w.itemID = "GI_PACK1"; w.FriendGiftScrollObject = Prefab<ScrollObjectFriendGift>(); });
			var ticket = Window<PopUpFriendTicketController>("PopUp_TicketFriends", w => w.FriendRequestScrollObject = Prefab<ScrollObjectFriendTicket>());
			Host.Run(1.5f);
			Assert.True(FB.IsLoggedIn);
			Assert.Empty(Rows<ScrollObjectFriendInvite>(friends.FriendInviteTable));
			Assert.Empty(Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid));
			Assert.Empty(Rows<ScrollObjectFriendGift>(gift.FriendRequestTable));
			Assert.False(ticket.FriendRequestTable.gameObject.activeSelf);
			Assert.True(new[] { friends.BTN_FBLogin, mailbox.BTN_FBLogin, gift.BTN_FBLogin, ticket.BTN_FBLogin }.All(b => b.activeSelf));
			AssertNoScriptErrors();
		}

		[Fact]
		public void F02_InviteListPagesOnScrollAndAnInviteIsRecorded()
		{
			StartGame(100);
			GameServer.Member(me)["invites"].Add("Inv 3");
			var window = FriendWindow(1);
			Host.Run(1f);
			var rows = Rows<ScrollObjectFriendInvite>(window.FriendInviteTable);
			Assert.Equal(96, rows.Count);
			Assert.Equal("1", window.LB_ICount.text);
			Assert.False(rows[3].BTN_Invite.activeSelf);
			Assert.True(rows[5].BTN_Invite.activeSelf);

			window.FriendInviteScrollView.transform.localPosition = new Vector3(0, 6701, 0);
			Host.Run(1f);
			rows = Rows<ScrollObjectFriendInvite>(window.FriendInviteTable);
			Assert.Equal(100, rows.Count);
			Assert.Equal("Inv 99", rows[99].LB_Nickname.text);
			Assert.False(window.Popup_Modal.activeSelf);

			rows[5].sendInviteMessage();
			Host.Run(1f);
			Assert.Equal(new[] { "inv5" }, FB.SentAppRequests.Single().to);
			Assert.False(rows[5].BTN_Invite.activeSelf);
			Assert.Equal("2", window.LB_ICount.text);
			Assert.Equal("The invitation has been sent.", Confirm("Popup_FriendCofirm"));
			Assert.Equal("Inv 5", GameServer.Member(me)["invites"][1].Value);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F03_VisitAFriendsPlanetFromTheList()
		{
			StartGame();
			string loaded = null;
			Host.RegisterScene("friendPlanet", () => loaded = GameStateManager.instance.getVisitFriendInfo(0));
			var window = FriendWindow();
			Host.Run(1f);
			Rows<ScrollObjectGameFriends>(window.FriendListGrid)[1].loadFriendPlanet();
			Host.Run(1f);
			Assert.Equal(bob, loaded);
			Assert.Equal("Bob", GameStateManager.instance.getVisitFriendInfo(1));
			Assert.True(window == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F04_MailboxCollectsAHeartAnswersARequestAndTakesAGift()
		{
			StartGame();
			GameServer.AddMessage(me, 1, 11, ann);
			GameServer.AddMessage(me, 1, 12, bob);
			GameServer.AddMessage(me, 2, 503, null, JSON.Parse("{\"coin\":500}"));
			FacebookManager.instance.CallFBFriendList(0);
			Host.Run(0.5f);
			// Bob asks for a ticket from his map's ticket popup, on his own device.
			GameStateManager.instance.setKakaoUserID(bob);
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.requestFriendTicket(me, 21));
			Host.Run(0.5f);
			GameStateManager.instance.setKakaoUserID(me);
			GameStateManager.instance.setHeartNowCount(3);
			var mailbox = Window<PopUpMessageController>("Container_Message", w =>
			{
				w.fMessageScrollObject = Prefab<ScrollObjectMessageFriend>();
				w.gMessageScrollObject = Prefab<ScrollObjectMessageGift>();
				w.PopUpMessageConfirm = Prefab<PopUpMessageConfirm>();
			});
			Host.Run(1f);
			var friends = Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid);
			Assert.Equal(new[] { "Ann sent you a heart.", "Bob is asking for a heart.", "Bob is asking for a ticket." }, friends.Select(r => r.LB_Message.text));
			Assert.Equal("3", mailbox.LB_NewCount[0].text);
			Assert.Equal(4, GameStateManager.instance.getMessageCount());

			friends[0].receiveMessage();
			Host.Run(1f);
			Assert.Equal(4, GameStateManager.instance.getHeartNowCount());
			Assert.Equal(2, Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid).Count);
			Assert.Equal("You received a heart!", Confirm("Poupup_MessageConfirm"));
			GameObject.Find("Poupup_MessageConfirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			friends[1].sendMessage();
			Host.Run(1f);
			Assert.Equal(new[] { bobFB }, FB.SentAppRequests.Single().to);
			Assert.Equal(11, GameServer.Member(bob)["messages"][0]["message_id"].AsInt);
			GameObject.Find("Poupup_MessageConfirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);
			friends[2].sendMessage();
			Host.Run(1f);
			Assert.Equal(13, GameServer.Member(bob)["messages"][1]["message_id"].AsInt);
			Assert.Empty(Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid));
			Assert.True(mailbox.UI_NoMessage[0].activeSelf);
			GameObject.Find("Poupup_MessageConfirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			Rows<ScrollObjectMessageGift>(mailbox.gMessageQGrid)[0].receiveGift();
			Host.Run(1f);
			Assert.Equal(500, GameStateManager.instance.getCoin());
			Assert.Equal("Gift received!", Confirm("Poupup_MessageConfirm"));
			Assert.Equal(0, GameStateManager.instance.getMessageCount());
			Assert.Equal(0, GameServer.Member(me)["messages"].Count);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F05_NewFriendEventListsTheFriendsWhoJoinedAndStampsTheRewards()
		{
			StartGame();
			GameServer.Member(me)["friend_make"] = JSON.Parse("[[\"" + ann + "\",\"20240105\"],[\"" + bob + "\",\"20240107\"],[\"" + ann + "9\",\"20240108\"]]");
			FacebookManager.instance.CallFBFriendList(0);
			Host.Run(0.5f);
			GameStateManager.instance.setOperationPropertyOn(5, 20240101);
			var popup = Window<PopUpEventNewFriendController>("Container_FriendMake", w =>
			{
				w.FriendNewScrollObject = Prefab<ScrollObjectFriendMake>();
				foreach (GameObject stamp in w.rewardStamp) stamp.SetActive(false);
			});
			Host.Run(1f);
			var rows = Rows<ScrollObjectFriendMake>(popup.FriendNewTable);
			Assert.Equal(10, rows.Count);
			Assert.Equal(new[] { "Ann", "Bob" }, rows.Take(2).Select(r => r.LB_Nickname.text));
			Assert.Equal("01.07", rows[1].LB_JoinDate.text);
			Assert.False(rows[2].NewFriend.activeSelf);
			Assert.Equal("3", popup.LB_FCount.text);
			Assert.True(popup.rewardStamp[1].activeSelf);
			Assert.False(popup.rewardStamp[2].activeSelf);
			Assert.Equal("(2024.01.01~)", popup.LB_EventDate.text);
			AssertNoScriptErrors();
		}

		PopUpBonusQController BonusQWindow(int keys)
		{
			StartGame();
			TextIfMissing("GameInfo/LandmarkDecoInfo", "{\"LM_001_01\":[\"LM_001_01\",\"Landmark\"]}");
			TextIfMissing("GameInfo/LandmarkDecoName", "{\"LM_001_01\":[\"랜드마크\",\"Landmark\",\"\",\"\",\"\"]}");
			GameStateManager g = GameStateManager.instance;
			g.setMyPuzzleLevel(12);
			g.setMyPuzzleStatus(13);
			for (int i = 1; i <= 12; i++) g.setMyPuzzleRecords(new[] { 3, 1000, 0, i == 11 ? 1 : 0 });
			g.setMyQuestPlanetLMDeco("LM_001_01", 0);
			g.setMyQuestPlanetLMDeco("LM_001_02", 0);
			g.setMyBonusQKeyCount(keys);
			GameServer.Member(me)["bonusq_key"] = JSON.Parse(keys.ToString());
			return Window<PopUpBonusQController>("Container_BonusQ", w =>
			{
				w.BonusQScrollObject = Prefab<ScrollObjectBonusQ>();
				w.BonusQPlanetScrollObject = Prefab<ScrollObjectBonusQPlanet>();
			});
		}

		// Text assets another area supplies (the planet's landmark tables), standing in until they are there.
		static void TextIfMissing(string path, string json)
		{
			if (Resources.Load(path) != null) return;
			ConstructorInfo make = typeof(TextAsset).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(byte[]) }, null);
			Host.RegisterPrefab(path, (TextAsset)make.Invoke(new object[] { path, Encoding.UTF8.GetBytes(json) }));
		}

		[Fact]
		public void F06_BonusQuestRewardAddsItsKeyAndTheRowGoes()
		{
			var window = BonusQWindow(2);
			Host.Run(1f);
			var rows = Rows<ScrollObjectBonusQ>(window.BonusQGrid);
			Assert.Equal(new[] { 11, 12 }, rows.Select(r => r.puzzeLevelNo));
			Assert.True(rows[0].BTN_Recieve.activeSelf);
			Assert.True(rows[1].BTN_Play.activeSelf);
			Assert.Equal("1", window.LB_NewCount[0].text);
			var planet = Rows<ScrollObjectBonusQPlanet>(window.BonusQPlanetGrid);
			Assert.Equal(new[] { true, false }, planet.Select(r => r.BTN_Recieve.activeSelf));
			Assert.StartsWith("Place '", planet[0].questDesc.text);

			rows[0].rewardRecieve();
			Host.Run(2f);
			Assert.Equal(3, GameStateManager.instance.getMyBonusQKeyCount());
			Assert.Equal(1, GameStateManager.instance.getMyQuestRecords()[11]);
			Assert.Equal(new[] { 12 }, Rows<ScrollObjectBonusQ>(window.BonusQGrid).Select(r => r.puzzeLevelNo));
			Assert.False(window.UI_New[0].activeSelf);
			Assert.True(window.KeyActive[2].activeSelf);
			Assert.False(window.QuestModal.activeSelf);
			Assert.Equal(3, GameServer.Member(me)["bonusq_key"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F06_TheFifthKeyOpensTheChestAndTheKeysStartAgain()
		{
			var window = BonusQWindow(4);
			Host.Run(1f);
			Rows<ScrollObjectBonusQPlanet>(window.BonusQPlanetGrid)[0].rewardRecieve();
			Host.Run(8f);
			Assert.True(window.UI_Reward[0].activeSelf);
			Assert.True(window.QuestModal.activeSelf);
			Assert.Equal(0, GameStateManager.instance.getMyBonusQKeyCount());
			Assert.Equal(2, GameStateManager.instance.getMyQuestRecords()[101]);
			Assert.Equal(10, GameStateManager.instance.getCash());
			window.hideBonusQModal();
			Assert.False(window.KeyActive[0].activeSelf);
			Assert.False(window.QuestModal.activeSelf);
			AssertNoScriptErrors();
		}
	}
}
