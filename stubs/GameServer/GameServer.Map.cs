// Plain stand-in for the game's server: the requests of the world map (tickets, map unlock, main character, overtake).
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerMap(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
			case "updatMainCharacter":
				m["main_character"] = Num(GetInt(f, "main_character"));
				return reply;
			case "insertOvertakeReward":
				m["overtakes"].Add(Get(f, "puzzle_level"));
				return reply;
			case "getADTicketReward":
				// Seconds until an ad may give a ticket again (0: now); the player or a test sets the field.
				reply["remain_time"] = Num(Math.Max(0, m["ad_ticket_remain"].AsInt));
				return reply;
			case "useGetTicket":
				if (m["puzzle_status"].AsInt == 0 || m["ticket_count"].AsInt < 3) return Fail("not enough tickets");
				return UnlockMap(m, reply);
			case "buyPuzzleUnlockTicketByCash":
				// The price of the tickets still missing, as the game's shop table gives it.
				TextAsset shop = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
				int price = JSON.Parse(shop.text)["BUY_INSTANT_TICKET" + m["ticket_count"].AsInt][0].AsInt;
				if (m["puzzle_status"].AsInt == 0 || m["cash"].AsInt < price) return Fail("not enough cash");
				m["cash"] = Num(m["cash"].AsInt - price);
				reply["cash"] = m["cash"];
				return UnlockMap(m, reply);
			case "useFreePassUnlock":
				if (m["puzzle_status"].AsInt == 0 || m["heart_day_ticket"].AsInt != 48) return Fail("no free pass");
				return UnlockMap(m, reply);
			case "requestFriendTicket":
				// One request per friend (member numbers, comma separated); the friend's ticket cooldown starts.
				foreach (string id in Get(f, "friend_id").Split(','))
				{
					if (id == "") continue;
					JSONObject r = new JSONObject();
					r["friend_id"] = id;
					r["lock_level"] = Num(GetInt(f, "lock_level"));
					m["ticket_requests"].Add(r);
					for (int i = 0; i < m["friends"].Count; i++)
						if (m["friends"][i]["mem_no"].Value == id) m["friends"][i]["ticket_diff"] = Num(1);
				}
				return reply;
		}
		return null;
	}

	// The next map opens: the lock and the tickets collected for it are cleared.
	static JSONNode UnlockMap(JSONObject m, JSONObject reply)
	{
		m["puzzle_status"] = Num(0);
		m["ticket_count"] = Num(0);
		m["ticket_info"] = new JSONArray();
		reply["puzzle_status"] = m["puzzle_status"];
		reply["ticket_count"] = m["ticket_count"];
		return reply;
	}
}
