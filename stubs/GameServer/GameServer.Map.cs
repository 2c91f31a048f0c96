// Plain stand-in for the game's server: the requests of the world map (tickets, map unlock, main character, overtake).
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static partial class GameServer
{
	const int AdTicketSeconds = 14400;		// an ad gives a ticket once in four hours
	const int TicketAskSeconds = 86400;		// a friend is asked for a ticket once a day (ScrollObjectFriendTicket)

	// Seconds until an ad may give a ticket again (0: now), from the moment the last one was given.
	static int AdTicketRemain(JSONObject m)
	{
		return m["ad_ticket_at"].Value == "" ? 0 : Math.Max(0, AdTicketSeconds - (Now() - m["ad_ticket_at"].AsInt));
	}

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
				reply["remain_time"] = Num(AdTicketRemain(m));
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
				ShopDayTicketTime(m);
				if (m["puzzle_status"].AsInt == 0 || m["heart_day_ticket"].AsInt != 48) return Fail("no free pass");
				return UnlockMap(m, reply);
			case "requestFriendTicket":
				// One request per friend (member numbers, comma separated) whose cooldown is over: it goes to the
				// friend's mailbox (message 14) and the cooldown starts.
				foreach (string id in Get(f, "friend_id").Split(','))
				{
					if (id == "" || Since(m["friend_sends"][id]["ticket"], TicketAskSeconds) != 0) continue;
					JSONObject r = new JSONObject();
					r["friend_id"] = id;
					r["lock_level"] = Num(GetInt(f, "lock_level"));
					m["ticket_requests"].Add(r);
					m["friend_sends"][id]["ticket"] = Num(Now());
					if (Member(id) != null) AddMessage(id, 1, 14, m["mem_no"].Value);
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
