// Plain stand-in for the game's server: answers ServerDataManager's form posts on a loopback port, keeping
// each member's record (a JSON object of fields) in memory (or in a file between starts), with the plain bookkeeping each request names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJSON;

public static partial class GameServer
{
	// The version gate, the notices and the attendance coupon, set by the player or a test.
	public static string Version = "1.0.0";		// latest version: an older app is offered the update
	public static string MinVersion = "1.0.0";	// oldest version allowed: an older app must update
	public static string StoreURL = "market://details?id=com.example.game";
	public static bool Maintenance;
	public static string WorkTime = "";			// "from|to"
	public static List<string[]> Notices = new List<string[]>();	// {image URL, link URL}
	public static string DailyCoupon = "";
	// The form of every request received, oldest first.
	public static readonly List<Dictionary<string, string>> Received = new List<Dictionary<string, string>>();

	static readonly Dictionary<string, JSONObject> members = new Dictionary<string, JSONObject>();
	static readonly object gate = new object();
	static HttpListener listener;
	static string file;
	static long lastMemberNo = 10000000000000000;

	public static string URL { get; private set; }

	// Starts on a free loopback port with no members and returns the address to post to.
	public static string Start()
	{
		if (listener != null) return URL;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		lock (gate) { members.Clear(); Received.Clear(); }
		URL = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(URL);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start(listener);
		return URL;
	}

	// Starts as Start() does, keeping the members' records in the file between starts: read now, written after each request.
	public static string Start(string membersFile)
	{
		string url = Start();
		lock (gate)
		{
			file = membersFile;
			JSONNode kept = File.Exists(file) ? JSON.Parse(File.ReadAllText(file)) : new JSONArray();
			for (int i = 0; i < kept.Count; i++)
			{
				members[kept[i]["mem_no"].Value] = (JSONObject)kept[i];
				lastMemberNo = Math.Max(lastMemberNo, long.Parse(kept[i]["mem_no"].Value));
				clockAhead = Math.Max(clockAhead, kept[i]["clock_ahead"].AsInt);
				for (int j = 0; j < kept[i]["messages"].Count; j++) messageSeq = Math.Max(messageSeq, kept[i]["messages"][j]["seq"].AsInt);
			}
		}
		return url;
	}

	// One record a line, so that a person can read and edit a member between starts.
	// Each record keeps how far ahead of the machine's time the game's clock stands when written.
	static void Save()
	{
		if (file == null) return;
		foreach (JSONObject m in members.Values) m["clock_ahead"] = Num(Math.Max(0, (int)(Clock() - DateTime.Now).TotalSeconds));
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
		File.WriteAllText(file, "[\n" + string.Join(",\n", members.Values) + "\n]\n");
	}

	// Stops answering; kept records are written with the clock as it stands, so a wait after the last request counts.
	public static void Stop()
	{
		if (listener == null) return;
		lock (gate) Save();
		listener.Close();
		listener = null;
		URL = null;
	}

	// A member's record (null if there is none); tests read and change it directly.
	public static JSONObject Member(string memNo)
	{
		lock (gate) { JSONObject m; return memNo != null && members.TryGetValue(memNo, out m) ? m : null; }
	}

	// A new member's coins and cash.
	public const int NewMemberCoin = 100, NewMemberCash = 5;

