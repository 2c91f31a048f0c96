// Plain stand-in for the game's server: the requests of the planet building (tiles, landmarks, bag, sector, mileage, friend planet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SimpleJSON;

public static partial class GameServer
{
	// Sectors one planet expansion adds.
	public static int PlanetSectorAddSize = 10;

	static readonly HashSet<string> planetRequests = new HashSet<string> { "getMemberGemReset", "getMemberMileage", "initMemberMileage",
		"updateMemberMileage", "insertMemberFriendVisit", "getFriendMemberInfoData", "getPlanetTileData", "buyPlanetItem", "buyBagSlotItem",
		"updateMemberSector", "swapMyLandmarkPosition", "updateMyLandmarkPosition", "updateLandmarkUpgrade", "updateLandmarkUpgradeFinishByCash",
		"landmarkToBag", "landmarkResell", "deployLandmarkFromBag" };

	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPlanet(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		if (!planetRequests.Contains(request)) return null;
		string today = Clock().ToString("yyyyMMdd");
		JSONNode lms = PlanetLandmarks(m), lm = PlanetLandmark(lms, GetInt(f, "lm_key"));
		JSONNode info = PlanetTable("LandmarkDecoInfo");
		string id = Get(f, "lm_id");
		int grade = GetInt(f, "grade");
		switch (request)
		{
			case "getMemberGemReset":
				if (m["gem_date"].Value != today) { m["gem_get_count"] = Zeros(7); m["gem_date"] = today; }
				// Seconds since a gem of each kind was last collected (tile kinds 1..4 at 3..6), from when first asked.
				for (int i = 0; i < 7; i++) m["gem_get_timediff"][i] = Num(Age(m["gem_get_at"], i.ToString()));
				reply["gem_get_count"] = m["gem_get_count"];
				reply["gem_get_timediff"] = m["gem_get_timediff"];
				reply["landmark_data"] = PlanetLandmarkReply(lms);
				return reply;
			case "getMemberMileage":
				reply["mileage"] = m["mileage"];
				return reply;
			case "initMemberMileage":
				// The collected mileage is paid out in coins and the gauge starts again.
				m["coin"] = Num(m["coin"].AsInt + m["mileage"].AsInt);
				m["mileage"] = Num(0);
				reply["mileage"] = m["mileage"];
				reply["coin"] = m["coin"];
				return reply;
			case "updateMemberMileage":
				m["mileage"] = Num(m["mileage"].AsInt + GetInt(f, "mileage"));
				m["coin"] = Num(m["coin"].AsInt + GetInt(f, "coin"));
				if (lm != null) lm["visit_reset"] = PlanetNow();
				PlanetSave(m, lms);
				return reply;
			case "insertMemberFriendVisit":
				// One help, kept on the friend's record as {helper, date, mileage}; the friend gets the mileage.
				JSONObject friend = Member(Get(f, "friend_id"));
				if (friend == null) return Fail("unknown friend");
				JSONObject visit = new JSONObject();
				visit["friend_id"] = m["mem_no"].Value;
				visit["date"] = today;
				visit["mileage"] = Num(GetInt(f, "mileage"));
				friend["mileage"] = Num(friend["mileage"].AsInt + GetInt(f, "mileage"));
				if (friend["friend_visits"].Count == 0) friend["friend_visits"] = new JSONArray();
				friend["friend_visits"].Add(visit);
				return reply;
			case "getFriendMemberInfoData":
				JSONObject fr = Member(Get(f, "friend_id"));
				if (fr == null) return Fail("unknown friend");
				int helps = PlanetHelps(fr, m, today);
				foreach (string k in new[] { "puzzle_level", "planet_sector", "my_bg", "my_pet", "my_pet2", "tile_data" })
					reply[k] = fr[k];
				reply["help_count"] = Num(helps);
				reply["landmark_data"] = PlanetLandmarkReply(PlanetLandmarks(fr));
				return reply;
			case "getPlanetTileData":
				reply["tile_data"] = m["tile_data"];
				return reply;
			case "buyPlanetItem":
				string pid = Get(f, "product_id");
				if (!PlanetSpend(m, info[pid][3][0].AsInt, info[pid][3][1].AsInt)) return Fail("not enough");
				if (pid.StartsWith("TL")) m["tile_data"] = Get(f, "tile_data");
				else
				{
					// A new landmark or decoration starts as a construction of its build duration.
					int key = PlanetAdd(m, lms, pid, PlanetFloat(Get(f, "position")), true);
					reply["lm_key"] = Num(key);
					PlanetSave(m, lms);
				}
				return PlanetBalance(m, reply);
		}
		if (request == "buyBagSlotItem" || request == "updateMemberSector")
		{
			JSONNode shop = PlanetTable("ShopItemInfo");
			if (request == "buyBagSlotItem")
			{
				if (!PlanetSpend(m, 2, shop["BAG_SLOT"][1].AsInt)) return Fail("not enough");
				m["bag_slot"] = Num(m["bag_slot"].AsInt + 1);
				reply["bag_slot"] = m["bag_slot"];
			}
			else
			{
				int costType = GetInt(f, "cost_type"), added = m["sector_added"].AsInt + 1;
				if (!PlanetSpend(m, costType, shop["PLANET_SECTOR_ADD" + added][costType - 1].AsInt)) return Fail("not enough");
				m["sector_added"] = Num(added);
				m["planet_sector"] = Num(m["planet_sector"].AsInt + PlanetSectorAddSize);
				reply["sector_added"] = m["sector_added"];
				reply["planet_sector"] = m["planet_sector"];
			}
			return PlanetBalance(m, reply);
		}

		// The rest act on landmarks of the member, named by their keys.
		if (request == "swapMyLandmarkPosition")
		{
			JSONNode a = PlanetLandmark(lms, GetInt(f, "lm_key1")), b = PlanetLandmark(lms, GetInt(f, "lm_key2"));
			if (a == null || b == null) return Fail("unknown landmark");
			a["lm_position"] = PlanetFloat(Get(f, "sector1"));
			b["lm_position"] = PlanetFloat(Get(f, "sector2"));
			PlanetSave(m, lms);
			return reply;
		}
		if (lm == null) return Fail("unknown landmark");
		switch (request)
		{
			case "updateMyLandmarkPosition":
				lm["lm_position"] = PlanetFloat(Get(f, "sector"));
				break;
			case "updateLandmarkUpgrade":
				// The construction record already carries the grade it builds.
				JSONNode step = info[id][5][grade];
				if (!PlanetSpend(m, step[2][0].AsInt, step[2][1].AsInt)) return Fail("not enough");
				lm["lm_upgrade"] = Num(grade + 1);
				lm["upg_stat"] = Num(1);
				lm["upg_dura"] = step[1];
				lm["upg_start"] = PlanetNow();
				lm["visit_cap"] = Num(info[id][7][grade + 1].AsInt);
				break;
			case "updateLandmarkUpgradeFinishByCash":
				if (!PlanetSpend(m, 2, GetInt(f, "cash"))) return Fail("not enough");
				lm["lm_upgrade"] = Num(grade);
				lm["upg_stat"] = Num(0);
				break;
			case "landmarkToBag":
				lm["disp_stat"] = Num(1);
				break;
			case "landmarkResell":
				m["coin"] = Num(m["coin"].AsInt + info[lm["lm_id"].Value][6][lm["lm_upgrade"].AsInt].AsInt);
				for (int i = 0; i < lms["member_landmark_data"].Count; i++)
					if (ReferenceEquals(lms["member_landmark_data"][i], lm)) { lms["member_landmark_data"].Remove(i); break; }
				break;
			case "deployLandmarkFromBag":
				lm["disp_stat"] = Num(0);
				lm["lm_position"] = PlanetFloat(Get(f, "position"));
				break;
		}
		PlanetSave(m, lms);
		return PlanetBalance(m, reply);
	}

