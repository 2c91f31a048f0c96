// Plain stand-in for the game's server: the requests of the puzzle flow (stage start, hearts, records, in-game items, ranking).
using System;
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// The coins a level pays, as the game's AppConfig has them: a first clear by stars, a replay, a fail.
	public static int[] ClearCoin = { 10, 20, 30 };
	public static int ReplayCoin = 5, FailCoin = 2;
	const int HeartSeconds = 1800;		// a heart comes back every 30 minutes

	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPuzzle(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		int level = GetInt(f, "puzzle_level");
		switch (request)
		{
			case "getCurrenPuzzleHeartCount":
			case "useDayTicket":
				ShopDayTicketTime(m);
				if (request == "useDayTicket" && m["heart_day_ticket"].AsInt == 0) return Fail("no day ticket");
				if (request == "getCurrenPuzzleHeartCount")
				{
					int hearts = CurrentHearts(m);
					if (hearts <= 0) return Fail("no heart");
					if (hearts == m["heart_max"].AsInt) m["heart_last_use"] = Clock().ToString("yyyy-MM-dd HH:mm:ss");
					m["heart_count"] = Num(hearts - 1);
				}
				string[] picked = Get(f, "startup_items").Split(',');
				for (int i = 0; i < picked.Length && i < 4; i++)
					if (picked[i] == "1") SpendItem(m, i);
				reply["heart_count"] = m["heart_count"];
				reply["puzzle_items"] = m["puzzle_items"];
				return reply;
			case "updatePuzzlePlayRecord":
			case "updateBonusQRecord":
				JSONNode row = RecordRow(m, level);
				if (GetInt(f, "bonus_key") == 1 && row[3].AsInt == 0)
				{
					row[3] = Num(1);
					m["bonusq_key"] = Num(m["bonusq_key"].AsInt + GetInt(f, "key_count"));
				}
				if (request == "updatePuzzlePlayRecord")
				{
					int star = GetInt(f, "star"), gap = star - row[1].AsInt, coin = ReplayCoin;
					row[1] = Num(Math.Max(row[1].AsInt, star));
					row[2] = Num(Math.Max(row[2].AsInt, GetInt(f, "score")));
					if (level == m["puzzle_level"].AsInt)
					{
						// A first clear opens the next level (a map's last one locks the next map), gives the heart back
						// and the level's landmark.
						m["puzzle_level"] = Num(level + 1);
						m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, CurrentHearts(m) + 1));
						coin = ClearCoin[Math.Min(Math.Max(star, 1), 3) - 1];
						if (Get(f, "lm_id") != "") PlanetEarn(m, Get(f, "lm_id"));
						if (level % 20 == 0) m["puzzle_status"] = Num(level + 1);
					}
					else
					{
						m["replay_star_gap"] = Num(gap);
						if (gap == 2) coin = ClearCoin[2] - ClearCoin[0];
						else if (gap == 1 && star >= 2) coin = ClearCoin[star - 1] - ClearCoin[star - 2];
					}
					m["coin"] = Num(m["coin"].AsInt + coin);
				}
				reply["puzzle_level"] = m["puzzle_level"];
				reply["puzzle_status"] = m["puzzle_status"];
				reply["puzzle_records"] = m["puzzle_records"];
				reply["replay_star_gap"] = m["replay_star_gap"];
				reply["bonusq_key"] = m["bonusq_key"];
				return reply;
			case "insertPuzzlePlayStatLog":
				// The play's statistics, kept in the record's play log.
				JSONObject log = new JSONObject();
				foreach (KeyValuePair<string, string> kv in f)
					if (kv.Key != "mem_no" && kv.Key != "request") log[kv.Key] = kv.Value;
				m["play_log"].Add(log);
				return reply;
			case "updatePuzzleFailReward":
				m["coin"] = Num(m["coin"].AsInt + FailCoin);
				return reply;
			case "usePuzzleItemInGame":
				// In-game item n (PU_GITEMn) is stock slot n+3.
				SpendItem(m, GetInt(f, "item_no") + 3);
				reply["puzzle_items"] = m["puzzle_items"];
				return reply;
			case "usePuzzleExtraItemInGame":
				SpendItem(m, 4);
				return reply;
			case "buyPuzzleExtraItem":
				int price = GetInt(f, "cash");
				if (m["cash"].AsInt < price) return Fail("not enough cash");
				m["cash"] = Num(m["cash"].AsInt - price);
				reply["cash"] = m["cash"];
				return reply;
			case "getFBFriendPuzzleRanking":
				// The best scores of the level of the friends and the member, highest first.
				List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
				List<string> players = new List<string> { m["mem_no"].Value };
				for (int i = 0; i < m["friends"].Count; i++) players.Add(m["friends"][i]["mem_no"].Value);
				foreach (string who in players)
				{
					JSONObject record = Member(who);
					int score = record == null ? 0 : record["puzzle_records"][level - 1][2].AsInt;
					if (score > 0) scores.Add(new KeyValuePair<string, int>(who, score));
				}
				scores.Sort((a, b) => b.Value.CompareTo(a.Value));
				JSONObject ranking = new JSONObject();
				for (int i = 0; i < scores.Count; i++)
				{
					JSONObject entry = new JSONObject();
					entry["friend_id"] = scores[i].Key;
					entry["score"] = Num(scores[i].Value);
					entry["send_timediff"] = Num(Since(m["friend_sends"][scores[i].Key]["send"], 43200));
					ranking[(i + 1).ToString()] = entry;
				}
				reply["friends_ranking"] = ranking;
				return reply;
			case "sendFriendHeart":
				// The friend's mailbox gets a heart (message 11), as from the friends window.
				return SendHeart(m, Get(f, "friend_id"), "send") ? reply : Fail("cannot send a heart");
		}
		return null;
	}

	// The hearts now, with those that came back since the last use (every HeartSeconds, up to the maximum).
	static int CurrentHearts(JSONObject m)
	{
		int count = m["heart_count"].AsInt, max = m["heart_max"].AsInt;
		DateTime last;
		if (count < max && DateTime.TryParse(m["heart_last_use"].Value, out last))
		{
			int back = Math.Max(0, (int)((Clock() - last).TotalSeconds / HeartSeconds));
			count = Math.Min(max, count + back);
			m["heart_last_use"] = last.AddSeconds(back * HeartSeconds).ToString("yyyy-MM-dd HH:mm:ss");
		}
		m["heart_count"] = Num(count);
		return count;
	}

	static void SpendItem(JSONObject m, int slot)
	{
		m["puzzle_items"][slot] = Num(Math.Max(0, m["puzzle_items"][slot].AsInt - 1));
	}

	// The record of a level: [level, stars, score, bonus done]; rows up to it are added empty.
	static JSONNode RecordRow(JSONObject m, int level)
	{
		JSONNode records = m["puzzle_records"];
		while (records.Count < level)
		{
			JSONArray row = Zeros(4);
			row[0] = Num(records.Count + 1);
			records.Add(row);
		}
		return records[level - 1];
	}
}
