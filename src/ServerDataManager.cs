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
	public IEnumerator updatePuzzlePlayRecord(int puzzleLevel, int starGrade, int score, int bonusKey, string LM_ID)
	{
		// reply handled by the Puzzle flow issue
		yield return post("updatePuzzlePlayRecord", null, "puzzle_level", puzzleLevel, "star", starGrade, "score", score, "bonus_key", bonusKey, "lm_id", LM_ID);
	}

	public IEnumerator updateBonusQRecord(int puzzleLevel, int bonusKey)
	{
		// reply handled by the Puzzle flow issue
		yield return post("updateBonusQRecord", null, "puzzle_level", puzzleLevel, "bonus_key", bonusKey);
	}

	public IEnumerator insertPuzzlePlayStatLog(int[] goalResult, int[] startItems, int[] inGameUse, int success, int succTurnTime, int succScore,
		int finishScore, int starGrade, int playTime, int bonusQuest, int bonusTurnTime, int extraItemCount)
	{
		yield return post("insertPuzzlePlayStatLog", null, "goal_result", string.Join(",", goalResult), "start_items", string.Join(",", startItems),
			"ingame_use", string.Join(",", inGameUse), "success", success, "succ_turntime", succTurnTime, "succ_score", succScore,
			"finish_score", finishScore, "star", starGrade, "play_time", playTime, "bonus_quest", bonusQuest,
			"bonus_turntime", bonusTurnTime, "extra_item", extraItemCount);
	}

	public IEnumerator usePuzzleExtraItemInGame(int from)
	{
		// reply handled by the Puzzle flow issue
		yield return post("usePuzzleExtraItemInGame", null, "from", from);
	}

	public IEnumerator buyPuzzleExtraItem(int tier)
	{
		// reply handled by the Puzzle flow issue
		yield return post("buyPuzzleExtraItem", null, "tier", tier);
	}

	public IEnumerator usePuzzleItemInGame(int itemNo)
	{
		yield return post("usePuzzleItemInGame", null, "item_no", itemNo);
	}

	public IEnumerator updatePuzzleFailReward(int puzzleLevel)
	{
		// reply handled by the Puzzle flow issue
		yield return post("updatePuzzleFailReward", null, "puzzle_level", puzzleLevel);
	}

	public IEnumerator getFBFriendPuzzleRanking(bool fromResult)
	{
		// reply handled by the Puzzle flow issue
		yield return post("getFBFriendPuzzleRanking", null, "from_result", fromResult ? 1 : 0);
	}

	public IEnumerator sendFriendHeart(string friendMemID, bool fromRanking)
	{
		// reply handled by the Puzzle flow issue
		yield return post("sendFriendHeart", null, "friend_id", friendMemID, "from_ranking", fromRanking ? 1 : 0);
	}

	public IEnumerator getCurrenPuzzleHeartCount()
	{
		// reply handled by the Puzzle flow issue
		yield return post("getCurrenPuzzleHeartCount", null, "puzzle_level", GameStateManager.instance.getMyPuzzleStartAt());
	}

	public IEnumerator useDayTicket()
	{
		// reply handled by the Puzzle flow issue
		yield return post("useDayTicket", null, "puzzle_level", GameStateManager.instance.getMyPuzzleStartAt());
	}

	public IEnumerator insertQuestRewardRecord(int questType, int questID)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("insertQuestRewardRecord", null, "quest_type", questType, "quest_id", questID);
	}
	#endregion

	#region World map
	public IEnumerator updatMainCharacter(int characterIndex)
	{
		yield return post("updatMainCharacter", null, "main_character", characterIndex);
	}

	public IEnumerator insertOvertakeReward(string puzzleLevel)
	{
		// reply handled by the World map issue
		yield return post("insertOvertakeReward", null, "puzzle_level", puzzleLevel);
	}

	public IEnumerator getADTicketReward()
	{
		// reply handled by the World map issue
		yield return post("getADTicketReward", null);
	}

	public IEnumerator useGetTicket()
	{
		// reply handled by the World map issue
		yield return post("useGetTicket", null);
	}

	public IEnumerator buyPuzzleUnlockTicketByCash(int puzzleLevel)
	{
		// reply handled by the World map issue
		yield return post("buyPuzzleUnlockTicketByCash", null, "puzzle_level", puzzleLevel);
	}

	public IEnumerator useFreePassUnlock(int puzzleLevel)
	{
		// reply handled by the World map issue
		yield return post("useFreePassUnlock", null, "puzzle_level", puzzleLevel);
	}
	#endregion

	#region Planet building
	public IEnumerator getPlanetTileData(int from)
	{
		// reply handled by the Planet building issue
		yield return post("getPlanetTileData", null, "from", from);
	}

	public IEnumerator getFriendMemberInfoData(string friendMemID)
	{
		// reply handled by the Planet building issue
		yield return post("getFriendMemberInfoData", null, "friend_id", friendMemID);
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
	}

	public IEnumerator getMemberMileage()
	{
		// reply handled by the Planet building issue
		yield return post("getMemberMileage", null);
	}

	public IEnumerator initMemberMileage()
	{
		// reply handled by the Planet building issue
		yield return post("initMemberMileage", null);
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
		yield return post("insertMemberFriendVisit", null, "friend_id", friendMemID);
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
		// reply handled by the Planet building issue
		yield return post("updateLandmarkUpgradeFinishByCash", null, "lm_id", lmID, "grade", grade, "lm_key", lmKey, "cash", cash);
	}

	public IEnumerator updateMyLandmarkPosition(string lmID, string sector, string lmKey)
	{
		// reply handled by the Planet building issue
		yield return post("updateMyLandmarkPosition", null, "lm_id", lmID, "sector", sector, "lm_key", lmKey);
	}

	public IEnumerator swapMyLandmarkPosition(string lmID1, string sector1, string lmKey1, string lmID2, string sector2, string lmKey2)
	{
		// reply handled by the Planet building issue
		yield return post("swapMyLandmarkPosition", null, "lm_id1", lmID1, "sector1", sector1, "lm_key1", lmKey1, "lm_id2", lmID2, "sector2", sector2, "lm_key2", lmKey2);
	}

	public IEnumerator updateLandmarkUpgrade(string lmID, string lmKey, string duration, string grade, int cost, int costType)
	{
		// reply handled by the Planet building issue
		yield return post("updateLandmarkUpgrade", null, "lm_id", lmID, "lm_key", lmKey, "duration", duration, "grade", grade, "cost", cost, "cost_type", costType);
	}

	public IEnumerator landmarkToBag(int lmKey, string lmID, int grade, GameObject lmObject)
	{
		// reply handled by the Planet building issue
		yield return post("landmarkToBag", null, "lm_key", lmKey, "lm_id", lmID, "grade", grade);
	}

	public IEnumerator landmarkResell(string lmID, int lmKey, int grade, GameObject lmObject)
	{
		// reply handled by the Planet building issue
		yield return post("landmarkResell", null, "lm_id", lmID, "lm_key", lmKey, "grade", grade);
	}

	public IEnumerator deployLandmarkFromBag(int lmKey, string lmID, int grade, float position)
	{
		// reply handled by the Planet building issue
		yield return post("deployLandmarkFromBag", null, "lm_key", lmKey, "lm_id", lmID, "grade", grade, "position", position);
	}

	public IEnumerator updateMemberSector(int costType)
	{
		// reply handled by the Planet building issue
		yield return post("updateMemberSector", null, "cost_type", costType);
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
		yield return post("updateVehicleCoin", r => reply = r, "resource_id", resourceID);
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
	public IEnumerator buyPuzzleItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyPuzzleItem", null, "product_id", productID);
	}

	public IEnumerator buyCoinItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyCoinItem", null, "product_id", productID);
	}

	public IEnumerator buyGemItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyGemItem", null, "product_id", productID);
	}

	public IEnumerator buyHeartItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyHeartItem", null, "product_id", productID);
	}

	public IEnumerator getMyLandmarkPositionData(string productID, int buildingUnit)
	{
		// reply handled by the Shop and billing issue
		yield return post("getMyLandmarkPositionData", null, "product_id", productID, "building_unit", buildingUnit);
	}

	public IEnumerator buyPlanetItem(string productID, float position, string tileJson, float tileSector = 0f)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyPlanetItem", null, "product_id", productID, "position", position, "tile_data", tileJson, "tile_sector", tileSector);
	}

	public IEnumerator buyPetBGItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("buyPetBGItem", null, "product_id", productID);
	}

	public IEnumerator usePetBGItem(string productID)
	{
		// reply handled by the Shop and billing issue
		yield return post("usePetBGItem", null, "product_id", productID);
	}

	public IEnumerator retoreBGItem()
	{
		// reply handled by the Shop and billing issue
		yield return post("retoreBGItem", null);
	}

	public IEnumerator checkCouponNo(string couponNo)
	{
		// reply handled by the Shop and billing issue
		yield return post("checkCouponNo", null, "coupon_no", couponNo);
	}

	public IEnumerator buyBagSlotItem()
	{
		// reply handled by the Shop and billing issue
		yield return post("buyBagSlotItem", null);
	}

	public IEnumerator setPayloadPurchase(string itemCode)
	{
		// reply handled by the Shop and billing issue
		yield return post("setPayloadPurchase", null, "item_code", itemCode);
	}

	public IEnumerator processPurchase(string SKU, string payload, string purchaseData, string signature, string friendID)
	{
		// reply handled by the Shop and billing issue
		yield return post("processPurchase", null, "sku", SKU, "payload", payload, "purchase_data", purchaseData, "signature", signature, "friend_id", friendID);
	}
	#endregion

	#region Friends, messages and quests
	public IEnumerator getMemberMessageData()
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("getMemberMessageData", null);
	}

	public IEnumerator getMessageHeart(int messageSeq, GameObject row)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("getMessageHeart", null, "seq", messageSeq);
	}

	public IEnumerator getMessageTicket(int messageSeq, GameObject row)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("getMessageTicket", null, "seq", messageSeq);
	}

	public IEnumerator getMessageGift(int messageSeq, GameObject row, int giftType)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("getMessageGift", null, "seq", messageSeq, "gift_type", giftType);
	}

	public IEnumerator sendMessageHeart(int messageSeq, GameObject row)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("sendMessageHeart", null, "seq", messageSeq);
	}

	public IEnumerator sendMessageTicket(int messageSeq, GameObject row)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("sendMessageTicket", null, "seq", messageSeq);
	}

	public IEnumerator getFBNewFriendMakeStatus()
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("getFBNewFriendMakeStatus", null);
	}

	public IEnumerator requestFriendTicket(string friendMemID, int lockLevel)
	{
		// reply handled by the Friends, messages and quests issue
		yield return post("requestFriendTicket", null, "friend_id", friendMemID, "lock_level", lockLevel);
	}
	#endregion
}
