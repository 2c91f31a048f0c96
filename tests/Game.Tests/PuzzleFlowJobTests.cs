/*
 * Drives the puzzle side of the game against the test server: the stage window, the play scene,
 * results, extra items bought when time or turns run out, pause, the heart gauge, friend ranking
 * and guest play. Each test logs in at a level with record edits through LogIn, opens StageWindow
 * or starts Play, then plays with PlayMove or PlayToTheEnd while the simulated clock advances.
 * Assertions compare the HUD and popups with the client's G values and the stored record.
 * LastRequest lets a test read back the exact request the client sent.
 */
using System;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PuzzleFlowJobTests : PuzzleTest
	{
		/// <summary>
		/// The HUD's _ScrPo cast to int, dropping any fraction.
		/// </summary>
		static int Score { get { return (int)Hud._ScrPo; } }

		// The member's last request of that name the server received, or null.
		static JSONNode LastRequest(string name, string memNo)
		{
			// Scans newest first, so the latest matching request wins. The stored object is
			// serialized and parsed again to give an indexable SimpleJSON node; null means no such
			// request.
			for (int i = GameServer.Received.Count - 1; i >= 0; i--)
				if (GameServer.Received[i]["request"] == name && GameServer.Received[i]["mem_no"] == memNo) return JSON.Parse(Facebook.MiniJSON.Json.Serialize(GameServer.Received[i]));
			return null;
		}

		// ---- the jobs ----

		[Fact]
		public void M04_StageWindowShowsTheLevelAndPlaySpendsAHeartAndTheItems()
		{
			// Stage 11 with three hearts and two of item 0 and one of item 1.
			string memNo = LogIn(11, m => {
				m["heart_count"] = JSON.Parse("3");
				m["puzzle_items"] = Ints(2, 1, 0, 0, 0, 0, 0, 0, 0);
			});
			PuzzleStartUIManager window = StageWindow();

			Assert.Equal("Stage 11", window.LB_LevelNo.text);
			Assert.Equal("Score 2,000 points within the turn limit.", window.LB_MainQDesc.text);
			Assert.True(window.BonusQGroup.activeSelf);
			Assert.Equal("Score 2,500 points or more.", window.LB_BonusQDesc.text);
			Assert.Equal("x1", window.LB_KeyCount.text);
			Assert.Equal("2", window.LB_ItemCount[0].text);
			// The third item's slot offers a purchase.
			Assert.True(window.ItemBuy[2].activeSelf);

			window.selectStartingItems(0);
			// Selecting items 0 and 1 reserves one of each, so item 0's label drops from 2 to 1.
			window.selectStartingItems(1);
			Assert.Equal("1", window.LB_ItemCount[0].text);
			// Play takes a heart (3 to 2) and the selected items, item 1 going from 1 to 0.
			window.checkHeartAndPlay();
			Host.Run(1f);
			Assert.Equal(2, G.getHeartNowCount());
			Assert.Equal("2", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			Assert.Equal(1, G.getMyPuzzleItem(0));
			Assert.Equal(0, G.getMyPuzzleItem(1));
			// The scene changes about a second later, not at once.
			Assert.NotEqual("puzzlePlay", Host.CurrentScene);
			Host.Run(1f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			Host.Run(4.5f);
			Assert.Equal("Stage 11", Hud.LB_LevelNo.text);
			// After the 4.5 s intro the HUD shows stage 11 with 23 moves.
			Assert.Equal("23", Hud.LB_MoveCount.text);
			JSONObject record = GameServer.Member(memNo);
			Assert.Equal(2, record["heart_count"].AsInt);
			Assert.Equal("[1,0,0,0,0,0,0,0,0]", record["puzzle_items"].ToString());
			AssertNoScriptErrors();
		}

		[Fact]
		public void P06_GoalReachedGoesJoyModeSendsTheRecordAndOpensTheResult()
		{
			string memNo = LogIn(1);
			Play(6);
			while (Score < 1000) PlayMove();
			// Reaching the 1000-point goal turns on joy mode.
			Assert.True(Hud.isJoyMode);
			Assert.True(PuzzleGUIControl.instance.BG_Joymode.activeSelf);
			int before = Score;
			PlayMove();
			// A joy-mode move adds a positive multiple of 200.
			Assert.True(Score > before && (Score - before) % 200 == 0);
			PlayToTheEnd();
			// The first star shows with the result and its punch waits 0.1 s.
			PuzzleResultManager result = null;
			// Up to 900 frames, picking up the result popup once it exists and stopping when its
			// first star shows.
			for (int i = 0; i < 900 && (result == null || !result.StarGrade[0].activeSelf); i++)
			{
				Host.Tick(Host.FrameTime);
				GameObject found = GameObject.Find("PopUp_Result");
				if (found != null) result = found.GetComponent<PuzzleResultManager>();
			}
			Host.Run(0.06f);
			// 0.06 s after showing, the star is still at normal scale.
			Assert.Equal(Vector3.one, result.StarGrade[0].transform.localScale);
			Host.Run(0.1f);
			// After the further 0.1 s the punch has scaled it beyond 1.5.
			Assert.True(result.StarGrade[0].transform.localScale.x > 1.5f);
			Host.Run(4f);

			int stars = Hud._nowStarGrade;
			JSONObject record = GameServer.Member(memNo);
			// The stored record is [level, stars, score, 0].
			Assert.Equal("[1," + stars + "," + Score + ",0]", record["puzzle_records"][0].ToString());
			// The level advances to 2 on the server and on the client.
			Assert.Equal(2, record["puzzle_level"].AsInt);
			Assert.Equal(2, G.getMyPuzzleLevel());
			Assert.True(G.getCarrierMoveForward());
			Assert.True(result.StarGrade[stars - 1].activeSelf);
			Assert.Equal(Score.ToString("N0"), result.LB_Score.text);
			Assert.Equal(AppConfig.puzzleRewardCoin[stars - 1].ToString("N0"), result.LB_Reward.text);
			// The star reward is indexed by stars - 1, so three stars pay puzzleRewardCoin[2] on
			// top of the new member's coins.
			Assert.Equal(GameServer.NewMemberCoin + AppConfig.puzzleRewardCoin[stars - 1], G.getCoin());
			Assert.Equal(GameServer.NewMemberCoin + AppConfig.puzzleRewardCoin[stars - 1], record["coin"].AsInt);
			// The stat log reports the win as "1".
			Assert.Equal("1", LastRequest("insertPuzzlePlayStatLog", memNo)["success"].Value);

			result.nextPuzzle();
			Host.Run(1f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			// Going on opens the map, which starts from level 2.
			Assert.Equal(2, G.getMyPuzzleStartAt());
			AssertNoScriptErrors();
		}

		// Level 11, cleared with two stars and its bonus quest (2,500 points) not done, is played again from the
		// map's bonus-quest window.
		[Fact]
		public void P07_BonusQuestOfAReplayGivesItsKeyOnceAndShowsTheWin()
		{
			// Record index 10 is level 11; its star count is set to 2.
			string memNo = LogIn(12, m => m["puzzle_records"][10][1] = JSON.Parse("2"));
			Play(7, level: 11);
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			Assert.True(gui.BTN_BonusQ.activeSelf);
			gui.showBonusQPanel();
			BonusQPanelManager panel = gui.BonusQ_Panel.GetComponent<BonusQPanelManager>();
			Assert.Equal("Score 2,500 points or more.", panel.LB_Desc1.text);
			Assert.Equal("x1", panel.LB_KeyCount.text);
			gui.showBonusQPanel();

			while (Score < 2500) PlayMove();
			Assert.Equal("x1", GameObject.Find("PopUp_BonusQToast").GetComponent<PuzzleBonusQToastManager>().LB_KeyCount.text);
			// The bonus flag, field 3 of level 11's record, is stored when 2500 is reached, before
			// the stage ends.
			Assert.Equal(1, GameServer.Member(memNo)["puzzle_records"][10][3].AsInt);
			Assert.Equal(1, G.getMyBonusQKeyCount());
			PlayToTheEnd();
			// 14 s covers the result popup and the bonus win popup after it.
			Host.Run(14f);

			PuzzleBonusQWinManager win = GameObject.Find("PopUp_BonusQ").GetComponent<PuzzleBonusQWinManager>();
			Assert.Equal("x1", win.LB_KeyCount.text);
			Assert.Equal("optionQ mini board green", win.KeyBG[0].spriteName);
			Assert.Equal(1, GameServer.Member(memNo)["bonusq_key"].AsInt);
			Assert.Equal(1, G.getMyPuzzleRecords(10, 3));
			win.closeDialog();
			Host.Run(1.2f);
			Assert.False(gui.Container_Modal_Sub.activeSelf);
			// Closing the win clears the sub modal and the result popup's modal button.
			Assert.False(GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>().BTN_Modal.activeSelf);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P08_FewSecondsLeftBringsTheAlarmCharacter()
		{
			LogIn(3);
			Play();
			Host.Run(46f);
			// Nothing after 46 s; the alarm arrives within the next 3 s.
			Assert.Null(GameObject.Find("Alarm_Character(Clone)"));
			Host.Run(3f);
			CharacterAlarmManager alarm = GameObject.Find("Alarm_Character(Clone)").GetComponent<CharacterAlarmManager>();
			Assert.Equal("UIBG", alarm.transform.parent.name);
			Assert.Equal("Only a few seconds left!", alarm.LB_Desc.text);
			Assert.Equal("0", alarm.GetComponentInChildren<SmoothMoves.BoneAnimation>().playingClip);
			Host.Run(1.5f);
			// The bubble has grown to full size 1.5 s later.
			Assert.Equal(Vector3.one, alarm.UI_Bubble.transform.localScale);
			Host.Run(2.5f);
			// The alarm has been destroyed 2.5 s after that.
			Assert.True(alarm == null);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P09_OutOfTimeTheOwnedItemThenABoughtOneAddTenSecondsEach()
		{
			// Twenty cash and one of item 4, the time item.
			string memNo = LogIn(3, m => { m["cash"] = JSON.Parse("20"); m["puzzle_items"][4] = JSON.Parse("1"); });
			Play();
			Host.Run(60.5f);
			PuzzlePreResultManager last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Out of time!", last.LB_GoalType.text);
			Assert.Equal("Owned: 1", last.LB_ItemHave.text);
			// The owned item is used first, 1 becoming 0 on both sides, and play resumes.
			last.useExtraItem();
			Host.Run(2.5f);
			Assert.Equal(0, G.getMyPuzzleItem(4));
			Assert.Equal(0, GameServer.Member(memNo)["puzzle_items"][4].AsInt);
			Assert.False(Hud.isFinish);
			Assert.False(PuzzleGUIControl.instance.Container_Modal.activeSelf);
			// The label now counts seconds; 8 to 10 remain after 2.5 s of the ten added.
			Assert.InRange(int.Parse(Hud.LB_MoveCount.text), 8, 10);

			Host.Run(10f);
			last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Your cash: 20", last.LB_ItemHave.text);
			// With none owned, the buy price is 9.
			Assert.Equal("9", last.LB_BuyCost.text);
			last.buyExtraItem();
			Host.Run(2.5f);
			// 20 - 9 = 11 cash after buying.
			Assert.Equal(11, G.getCash());
			Assert.Equal(11, GameServer.Member(memNo)["cash"].AsInt);
			Assert.InRange(int.Parse(Hud.LB_MoveCount.text), 8, 10);
			Host.Run(10f);
			// The next offer costs 12, more than the first purchase.
			Assert.Equal("12", GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().LB_BuyCost.text);
			AssertNoScriptErrors();
		}

		// Ann, a Facebook friend who has played levels 1 to 11 (5,000 points on the last).
		static string Ann(JSONObject m)
		{
			// Adds a member with eleven played levels, the last at 5000 points. It lists that
			// member as a friend of the logging-in member at level 12, and returns its number so
			// tests can read its messages.
			string friendNo = GameServer.AddMember();
			GameServer.Member(friendNo)["puzzle_records"] = JSON.Parse("[[1,3,3000,0],[2,3,3000,0],[3,3,3000,0],[4,3,3000,0],[5,3,3000,0],[6,3,3000,0],[7,3,3000,0],[8,3,3000,0],[9,3,3000,0],[10,3,3000,0],[11,3,5000,0]]");
			m["friends"].Add(JSON.Parse("{\"mem_no\":\"" + friendNo + "\",\"name\":\"Ann\",\"pic_url\":\"\",\"level\":12,\"fb_id\":\"fb-ann\"}"));
			return friendNo;
		}

		[Fact]
		public void P10_GivingUpShowsTheFailResultWithItsCoinsAndRetryOpensTheStageWindow()
		{
			string friendNo = null;
			// friendNo is filled when LogIn runs the record edit.
			string memNo = LogIn(3, m => friendNo = Ann(m));
			FB.Init();
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			Play();
			Host.Run(60.5f);
			// Closing the out-of-turn dialog gives up the stage.
			GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().closeOutOfTurnDialog();
			Host.Run(6f);
			PuzzleResultManager result = GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>();
			Assert.True(result.UI_Fail.activeSelf);
			Assert.False(result.BTN_Next.activeSelf);
			// The fail still pays 2 coins.
			Assert.Equal("2", result.LB_Reward.text);
			Assert.Equal(GameServer.NewMemberCoin + 2, G.getCoin());
			Assert.Equal(GameServer.NewMemberCoin + 2, GameServer.Member(memNo)["coin"].AsInt);
			// The stat log reports the fail as "-1".
			Assert.Equal("-1", LastRequest("insertPuzzlePlayStatLog", memNo)["success"].Value);
			// The friend's ranking row on the result sends a heart; Array.Find gives null if the
			// row is missing.
			Array.Find(result.RankingGrid.GetComponentsInChildren<ScrollObjectRankingFriend>(), r => r.LB_Nickname.text == "Ann").sendHeart();
			Host.Run(1f);
			// The heart reaches the friend as a message from this member.
			Assert.Equal(memNo, GameServer.Member(friendNo)["messages"][0]["friend_id"].Value);

			result.retryPuzzle();
			Host.Run(3f);
			Assert.True(result == null);
			Assert.Equal("Stage 3", GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().LB_LevelNo.text);
			AssertNoScriptErrors();
		}

		static PopUpCommon LastCommonPopUp()
		{
			PopUpCommon found = null;
			// Keeps the last PopUpCommon in FindObjectsOfType's order, or null when there is none.
			foreach (PopUpCommon p in Object.FindObjectsOfType<PopUpCommon>()) found = p;
			return found;
		}

		// The app going to the background and back (S13) brings the pause dialog.
		[Fact]
		public void P13_PauseStopsTheClockRetryOpensTheStageWindowAndQuitGoesToTheMap()
		{
			LogIn(3);
			Play();
			PuzzleGUIControl gui = PuzzleGUIControl.instance;
			Host.Run(5f);
			Host.Pause(true);
			// Going to the background and back is what opens the pause dialog.
			Host.Pause(false);
			string paused = Hud.LB_MoveCount.text;
			Host.Run(10f);
			Assert.True(gui.PopUp_Pause.activeSelf);
			// The clock stays frozen for the 10 s while paused.
			Assert.Equal(paused, Hud.LB_MoveCount.text);
			gui.closePauseDialog();
			Host.Run(2.1f);
			// 2.1 s after closing, the count has dropped by 1 to 3.
			Assert.InRange(int.Parse(Hud.LB_MoveCount.text), int.Parse(paused) - 3, int.Parse(paused) - 1);

			gui.openPauseDialog();
			gui.showRetryConfirmPopup();
			Host.Tick(0.1f);
			// Confirming the retry popup opens the stage window for the same stage.
			LastCommonPopUp().confirmPopUp();
			Host.Run(1f);
			Assert.False(gui.PopUp_Pause.activeSelf);
			Assert.Equal("Stage 3", GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().LB_LevelNo.text);

			gui.showQuitConfirmPopup();
			Host.Tick(0.1f);
			// The quit confirm has popupID 32.
			Assert.Equal(32, LastCommonPopUp().popupID);
			LastCommonPopUp().confirmPopUp();
			Host.Run(0.5f);
			Assert.Equal("mainMapSelect", Host.CurrentScene);
			// Quitting opens the map on rolling map 1.
			Assert.Equal(1, G.getNowRollingMapID());
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_PlayWithoutHeartsOpensTheOutOfHeartPopupWhileTheGaugeRefills()
		{
			// No hearts, and a last use set 1795 s before now.
			string memNo = LogIn(11, m => { m["heart_count"] = JSON.Parse("0"); m["heart_last_use"] = DateTime.Now.AddSeconds(-1795).ToString("yyyy-MM-dd HH:mm:ss"); });
			PuzzleStartUIManager window = StageWindow();
			Assert.Equal("0", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			window.checkHeartAndPlay();
			Host.Run(1.2f);
			Assert.True(window == null);
			PuzzleOutOfHeartManager outOfHeart = GameObject.Find("PopUp_OutOfHeart").GetComponent<PuzzleOutOfHeartManager>();
			Assert.Equal("Out of Hearts", outOfHeart.LB_Title.text);
			// The popup's timer shows between one and five seconds to go.
			Assert.Matches("^00:0[1-5]$", outOfHeart.Guage_HeartTimer.text);
			// No heart-count request has been sent yet.
			Assert.Null(LastRequest("getCurrenPuzzleHeartCount", memNo));
			Host.Run(5f);
			Assert.Equal("Full", outOfHeart.Guage_HeartTimer.text);
			// When the timer runs out one heart is added, shown as Full.
			Assert.Equal(1, G.getHeartNowCount());
			Assert.Equal("1", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P16_FacebookLoginShowsTheFriendRankingAndARowSendsAHeart()
		{
			string friendNo = null;
			string memNo = LogIn(12, m => friendNo = Ann(m));
			FB.Init();
			// The window opened for stage 11, which the friend has played.
			PuzzleStartUIManager window = StageWindow(11);
			Assert.True(window.BTN_FBLogin.activeSelf);
			window.callFBLogin();
			Host.Run(1f);
			Assert.False(window.BTN_Modal.activeSelf);
			Transform grid = window.RankingGrid.transform;
			// Two ranking rows: the friend and this member.
			Assert.Equal(2, grid.childCount);
			ScrollObjectRankingFriend ann = grid.Find("RankingScrollObject001").GetComponent<ScrollObjectRankingFriend>();
			ScrollObjectRankingFriend me = grid.Find("RankingScrollObject002").GetComponent<ScrollObjectRankingFriend>();
			// The friend ranks first with 5,000 and gold; this member second with 3,000 and
			// silver.
			Assert.Equal("Ann 5,000 PU1-sub-gold", ann.LB_Nickname.text + " " + ann.LB_Score.text + " " + ann.RankingMedal.spriteName);
			Assert.Equal(FB.LocalUser.name + " 3,000 PU1-sub-silver", me.LB_Nickname.text + " " + me.LB_Score.text + " " + me.RankingMedal.spriteName);
			Assert.True(ann.BTN_HeartSend.activeSelf);
			// There is no heart button on the member's own row.
			Assert.False(me.BTN_HeartSend.activeSelf);

			ann.sendHeart();
			Host.Run(1f);
			// The app request goes to the friend's Facebook id.
			Assert.Equal("fb-ann", FB.SentAppRequests[FB.SentAppRequests.Count - 1].to[0]);
			Assert.Equal(memNo, GameServer.Member(friendNo)["messages"][0]["friend_id"].Value);
			Assert.Equal(11, GameServer.Member(friendNo)["messages"][0]["message_id"].AsInt);
			// Once sent, the row swaps to the disabled heart button.
			Assert.True(ann.BTN_HeartDisable.activeSelf);
			Assert.False(ann.BTN_HeartSend.activeSelf);
			Assert.Equal("The heart has been sent.", Object.FindObjectOfType<PopUpMessageConfirm>().LB_Desc.text);
			AssertNoScriptErrors();
		}

		// Stage 6 asks two badges out of column 3 in 25 turns; the player keeps away from that column.
		[Fact]
		public void P09_OutOfTurnsABoughtExtraItemResumesPlayWithFiveMoreMoves()
		{
			// Ten cash for the extra item bought later.
			string memNo = LogIn(6, m => m["cash"] = JSON.Parse("10"));
			Play();
			// Range(2, 3) yields columns 2, 3 and 4 and Range(0, 7) rows 0 to 6; the scorer is the
			// negated count of matches in those cells. At most 25 moves, stopping when the
			// out-of-turn popup appears.
			for (int i = 0; i < 25 && GameObject.Find("PopUp_OutOfTurn") == null; i++) PlayMove(grid => -Enumerable.Range(2, 3).Sum(c => Enumerable.Range(0, 7).Count(r => Matches(grid, c, r))));
			Host.Run(1f);
			PuzzlePreResultManager last = GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>();
			Assert.Equal("Out of turns!", last.LB_GoalType.text);
			Assert.Equal("Your cash: 10", last.LB_ItemHave.text);
			last.buyExtraItem();
			Host.Run(3f);
			// The extra item costs 9 cash: 10 leaves 1, bought as PU_EXTRAITEM0.
			Assert.Equal(1, G.getCash());
			Assert.Equal(1, GameServer.Member(memNo)["cash"].AsInt);
			Assert.Equal("PU_EXTRAITEM0", LastRequest("buyPuzzleExtraItem", memNo)["product_id"].Value);
			// It resumes play with 5 moves, and one move leaves 4.
			Assert.Equal("5", Hud.LB_MoveCount.text);
			Assert.False(Hud.isFinish);
			Assert.Null(GameObject.Find("PopUp_OutOfTurn"));
			PlayMove();
			Assert.Equal("4", Hud.LB_MoveCount.text);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P06_AReplayKeepsTheBestRecordPaysTheStarGapAndAFailedUploadIsSentAgain()
		{
			// Record index 8 is level 9; it starts with one star.
			string memNo = LogIn(12, m => m["puzzle_records"][8][1] = JSON.Parse("1"));
			Play();
			string server = AppConfig.ServerURL;
			// The upload runs against a different server address, so it fails; the real address is
			// put back right after.
			AppConfig.ServerURL = "http://127.0.0.1:9/";
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(9, 3, 5000, 0, ""));
			Host.Run(1f);
			AppConfig.ServerURL = server;
			PopUpCommon retry = GameObject.Find("PopUp_RetryResult").GetComponent<PopUpCommon>();
			// The retry popup keeps the level, stars and score that were not stored.
			Assert.Equal("9 3 5000", retry.puzzleLevel + " " + retry.starGrade + " " + retry.score);
			// The server still has the old one-star record.
			Assert.Equal("[9,1,3000,0]", GameServer.Member(memNo)["puzzle_records"][8].ToString());
			retry.confirmPopUp();
			Host.Run(2f);
			JSONObject record = GameServer.Member(memNo);
			Assert.Equal("[9,3,5000,0]", record["puzzle_records"][8].ToString());
			// The resend stores three stars and pays only the gap: the three-star reward minus the
			// one-star reward already given.
			Assert.Equal(GameServer.NewMemberCoin + AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[0], record["coin"].AsInt);
			Assert.Equal(2, G.getReplayOldStarGap());
			Assert.Equal(3, G.getMyPuzzleRecords(8, 1));
			// A replay leaves the member's level at 12 and does not move the carrier forward.
			Assert.Equal(12, G.getMyPuzzleLevel());
			Assert.False(G.getCarrierMoveForward());
			Assert.NotNull(GameObject.Find("PopUp_Result"));

			// A worse replay keeps the stored best record and pays only puzzleRewardReplayCoin.
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(9, 1, 1000, 0, ""));
			Host.Run(1f);
			Assert.Equal("[9,3,5000,0]", GameServer.Member(memNo)["puzzle_records"][8].ToString());
			Assert.Equal(GameServer.NewMemberCoin + AppConfig.puzzleRewardCoin[2] - AppConfig.puzzleRewardCoin[0] + AppConfig.puzzleRewardReplayCoin, record["coin"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_TheGaugeRefillsToFullShowsTheFullPopupAndTheServerCountsTheHeartsBackToo()
		{
			// Four hearts, and a last use set 1795 s before now.
			string memNo = LogIn(11, m => { m["heart_count"] = JSON.Parse("4"); m["heart_last_use"] = DateTime.Now.AddSeconds(-1795).ToString("yyyy-MM-dd HH:mm:ss"); });
			PuzzleStartUIManager window = StageWindow();
			Assert.Equal("4", PuzzleHeartTimer.instance.Guage_HeartCount.text);
			Host.Run(6f);
			// The gauge refills within 6 s and shows FULL.
			Assert.Equal("FULL", PuzzleHeartTimer.instance.Guage_HeartTimer.text);
			temp_PuzzleHeartFullCharge full = Object.FindObjectOfType<temp_PuzzleHeartFullCharge>();
			Assert.Equal("UI Root", full.transform.parent.name);
			// The full popup hangs under UI Root, and the window's modal blocks it meanwhile.
			Assert.True(window.BTN_Modal.activeSelf);
			full.closePopUp();
			Host.Run(0.5f);
			Assert.True(full == null);
			Assert.False(window.BTN_Modal.activeSelf);

			window.checkHeartAndPlay();
			// Play spends a heart, so the count is back to 4 on both sides after the refill.
			Host.Run(2f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			Assert.Equal(4, G.getHeartNowCount());
			Assert.Equal(4, GameServer.Member(memNo)["heart_count"].AsInt);
			AssertNoScriptErrors();
		}

		[Fact]
		public void P15_WithADayTicketPlaySpendsNoHeart()
		{
			string memNo = LogIn(11, m => { m["heart_day_ticket"] = JSON.Parse("24"); m["heart_count"] = JSON.Parse("0"); });
			PuzzleStartUIManager window = StageWindow();
			PuzzleHeartTimer gauge = PuzzleHeartTimer.instance;
			// With a day ticket the gauge shows the day UI instead of the heart count.
			Assert.True(gauge.UI_Day[2].activeSelf);
			Assert.False(gauge.Guage_HeartCount.gameObject.activeSelf);
			// The ticket's time left starts under 24 h.
			Assert.StartsWith("23:59:", gauge.Guage_HeartTimerDay.text);
			window.checkHeartAndPlay();
			Host.Run(2f);
			Assert.Equal("puzzlePlay", Host.CurrentScene);
			// Play uses the day ticket and the heart count stays 0.
			Assert.NotNull(LastRequest("useDayTicket", memNo));
			Assert.Equal(0, GameServer.Member(memNo)["heart_count"].AsInt);
			AssertNoScriptErrors();
		}

		// The guest scene is the puzzle in guest play: a win shows the guest finish, whose cancel goes back to the
		// loading screen. No script of the game opens guest play (LoadingManager.popupGuestPlay has no opener), so
		// the test loads its scene with the game's own loader from the loading screen.
		[Fact]
		public void S17_GuestPlayFinishReturnsToTheLoadingScene()
		{
			// Starts the test server with no member logged in.
			AppConfig.ServerURL = GameServer.Start();
			// The tutorial level preference is set before any scene loads.
			PlayerPrefs.SetInt("PUZZLE_TUT_LEVEL", 1);
			Scenes.Register();
			Scenes.BuildManagers();
			Scenes.BuildPostLoading();
			Host.Run(0.2f);
			// A fixed seed makes the guest board the same on every run.
			UnityEngine.Random.InitState(6);
			SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("puzzleGuestPlay"));
			// Up to 300 frames for the loader to switch scenes.
			for (int i = 0; i < 300 && Host.CurrentScene != "puzzleGuestPlay"; i++) Host.Tick(Host.FrameTime);
			// 4.5 s covers the stage's intro before the HUD is read.
			Host.Run(4.5f);
			Assert.Equal("Guest Stage", Hud.LB_LevelNo.text);
			Assert.True(PuzzleGUIControl.instance.isGuestPlay);
			PlayToTheEnd();
			Host.Run(8f);
			PopUpGuestFinish finish = Object.FindObjectOfType<PopUpGuestFinish>();
			Assert.Equal(Language.Get("MSG_GUESTSUCCESS"), finish.LB_Desc.text);
			// The win shows the first finish panel, not the second.
			Assert.True(finish.UI_Finish[0].activeSelf && !finish.UI_Finish[1].activeSelf);
			finish.cancelToLoadingScence();
			Host.Run(0.5f);
			// Cancel returns to postLoading.
			Assert.Equal("postLoading", Host.CurrentScene);
			AssertNoScriptErrors();
		}
	}
}
