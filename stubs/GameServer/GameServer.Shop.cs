// Plain stand-in for the game's server: the requests of the shop and billing (cash purchases, pets and backgrounds, coupons, payloads).
using System;
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Coupon code (16 characters) to the product whose amount it grants; set by the player or a test.
	public static readonly Dictionary<string, string> Coupons = new Dictionary<string, string>();
	static int giftSeq;	// gift messages are numbered apart from the mailbox's other messages

	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerShop(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		string id = Get(f, "product_id");
		switch (request)
		{
			case "buyPuzzleItem":
			case "buyCoinItem":
			case "buyGemItem":
			case "buyHeartItem":
			{
				JSONNode item = ShopGameInfo("ShopItemInfo")[id];
				if (item.Count == 0) return Fail("unknown product");
				// Heart day tickets (HA_ITEM4..6) cost real money; bought with cash they cost column 5.
				int price = id.StartsWith("HA_") && ShopKind(id) >= 4 ? item[5].AsInt : item[1].AsInt;
				if (!ShopSpend(m, 2, price)) return Fail("not enough cash");
				ShopGrant(m, id, item);
				return ShopBalances(reply, m);
			}
			case "buyPetBGItem":
			{
				JSONNode item = ShopGameInfo("PetBGInfo")[id];
				if (item.Count == 0) return Fail("unknown product");
				if (!ShopSpend(m, item[2][0].AsInt, item[2][1].AsInt)) return Fail("not enough money");
				string list = id.StartsWith("PE") ? "buy_pet" : "buy_bg";
				m[list] = m[list].Value + ":" + item[3].Value;
				ShopEquip(m, id, item[3].Value);
				return ShopBalances(reply, m);
			}
			case "usePetBGItem":
			{
				JSONNode item = ShopGameInfo("PetBGInfo")[id];
				string list = id.StartsWith("PE") ? "buy_pet" : "buy_bg";
				if (item.Count == 0 || Array.IndexOf(m[list].Value.Split(':'), item[3].Value) < 0) return Fail("not owned");
				ShopEquip(m, id, item[3].Value);
				return ShopBalances(reply, m);
			}
			case "retoreBGItem":
				m["my_bg"] = "";
				return ShopBalances(reply, m);
			case "checkCouponNo":
			{
				// 61 granted, 62 unknown code, 63 already used by this member.
				string code = Get(f, "coupon_no"), product;
				bool used = false;
				for (int i = 0; i < m["coupons"].Count; i++) used |= m["coupons"][i].Value == code;
				if (!Coupons.TryGetValue(code, out product)) reply["result_id"] = Num(62);
				else if (used) reply["result_id"] = Num(63);
				else
				{
					ShopGrant(m, product, ShopGameInfo("ShopItemInfo")[product]);
					m["coupons"].Add(code);
					reply["result_id"] = Num(61);
				}
				return ShopBalances(reply, m);
			}
			case "setPayloadPurchase":
				m["payload"] = Guid.NewGuid().ToString("N");
				reply["payload"] = m["payload"].Value;
				return reply;
			case "processPurchase":
				return ShopProcessPurchase(f, m, reply);
			case "getMyLandmarkPositionData":
			{
				// Bought from the map: it stands just past the farthest landmark, and is bought as on the planet.
				JSONNode lms = m["landmark_data"].Value == "" ? new JSONObject() : JSON.Parse(m["landmark_data"].Value);
				f["position"] = PlanetPastFarthest(lms, GetInt(f, "building_unit"), false);
				return AnswerPlanet("buyPlanetItem", f, m, reply) ?? Fail("no planet");
			}
		}
		return null;
	}

	// A store purchase is credited once, when the store holds it and its receipt names the product and the
	// payload this member was given; a gift pack goes to the friend's mailbox. popup_id 71 bought, 75 gift
	// sent, 73 refused.
	static JSONNode ShopProcessPurchase(Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		string sku = Get(f, "sku"), payload = Get(f, "payload"), friendID = Get(f, "friend_id");
		JSONNode receipt;
		try { receipt = JSON.Parse(Get(f, "purchase_data")) ?? new JSONObject(); } catch (FormatException) { receipt = new JSONObject(); }
		string order = receipt["orderId"].Value;
		bool known = false;
		for (int i = 0; i < m["orders"].Count; i++) known |= m["orders"][i].Value == order;
		JSONNode products = ShopGameInfo("ShopItemInfo");
		string id = null;
		foreach (string key in ((Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(products.ToString())).Keys)
			if (sku != "" && products[key][3].Value == sku) id = key;
		JSONObject friend = friendID != "" && friendID != "0" ? Member(friendID) : null;
		// As a real server checks the purchase token with the store, the store stand-in must hold this purchase.
		GooglePurchaseTemplate held = AndroidInAppPurchaseManager.Client.Inventory.GetPurchase(sku);
		bool valid = id != null && payload != "" && payload == m["payload"].Value && receipt["productId"].Value == sku
			&& receipt["developerPayload"].Value == payload && order != "" && !known && (friendID == "0" || friend != null)
			&& held != null && held.OrderId == order && held.Token == receipt["purchaseToken"].Value;
		if (!valid)
		{
			reply["popup_id"] = Num(73);
			reply["response_code"] = Num(1);
			return ShopBalances(reply, m);
		}
		m["payload"] = "";
		m["orders"].Add(order);
		if (friend != null)
		{
			// A gift message (101..103) whose reward, the pack, the friend collects from the mailbox.
			JSONObject message = new JSONObject();
			message["seq"] = Num(1000000 + ++giftSeq);
			message["message_id"] = Num(100 + ShopKind(id));
			message["message_type"] = Num(2);
			message["friend_id"] = m["mem_no"].Value;
			message["u_level"] = m["puzzle_level"];
			message["sent"] = Num(Now());
			message["reward"]["cash"] = products[id][0];
			if (products[id][2].AsInt > 0) message["reward"]["heart_day_ticket"] = products[id][2];
			friend["messages"].Add(message);
		}
		else ShopGrant(m, id, products[id]);
		reply["popup_id"] = Num(friend != null ? 75 : 71);
		reply["response_code"] = Num(0);
		return ShopBalances(reply, m);
	}

	// The game's data table of that name (Resources/GameInfo), which the stand-in shares with the game.
	static JSONNode ShopGameInfo(string name)
	{
		UnityEngine.TextAsset text = (UnityEngine.TextAsset)UnityEngine.Resources.Load("GameInfo/" + name, typeof(UnityEngine.TextAsset));
		return JSON.Parse(text.text);
	}

	// Spends an amount of coins (1), cash (2) or gems (3); false if the member has too little.
	static bool ShopSpend(JSONObject m, int type, int amount)
	{
		string field = type == 1 ? "coin" : type == 3 ? "gem" : "cash";
		if (m[field].AsInt < amount) return false;
		m[field] = Num(m[field].AsInt - amount);
		return true;
	}

	// Grants what a ShopItemInfo product holds: column 0 is the amount (items, coins, gems, cash, hearts,
	// heart slots or the day-ticket code); packs also hold a day ticket in column 2.
	static void ShopGrant(JSONObject m, string id, JSONNode item)
	{
		int amount = item[0].AsInt, kind = ShopKind(id);
		if (id.StartsWith("PU_"))
		{
			int slot = (id[3] == 'S' ? -1 : 3) + kind;
			m["puzzle_items"][slot] = Num(m["puzzle_items"][slot].AsInt + amount);
		}
		else if (id.StartsWith("CO_")) m["coin"] = Num(m["coin"].AsInt + amount);
		else if (id.StartsWith("GE_")) m["gem"] = Num(m["gem"].AsInt + amount);
		else if (id.StartsWith("HA_") && kind <= 2) m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, m["heart_count"].AsInt + amount));
		else if (id.StartsWith("HA_") && kind == 3) m["heart_max"] = Num(Math.Min(8, m["heart_max"].AsInt + amount));
		else if (id.StartsWith("HA_")) ShopDayTicket(m, amount);
		else
		{
			m["cash"] = Num(m["cash"].AsInt + amount);
			if (item[2].AsInt > 0) ShopDayTicket(m, item[2].AsInt);
		}
	}

	// The product's number: 2 for CO_ITEM2, PU_SITEM2_S or GI_PACK2G.
	static int ShopKind(string id)
	{
		int at = id.IndexOfAny("0123456789".ToCharArray());
		return at < 0 ? 0 : id[at] - '0';
	}

	static void ShopDayTicket(JSONObject m, int code)
	{
		m["heart_day_ticket"] = Num(code);
		m["day_ticket_start"] = Num(Now());
		m["day_ticket_timediff"] = Num(0);
	}

	// The heart day ticket (its code is its hours): seconds since it was given; once its hours are over it is gone.
	static void ShopDayTicketTime(JSONObject m)
	{
		int seconds = m["heart_day_ticket"].AsInt * 3600;
		if (seconds == 0) return;
		int gone = Age(m, "day_ticket_start");
		m["day_ticket_timediff"] = Num(gone < seconds ? gone : 0);
		if (gone >= seconds) m["heart_day_ticket"] = Num(0);
	}

	// Pets PE_001_.. take the first pet place, PE_002_.. the second; BG_.. the background.
	static void ShopEquip(JSONObject m, string id, string record)
	{
		m[id.StartsWith("PE_002") ? "my_pet2" : id.StartsWith("PE") ? "my_pet" : "my_bg"] = record;
	}

	static JSONNode ShopBalances(JSONObject reply, JSONObject m)
	{
		ShopDayTicketTime(m);
		foreach (string k in new[] { "coin", "cash", "gem", "puzzle_items", "heart_max", "heart_count", "heart_day_ticket", "day_ticket_timediff",
			"my_pet", "my_pet2", "my_bg", "buy_pet", "buy_bg" })
			reply[k] = m[k];
		return reply;
	}
}
