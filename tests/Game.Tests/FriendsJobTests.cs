/*
 * Drives the map's friends, mailbox, invite, new-friend event and bonus quest windows against the
 * in-process GameServer and the FB class, whose friends, local user and sent requests the tests
 * set and read. Each test first calls StartGame, directly or through BonusQWindow. StartGame
 * starts the server, adds two playing friends, seeds the member's own record and enters the map.
 * Windows are opened with Open, which runs the host for a second so they finish opening. The FB
 * lists are shared static state that StartGame resets. Host.Run advances time between an action
 * and its check so coroutines and server calls can finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FriendsJobTests : EngineTest
	{
		/// <summary>
		/// Member numbers from the server (me, ann, bob) and the Facebook ids of ann and bob;
		/// StartGame assigns them anew for each test.
		/// </summary>
		string me, ann, bob, annFB, bobFB;
		/// <summary>
		/// Counts StartGame calls across every test in the class; the shown code never resets it,
		/// so each call yields ids no earlier test used.
		/// </summary>
		static int run;

		// Two friends who play and linked Facebook (Ann, level 7, and Bob, level 3), some Facebook friends to
		// invite; the member (whose record the test sets) on the map, signed in to Facebook.
		void StartGame(int invitable = 0, Action<JSONObject> record = null, bool signIn = true)
		{
			// The game's requests go to this server, so it is set before any member is added or
			// the map is entered.
			AppConfig.ServerURL = GameServer.Start();
			// Facebook ids of this test only: the server keeps the members of earlier tests.
			run++;
			// For example, the third call gives "2003" and "3003", so ann's and bob's Facebook ids
			// never match those of a member the server kept from an earlier test.
			annFB = "200" + run;
			bobFB = "300" + run;
			ann = Player(annFB, "Ann", 7);
			bob = Player(bobFB, "Bob", 3);
			// Starts from no session, no cancelled-dialog flag and no requests left by an earlier
			// test, so the asserts on SentAppRequests see only this test's requests.
			FB.LogOut();
			FB.DialogsCancelled = false;
			FB.SentAppRequests.Clear();
			FB.LocalUser = new FBUser("100", "Me");
			FB.Friends = new List<FBUser> { new FBUser(annFB, "Ann"), new FBUser(bobFB, "Bob") };
			// Non-playing friends are marked installed = false and named invN / "Inv N"; the F02
			// tests rely on this naming to pick rows and check the ids requests go to.
			for (int i = 0; i < invitable; i++) FB.Friends.Add(new FBUser("inv" + i, "Inv " + i) { installed = false });
			// The record callback runs after friends is written, so a test may change any field,
			// friends included; EnterMap returns the member's own number.
			me = EnterMap(m => {
				m["friends"] = JSON.Parse("[" + Friend(ann, "Ann", annFB, 7) + "," + Friend(bob, "Bob", bobFB, 3) + "]");
				record?.Invoke(m);
			});
			// Signing in with NextStep.TO_FRIEND links the session to the game. Passing signIn
			// false keeps Facebook logged out, since LogOut ran above.
			if (signIn) FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
		}

		static string Player(string fbID, string name, int level)
		{
			// Writes the Facebook link and level straight into the new member's server record and
			// returns its number.
			string no = GameServer.AddMember();
			JSONObject m = GameServer.Member(no);
			m["fb_id"] = fbID;
			m["fb_name"] = name;
			m["puzzle_level"] = N(level);
			return no;
		}

		static string Friend(string no, string name, string fbID, int level)
		{
			// Builds one friends entry by plain concatenation with nothing escaped, so names and
			// ids must not contain quotes or backslashes; level goes in as a bare number.
			return "{\"mem_no\":\"" + no + "\",\"name\":\"" + name + "\",\"fb_id\":\"" + fbID + "\",\"level\":" + level + "}";
		}

		// A map window as its button opens it.
		static T Open<T>(Action open, string name) where T : Component
		{
			// One second of host time lets the window finish opening before the lookup.
			// GameObject.Find skips inactive objects, so a window not shown by then makes
			// GetComponent throw on null.
			open();
			Host.Run(1f);
			return GameObject.Find(name).GetComponent<T>();
		}

		static PopUpFriendController FriendWindow(int tab = 0)
		{
			// Tab 0 is the game-friends list and tab 1 the invite list, as the tests using each
			// show.
			return Open<PopUpFriendController>(() => Map.ShowFriendMenu(tab), "Container_Friend");
		}

		static List<T> Rows<T>(Component grid) where T : Component
		{
			// Returns active rows in hierarchy order, the order the asserts compare against.
			return grid.GetComponentsInChildren<T>().ToList();
		}

		static string Confirm(string name)
		{
			return GameObject.Find(name).GetComponent<PopUpMessageConfirm>().LB_Desc.text;
		}

		// Ann was sent a heart 10 minutes ago and asked for one nearly 6 hours ago; Bob was sent one nearly 12 hours ago.
		[Fact]
		public void F01_FriendsWindowListsFriendsWithTheirCooldownsAndSendsAndAsksForHearts()
		{
			int now = (int)DateTimeOffset.Now.ToUnixTimeSeconds();
			StartGame(0, m => {
				// Rows imply a 12-hour send cooldown: 43200 - 600 = 42600 s reads 11:50:00, or
				// 11:49:5x if a second passed. Bob's stamp leaves 43200 - 43195 = 5 s. Ann's
				// request stamp leaves 21600 - 21595 = 5 s of a 6-hour one.
				m["friend_sends"][ann]["send"] = N(now - 600);
				m["friend_sends"][ann]["request"] = N(now - 21595);
				m["friend_sends"][bob]["send"] = N(now - 43195);
			});
			var window = FriendWindow();
			var rows = Rows<ScrollObjectGameFriends>(window.FriendListGrid);
			Assert.Equal(new[] { "Ann", "Bob" }, rows.Select(r => r.LB_Nickname.text));
			Assert.Equal(new[] { ann, bob }, rows.Select(r => r.friendMEMID));
			Assert.False(window.Popup_Modal.activeSelf);
			Assert.Matches("^11:(50:0|49:5)", rows[0].LB_SendTimer.text);
			Assert.StartsWith("00:00:0", rows[1].LB_SendTimer.text);
			// The first call unchecks every row and relabels the button Select All; the second
			// checks them all again.
			window.selectAllNone();
			Assert.Equal("Select All", window.LB_SelectAll.text);
			Assert.True(rows.All(r => !r.FBCallCheck));
			window.selectAllNone();
			Assert.True(rows.All(r => r.FBCallCheck));
			// Five seconds end bob's send cooldown and ann's request cooldown, so both buttons
			// return.
			Host.Run(5f);
			Assert.True(rows[0].BTN_HeartRequest.activeSelf && rows[1].BTN_HeartSend.activeSelf);

			// Bob's send time is over: a heart sent from his row goes to him (Ann's is still running).
			rows[1].sendHeartSend();
			Host.Run(1f);
			Assert.Equal(new[] { bobFB }, FB.SentAppRequests.Single().to);
			// A timer of 1 marks the cooldown as running again; the send button hides until it
			// ends.
			Assert.Equal(1, rows[1].heartSendTimer);
			Assert.False(rows[1].BTN_HeartSend.activeSelf);
			Assert.Equal("The heart has been sent.", Confirm("Popup_FriendCofirm"));
			// The heart reaches bob as a server message with id 11 whose sender is me.
			JSONNode heart = GameServer.Member(bob)["messages"][0];
			Assert.Equal(11, heart["message_id"].AsInt);
			Assert.Equal(me, heart["friend_id"].Value);
			// The popup is closed and animated away before the next tap, which opens its own
			// confirm.
			GameObject.Find("Popup_FriendCofirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			// A heart asked of both: Ann's request time is over too, so both are asked and recorded.
			rows[1].sendHeartRequest();
			Host.Run(1f);
			Assert.Equal(new[] { annFB, bobFB }, FB.SentAppRequests.Last().to);
			Assert.True(rows.All(r => r.heartRequestTimer == 1));
			Assert.Equal("Your heart request has been sent.", Confirm("Popup_FriendCofirm"));
			Assert.Equal(12, GameServer.Member(bob)["messages"][1]["message_id"].AsInt);
			GameObject.Find("Popup_FriendCofirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			// Reopening builds the rows again from the saved stamps: bob's send shows a fresh
			// cooldown with a few seconds spent.
			window.closeFriendWindow();
			Host.Run(1f);
			rows = Rows<ScrollObjectGameFriends>(FriendWindow().FriendListGrid);
			Assert.Matches("^11:59:[45]", rows[1].LB_SendTimer.text);
			Assert.False(rows[1].BTN_HeartSend.activeSelf);
			AssertNoScriptErrors();
		}

		// Facebook's own session outlived the game's data (the game never linked it on this device): the
		// friends window and the mailbox offer the login instead of their lists.
		[Fact]
		public void F01_F04_SignedInToFacebookButNotLinkedTheWindowsOfferTheLogin()
		{
			// Two invitable friends and a waiting heart, with signIn false: after the next line FB
			// holds a live session the game never linked.
			StartGame(2, m => GameServer.AddMessage(m["mem_no"].Value, 1, 11, ann), false);
			FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" });
			var friends = FriendWindow(1);
			Assert.True(FB.IsLoggedIn);
			// Despite FB.IsLoggedIn, the invite tab builds no rows and offers its login button.
			Assert.Empty(Rows<ScrollObjectFriendInvite>(friends.FriendInviteTable));
			Assert.True(friends.BTN_FBLogin.activeSelf);
			friends.closeFriendWindow();
			Host.Run(1f);
			var mailbox = Open<PopUpMessageController>(Map.ShowMessageMenu, "Container_Message");
			Assert.Empty(Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid));
			Assert.True(mailbox.BTN_FBLogin.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F02_InviteListPagesOnScrollAndAnInviteIsRecorded()
		{
			// "Inv 3" is already invited, so its row hides the invite button and the counter
			// starts at 1.
			StartGame(100, m => m["invites"] = JSON.Parse("[\"Inv 3\"]"));
			var window = FriendWindow(1);
			var rows = Rows<ScrollObjectFriendInvite>(window.FriendInviteTable);
			// Only the first 96 of the 100 invitable friends are built when the tab opens.
			Assert.Equal(96, rows.Count);
			Assert.Equal("1", window.LB_ICount.text);
			Assert.False(rows[3].BTN_Invite.activeSelf);
			Assert.True(rows[5].BTN_Invite.activeSelf);

			// Dragging far enough to reach the list's end loads the remaining four rows.
			Host.MouseDrag(rows[90].gameObject, new Vector2(0, 6800));
			Host.Run(1f);
			rows = Rows<ScrollObjectFriendInvite>(window.FriendInviteTable);
			Assert.Equal(100, rows.Count);
			Assert.Equal("Inv 99", rows[99].LB_Nickname.text);
			Assert.False(window.Popup_Modal.activeSelf);

			// Inviting inv5 sends one app request, hides its button, raises the counter to 2 and
			// appends its name after "Inv 3" in the server's invites.
			rows[5].sendInviteMessage();
			Host.Run(1f);
			Assert.Equal(new[] { "inv5" }, FB.SentAppRequests.Single().to);
			Assert.False(rows[5].BTN_Invite.activeSelf);
			Assert.Equal("2", window.LB_ICount.text);
			Assert.Equal("The invitation has been sent.", Confirm("Popup_FriendCofirm"));
			Assert.Equal("Inv 5", GameServer.Member(me)["invites"][1].Value);
			AssertNoScriptErrors();
		}

		// The window's invite button: Facebook's request dialog, in which the player picks no one here; the
		// window is released whatever the dialog answers.
		[Fact]
		public void F02_TheInviteButtonOpensFacebooksDialogAndReleasesTheWindow()
		{
			StartGame(3);
			var window = FriendWindow(1);
			// With no one picked, both the window's modal and FacebookManager's open flag must
			// come back released.
			window.CallFriendInviteFB("");
			Assert.False(window.Popup_Modal.activeSelf);
			Assert.False(FacebookManager.instance.isFBUIOpened);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F03_VisitAFriendsPlanetFromTheList()
		{
			StartGame();
			var window = FriendWindow();
			// Visiting bob's row loads the friendPlanet scene with his number and name kept for
			// it; the map's window is destroyed, which Unity's null comparison reports as true.
			Rows<ScrollObjectGameFriends>(window.FriendListGrid)[1].loadFriendPlanet();
			Host.Run(1f);
			Assert.Equal("friendPlanet", Host.CurrentScene);
			Assert.Equal(bob, GameStateManager.instance.getVisitFriendInfo(0));
			Assert.Equal("Bob", GameStateManager.instance.getVisitFriendInfo(1));
			Assert.True(window == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F04_MailboxCollectsAHeartAnswersARequestAndTakesAGift()
		{
			StartGame(0, m => {
				// Kind 1 messages fill the friends list and kind 2 the gift list, as the grids
				// below show; hearts start at 3 so collecting one makes 4.
				GameServer.AddMessage(m["mem_no"].Value, 1, 11, ann);
				GameServer.AddMessage(m["mem_no"].Value, 1, 12, bob);
				GameServer.AddMessage(m["mem_no"].Value, 2, 503, null, JSON.Parse("{\"coin\":500}"));
				m["heart_count"] = N(3);
			});
			// The login counts the three waiting: the map's message badge shows them.
			Assert.True(Map.Icon_MessageComeup.activeSelf);
			Assert.Equal("3", Map.Icon_MessageComeup.transform.Find("LB_Count").GetComponent<UILabel>().text);
			// Bob asks for a ticket from his map's ticket popup, on his own device.
			GameStateManager.instance.setKakaoUserID(bob);
			// Sent under bob's id for this one request; the id goes back to me before the mailbox
			// opens, so the mailbox loads the member's own messages.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.requestFriendTicket(me, 21));
			Host.Run(0.5f);
			GameStateManager.instance.setKakaoUserID(me);
			var mailbox = Open<PopUpMessageController>(Map.ShowMessageMenu, "Container_Message");
			var friends = Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid);
			Assert.Equal(new[] { "Ann sent you a heart.", "Bob is asking for a heart.", "Bob is asking for a ticket." }, friends.Select(r => r.LB_Message.text));
			// The tab badge counts the three friend messages; the total of four includes the gift.
			Assert.Equal("3", mailbox.LB_NewCount[0].text);
			Assert.Equal(4, GameStateManager.instance.getMessageCount());

			// Collecting ann's heart raises hearts from 3 to 4 and removes its row.
			friends[0].receiveMessage();
			Host.Run(1f);
			Assert.Equal(4, GameStateManager.instance.getHeartNowCount());
			Assert.Equal(2, Rows<ScrollObjectMessageFriend>(mailbox.fMessageQGrid).Count);
			Assert.Equal("You received a heart!", Confirm("Poupup_MessageConfirm"));
			GameObject.Find("Poupup_MessageConfirm").GetComponent<PopUpMessageConfirm>().closePopUp();
			Host.Run(0.5f);

			// friends still holds the rows read before that removal: index 1 answers bob's heart
			// request with a heart (id 11), index 2 his ticket request with id 13.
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

			// Taking the 500-coin gift leaves no message either locally or on the server.
			Rows<ScrollObjectMessageGift>(mailbox.gMessageQGrid)[0].receiveGift();
			Host.Run(1f);
			Assert.Equal(GameServer.NewMemberCoin + 500, GameStateManager.instance.getCoin());
			Assert.Equal("Gift received!", Confirm("Poupup_MessageConfirm"));
			Assert.Equal(0, GameStateManager.instance.getMessageCount());
			Assert.Equal(0, GameServer.Member(me)["messages"].Count);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F05_NewFriendEventListsTheFriendsWhoJoinedAndStampsTheRewards()
		{
			StartGame(0, m => {
				// Three joins, the third under a member number the server lacks.
				m["friend_make"] = JSON.Parse("[[\"" + ann + "\",\"20240105\"],[\"" + bob + "\",\"20240107\"],[\"" + ann + "9\",\"20240108\"]]");
				m["operation"][5] = N(20240101);
			});
			Assert.True(Map.Icon_FriendMake.activeSelf);
			var popup = Open<PopUpEventNewFriendController>(() => Map.ShowFriendMakeMenu(), "Container_FriendMake");
			var rows = Rows<ScrollObjectFriendMake>(popup.FriendNewTable);
			// The table lays out 10 slots; those past the joined friends show no NewFriend mark.
			Assert.Equal(10, rows.Count);
			Assert.Equal(new[] { "Ann", "Bob" }, rows.Take(2).Select(r => r.LB_Nickname.text));
			Assert.Equal("01.07", rows[1].LB_JoinDate.text);
			Assert.False(rows[2].NewFriend.activeSelf);
			// All three joins count, though only two rows are named; with three, stamp 1 shows and
			// stamp 2 does not.
			Assert.Equal("3", popup.LB_FCount.text);
			Assert.True(popup.rewardStamp[1].activeSelf);
			Assert.False(popup.rewardStamp[2].activeSelf);
			Assert.Equal("(2024.01.01~)", popup.LB_EventDate.text);
			AssertNoScriptErrors();
		}

		// Levels 1-12 cleared with 3 stars, the bonus quest of level 11 done; two landmarks placed, the first upgraded.
		PopUpBonusQController BonusQWindow(int keys, string placed = "[[\"LM_001_01\",0],[\"LM_001_02\",0]]")
		{
			// The fourth field of each record is 1 only for level 11, marking its bonus quest
			// done; placed lists the landmarks the planet quests check, and keys sets how many are
			// lit.
			StartGame(0, m => {
				m["puzzle_level"] = N(12);
				for (int i = 1; i <= 12; i++) m["puzzle_records"].Add(JSON.Parse("[" + i + ",3,1000," + (i == 11 ? 1 : 0) + "]"));
				m["quest_lmdeco"] = JSON.Parse(placed);
				m["bonusq_key"] = N(keys);
			});
			return Open<PopUpBonusQController>(Map.ShowBonusQMenu, "Container_BonusQ");
		}

		[Fact]
		public void F06_BonusQuestRewardAddsItsKeyAndTheRowGoes()
		{
			var window = BonusQWindow(2);
			var rows = Rows<ScrollObjectBonusQ>(window.BonusQGrid);
			// Level 11's reward can be claimed while level 12 still has to be played.
			Assert.Equal(new[] { 11, 12 }, rows.Select(r => r.puzzeLevelNo));
			Assert.True(rows[0].BTN_Recieve.activeSelf);
			Assert.True(rows[1].BTN_Play.activeSelf);
			Assert.Equal("1", window.LB_NewCount[0].text);
			// Tab 1 lists the planet quests; with both landmarks placed only the second can be
			// claimed.
			window.showUpMenu(1);
			var planet = Rows<ScrollObjectBonusQPlanet>(window.BonusQPlanetGrid);
			Assert.Equal(new[] { false, true, false }, planet.Select(r => r.BTN_Recieve.activeSelf));
			Assert.StartsWith("Place '", planet[1].questDesc.text);

			window.showUpMenu(0);
			// Claiming raises keys from 2 to 3 locally and on the server, records 1 for level 11,
			// drops its row and clears the new badge.
			rows[0].rewardRecieve();
			Host.Run(2f);
			Assert.Equal(3, GameStateManager.instance.getMyBonusQKeyCount());
			Assert.Equal(1, GameStateManager.instance.getMyQuestRecords()[11]);
			Assert.Equal(new[] { 12 }, Rows<ScrollObjectBonusQ>(window.BonusQGrid).Select(r => r.puzzeLevelNo));
			Assert.False(window.UI_New[0].activeSelf);
			// KeyActive is indexed from 0, so index 2 is the third key.
			Assert.True(window.KeyActive[2].activeSelf);
			Assert.False(window.QuestModal.activeSelf);
			Assert.Equal(3, GameServer.Member(me)["bonusq_key"].AsInt);
			AssertNoScriptErrors();
		}

		// The upgrade quest of level 11 asks for LM_001_02, which is not placed: neither the window nor the badge offers it.
		[Fact]
		public void F06_AnUpgradeQuestOfALandmarkNotPlacedIsNotClaimable()
		{
			// Only LM_001_01 is placed, so the quest needing LM_001_02 stays closed.
			var window = BonusQWindow(2, "[[\"LM_001_01\",0]]");
			window.showUpMenu(1);
			Assert.False(Rows<ScrollObjectBonusQPlanet>(window.BonusQPlanetGrid)[2].BTN_Recieve.activeSelf);
			// The map badge counts the claimable quests: 2 here, the upgrade quest left out.
			Assert.Equal("2", Map.Icon_BonusQ.GetComponent<BonusQuestManager>().LB_Count.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void F06_TheFifthKeyOpensTheChestAndTheKeysStartAgain()
		{
			// With four keys, the planet quest's key is the fifth: the chest opens, keys go back
			// to 0, cash rises by 10, and eight seconds let that play out.
			var window = BonusQWindow(4);
			window.showUpMenu(1);
			Rows<ScrollObjectBonusQPlanet>(window.BonusQPlanetGrid)[1].rewardRecieve();
			Host.Run(8f);
			Assert.True(window.UI_Reward[0].activeSelf);
			Assert.True(window.QuestModal.activeSelf);
			Assert.Equal(0, GameStateManager.instance.getMyBonusQKeyCount());
			Assert.Equal(2, GameStateManager.instance.getMyQuestRecords()[101]);
			Assert.Equal(GameServer.NewMemberCash + 10, GameStateManager.instance.getCash());
			// Closing the reward modal shows the key row emptied.
			window.hideBonusQModal();
			Assert.False(window.KeyActive[0].activeSelf);
			Assert.False(window.QuestModal.activeSelf);
			AssertNoScriptErrors();
		}
	}
}