	// The member's landmark records, kept as the "member_landmark_data" JSON text in landmark_data.
	static JSONNode PlanetLandmarks(JSONObject m)
	{
		JSONNode lms = m["landmark_data"].Value == "" ? null : JSON.Parse(m["landmark_data"].Value);
		if (lms == null || lms["member_landmark_data"].Count == 0)
		{
			lms = new JSONObject();
			lms["member_landmark_data"] = new JSONArray();
		}
		return lms;
	}

	static JSONNode PlanetLandmark(JSONNode lms, int key)
	{
		for (int i = 0; i < lms["member_landmark_data"].Count; i++)
			if (lms["member_landmark_data"][i]["lm_autokey"].AsInt == key) return lms["member_landmark_data"][i];
		return null;
	}

	static void PlanetSave(JSONObject m, JSONNode lms) { m["landmark_data"] = lms.ToString(); }

	// A new object's record at the position, a construction of its build duration or already built; returns its key.
	static int PlanetAdd(JSONObject m, JSONNode lms, string pid, JSONNode position, bool construction)
	{
		JSONNode info = PlanetTable("LandmarkDecoInfo");
		JSONObject n = new JSONObject();
		int key = m["lm_lastkey"].AsInt + 1;
		m["lm_lastkey"] = Num(key);
		n["lm_id"] = pid;
		n["lm_autokey"] = Num(key);
		n["lm_upgrade"] = Num(0);
		n["lm_position"] = position;
		n["disp_stat"] = Num(0);
		n["upg_stat"] = Num(construction ? 1 : 0);
		n["upg_dura"] = info[pid][4];
		n["upg_start"] = PlanetNow();
		n["lm_unit"] = Num(PlanetTable("LandmarkUnitInfo")[pid][0].AsInt);
		n["visit_cap"] = Num(info[pid][7][0].AsInt);
		n["visit_reset"] = PlanetNow();
		lms["member_landmark_data"].Add(n);
		return key;
	}

