using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Persistent singleton that sends every request to the game server (AppConfig.ServerURL) and applies
/// the replies. Requests are coroutines the callers run with StartCoroutine; only loginNetworkCheck is
/// called plainly.
/// </summary>
public class ServerDataManager : MonoBehaviour
{
	// Resource ids sent with updateVehicleCoin: a vehicle is VEHICLE_CAR + its vehicleIndex, a resident
	// is 110 + its characterIndex.
	public enum RESOURCES_ID { VEHICLE_CAR = 200 }

	private static ServerDataManager _instance;
	public static ServerDataManager instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<ServerDataManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		}else if(this != _instance){
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Posts one request (member id, request name, then the values as name/value pairs) and waits for
	/// the answer. onReply gets the parsed reply, or null after a network error or a failed reply, in
	/// which case the no-connection popup has been opened.
	/// </summary>
	private IEnumerator post(string request, System.Action<JSONNode> onReply, params object[] values)
	{
		WWWForm form = new WWWForm();
		form.AddField("mem_no", GameStateManager.instance.getKakaoUserID());
		form.AddField("request", request);
		for(int i = 0; i + 1 < values.Length; i += 2){
			form.AddField(values[i].ToString(), values[i+1] == null ? string.Empty : values[i+1].ToString());
		}

		JSONNode reply = null;
		if(Application.internetReachability != NetworkReachability.NotReachable){
			WWW www = new WWW(AppConfig.ServerURL, form);
			yield return www;
			if(string.IsNullOrEmpty(www.error)){
				try { reply = JSON.Parse(www.text); } catch(System.Exception) { reply = null; }
			}
		}

		if(reply == null || reply["result"].Value != "ok"){
			Debug.Log("ServerDataManager: " + request + " failed");
			reply = null;
			// Under the resume check's overlay the popup goes inside it; elsewhere under "UI Root".
			if(GameObject.Find("UI_NetworkCheck")){
				SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.openPopupNoConnect());
			}else{
				SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.openPopupNoConnect2());
			}
		}
		if(onReply != null) onReply(reply);
	}

	// Negative when version a is older than b ("1.2.10" is newer than "1.2.9").
	private static int compareVersion(string a, string b)
	{
		string[] x = a.Split('.');
		string[] y = b.Split('.');
		for(int i = 0; i < Mathf.Max(x.Length, y.Length); i++){
			int p = 0, q = 0;
			if(i < x.Length) int.TryParse(x[i], out p);
			if(i < y.Length) int.TryParse(y[i], out q);
			if(p != q) return p - q;
		}
		return 0;
	}

	// Money and puzzle items the reply carries replace the local values.
	private void applyBalance(JSONNode r)
	{
		GameStateManager g = GameStateManager.instance;
		if(r["coin"].Value != string.Empty) g.setCoin(r["coin"].AsInt);
		if(r["cash"].Value != string.Empty) g.setCash(r["cash"].AsInt);
		if(r["gem"].Value != string.Empty) g.setGem(r["gem"].AsInt);
		for(int i = 0; i < r["puzzle_items"].Count; i++){
			g.setMyPuzzleItem(i, r["puzzle_items"][i].AsInt);
		}
	}

	// Fills the store with the member record from the login reply.
	private void applyMember(JSONNode r)
	{
		GameStateManager g = GameStateManager.instance;
		applyBalance(r);
		g.setMileage(r["mileage"].AsInt);
		g.setMileageAssign(0);

		g.setMyPuzzleLevel(r["puzzle_level"].AsInt);
		g.setMyPuzzleStatus(r["puzzle_status"].AsInt);
		g.resetMyPuzzleRecords();
		for(int i = 0; i < r["puzzle_records"].Count; i++){
			JSONNode rec = r["puzzle_records"][i];
			g.setMyPuzzleRecords(new int[]{ rec[0].AsInt, rec[1].AsInt, rec[2].AsInt, rec[3].AsInt });
		}
		g.setMyBonusQKeyCount(r["bonusq_key"].AsInt);
		g.resetMyQuestRecords();
		for(int i = 0; i < r["quest_records"].Count; i++){
			g.setMyQuestRecords(r["quest_records"][i][0].AsInt, r["quest_records"][i][1].AsInt);
		}
		g.resetMyQuestPlanetLMDeco();
		for(int i = 0; i < r["quest_lmdeco"].Count; i++){
			g.setMyQuestPlanetLMDeco(r["quest_lmdeco"][i][0].Value, r["quest_lmdeco"][i][1].AsInt);
		}
		g.setReplayOldStarGap(r["replay_star_gap"].AsInt);
		g.setTutorialStep(r["tutorial"].AsInt);

		g.setHeartMaxCount(r["heart_max"].AsInt);
		g.setHeartNowCount(r["heart_count"].AsInt);
		g.setHeartNowTimeDiff(r["heart_timediff"].AsInt);
		g.setHeartLastUseTime(r["heart_last_use"].Value);
		g.setHeartDayTicket(r["heart_day_ticket"].AsInt);
		g.setDayTicketTimeDiff(r["day_ticket_timediff"].AsInt);
		g.setTicketCount(r["ticket_count"].AsInt);
		g.setTicketTimeDiff(r["ticket_timediff"].AsInt);
		g.resetTicketGetInfo();
		for(int i = 0; i < r["ticket_info"].Count && i < 3; i++){
			g.setTicketGetInfo(i, r["ticket_info"][i].Value);
		}
		g.setTravelTicketStatus(r["travel_ticket_status"].AsInt);

		g.setTileData(r["tile_data"].Value);
		if(r["landmark_data"].Value != string.Empty) g.setLandmarkData(r["landmark_data"].Value);
		g.setMyBagSlot(r["bag_slot"].AsInt);
		g.setMyPlanetSector(r["planet_sector"].AsInt);
		g.setPlanetSectorAddedCount(r["sector_added"].AsInt);
		g.setMyPet(r["my_pet"].Value);
		g.setMyPet2(r["my_pet2"].Value);
		g.setMyBG(r["my_bg"].Value);
		g.setPurchasedPet(r["buy_pet"].Value);
		g.setPurchasedBG(r["buy_bg"].Value);
		g.setMyMainCharacters(r["main_character"].AsInt);
		g.resetGemGetCount();
		g.resetGemGetTimeDiff();
		for(int i = 0; i < r["gem_get_count"].Count && i < 7; i++){
			g.setGemGetCount(i, r["gem_get_count"][i].AsInt);
			g.setGemGetTimeDiff(i, r["gem_get_timediff"][i].AsInt);
		}

		g.setCasinoPlayCount(r["casino_count"].AsInt);
		g.setCasinoFreeChip(r["free_chip"].AsInt);

		for(int i = 0; i < 8; i++){
			g.setOperationPropertyOn(i, r["operation"][i].AsInt);
		}
		g.setEventPackageAttr(0, r["event_package"][0].Value);
		g.setEventPackageAttr(1, r["event_package"][1].Value);
		g.setShopDiscountInfo(r["shop_discount"].Value);
		g.setDailyCheckCount(r["daily_count"].AsInt);
		g.setDailyCheckToday(r["daily_today"].Value);
		g.setDailyCheckUntilDate(r["daily_until"].AsInt);
		g.setDailyCheckAvailDate(r["daily_avail"].Value);
		g.setMakeFriendOpenPopupDate(r["friend_make_date"].AsInt);
		g.setTourBaksaCoupon(r["tb_coupon"].Value);
		g.setMessageCount(r["message_count"].AsInt);

		// Friend rows: friendStatus by Facebook id {level, send, request, member id}; the others by member id.
		g.resetMyFriendList();
		g.resetFriendInfo();
		g.resetFriendLevel();
		g.resetFriendStatus();
		g.resetFriendTicketStatus();
		for(int i = 0; i < r["friends"].Count; i++){
			JSONNode f = r["friends"][i];
			string memID = f["mem_no"].Value;
			string level = f["level"].AsInt.ToString();
			g.setMyFriendList(memID, new string[]{ f["name"].Value, f["pic_url"].Value, level, f["fb_id"].Value });
			g.setFriendInfo(memID, new string[]{ f["name"].Value, f["pic_url"].Value, level });
			g.setFriendLevel(memID, f["level"].AsInt);
			g.setFriendStatus(f["fb_id"].Value, new string[]{ level, f["send_diff"].AsInt.ToString(), f["req_diff"].AsInt.ToString(), memID });
			g.setFriendTicketStatus(memID, f["ticket_diff"].AsInt);
		}
		// Friends already invited, by name as the invite list looks them up.
		g.resetFriendInviteInfo();
		for(int i = 0; i < r["invited"].Count; i++){
			g.setFriendInviteInfo(r["invited"][i].Value, true);
		}
	}

	#region Start and system
	/// <summary>
	/// Version and maintenance gate of the loading screen: maintenance, a forced update, an optional
	/// update, or on to the notices.
	/// </summary>
	public void loginNetworkCheck()
	{
		StartCoroutine(networkCheck());
	}

	private IEnumerator networkCheck()
	{
		JSONNode reply = null;
		yield return post("loginNetworkCheck", r => reply = r, "app_version", AppConfig.AppVersion, "os_type", AppConfig.OSType);
		if(reply == null) yield break;

		LoadingManager loading = LoadingManager.instance;
		if(reply["maintenance"].Value == "Y"){
			loading.StartCoroutine(loading.openSystemMaintenancePopUp(reply["work_time"].Value));
		}else if(compareVersion(AppConfig.AppVersion, reply["min_version"].Value) < 0){
			loading.StartCoroutine(loading.openGameUpdatePopUp(reply["store_url"].Value));
		}else if(compareVersion(AppConfig.AppVersion, reply["version"].Value) < 0){
			loading.StartCoroutine(loading.openGameUpdatePopUpYN(reply["store_url"].Value));
		}else{
			yield return getGameNoticeData();
		}
	}

	public IEnumerator registerJoyMember()
	{
		string memberNo = null;
		yield return post("registerJoyMember", r => { if(r != null) memberNo = r["mem_no"].Value; });
		if(memberNo == null) yield break;

		GameStateManager.instance.setJoyMemberID(SecurityUtility.EncryptData(memberNo));
		yield return loginService(memberNo, SceneCallManager.instance.GCM_REGID);
	}

	public IEnumerator loginService(string memberNo, string gcmRegID)
	{
		// The stored id is decrypted with zero padding, which leaves the padding's zeros behind.
		memberNo = memberNo.TrimEnd('\0');
		GameStateManager.instance.setKakaoUserID(memberNo);
		JSONNode reply = null;
		yield return post("loginService", r => reply = r, "gcm_regid", gcmRegID, "app_version", AppConfig.AppVersion);
		if(reply == null) yield break;

		applyMember(reply);
		SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("mainMapSelect"));
	}

	public IEnumerator logoutService()
	{
		JSONNode reply = null;
		yield return post("logoutService", r => reply = r);
		if(reply == null) yield break;

		GameStateManager.instance.setKakaoUserID(string.Empty);
		GameStateManager.instance.deleteAll();
		SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("postLoading"));
	}

	/// <summary>
	/// Withdrawal: the member is deleted on the server, and the next start registers a new one.
	/// </summary>
	public IEnumerator unregisterService()
	{
		JSONNode reply = null;
		yield return post("unregisterService", r => reply = r);
		if(reply == null) yield break;

		GameStateManager.instance.setJoyMemberID("-");
		GameStateManager.instance.setKakaoUserID(string.Empty);
		GameStateManager.instance.resetFBUserID();
		GameStateManager.instance.setFBDisConnected();
		GameStateManager.instance.deleteAll();
		SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("postLoading"));
	}

	/// <summary>
	/// Notice records {image URL, link URL}; none when the player chose not to see them today.
	/// </summary>
	public IEnumerator getGameNoticeData()
	{
		GameStateManager.instance.setNoticeRecordsNull();
		if(GameStateManager.instance.getNoticeNoShow() == GameStateManager.instance.getNowDate()) yield break;

		JSONNode reply = null;
		yield return post("getGameNoticeData", r => reply = r);
		if(reply == null) yield break;

		for(int i = 0; i < reply["notice"].Count; i++){
			GameStateManager.instance.setNoticeRecords(new string[]{ reply["notice"][i]["img_url"].Value, reply["notice"][i]["link_url"].Value });
		}
	}

	public IEnumerator checkConnection(int from)
	{
		yield return post("checkConnection", r => { if(r != null) SceneCallManager.instance.closeNetworkSign(); }, "from", from);
	}

	/// <summary>
	/// Today's attendance: the server counts the day and grants its reward; the popup then stamps it
	/// (reward_index -1 when today was already counted) and shows the coupon if there is one.
	/// </summary>
	public IEnumerator checkDailyReward(int eventID)
	{
		JSONNode reply = null;
		yield return post("checkDailyReward", r => reply = r, "event_id", eventID);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setDailyCheckCount(reply["daily_count"].AsInt);

		GameObject popup = GameObject.Find("Container_DailyCheck");
		if(popup == null) yield break;
		PopUpDailyCheckController daily = popup.GetComponent<PopUpDailyCheckController>();
		string coupon = reply["coupon"].Value;
		daily.RewardIndex = reply["reward_index"].AsInt;
		daily.showRewardAction(coupon);
		if(coupon != string.Empty) daily.showCalreLioCoupon(coupon);
	}

	public IEnumerator updateAccountPushYN(int pushYN)
	{
		yield return post("updateAccountPushYN", null, "push_yn", pushYN);
	}

	public IEnumerator updateAccountDeviceToken(string gcmRegID)
	{
		yield return post("updateAccountDeviceToken", null, "gcm_regid", gcmRegID);
	}

	public IEnumerator updateMemberTutorial(int step)
	{
		yield return post("updateMemberTutorial", null, "tutorial", step);
	}

	/// <summary>
	/// Reward of a watched ad: 1 a heart, 2 a ticket, 3 extra turns or time, 4 a casino chip; each
	/// bumps its daily ad counter and answers the screen that waits for it.
	/// </summary>
	public IEnumerator updateGetADReward(int adType, int value)
	{
		JSONNode reply = null;
		yield return post("updateGetADReward", r => reply = r, "ad_type", adType, "value", value);
		if(reply == null) yield break;

		GameStateManager g = GameStateManager.instance;
		if(adType == 1){
			g.addHeartNowCount();
			g.setAdHeartCount();
			PuzzleOutOfHeartManager outOfHeart = FindObjectOfType<PuzzleOutOfHeartManager>();
			if(outOfHeart != null) outOfHeart.hideRewardAdIndicator();
			if(PuzzleHeartTimer.instance != null) PuzzleHeartTimer.instance.updateHeartCount();
		}else if(adType == 2){
			int count = g.getTicketCount();
			if(count < 3) g.setTicketGetInfo(count, "T_AD");
			g.setTicketCount(count + 1);
			// The third ticket turns the map's ticket bubble to "use".
			if(count + 1 >= 3 && MapGUIControl.instance != null) MapGUIControl.instance.changePlanetTicketStatus();
			if(PopUpTicketManager.instance != null){
				PopUpTicketManager.instance.showTicketBoard();
				PopUpTicketManager.instance.hideModal();
				PopUpTicketManager.instance.disableWatchAD();
			}
		}else if(adType == 3){
			g.setTurnItemCount(value);
			PuzzleGUIControl.instance.openPopUpADReward(801);
			if(LevelStructure.instance.questType == 1){
				PuzzleUIManager.instance.extraTurnResume();
			}else{
				PuzzleUIManager.instance.pauseTimeCountDown();
				PuzzleUIManager.instance.extraTimeResume();
			}
		}else if(adType == 4){
			g.addCasinoFreeChip();
			g.setCasinoChipCount();
			CasinoInfoControl casino = FindObjectOfType<CasinoInfoControl>();
			if(casino != null){
				casino.updateRewardAd();
				casino.Info_Modal.SetActive(false);
				// showRewardAd locked the planet for the ad; the chip lets it go.
				PlanetGUIControl.instance.popUpContainerOpen = false;
				PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
				PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
			}
		}
	}
	#endregion

	#region Puzzle flow
	/// <summary>
	/// A cleared level: the server keeps the record (best stars and score, the bonus and its keys, the
	/// new landmark) and raises the level on a first clear, which also gives the heart back and, after a
	/// map's last level, locks the next map; then the
	/// result opens. A failed upload offers to send it again (PopUp_RetryResult).
	/// </summary>
	public IEnumerator updatePuzzlePlayRecord(int puzzleLevel, int starGrade, int score, int bonusKey, string LM_ID)
	{
		JSONNode reply = null;
		yield return post("updatePuzzlePlayRecord", r => reply = r, "puzzle_level", puzzleLevel, "star", starGrade, "score", score,
			"bonus_key", bonusKey, "key_count", bonusKey * LevelStructure.instance.bonusQKeyCount, "lm_id", LM_ID);
		if(reply == null){
			PuzzleGUIControl.instance.openRetryResultPopUp(puzzleLevel, starGrade, score, bonusKey, LM_ID);
			yield break;
		}

		GameStateManager g = GameStateManager.instance;
		bool firstClear = puzzleLevel == g.getMyPuzzleLevel();
		applyPuzzleRecords(reply);
		if(firstClear){
			g.setMyPuzzleLevel(reply["puzzle_level"].AsInt);
			g.setMyPuzzleStatus(reply["puzzle_status"].AsInt);
			g.addHeartNowCount();
			if(PuzzleHeartTimer.instance != null) PuzzleHeartTimer.instance.setHeartCountLabel();
		}else{
			g.setReplayOldStarGap(reply["replay_star_gap"].AsInt);
		}
		g.setCarrierMoveForward(firstClear);
		if(LM_ID != string.Empty) g.setNewLandmarkID(LM_ID);

		PuzzleUIManager.instance.updatePuzzlePlayRecordDone = true;
		PuzzleGUIControl.instance.StartCoroutine(PuzzleGUIControl.instance.openResultPopUp(1f));
	}

	// The stored records (level, stars, score, bonus done) and the bonus keys the reply carries.
	private void applyPuzzleRecords(JSONNode r)
	{
		GameStateManager g = GameStateManager.instance;
		g.resetMyPuzzleRecords();
		for(int i = 0; i < r["puzzle_records"].Count; i++){
			JSONNode rec = r["puzzle_records"][i];
			g.setMyPuzzleRecords(new int[]{ rec[0].AsInt, rec[1].AsInt, rec[2].AsInt, rec[3].AsInt });
		}
		g.setMyBonusQKeyCount(r["bonusq_key"].AsInt);
	}

	/// <summary>
	/// The bonus quest passed on a replay (or its result when the turns ran out): the level's keys are
	/// added once.
	/// </summary>
	public IEnumerator updateBonusQRecord(int puzzleLevel, int bonusKey)
	{
		JSONNode reply = null;
		yield return post("updateBonusQRecord", r => reply = r, "puzzle_level", puzzleLevel, "bonus_key", bonusKey,
			"key_count", bonusKey * LevelStructure.instance.bonusQKeyCount);
		if(reply != null) applyPuzzleRecords(reply);
	}

	public IEnumerator insertPuzzlePlayStatLog(int[] goalResult, int[] startItems, int[] inGameUse, int success, int succTurnTime, int succScore,
		int finishScore, int starGrade, int playTime, int bonusQuest, int bonusTurnTime, int extraItemCount)
	{
		yield return post("insertPuzzlePlayStatLog", null, "goal_result", string.Join(",", goalResult), "start_items", string.Join(",", startItems),
			"ingame_use", string.Join(",", inGameUse), "success", success, "succ_turntime", succTurnTime, "succ_score", succScore,
			"finish_score", finishScore, "star", starGrade, "play_time", playTime, "bonus_quest", bonusQuest,
			"bonus_turntime", bonusTurnTime, "extra_item", extraItemCount);
	}

	/// <summary>
	/// The extra turns or time item (PU_GITEM1). From the out-of-turn popup (1) the item is used here and
	/// play resumes; from the in-game item panel (2) the client has done that already.
	/// </summary>
	public IEnumerator usePuzzleExtraItemInGame(int from)
	{
		JSONNode reply = null;
		yield return post("usePuzzleExtraItemInGame", r => reply = r, "from", from);
		if(reply == null || from != 1) yield break;

		GameStateManager.instance.useMyPuzzleItemByPID("PU_GITEM1");
		resumeAfterOutOfTurn();
	}

	/// <summary>
	/// Buys one extra turns or time item with cash at the price of the tier (0, 1, then 2 for every
	/// later purchase) and resumes play; on a failure the out-of-turn popup opens again.
	/// </summary>
	public IEnumerator buyPuzzleExtraItem(int tier)
	{
		string productID = "PU_EXTRAITEM" + Mathf.Min(tier, 2);
		JSONNode shopInfo = JSON.Parse(((TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset))).text);
		JSONNode reply = null;
		yield return post("buyPuzzleExtraItem", r => reply = r, "product_id", productID, "cash", shopInfo[productID][0].AsInt);
		if(reply == null){
			PuzzleGUIControl.instance.StartCoroutine(PuzzleGUIControl.instance.openOutOfTurnPopUp(0.2f));
			yield break;
		}

		GameStateManager.instance.setCash(reply["cash"].AsInt);
		resumeAfterOutOfTurn();
	}

	// Five more turns or ten more seconds (the countdown stayed paused while the popup was open); the
	// board, left as it was when the turns ran out, is checked again (a board with no move is shuffled),
	// and the modal of the out-of-turn popup goes.
	private void resumeAfterOutOfTurn()
	{
		if(LevelStructure.instance.questType == 1){
			PuzzleUIManager.instance.extraTurnResume();
		}else{
			PuzzleUIManager.instance.extraTimeResume();
		}
		GameOperations.instance.CheckBoardState();
		PuzzleGUIControl.instance.StartCoroutine(PuzzleGUIControl.instance.fadeOutModal());
		PuzzleGUIControl.instance.updateInGameItems();
	}

	/// <summary>
	/// In-game items used on the board (2 shuffle, 3 slingshot, 4 basket: PU_GITEM2..4); the client has
	/// used them already.
	/// </summary>
	public IEnumerator usePuzzleItemInGame(int itemNo)
	{
		yield return post("usePuzzleItemInGame", null, "item_no", itemNo);
	}

	/// <summary>
	/// The coins of a failed level on the server (the result adds them on the client).
	/// </summary>
	public IEnumerator updatePuzzleFailReward(int puzzleLevel)
	{
		yield return post("updatePuzzleFailReward", null, "puzzle_level", puzzleLevel);
	}

	/// <summary>
	/// The friends' best scores of the level, for the ranking of the start window or the result.
	/// </summary>
	public IEnumerator getFBFriendPuzzleRanking(bool fromResult)
	{
		JSONNode reply = null;
		yield return post("getFBFriendPuzzleRanking", r => reply = r, "puzzle_level", GameStateManager.instance.getMyPuzzleStartAt());
		GameObject popup = GameObject.Find(fromResult ? "PopUp_Result" : "PuzzleStartingUI");
		if(popup == null) yield break;
		if(reply != null){
			popup.SendMessage("createFriendRankingObject", reply.ToString());
		}else if(fromResult){
			popup.GetComponent<PuzzleResultManager>().UI_RankProcessing.SetActive(false);
		}else{
			popup.GetComponent<PuzzleStartUIManager>().UI_RankProcessing.SetActive(false);
		}
	}

	/// <summary>
	/// A heart sent from a ranking row (after the Facebook request): the friend's mailbox gets it and
	/// the row shows it sent.
	/// </summary>
	public IEnumerator sendFriendHeart(string friendMemID, bool fromRanking)
	{
		JSONNode reply = null;
		yield return post("sendFriendHeart", r => reply = r, "friend_id", friendMemID, "from_ranking", fromRanking ? 1 : 0);
		GameObject popup = GameObject.Find("PuzzleStartingUI") ?? GameObject.Find("PopUp_Result");
		if(popup == null) yield break;
		PuzzleStartUIManager start = popup.GetComponent<PuzzleStartUIManager>();
		PuzzleResultManager result = popup.GetComponent<PuzzleResultManager>();
		if(reply != null){
			GameObject row = start != null ? start.FObjectToHeart : result.FObjectToHeart;
			row.GetComponent<ScrollObjectRankingFriend>().doneHeartSend();
		}
		if(start != null){
			start.UI_Processing.SetActive(false);
			start.showHeartCompletePopUp(reply != null ? 12 : -12);
		}else{
			result.UI_Processing.SetActive(false);
			result.showHeartCompletePopUp(reply != null ? 12 : -12);
		}
	}

	/// <summary>
	/// Play from the start window: one heart and the picked startup items (PU_SITEM1..4) are spent, and
	/// the puzzle scene loads under the loading overlay the window shows after 1.5 s.
	/// </summary>
	public IEnumerator getCurrenPuzzleHeartCount()
	{
		yield return startPuzzle("getCurrenPuzzleHeartCount");
	}

	/// <summary>
	/// Play with the heart day ticket: as getCurrenPuzzleHeartCount, without spending a heart.
	/// </summary>
	public IEnumerator useDayTicket()
	{
		yield return startPuzzle("useDayTicket");
	}

	private IEnumerator startPuzzle(string request)
	{
		GameStateManager g = GameStateManager.instance;
		float overlayAt = Time.realtimeSinceStartup + 1.5f;
		string[] picked = new string[4];
		for(int i = 0; i < 4; i++) picked[i] = g.getPuzzleStartupItems(i) ? "1" : "0";
		JSONNode reply = null;
		yield return post(request, r => reply = r, "puzzle_level", g.getMyPuzzleStartAt(), "startup_items", string.Join(",", picked));
		if(reply == null) yield break;

		if(request == "getCurrenPuzzleHeartCount") PuzzleHeartTimer.instance.useHeartOne();
		applyBalance(reply);
		while(Time.realtimeSinceStartup < overlayAt) yield return null;
		SceneCallManager.instance.StartCoroutine(SceneCallManager.instance.LoadALevel("puzzlePlay", true));
	}

	/// <summary>
	/// Claims a bonus quest's keys (type 1 puzzle, 2 planet, as the quest data gives them); five keys
	/// open the chest. The window then drops the row, lowers its badge and animates the keys.
	/// </summary>
	public IEnumerator insertQuestRewardRecord(int questType, int questID)
	{
		int keyCount = 0;
		JSONNode quests = JSON.Parse(((TextAsset)Resources.Load(questType == 1 ? "GameInfo/BonusQPuzzleInfo" : "GameInfo/BonusQPlanetInfo", typeof(TextAsset))).text);
		for(int i = 0; i < quests.Count; i++){
			if(quests[i][0].AsInt == questID) keyCount = quests[i][questType == 1 ? 1 : 4].AsInt;
		}
		JSONNode reply = null;
		yield return post("insertQuestRewardRecord", r => reply = r, "quest_type", questType, "quest_id", questID, "key_count", keyCount);

		if(reply != null){
			applyBalance(reply);
			if(!GameStateManager.instance.getMyQuestRecords().ContainsKey(questID)) GameStateManager.instance.setMyQuestRecords(questID, questType);
			GameStateManager.instance.setMyBonusQKeyCount(reply["bonusq_key"].AsInt);
		}
		GameObject window = GameObject.Find("Container_BonusQ");
		if(window == null) yield break;
		PopUpBonusQController bonusQ = window.GetComponent<PopUpBonusQController>();
		if(reply == null){
			bonusQ.finishCompletePopUp();
			yield break;
		}
		bonusQ.StartCoroutine(bonusQ.gridReposition(questType));
		bonusQ.resetQuestKeyCount(questType);
		bonusQ.StartCoroutine(bonusQ.startKeyAnimate(keyCount, reply["is_full"].AsInt, reply["reward_type"].AsInt));
	}
	#endregion

	#region World map
	public IEnumerator updatMainCharacter(int characterIndex)
	{
		yield return post("updatMainCharacter", null, "main_character", characterIndex);
	}

	public IEnumerator insertOvertakeReward(string puzzleLevel)
	{
		yield return post("insertOvertakeReward", null, "puzzle_level", puzzleLevel);
	}

	/// <summary>
	/// Whether an ad may give a ticket now: the ticket popup's ad button is enabled, or shows the time left.
	/// </summary>
	public IEnumerator getADTicketReward()
	{
		JSONNode reply = null;
		yield return post("getADTicketReward", r => reply = r);
		if(reply == null || PopUpTicketManager.instance == null) yield break;

		if(reply["remain_time"].AsInt <= 0){
			PopUpTicketManager.instance.enableWatchAD();
		}else{
			PopUpTicketManager.instance.timeRemainWatchAD(reply["remain_time"].AsInt);
		}
	}

	public IEnumerator useGetTicket()
	{
		JSONNode reply = null;
		yield return post("useGetTicket", r => reply = r);
		openNextMap(reply);
	}

	public IEnumerator buyPuzzleUnlockTicketByCash(int puzzleLevel)
	{
		JSONNode reply = null;
		yield return post("buyPuzzleUnlockTicketByCash", r => reply = r, "puzzle_level", puzzleLevel);
		openNextMap(reply);
	}

	public IEnumerator useFreePassUnlock(int puzzleLevel)
	{
		JSONNode reply = null;
		yield return post("useFreePassUnlock", r => reply = r, "puzzle_level", puzzleLevel);
		openNextMap(reply);
	}

	// An unlock answered: the lock and the tickets are cleared (and the cash charged), then the ticket
	// popup plays the unlock; a refused unlock only releases the popup.
	private void openNextMap(JSONNode reply)
	{
		PopUpTicketManager popup = PopUpTicketManager.instance;
		if(reply == null){
			if(popup != null) popup.hideModal();
			return;
		}
		GameStateManager g = GameStateManager.instance;
		applyBalance(reply);
		g.setMyPuzzleStatus(reply["puzzle_status"].AsInt);
		g.setTicketCount(reply["ticket_count"].AsInt);
		g.resetTicketGetInfo();
		if(popup != null) popup.StartCoroutine(popup.closeTicketOwned());
	}
	#endregion

	#region Planet building
	public IEnumerator getPlanetTileData(int from)
	{
		JSONNode reply = null;
		yield return post("getPlanetTileData", r => reply = r, "from", from);
		if(reply == null) yield break;

		GameStateManager.instance.setTileData(reply["tile_data"].Value);
		if(BackgroundManager.instance != null) BackgroundManager.instance.assignTileObjects();
	}

	public IEnumerator getFriendMemberInfoData(string friendMemID)
	{
		JSONNode reply = null;
		yield return post("getFriendMemberInfoData", r => reply = r, "friend_id", friendMemID);
		if(reply == null) yield break;

		// {puzzle level, planet sectors, today's helps by this player}
		int helpCount = reply["help_count"].AsInt;
		GameStateManager.instance.setFriendMemberInfo(new int[]{ reply["puzzle_level"].AsInt, reply["planet_sector"].AsInt, helpCount });

		PlanetGUIControl gui = PlanetGUIControl.instance;
		gui.friendHelpCount = helpCount;
		gui.LB_FriendPuzzleNo.text = reply["puzzle_level"].AsInt.ToString();
		gui.LB_FriendHelp.text = helpCount.ToString();

		BackgroundManager background = BackgroundManager.instance;
		background.friendItem = reply["my_bg"].Value;
		if(background.friendItem != string.Empty) background.assignShopBGObjects(true);
		background.assignLimitTileObjects();
		background.assignFriendTileObjects(reply["tile_data"].Value);

		LandmarkManager.instance.assignDefaultObjects();
		// Three helps today: no help buttons, and the done state shows at once.
		if(helpCount >= 3){
			LandmarkManager.instance.fromLoadingHelpCheck = true;
			gui.setFriendHelpInfo(true);
		}
		LandmarkManager.instance.assignLandmark(reply["landmark_data"].Value);

		// The friend's residents walk the friend's path, with the friend's pets.
		GameObject movePath = GameObject.Find("CharacterMovePath");
		if(movePath != null) movePath.GetComponent<CharacterMovePath>().makeHOTPath();
		GameObject characters = GameObject.Find("CharacterManager");
		if(characters != null){
			characters.GetComponent<CharacterManager>().initCharacters();
			if(reply["my_pet"].Value != string.Empty) characters.GetComponent<CharacterManager>().spawnFriendPet(reply["my_pet"].Value, 1);
			if(reply["my_pet2"].Value != string.Empty) characters.GetComponent<CharacterManager>().spawnFriendPet(reply["my_pet2"].Value, 2);
		}
	}

	public IEnumerator getMemberGemReset()
	{
		JSONNode reply = null;
		yield return post("getMemberGemReset", r => reply = r);
		if(reply == null) yield break;

		GameStateManager g = GameStateManager.instance;
		for(int i = 0; i < reply["gem_get_count"].Count && i < 7; i++){
			g.setGemGetCount(i, reply["gem_get_count"][i].AsInt);
			g.setGemGetTimeDiff(i, reply["gem_get_timediff"][i].AsInt);
		}
		// The planet's gems, from the state just received.
		if(GemGenerateManager.instance != null) GemGenerateManager.instance.initGems();

		// The own planet's landmark layer: the stored data, fetched again after any change (mode 0).
		if(g.getLandmarkDataAssignMode() == 0){
			g.setLandmarkData(reply["landmark_data"].Value);
			g.setLandmarkDataAssignMode(1);
		}
		if(LandmarkManager.instance != null) LandmarkManager.instance.assignLandmark(g.getLandmarkData());
	}

	public IEnumerator getMemberMileage()
	{
		JSONNode reply = null;
		yield return post("getMemberMileage", r => reply = r);
		if(reply == null) yield break;

		GameStateManager.instance.setMileage(reply["mileage"].AsInt);
		GameStateManager.instance.setMileageAssign(1);
		if(PlanetGUIControl.instance != null) PlanetGUIControl.instance.setMileageGauge(0);
	}

	public IEnumerator initMemberMileage()
	{
		JSONNode reply = null;
		yield return post("initMemberMileage", r => reply = r);
		if(reply == null) yield break;

		// The full gauge is paid out; the reward popup follows.
		applyBalance(reply);
		GameStateManager.instance.setMileage(reply["mileage"].AsInt);
		PlanetGUIControl.instance.resetMileageGauge();
	}

	public IEnumerator updateMemberMileage(int lmKey, int mileage, int coin)
	{
		yield return post("updateMemberMileage", null, "lm_key", lmKey, "mileage", mileage, "coin", coin);
	}

	/// <summary>
	/// A tapped gem: the gem count was already raised on the device; the server's count replaces it.
	/// </summary>
	public IEnumerator updateMemberGem(int gemType, int gemLevel)
	{
		JSONNode reply = null;
		yield return post("updateMemberGem", r => reply = r, "gem_type", gemType, "gem_level", gemLevel);
		if(reply == null) yield break;

		GameStateManager.instance.setGem(reply["gem"].AsInt);
	}

	public IEnumerator insertMemberFriendVisit(string friendMemID)
	{
		yield return post("insertMemberFriendVisit", null, "friend_id", friendMemID, "mileage", AppConfig.friendHelpMileage);
	}

	/// <summary>
	/// Ticketing at the travel agency: start pays coins and begins the eight hours, finish pays cash
	/// and ends them; then the agency and its panel show the new state.
	/// </summary>
	public IEnumerator agencyTicketingStart()
	{
		yield return agencyTicketing("agencyTicketingStart");
	}

	public IEnumerator agencyTicketingFinish()
	{
		yield return agencyTicketing("agencyTicketingFinish");
	}

	private IEnumerator agencyTicketing(string request)
	{
		JSONNode reply = null;
		yield return post(request, r => reply = r);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setTicketTimeDiff(reply["ticket_timediff"].AsInt);
		GameStateManager.instance.setTravelTicketStatus(reply["travel_ticket_status"].AsInt);
		PlanetGUIControl.instance.resetTravelAgency();
	}

	public IEnumerator updateLandmarkUpgradeFinishByCash(string lmID, int grade, int lmKey, int cash, GameObject lmObject)
	{
		JSONNode reply = null;
		yield return post("updateLandmarkUpgradeFinishByCash", r => reply = r, "lm_id", lmID, "grade", grade, "lm_key", lmKey, "cash", cash);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setLandmarkDataAssignMode(0);
		LandmarkManager.instance.switchBuildingByID(lmID, grade, lmKey, lmObject.transform.position, lmObject);
		PlanetGUIControl.instance.StartCoroutine(PlanetGUIControl.instance.hidePlanetModal());
	}

	public IEnumerator updateMyLandmarkPosition(string lmID, string sector, string lmKey)
	{
		JSONNode reply = null;
		yield return post("updateMyLandmarkPosition", r => reply = r, "lm_id", lmID, "sector", sector, "lm_key", lmKey);
		if(reply == null) yield break;

		LandmarkManager.instance.StartCoroutine(LandmarkManager.instance.hideSavingModal());
	}

	public IEnumerator swapMyLandmarkPosition(string lmID1, string sector1, string lmKey1, string lmID2, string sector2, string lmKey2)
	{
		JSONNode reply = null;
		yield return post("swapMyLandmarkPosition", r => reply = r, "lm_id1", lmID1, "sector1", sector1, "lm_key1", lmKey1, "lm_id2", lmID2, "sector2", sector2, "lm_key2", lmKey2);
		if(reply == null) yield break;

		LandmarkManager.instance.StartCoroutine(LandmarkManager.instance.hideSavingModal());
	}

	public IEnumerator updateLandmarkUpgrade(string lmID, string lmKey, string duration, string grade, int cost, int costType)
	{
		JSONNode reply = null;
		yield return post("updateLandmarkUpgrade", r => reply = r, "lm_id", lmID, "lm_key", lmKey, "duration", duration, "grade", grade, "cost", cost, "cost_type", costType);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setLandmarkDataAssignMode(0);
		PlanetGUIControl gui = PlanetGUIControl.instance;
		LandmarkManager.instance.makeConstructionBuilding();
		Destroy(gui.popupAlarmUpgrade);
		gui.StartCoroutine(gui.hidePlanetModal());
	}

	public IEnumerator landmarkToBag(int lmKey, string lmID, int grade, GameObject lmObject)
	{
		JSONNode reply = null;
		yield return post("landmarkToBag", r => reply = r, "lm_key", lmKey, "lm_id", lmID, "grade", grade);
		if(reply == null) yield break;

		GameStateManager.instance.setLandmarkDataAssignMode(0);
		LandmarkManager.instance.insertBagObjectList(lmKey, lmID, grade);
		LandmarkManager.instance.StartCoroutine(LandmarkManager.instance.ToBagResellEffect(lmObject));
		Destroy(GameObject.Find("PopUp_Alarm_ToBag"));
		PlanetGUIControl.instance.StartCoroutine(PlanetGUIControl.instance.hidePlanetModal());
	}

	public IEnumerator landmarkResell(string lmID, int lmKey, int grade, GameObject lmObject)
	{
		JSONNode reply = null;
		yield return post("landmarkResell", r => reply = r, "lm_id", lmID, "lm_key", lmKey, "grade", grade);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager g = GameStateManager.instance;
		g.setLandmarkDataAssignMode(0);
		if(lmID.Substring(0, 2) == "LM") g.modLandmarkCount(-1); else g.modDecoCount(-1);
		LandmarkManager.instance.StartCoroutine(LandmarkManager.instance.ToBagResellEffect(lmObject));
		Destroy(GameObject.Find("PopUp_Alarm_Resell"));
		PlanetGUIControl.instance.StartCoroutine(PlanetGUIControl.instance.hidePlanetModal());
	}

	public IEnumerator deployLandmarkFromBag(int lmKey, string lmID, int grade, float position)
	{
		JSONNode reply = null;
		yield return post("deployLandmarkFromBag", r => reply = r, "lm_key", lmKey, "lm_id", lmID, "grade", grade, "position", position);
		if(reply == null) yield break;

		GameStateManager.instance.setLandmarkDataAssignMode(0);
		LandmarkManager.instance.delpoyLandmarkFromBag(lmKey, lmID, grade, position);
		Destroy(GameObject.Find("Container_Bag"));
		PlanetGUIControl.instance.StartCoroutine(PlanetGUIControl.instance.hidePlanetModal());
	}

	public IEnumerator updateMemberSector(int costType)
	{
		JSONNode reply = null;
		yield return post("updateMemberSector", r => reply = r, "cost_type", costType);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setPlanetSectorAddedCount(reply["sector_added"].AsInt);
		GameStateManager.instance.setMyPlanetSector(reply["planet_sector"].AsInt);
		BackgroundManager.instance.expandPlanetSector();
		GameObject movePath = GameObject.Find("CharacterMovePath");
		if(movePath != null) movePath.GetComponent<CharacterMovePath>().resetHOTPath();
	}
	#endregion

	#region Planet life
	/// <summary>
	/// A vehicle mission done: a resident picked up (110 + resident index) or a tourist delivered
	/// (VEHICLE_CAR + vehicle index). The mileage the server grants fills the gauge.
	/// </summary>
	public IEnumerator updateVehicleCoin(int resourceID)
	{
		JSONNode reply = null;
		int mileage = resourceID >= (int)RESOURCES_ID.VEHICLE_CAR ? AppConfig.missionTouristMileage : AppConfig.missionResidentMileage;
		yield return post("updateVehicleCoin", r => reply = r, "resource_id", resourceID, "mileage", mileage);
		if(reply == null) yield break;

		int preMileage = GameStateManager.instance.getMileage();
		GameStateManager.instance.setMileage(reply["mileage"].AsInt);
		if(PlanetGUIControl.instance != null) PlanetGUIControl.instance.setMileageGauge(preMileage);
	}

	/// <summary>
	/// Roy's full heart gauge (already emptied on the device) gives a heart.
	/// </summary>
	public IEnumerator getPetHeartFull()
	{
		JSONNode reply = null;
		yield return post("getPetHeartFull", r => reply = r);
		if(reply == null) yield break;

		GameStateManager.instance.setHeartNowCount(reply["heart_count"].AsInt);
	}

	/// <summary>
	/// Coco's full item gauge (already emptied on the device) gives a puzzle item.
	/// </summary>
	public IEnumerator getPetItemFull()
	{
		JSONNode reply = null;
		yield return post("getPetItemFull", r => reply = r);
		if(reply == null) yield break;

		applyBalance(reply);
	}

	public IEnumerator playFortuneWheelChip()
	{
		yield return playFortuneWheel("playFortuneWheelChip");
	}

	public IEnumerator playFortuneWheelGem()
	{
		yield return playFortuneWheel("playFortuneWheelGem");
	}

	/// <summary>
	/// A paid spin: the server takes the chip or the gems, counts the play and draws the slot the
	/// wheel stops on (the prize popup grants it). Without a chip or enough gems, the out-of-chip or
	/// out-of-gem popup opens; either way the wheel's buttons are released.
	/// </summary>
	private IEnumerator playFortuneWheel(string request)
	{
		JSONNode reply = null;
		yield return post(request, r => reply = r);

		GameObject container = GameObject.Find("Container_FortuneWheel");
		if(container == null) yield break;
		FortuneWheelController wheel = container.GetComponent<FortuneWheelController>();
		if(reply != null){
			GameStateManager.instance.setCasinoFreeChip(reply["free_chip"].AsInt);
			GameStateManager.instance.setCasinoPlayCount(reply["casino_count"].AsInt);
			GameStateManager.instance.setGem(reply["gem"].AsInt);
			if(reply["luck"].Value != string.Empty){
				wheel.startWheel(reply["luck"].AsInt);
				yield break;
			}
		}

		wheel.UI_Processing.SetActive(false);
		wheel.BTN_Play.GetComponent<BoxCollider>().enabled = true;
		wheel.BTN_Close.GetComponent<BoxCollider>().enabled = true;
		if(reply == null) yield break;
		if(request == "playFortuneWheelChip"){
			wheel.ShowPopupOutOfChip();
		}else{
			wheel.ShowPopupOutOfGem();
		}
	}

	/// <summary>
	/// The travel ticket made by the agency: one more ticket (three at most), and the agency is idle
	/// again holding it.
	/// </summary>
	public IEnumerator getAgencyTicket()
	{
		JSONNode reply = null;
		yield return post("getAgencyTicket", r => reply = r);
		if(reply == null) yield break;

		GameStateManager g = GameStateManager.instance;
		g.resetTicketGetInfo();
		for(int i = 0; i < reply["ticket_info"].Count && i < 3; i++){
			g.setTicketGetInfo(i, reply["ticket_info"][i].Value);
		}
		g.setTicketCount(reply["ticket_count"].AsInt);
		g.setTravelTicketStatus(reply["travel_ticket_status"].AsInt);

		GameObject agency = GameObject.Find("CM_002_01A");
		if(agency != null) agency.GetComponent<TravelAgencyManager>().setTravelAgency();
		if(PlanetGUIControl.instance != null) PlanetGUIControl.instance.TourAgencyInfo.GetComponent<TravelAgencyInfoControl>().setTravelAgencyInfo();
	}

	/// <summary>
	/// The planet tutorial's reward, granted once; the tutorial shows its reward popup itself.
	/// </summary>
	public IEnumerator insertTutorialReward()
	{
		JSONNode reply = null;
		yield return post("insertTutorialReward", r => reply = r);
		if(reply == null) yield break;

		applyBalance(reply);
	}
	#endregion

	#region Shop and billing
	// Seconds a store purchase may take before the shop or the event package shows the timeout (72).
	private const float PURCHASE_TIMEOUT = 30f;

	private PopUpShopController findShop()
	{
		GameObject shop = GameObject.Find("Container_Shop");
		return shop == null ? null : shop.GetComponent<PopUpShopController>();
	}

	// The heart day ticket the reply carries (a new one starts its clock), and with withHearts the
	// hearts and heart slots, replace the local values.
	private void applyShopHearts(JSONNode r, bool withHearts)
	{
		GameStateManager g = GameStateManager.instance;
		if(withHearts){
			g.setHeartMaxCount(r["heart_max"].AsInt);
			g.setHeartNowCount(r["heart_count"].AsInt);
		}
		if(g.getHeartDayTicket() != r["heart_day_ticket"].AsInt) g.setDayTicketRealTime(0);
		g.setHeartDayTicket(r["heart_day_ticket"].AsInt);
		g.setDayTicketTimeDiff(r["day_ticket_timediff"].AsInt);
		if(PuzzleHeartTimer.instance != null){
			PuzzleHeartTimer.instance.setHeartTicketInfo();
			PuzzleHeartTimer.instance.setHeartCountLabel();
		}
	}

	// Owned and equipped pets and background from the reply.
	private void applyPetBG(JSONNode r)
	{
		GameStateManager g = GameStateManager.instance;
		g.setPurchasedPet(r["buy_pet"].Value);
		g.setPurchasedBG(r["buy_bg"].Value);
		g.setMyPet(r["my_pet"].Value);
		g.setMyPet2(r["my_pet2"].Value);
		g.setMyBG(r["my_bg"].Value);
	}

	// Cash purchases: the server spends the ShopItemInfo price and grants the product.
	private IEnumerator buyShopItem(string request, string productID)
	{
		JSONNode reply = null;
		yield return post(request, r => reply = r, "product_id", productID);
		if(reply == null) yield break;

		applyBalance(reply);
		if(request == "buyHeartItem") applyShopHearts(reply, true);
		PopUpShopController shop = findShop();
		if(shop == null) yield break;
		if(productID == "HA_ITEM3") shop.setHeartSlotInfo();
		shop.showBuyCompletePopUp();
	}

	public IEnumerator buyPuzzleItem(string productID)
	{
		yield return buyShopItem("buyPuzzleItem", productID);
	}

	public IEnumerator buyCoinItem(string productID)
	{
		yield return buyShopItem("buyCoinItem", productID);
	}

	public IEnumerator buyGemItem(string productID)
	{
		yield return buyShopItem("buyGemItem", productID);
	}

	public IEnumerator buyHeartItem(string productID)
	{
		yield return buyShopItem("buyHeartItem", productID);
	}

	/// <summary>
	/// A landmark bought on the map: the server pays it and stands it on a free place of the planet;
	/// the shop then offers to go and place it (its key).
	/// </summary>
	public IEnumerator getMyLandmarkPositionData(string productID, int buildingUnit)
	{
		JSONNode reply = null;
		yield return post("getMyLandmarkPositionData", r => reply = r, "product_id", productID, "building_unit", buildingUnit);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setLandmarkDataAssignMode(0);
		if(productID.Substring(0, 2) == "LM") GameStateManager.instance.modLandmarkCount(1); else GameStateManager.instance.modDecoCount(1);
		PopUpShopController shop = findShop();
		if(shop != null) shop.showPopupBuyDeploy(productID, reply["lm_key"].AsInt);
	}

	public IEnumerator buyPlanetItem(string productID, float position, string tileJson, float tileSector = 0f)
	{
		JSONNode reply = null;
		yield return post("buyPlanetItem", r => reply = r, "product_id", productID, "position", position, "tile_data", tileJson, "tile_sector", tileSector);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager g = GameStateManager.instance;
		if(productID.Substring(0, 2) == "TL"){
			// The tile stands where it was placed; the layout sent is the one stored.
			g.setTileData(tileJson);
		}else{
			g.setLandmarkDataAssignMode(0);
			if(productID.Substring(0, 2) == "LM") g.modLandmarkCount(1); else g.modDecoCount(1);
			GameObject shop = GameObject.Find("Container_Shop");
			if(shop != null) shop.GetComponent<PopUpShopController>().showPopupBuyDeploy(productID, reply["lm_key"].AsInt, position);
		}
	}

	/// <summary>
	/// A bought pet or background is owned and equipped at once; the shop then shows it.
	/// </summary>
	public IEnumerator buyPetBGItem(string productID)
	{
		JSONNode reply = null;
		yield return post("buyPetBGItem", r => reply = r, "product_id", productID);
		if(reply == null) yield break;

		applyBalance(reply);
		applyPetBG(reply);
		PopUpShopController shop = findShop();
		if(shop != null) shop.showBuyCompletePopUp(productID);
	}

	public IEnumerator usePetBGItem(string productID)
	{
		JSONNode reply = null;
		yield return post("usePetBGItem", r => reply = r, "product_id", productID);
		if(reply == null) yield break;

		applyPetBG(reply);
		PopUpShopController shop = findShop();
		if(shop != null) shop.showApplyCompletePopUp(21, productID);
	}

	/// <summary>
	/// Back to the default background; the id of the background taken off lets the planet redraw.
	/// </summary>
	public IEnumerator retoreBGItem()
	{
		string restored = string.Empty;
		JSONNode petBG = JSON.Parse(((TextAsset)Resources.Load("GameInfo/PetBGInfo", typeof(TextAsset))).text);
		for(int i = 0; i < petBG.Count; i++){
			if(petBG[i][0].Value.StartsWith("BG") && petBG[i][3].Value == GameStateManager.instance.getMyBG()) restored = petBG[i][0].Value;
		}

		JSONNode reply = null;
		yield return post("retoreBGItem", r => reply = r);
		if(reply == null) yield break;

		applyPetBG(reply);
		PopUpShopController shop = findShop();
		if(shop != null) shop.showApplyCompletePopUp(22, restored);
	}

	/// <summary>
	/// The server grants the coupon's reward and answers the popup to show (61 granted, 62 unknown,
	/// 63 already used).
	/// </summary>
	public IEnumerator checkCouponNo(string couponNo)
	{
		JSONNode reply = null;
		yield return post("checkCouponNo", r => reply = r, "coupon_no", couponNo);
		if(reply == null) yield break;

		applyBalance(reply);
		applyShopHearts(reply, true);
		PopUpShopController shop = findShop();
		if(shop == null) yield break;
		shop.ShopModalIndicator.SetActive(false);
		shop.showCouponAlarmPopUp(reply["result_id"].AsInt);
		shop.refreshCouponReward();
	}

	public IEnumerator buyBagSlotItem()
	{
		JSONNode reply = null;
		yield return post("buyBagSlotItem", r => reply = r);
		if(reply == null) yield break;

		applyBalance(reply);
		GameStateManager.instance.setMyBagSlot(reply["bag_slot"].AsInt);
		GameObject bag = GameObject.Find("Container_Bag");
		if(bag != null) bag.GetComponent<PopUpBagController>().addBagSlot();
	}

	/// <summary>
	/// Gets a payload from the server and starts the store purchase with it; the store's answer comes
	/// back through GPaymnetManager (purchaseCashHandle, or the failed popup). Until then the shop or
	/// the event package is blocked, and after PURCHASE_TIMEOUT it gives up (closeShopModal).
	/// </summary>
	public IEnumerator setPayloadPurchase(string itemCode)
	{
		JSONNode reply = null;
		yield return post("setPayloadPurchase", r => reply = r, "item_code", itemCode);
		if(reply == null){
			GameStateManager.instance.setIABOpen(false);
			yield break;
		}

		PopUpShopController shop = findShop();
		GameObject package = GameObject.Find("Poup_PackageEvent");
		if(shop != null){
			shop.showShopModal();
			shop.Invoke("closeShopModal", PURCHASE_TIMEOUT);
		}else if(package != null){
			package.GetComponent<PopupEventPackage>().showShopModal();
			package.GetComponent<PopupEventPackage>().Invoke("closeShopModal", PURCHASE_TIMEOUT);
		}
		GPaymnetManager.Purchase(itemCode, reply["payload"].Value);
	}

	/// <summary>
	/// The server checks the receipt and credits the purchase (a gift pack to the friend); a credited
	/// purchase is consumed at the store. The result popup carries the server's response code.
	/// </summary>
	public IEnumerator processPurchase(string SKU, string payload, string purchaseData, string signature, string friendID)
	{
		JSONNode reply = null;
		yield return post("processPurchase", r => reply = r, "sku", SKU, "payload", payload, "purchase_data", purchaseData, "signature", signature, "friend_id", friendID);

		GameStateManager.instance.setIABOpen(false);
		PopUpShopController shop = findShop();
		GameObject package = GameObject.Find("Poup_PackageEvent");
		if(shop != null) shop.CancelInvoke("closeShopModal");
		else if(package != null) package.GetComponent<PopupEventPackage>().CancelInvoke("closeShopModal");
		if(reply == null) yield break;

		applyBalance(reply);
		applyShopHearts(reply, false);
		int responseCode = reply["response_code"].AsInt;
		if(responseCode == 0) GPaymnetManager.Consume(SKU);
		if(shop != null) shop.showBillingCompletePopUp(reply["popup_id"].AsInt, responseCode);
		else if(package != null) package.GetComponent<PopupEventPackage>().showBillingCompletePopUp(reply["popup_id"].AsInt, responseCode);
	}
	#endregion

	#region Friends, messages and quests
	/// <summary>
	/// The Facebook friends (id → {name, picture}) that are members, joined with the server's records
	/// into the friend tables: friendStatus by Facebook id {level, seconds since the last heart sent,
	/// since the last heart asked, member id}; myFriendList, friendInfo and friendLevel by member id.
	/// </summary>
	public IEnumerator getFBFriendList(Dictionary<string, string[]> fbFriends)
	{
		GameStateManager g = GameStateManager.instance;
		JSONNode reply = null;
		yield return post("getFBFriendList", r => reply = r, "fb_id", g.getFBUserID(), "fb_name", g.getFBName(),
			"fb_pic", g.getFBProfileImageUrl(), "friend_fb_ids", string.Join(",", new List<string>(fbFriends.Keys).ToArray()));
		if(reply == null) yield break;

		g.resetMyFriendList();
		g.resetFriendInfo();
		g.resetFriendLevel();
		g.resetFriendStatus();
		g.resetFriendTicketStatus();
		for(int i = 0; i < reply["friends"].Count; i++){
			JSONNode f = reply["friends"][i];
			string memID = f["mem_no"].Value;
			string[] fb = fbFriends.ContainsKey(f["fb_id"].Value) ? fbFriends[f["fb_id"].Value] : new string[]{ f["name"].Value, f["pic_url"].Value };
			string level = f["level"].AsInt.ToString();
			g.setMyFriendList(memID, new string[]{ fb[0], fb[1], level, f["fb_id"].Value });
			g.setFriendInfo(memID, new string[]{ fb[0], fb[1], level });
			g.setFriendLevel(memID, f["level"].AsInt);
			g.setFriendStatus(f["fb_id"].Value, new string[]{ level, f["send_diff"].AsInt.ToString(), f["req_diff"].AsInt.ToString(), memID });
			g.setFriendTicketStatus(memID, f["ticket_diff"].AsInt);
		}
	}

	/// <summary>
	/// Records hearts sent to (or asked of) friends from the friends window, which starts each
	/// friend's cooldown, then marks the rows and shows the result.
	/// </summary>
	public IEnumerator sendFriendHeartList(List<string> friendMemIDs, bool isRequest)
	{
		JSONNode reply = null;
		yield return post("sendFriendHeartList", r => reply = r, "friend_ids", string.Join(",", friendMemIDs.ToArray()), "kind", isRequest ? "request" : "send");

		GameObject window = GameObject.Find("Container_Friend");
		if(window == null) yield break;
		PopUpFriendController friend = window.GetComponent<PopUpFriendController>();
		if(reply == null){
			friend.hideModal();
		}else if(isRequest){
			friend.doneHeartRequestFBUI();
			friend.showHeartCompletePopUp(88);
		}else{
			friend.doneHeartSendFBUI();
			friend.showHeartCompletePopUp(12);
		}
	}

	/// <summary>
	/// The invite history (friends' display names), kept in friendInvite.
	/// </summary>
	public IEnumerator getFriendInviteData()
	{
		JSONNode reply = null;
		yield return post("getFriendInviteData", r => reply = r);
		if(reply == null) yield break;

		GameStateManager.instance.resetFriendInviteInfo();
		for(int i = 0; i < reply["invites"].Count; i++){
			if(!GameStateManager.instance.checkFriendInviteInfo(reply["invites"][i].Value)) GameStateManager.instance.setFriendInviteInfo(reply["invites"][i].Value, true);
		}
	}

	/// <summary>
	/// Records an invite sent to the friends window's chosen friend (friendFBName), then marks its
	/// row invited and shows the count and the result; a friend invited before gives -31.
	/// </summary>
	public IEnumerator insertFriendInvite(string friendFBName)
	{
		JSONNode reply = null;
		yield return post("insertFriendInvite", r => reply = r, "fb_name", friendFBName);

		GameObject window = GameObject.Find("Container_Friend");
		if(window == null) yield break;
		PopUpFriendController friend = window.GetComponent<PopUpFriendController>();
		if(reply == null){
			friend.hideModal();
			yield break;
		}
		if(friend.FObjectToDestroy != null) friend.FObjectToDestroy.GetComponent<ScrollObjectFriendInvite>().invitedBTN();
		if(reply["status"].AsInt != 0){
			friend.showHeartCompletePopUp(reply["status"].AsInt);
			yield break;
		}
		if(!GameStateManager.instance.checkFriendInviteInfo(friendFBName)) GameStateManager.instance.setFriendInviteInfo(friendFBName, true);
		friend.resetInviteCount(reply["invite_count"].AsInt);
		friend.showHeartCompletePopUp(77);
	}

	public IEnumerator getMemberMessageData()
	{
		JSONNode reply = null;
		yield return post("getMemberMessageData", r => reply = r);
		GameObject mailbox = GameObject.Find("Container_Message");
		if(mailbox == null) yield break;
		if(reply == null){
			mailbox.GetComponent<PopUpMessageController>().hideModal();
		}else{
			mailbox.GetComponent<PopUpMessageController>().createMemberMessageObject(reply.ToString());
		}
	}

	// The collected or answered message's row leaves the mailbox, then the result popup opens.
	private void messageDone(GameObject row, int msgType)
	{
		GameObject mailbox = GameObject.Find("Container_Message");
		if(mailbox == null) return;
		PopUpMessageController message = mailbox.GetComponent<PopUpMessageController>();
		if(msgType == 0){
			message.hideModal();
			return;
		}
		message.StartCoroutine(message.destroyScrollObject(row));
		message.showMessageCompletePopUp(msgType);
	}

	/// <summary>
	/// A heart from a friend's message or a gift: one heart more (the room was checked by the row).
	/// </summary>
	public IEnumerator getMessageHeart(int messageSeq, GameObject row)
	{
		JSONNode reply = null;
		yield return post("getMessageHeart", r => reply = r, "seq", messageSeq);
		if(reply != null){
			GameStateManager.instance.addHeartNowCount();
			if(PuzzleHeartTimer.instance != null) PuzzleHeartTimer.instance.updateHeartCount();
		}
		messageDone(row, reply == null ? 0 : 11);
	}

	/// <summary>
	/// A ticket from a friend's message or the new-player gift; tickets stop at three, and each
	/// remembers who gave it.
	/// </summary>
	public IEnumerator getMessageTicket(int messageSeq, GameObject row)
	{
		JSONNode reply = null;
		yield return post("getMessageTicket", r => reply = r, "seq", messageSeq);
		if(reply != null){
			GameStateManager g = GameStateManager.instance;
			g.resetTicketGetInfo();
			for(int i = 0; i < reply["ticket_info"].Count && i < 3; i++){
				g.setTicketGetInfo(i, reply["ticket_info"][i].Value);
			}
			g.setTicketCount(reply["ticket_count"].AsInt);
		}
		messageDone(row, reply == null ? 0 : 13);
	}

	/// <summary>
	/// A gift: the reward the message holds (coins, cash, gems, hearts, a puzzle item, a heart day
	/// ticket); packages 101-103 show their own result, the others the gift result.
	/// </summary>
	public IEnumerator getMessageGift(int messageSeq, GameObject row, int giftType)
	{
		JSONNode reply = null;
		yield return post("getMessageGift", r => reply = r, "seq", messageSeq, "gift_type", giftType);
		if(reply != null){
			applyBalance(reply);
			for(int i = 0; i < reply["heart_added"].AsInt; i++) GameStateManager.instance.addHeartNowCount();
			if(reply["heart_day_ticket"].Value != string.Empty){
				GameStateManager.instance.setHeartDayTicket(reply["heart_day_ticket"].AsInt);
				GameStateManager.instance.setDayTicketTimeDiff(reply["day_ticket_timediff"].AsInt);
			}
		}
		messageDone(row, reply == null ? 0 : (giftType >= 101 && giftType <= 103 ? giftType : 10));
	}

	/// <summary>
	/// The answer to a friend who asked for a heart, after the Facebook request went out.
	/// </summary>
	public IEnumerator sendMessageHeart(int messageSeq, GameObject row)
	{
		JSONNode reply = null;
		yield return post("sendMessageHeart", r => reply = r, "seq", messageSeq);
		sendMessageDone(row, reply == null ? -12 : 12);
	}

	public IEnumerator sendMessageTicket(int messageSeq, GameObject row)
	{
		JSONNode reply = null;
		yield return post("sendMessageTicket", r => reply = r, "seq", messageSeq);
		sendMessageDone(row, reply == null ? -15 : 15);
	}

	// An answered request leaves the mailbox and its count; a failed one stays.
	private void sendMessageDone(GameObject row, int msgType)
	{
		GameObject mailbox = GameObject.Find("Container_Message");
		if(mailbox == null) return;
		PopUpMessageController message = mailbox.GetComponent<PopUpMessageController>();
		if(msgType > 0){
			message.resetMessageCount(1);
			message.StartCoroutine(message.destroyScrollObject(row));
		}
		message.showMessageCompletePopUp(msgType);
	}

	/// <summary>
	/// The friends who joined the game during the new-friend event: {member id, yyyyMMdd} each.
	/// </summary>
	public IEnumerator getFBNewFriendMakeStatus()
	{
		JSONNode reply = null;
		yield return post("getFBNewFriendMakeStatus", r => reply = r);
		GameObject popup = GameObject.Find("Container_FriendMake");
		if(popup == null) yield break;
		PopUpEventNewFriendController newFriend = popup.GetComponent<PopUpEventNewFriendController>();
		if(reply == null){
			newFriend.hideModal();
			yield break;
		}
		int joinCount = reply["join_count"].AsInt;
		newFriend.resetFriendStatus();
		for(int i = 0; i < reply["friends"].Count; i++){
			newFriend.setFriendStatus(reply["friends"][i][0].Value, reply["friends"][i][1].Value);
		}
		newFriend.LB_FCount.text = joinCount.ToString();
		newFriend.createNewFriendObject(joinCount);
		newFriend.setRewardInfo(joinCount);
	}

	/// <summary>
	/// The friends who helped on the player's planet: names and pictures by friend id, then one
	/// popup per visit, the first one here.
	/// </summary>
	public IEnumerator getMemberFriendVisitData()
	{
		JSONNode reply = null;
		yield return post("getMemberFriendVisitData", r => reply = r);
		if(reply == null || reply["visits"].Count == 0 || PlanetGUIControl.instance == null) yield break;

		PlanetGUIControl planet = PlanetGUIControl.instance;
		planet.myFriendList.Clear();
		planet.myFriendVisitList.Clear();
		for(int i = 0; i < reply["visits"].Count; i++){
			JSONNode v = reply["visits"][i];
			planet.myFriendList[v["friend_id"].Value] = new string[]{ v["name"].Value, v["pic_url"].Value };
			planet.myFriendVisitList.Add(new string[]{ v["friend_id"].Value, v["mileage"].AsInt.ToString() });
		}
		planet.friendVisitCount = planet.myFriendVisitList.Count;
		planet.StartCoroutine(planet.showFriendVisitPopUp(0));
	}

	/// <summary>
	/// Asks friends (member numbers, comma separated) for a ticket to open the map locked at lockLevel;
	/// each friend's 24 h request cooldown starts.
	/// </summary>
	public IEnumerator requestFriendTicket(string friendMemID, int lockLevel)
	{
		JSONNode reply = null;
		yield return post("requestFriendTicket", r => reply = r, "friend_id", friendMemID, "lock_level", lockLevel);
		if(reply == null) yield break;

		foreach(string id in friendMemID.Split(',')){
			if(id != string.Empty) GameStateManager.instance.setFriendTicketStatus(id, 1);
		}
	}
	#endregion
}
