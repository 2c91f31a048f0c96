// Plain stand-in for the game's server: the requests of the shop and billing (cash purchases, pets and backgrounds, coupons, payloads).
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerShop(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
		}
		return null;
	}
}