	// The landmark a cleared level earns, placed built clear of the placed objects, past the farthest one as a landmark
	// bought on the map is, to be moved from there.
	static void PlanetEarn(JSONObject m, string pid)
	{
		JSONNode lms = PlanetLandmarks(m);
		PlanetAdd(m, lms, pid, PlanetFloat(PlanetPastFarthest(lms, PlanetTable("LandmarkUnitInfo")[pid][0].AsInt, true)), false);
		PlanetSave(m, lms);
	}

	// The position of a new object of the width just past the farthest object (of the placed ones only, or of all records).
	static string PlanetPastFarthest(JSONNode lms, int unit, bool placedOnly)
	{
		float last = 0f;
		for (int i = 0; i < lms["member_landmark_data"].Count; i++)
			if (!placedOnly || lms["member_landmark_data"][i]["disp_stat"].AsInt == 0)
				last = Math.Max(last, lms["member_landmark_data"][i]["lm_position"].AsFloat + lms["member_landmark_data"][i]["lm_unit"].AsInt);
		return (last + unit / 2f).ToString(CultureInfo.InvariantCulture);
	}

	// The helps the member gave today on the friend's planet.
	static int PlanetHelps(JSONObject friend, JSONObject m, string today)
	{
		int helps = 0;
		for (int i = 0; i < friend["friend_visits"].Count; i++)
			if (friend["friend_visits"][i]["friend_id"].Value == m["mem_no"].Value && friend["friend_visits"][i]["date"].Value == today) helps++;
		return helps;
	}

	// The records as the client reads them: seconds since the construction and the last visit reward.
	static string PlanetLandmarkReply(JSONNode lms)
	{
		int now = PlanetNow().AsInt;
		for (int i = 0; i < lms["member_landmark_data"].Count; i++)
		{
			JSONNode r = lms["member_landmark_data"][i];
			r["time_diff"] = Num(now - r["upg_start"].AsInt);
			if (r["upg_stat"].AsInt == 1 && r["time_diff"].AsInt >= r["upg_dura"].AsInt) r["upg_stat"] = Num(0);
			r["time_diff_visit"] = Num(now - r["visit_reset"].AsInt);
		}
		return lms.ToString();
	}

	// Takes the price in coins (1), cash (2) or gems (3); false when the balance is short.
	static bool PlanetSpend(JSONObject m, int type, int amount)
	{
		string k = type == 1 ? "coin" : type == 2 ? "cash" : type == 3 ? "gem" : null;
		if (k == null || m[k].AsInt < amount) return false;
		m[k] = Num(m[k].AsInt - amount);
		return true;
	}

	static JSONNode PlanetBalance(JSONObject m, JSONObject reply)
	{
		reply["coin"] = m["coin"];
		reply["cash"] = m["cash"];
		reply["gem"] = m["gem"];
		return reply;
	}

	static JSONNode PlanetNow() { return Num(Now()); }

	static JSONNode PlanetFloat(string s)
	{
		double d;
		double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		return JSON.Parse(d.ToString(CultureInfo.InvariantCulture));
	}

	// The game's own tables (GameInfo/<name>.json beside the program), for prices and build times.
	static JSONNode PlanetTable(string name)
	{
		return JSON.Parse(File.ReadAllText(Path.Combine(UnityEngine.Resources.Folder, "GameInfo", name + ".json")));
	}
}
