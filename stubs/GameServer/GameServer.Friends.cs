// Plain stand-in for the game's server: the requests of friends, messages and quests, kept in the member record
// as fb_id/fb_name/fb_pic, friends, friend_sends {memNo: {send, request}}, messages, friend_make, invites, friend_visits.
using System;
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// The last message number given; a start from kept records goes on from the highest kept.
	static int messageSeq;

	// Seconds since the stamp while the cooldown runs (at least 1), else 0.
	static int Since(JSONNode stamp, int cooldown)
	{
		if (stamp.Value == "") return 0;
		int gone = Now() - stamp.AsInt;
		return gone < cooldown ? Math.Max(1, gone) : 0;
	}

	// Puts a message in a member's mailbox: type 1 from a friend (11 heart, 12 heart asked, 13 ticket,
	// 14 ticket asked), type 2 a gift whose id is the gift type and whose reward is granted on collection.
	public static void AddMessage(string memNo, int type, int id, string from, JSONNode reward = null)
	{
		JSONObject to = Member(memNo);
		JSONObject sender = Member(from);
		JSONObject msg = new JSONObject();
		msg["seq"] = Num(++messageSeq);
		msg["message_id"] = Num(id);
		msg["message_type"] = Num(type);
		msg["friend_id"] = from ?? "";
		msg["u_level"] = Num(sender == null ? 0 : sender["puzzle_level"].AsInt);
		msg["sent"] = Num(Now());
		if (reward != null) msg["reward"] = reward;
		to["messages"].Add(msg);
	}

	// Removes and returns the member's message with this number, or null.
	static JSONNode TakeMessage(JSONObject m, int seq)
	{
		for (int i = 0; i < m["messages"].Count; i++)
			if (m["messages"][i]["seq"].AsInt == seq) return m["messages"].Remove(i);
		return null;
	}

	// A heart from m to a friend, unless the send cooldown (12 h) runs.
	static bool SendHeart(JSONObject m, string friendNo, string kind)
	{
		JSONObject friend = Member(friendNo);
		if (friend == null || Since(m["friend_sends"][friendNo][kind], kind == "send" ? 43200 : 21600) != 0) return false;
		m["friend_sends"][friendNo][kind] = Num(Now());
		AddMessage(friendNo, 1, kind == "send" ? 11 : 12, m["mem_no"].Value);
		return true;
	}

	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerFriends(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		string me = m["mem_no"].Value;
		JSONNode msg;
		switch (request)
		{
			case "getFBFriendList":
				// The record's friends and the members who linked these Facebook friends; a member's first
				// link tells each friend of a new friend.
				bool firstLink = m["fb_id"].Value == "";
				m["fb_id"] = Get(f, "fb_id");
				m["fb_name"] = Get(f, "fb_name");
				m["fb_pic"] = Get(f, "fb_pic");
				List<string> ids = new List<string>(Get(f, "friend_fb_ids").Split(','));
				Dictionary<string, JSONNode> known = new Dictionary<string, JSONNode>();
				JSONArray friends = new JSONArray(), list = new JSONArray();
				for (int i = 0; i < m["friends"].Count; i++)
					if (ids.Contains(m["friends"][i]["fb_id"].Value)) friends.Add(known[m["friends"][i]["mem_no"].Value] = m["friends"][i]);
				foreach (JSONObject o in members.Values)
				{
					string no = o["mem_no"].Value;
					if (no == me || o["fb_id"].Value == "" || !ids.Contains(o["fb_id"].Value)) continue;
					if (firstLink) o["friend_make"].Add(JSON.Parse("[\"" + me + "\",\"" + Clock().ToString("yyyyMMdd") + "\"]"));
					if (!known.ContainsKey(no)) friends.Add(known[no] = new JSONObject());
					JSONNode e = known[no];
					e["mem_no"] = no;
					e["fb_id"] = o["fb_id"].Value;
					e["name"] = o["fb_name"].Value;
					e["pic_url"] = o["fb_pic"].Value;
					e["level"] = Num(o["puzzle_level"].AsInt);
				}
				for (int i = 0; i < friends.Count; i++)
				{
					JSONNode s = JSON.Parse(friends[i].ToString());
					s["send_diff"] = Num(Since(m["friend_sends"][s["mem_no"].Value]["send"], 43200));
					s["req_diff"] = Num(Since(m["friend_sends"][s["mem_no"].Value]["request"], 21600));
					s["ticket_diff"] = Num(Since(m["friend_sends"][s["mem_no"].Value]["ticket"], TicketAskSeconds));
					list.Add(s);
				}
				m["friends"] = friends;
				reply["friends"] = list;
				return reply;
			case "sendFriendHeartList":
				int sent = 0;
				foreach (string no in Get(f, "friend_ids").Split(','))
					if (SendHeart(m, no, Get(f, "kind"))) sent++;
				reply["sent"] = Num(sent);
				return reply;
			case "getMemberMessageData":
				JSONArray data = new JSONArray();
				for (int i = 0; i < m["messages"].Count; i++)
				{
					JSONObject e = (JSONObject)JSON.Parse(m["messages"][i].ToString());
					e["time_diff"] = Num(Now() - e["sent"].AsInt);
					data.Add(e);
				}
				reply["message_data"] = data;
				return reply;
			case "getMessageHeart":
				if (TakeMessage(m, GetInt(f, "seq")) == null) return Fail("no such message");
				m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, m["heart_count"].AsInt + 1));
				reply["heart_count"] = m["heart_count"];
				return reply;
			case "getMessageTicket":
				msg = TakeMessage(m, GetInt(f, "seq"));
				if (msg == null) return Fail("no such message");
				if (m["ticket_count"].AsInt < 3)
				{
					m["ticket_count"] = Num(m["ticket_count"].AsInt + 1);
					m["ticket_info"].Add(msg["friend_id"].Value == "" ? "T_GIFT" : msg["friend_id"].Value);
				}
				reply["ticket_count"] = m["ticket_count"];
				reply["ticket_info"] = m["ticket_info"];
				return reply;
			case "getMessageGift":
				msg = TakeMessage(m, GetInt(f, "seq"));
				if (msg == null) return Fail("no such message");
				JSONNode r = msg["reward"];
				foreach (string k in new[] { "coin", "cash", "gem" })
					if (r[k].Value != "") m[k] = Num(m[k].AsInt + r[k].AsInt);
				if (r["item"].Count == 2) m["puzzle_items"][r["item"][0].AsInt] = Num(m["puzzle_items"][r["item"][0].AsInt].AsInt + r["item"][1].AsInt);
				if (r["heart"].Value != "") m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, m["heart_count"].AsInt + r["heart"].AsInt));
				if (r["heart_day_ticket"].Value != "")
				{
					ShopDayTicket(m, r["heart_day_ticket"].AsInt);
					reply["heart_day_ticket"] = m["heart_day_ticket"];
					reply["day_ticket_timediff"] = m["day_ticket_timediff"];
				}
				foreach (string k in new[] { "coin", "cash", "gem", "puzzle_items" })
					reply[k] = m[k];
				reply["heart_added"] = Num(r["heart"].AsInt);
				return reply;
			case "sendMessageHeart":
			case "sendMessageTicket":
				// The answer to a friend's request: the request goes, the friend gets a heart or a ticket.
				msg = TakeMessage(m, GetInt(f, "seq"));
				if (msg == null || Member(msg["friend_id"].Value) == null) return Fail("no such message");
				if (request == "sendMessageHeart") SendHeart(m, msg["friend_id"].Value, "send");
				else AddMessage(msg["friend_id"].Value, 1, 13, me);
				return reply;
			case "getFBNewFriendMakeStatus":
				reply["friends"] = m["friend_make"];
				reply["join_count"] = Num(m["friend_make"].Count);
				return reply;
			case "getFriendInviteData":
				reply["invites"] = m["invites"];
				return reply;
			case "insertFriendInvite":
				for (int i = 0; i < m["invites"].Count; i++)
					if (m["invites"][i].Value == Get(f, "fb_name")) { reply["status"] = Num(-31); return reply; }
				m["invites"].Add(Get(f, "fb_name"));
				reply["invite_count"] = Num(m["invites"].Count);
				return reply;
			case "insertQuestRewardRecord":
				// The keys fill a chest of five; a full chest opens (reward 1: 10 cash) and the rest carry over.
				int quest = GetInt(f, "quest_id");
				for (int i = 0; i < m["quest_records"].Count; i++)
					if (m["quest_records"][i][0].AsInt == quest) return Fail("already claimed");
				m["quest_records"].Add(JSON.Parse("[" + quest + "," + GetInt(f, "quest_type") + "]"));
				int keys = m["bonusq_key"].AsInt + GetInt(f, "key_count");
				reply["is_full"] = Num(keys >= 5 ? 1 : 0);
				reply["reward_type"] = Num(keys >= 5 ? 1 : 0);
				if (keys >= 5)
				{
					keys -= 5;
					m["cash"] = Num(m["cash"].AsInt + 10);
				}
				m["bonusq_key"] = Num(keys);
				reply["bonusq_key"] = m["bonusq_key"];
				reply["cash"] = m["cash"];
				return reply;
			case "getMemberFriendVisitData":
				// The friends who helped on this planet since it was last opened, with their names; the visits
				// stay (marked shown) for the friends' daily help count.
				JSONArray visits = new JSONArray();
				for (int i = 0; i < m["friend_visits"].Count; i++)
				{
					JSONNode v = m["friend_visits"][i];
					if (v["shown"].Value != "") continue;
					JSONObject o = Member(v["friend_id"].Value), e = new JSONObject();
					e["friend_id"] = v["friend_id"].Value;
					e["mileage"] = Num(v["mileage"].AsInt);
					e["name"] = o == null ? "" : o["fb_name"].Value;
					e["pic_url"] = o == null ? "" : o["fb_pic"].Value;
					visits.Add(e);
					v["shown"] = "Y";
				}
				reply["visits"] = visits;
				return reply;
		}
		return null;
	}
}