	// Creates a member with a new record and returns the member number (17 digits).
	public static string AddMember()
	{
		lock (gate)
		{
			string no = (++lastMemberNo).ToString();
			JSONObject m = new JSONObject();
			m["mem_no"] = no;
			foreach (string k in new[] { "gem", "mileage", "puzzle_status", "bonusq_key", "replay_star_gap", "tutorial",
				"heart_day_ticket", "day_ticket_timediff", "ticket_count", "travel_ticket_status", "sector_added", "casino_count",
				"free_chip", "daily_count", "daily_until", "friend_make_date" })
				m[k] = Num(0);
			m["puzzle_level"] = Num(1);
			m["heart_max"] = Num(5);
			m["heart_count"] = Num(5);
			m["ticket_timediff"] = Num(TicketingSeconds);
			m["bag_slot"] = Num(5);
			m["planet_sector"] = Num(10);
			m["main_character"] = Num(1);
			m["push_yn"] = Num(1);
			m["heart_last_use"] = Clock().ToString("yyyy-MM-dd HH:mm:ss");
			m["tile_data"] = "-";
			m["daily_avail"] = Clock().ToString("yyyyMMdd");
			foreach (string k in new[] { "my_pet", "my_pet2", "my_bg", "buy_pet", "buy_bg", "shop_discount", "tb_coupon", "daily_date" })
				m[k] = "";
			// What the planet's first visit works on: the travel agency (sector 3) and the casino (sector 5) placed and
			// built, and coins and cash for the tutorial's bench and its finish.
			m["coin"] = Num(NewMemberCoin);
			m["cash"] = Num(NewMemberCash);
			m["lm_lastkey"] = Num(2);
			m["landmark_data"] = "{\"member_landmark_data\":[{\"lm_id\":\"CM_002_01\",\"lm_autokey\":1,\"lm_position\":3,\"lm_upgrade\":0,\"disp_stat\":0,\"upg_stat\":0,\"lm_unit\":2,\"visit_cap\":0},"
				+ "{\"lm_id\":\"CM_002_02\",\"lm_autokey\":2,\"lm_position\":5,\"lm_upgrade\":0,\"disp_stat\":0,\"upg_stat\":0,\"lm_unit\":2,\"visit_cap\":0}]}";
			m["puzzle_items"] = Zeros(9);
			m["gem_get_count"] = Zeros(7);
			m["gem_get_timediff"] = Zeros(7);
			m["operation"] = Zeros(8);
			m["event_package"] = new JSONArray();
			m["event_package"].Add("");
			m["event_package"].Add("");
			foreach (string k in new[] { "puzzle_records", "quest_records", "quest_lmdeco", "ticket_info", "friends" })
				m[k] = new JSONArray();
			members[no] = m;
			return no;
		}
	}

	static JSONNode Num(int n) { return JSON.Parse(n.ToString()); }

	static JSONArray Zeros(int n)
	{
		JSONArray a = new JSONArray();
		for (int i = 0; i < n; i++) a.Add(Num(0));
		return a;
	}

	// The game's time: the machine's time when the engine clock stood at 0 plus the time it has run since,
	// so that the player's `wait` and the tests' clock move the stand-in's timers with the game's. A record keeps
	// how far ahead of the machine's time the clock ran when last written, and a start from kept records goes on from there.
	static double clockAhead;
	static DateTime Clock() { return UnityEngine.Host.clockStart.AddSeconds(UnityEngine.Host.realtime + clockAhead); }

	static int Now() { return (int)new DateTimeOffset(Clock()).ToUnixTimeSeconds(); }

	// Seconds since the moment stored under the key; a record without one gets it now.
	static int Age(JSONNode m, string key)
	{
		if (m[key].Value == "") m[key] = Num(Now());
		return Math.Max(0, Now() - m[key].AsInt);
	}

