// Plain stand-in for the game's server: the requests of planet life (gems, vehicles, pets, fortune wheel, travel agency, tutorial reward).
using System;
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// The slot (0..11) the next fortune-wheel spin stops on; -1 draws one. Set by the player or a test.
	public static int WheelSlot = -1;

	// Gem value by gem type (0 random, 1..4 tile kinds) and level 0..2.
	static readonly int[,] gemValue = { { 1, 2, 3 }, { 1, 2, 3 }, { 2, 3, 5 }, { 2, 4, 6 }, { 3, 5, 8 } };
	// Wheel prizes by slot: puzzle item index (-1 none), coins, cash.
	static readonly int[] wheelItem = { -1, 1, 6, 2, -1, 5, 3, -1, 4, 7, -1, 8 };
	static readonly int[] wheelCoin = { 0, 0, 0, 0, 1000, 0, 0, 0, 0, 0, 500, 0 };
	static readonly int[] wheelCash = { 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 0 };
	const int TutorialRewardCoin = 1000;
	const int TicketingSeconds = 28800;	// the eight hours of the agency's ticketing (TravelAgencyManager)
	static readonly Random draw = new Random();

	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPlanetLife(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
			case "updateMemberGem":
				int gemType = GetInt(f, "gem_type"), gemLevel = GetInt(f, "gem_level");
				if (gemType < 0 || gemType > 4 || gemLevel < 0 || gemLevel > 2) return Fail("unknown gem");
				m["gem"] = Num(m["gem"].AsInt + gemValue[gemType, gemLevel]);
				m["gem_get_count"][gemLevel] = Num(m["gem_get_count"][gemLevel].AsInt + 1);
				if (gemType > 0) m["gem_get_at"][(gemType + 2).ToString()] = Num(Now());
				reply["gem"] = m["gem"];
				return reply;
			case "updateVehicleCoin":
				// The mileage the game gives for the resource: a resident picked up (110 + index) or a tourist
				// dropped off by a vehicle (200 + index).
				int resource = GetInt(f, "resource_id");
				if (resource < 110 || resource >= 212) return Fail("unknown resource");
				m["mileage"] = Num(m["mileage"].AsInt + GetInt(f, "mileage"));
				reply["mileage"] = m["mileage"];
				return reply;
			case "getPetHeartFull":
				m["heart_count"] = Num(Math.Min(m["heart_max"].AsInt, m["heart_count"].AsInt + 1));
				reply["heart_count"] = m["heart_count"];
				return reply;
			case "getPetItemFull":
				int item = draw.Next(9);
				m["puzzle_items"][item] = Num(m["puzzle_items"][item].AsInt + 1);
				reply["puzzle_items"] = m["puzzle_items"];
				return reply;
			case "playFortuneWheelChip":
			case "playFortuneWheelGem":
				// Gems by play count, the tenth price from then on (GameInfo/CasinoInfo).
				int price = PlanetTable("CasinoInfo")["FORTURNWHEEL"][Math.Min(m["casino_count"].AsInt, 9)].AsInt;
				bool chip = request == "playFortuneWheelChip";
				if (chip ? m["free_chip"].AsInt > 0 : m["gem"].AsInt >= price)
				{
					if (chip) m["free_chip"] = Num(m["free_chip"].AsInt - 1);
					else m["gem"] = Num(m["gem"].AsInt - price);
					m["casino_count"] = Num(m["casino_count"].AsInt + 1);
					int slot = WheelSlot >= 0 ? WheelSlot : draw.Next(12);
					if (wheelItem[slot] >= 0) m["puzzle_items"][wheelItem[slot]] = Num(m["puzzle_items"][wheelItem[slot]].AsInt + 1);
					m["coin"] = Num(m["coin"].AsInt + wheelCoin[slot]);
					m["cash"] = Num(m["cash"].AsInt + wheelCash[slot]);
					reply["luck"] = Num(slot);
				}
				reply["free_chip"] = m["free_chip"];
				reply["casino_count"] = m["casino_count"];
				reply["gem"] = m["gem"];
				return reply;
			case "agencyTicketingStart":
				int coins = PlanetTable("ShopItemInfo")["BUY_TICKET_TAGENCY"][0].AsInt;
				if (m["travel_ticket_status"].AsInt == 2 || m["coin"].AsInt < coins) return Fail("cannot start ticketing");
				m["coin"] = Num(m["coin"].AsInt - coins);
				m["travel_ticket_status"] = Num(2);
				m["ticket_start"] = Num(Now());
				return Ticketing(m, reply);
			case "agencyTicketingFinish":
				int cash = PlanetTable("ShopItemInfo")["BUY_TICKET_FINISH"][0].AsInt;
				if (m["travel_ticket_status"].AsInt != 2 || m["cash"].AsInt < cash) return Fail("cannot finish ticketing");
				m["cash"] = Num(m["cash"].AsInt - cash);
				m["ticket_start"] = Num(Now() - TicketingSeconds);
				return Ticketing(m, reply);
			case "getAgencyTicket":
				TicketingTime(m);
				if (m["travel_ticket_status"].AsInt < 3) return Fail("no ticket made");
				if (m["ticket_count"].AsInt < 3)
				{
					m["ticket_count"] = Num(m["ticket_count"].AsInt + 1);
					m["ticket_info"].Add("T_AGENCY");
				}
				m["travel_ticket_status"] = Num(1);
				reply["ticket_count"] = m["ticket_count"];
				reply["ticket_info"] = m["ticket_info"];
				reply["travel_ticket_status"] = m["travel_ticket_status"];
				return reply;
			case "insertTutorialReward":
				if (m["tutorial_reward"].Value != "Y") m["coin"] = Num(m["coin"].AsInt + TutorialRewardCoin);
				m["tutorial_reward"] = "Y";
				reply["coin"] = m["coin"];
				return reply;
		}
		return null;
	}

	// The agency's ticketing: seconds since it started, up to the eight hours, after which the ticket is made (3).
	static void TicketingTime(JSONObject m)
	{
		int status = m["travel_ticket_status"].AsInt;
		if (status < 2) return;
		int gone = status == 3 ? TicketingSeconds : Math.Min(Age(m, "ticket_start"), TicketingSeconds);
		m["ticket_timediff"] = Num(gone);
		if (gone == TicketingSeconds) m["travel_ticket_status"] = Num(3);
	}

	static JSONNode Ticketing(JSONObject m, JSONObject reply)
	{
		TicketingTime(m);
		reply["coin"] = m["coin"];
		reply["cash"] = m["cash"];
		reply["travel_ticket_status"] = m["travel_ticket_status"];
		reply["ticket_timediff"] = m["ticket_timediff"];
		return reply;
	}
}