	static void Serve(object state)
	{
		HttpListener l = (HttpListener)state;
		while (l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); } catch (Exception) { return; }
			try
			{
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				Dictionary<string, string> form = new Dictionary<string, string>();
				foreach (string pair in body.Split('&'))
				{
					int e = pair.IndexOf('=');
					if (e > 0) form[Unescape(pair.Substring(0, e))] = Unescape(pair.Substring(e + 1));
				}
				string reply;
				lock (gate) { Received.Add(form); reply = Answer(form).ToString(); Save(); }
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); ctx.Response.StatusCode = 500; }
			ctx.Response.Close();
		}
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	static string Get(Dictionary<string, string> form, string key) { string v; return form.TryGetValue(key, out v) ? v : ""; }

	static int GetInt(Dictionary<string, string> form, string key) { int v; int.TryParse(Get(form, key), out v); return v; }

	static JSONNode Fail(string message)
	{
		JSONObject r = new JSONObject();
		r["result"] = "error";
		r["message"] = message;
		return r;
	}

	static JSONNode Answer(Dictionary<string, string> f)
	{
		string request = Get(f, "request");
		string today = Clock().ToString("yyyyMMdd");
		JSONObject reply = new JSONObject();
		reply["result"] = "ok";
		switch (request)
		{
			case "loginNetworkCheck":
				reply["version"] = Version;
				reply["min_version"] = MinVersion;
				reply["store_url"] = StoreURL;
				reply["maintenance"] = Maintenance ? "Y" : "N";
				reply["work_time"] = WorkTime;
				return reply;
			case "getGameNoticeData":
				JSONArray list = new JSONArray();
				foreach (string[] n in Notices)
				{
					JSONObject o = new JSONObject();
					o["img_url"] = n[0];
					o["link_url"] = n[1];
					list.Add(o);
				}
				reply["notice"] = list;
				return reply;
			case "checkConnection":
				return reply;
			case "registerJoyMember":
				reply["mem_no"] = AddMember();
				return reply;
		}

		JSONObject m = Member(Get(f, "mem_no"));
		if (m == null) return Fail("unknown member");
		switch (request)
		{
			case "loginService":
				m["gcm_regid"] = Get(f, "gcm_regid");
				CurrentHearts(m);
				TicketingTime(m);
				ShopDayTicketTime(m);
				JSONNode login = JSON.Parse(m.ToString());
				login["result"] = "ok";
				login["daily_today"] = m["daily_date"].Value == today ? "Y" : "N";
				login["message_count"] = Num(m["messages"].Count);
				DateTime lastUse;
				int since = DateTime.TryParse(m["heart_last_use"].Value, out lastUse) ? (int)(Clock() - lastUse).TotalSeconds : 0;
				login["heart_timediff"] = Num(Math.Max(0, since));
				for (int i = 0; i < login["friends"].Count; i++)
					login["friends"][i]["ticket_diff"] = Num(Since(m["friend_sends"][login["friends"][i]["mem_no"].Value]["ticket"], TicketAskSeconds));
				return login;
			case "logoutService":
				return reply;
			case "unregisterService":
				members.Remove(m["mem_no"].Value);
				return reply;
			case "updateAccountPushYN":
				m["push_yn"] = Num(GetInt(f, "push_yn"));
				return reply;
			case "updateAccountDeviceToken":
				m["gcm_regid"] = Get(f, "gcm_regid");
				return reply;
			case "updateMemberTutorial":
				m["tutorial"] = Num(GetInt(f, "tutorial"));
				return reply;
			case "checkDailyReward":
				// Day 1..10: puzzle items 1, 2, 3, 5 cash, items 4..8, 10 cash; one day a calendar day.
				int day = m["daily_count"].AsInt;
				if (m["daily_date"].Value == today || day >= 10)
				{
					reply["reward_index"] = Num(-1);
					reply["coupon"] = "";
				}
				else
				{
					if (day == 3 || day == 9) m["cash"] = Num(m["cash"].AsInt + (day == 3 ? 5 : 10));
					else m["puzzle_items"][day < 3 ? day + 1 : day] = Num(m["puzzle_items"][day < 3 ? day + 1 : day].AsInt + 1);
					m["daily_count"] = Num(day + 1);
					m["daily_date"] = today;
					reply["reward_index"] = Num(day);
					reply["coupon"] = DailyCoupon;
				}
				reply["daily_count"] = m["daily_count"];
				reply["cash"] = m["cash"];
				reply["puzzle_items"] = m["puzzle_items"];
				return reply;
			case "updateGetADReward":
				// 1 a heart, 2 a ticket (then none from an ad until the cooldown is over), 3 extra turns (nothing
				// kept), 4 a casino chip.
				int adType = GetInt(f, "ad_type");
				if (adType == 2 && AdTicketRemain(m) > 0) return Fail("ad ticket cooling down");
				if (adType == 1) m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, m["heart_count"].AsInt + 1));
				else if (adType == 2 && m["ticket_count"].AsInt < 3)
				{
					m["ticket_count"] = Num(m["ticket_count"].AsInt + 1);
					m["ticket_info"].Add("T_AD");
					m["ad_ticket_at"] = Num(Now());
				}
				else if (adType == 4) m["free_chip"] = Num(m["free_chip"].AsInt + 1);
				reply["heart_count"] = m["heart_count"];
				reply["ticket_count"] = m["ticket_count"];
				reply["free_chip"] = m["free_chip"];
				return reply;
		}

		JSONNode answer = AnswerPuzzle(request, f, m, reply) ?? AnswerMap(request, f, m, reply) ?? AnswerPlanet(request, f, m, reply)
			?? AnswerPlanetLife(request, f, m, reply) ?? AnswerShop(request, f, m, reply) ?? AnswerFriends(request, f, m, reply);
		return answer ?? Fail("unknown request " + request);
	}
}
