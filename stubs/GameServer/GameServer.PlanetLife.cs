// Plain stand-in for the game's server: the requests of planet life (gems, vehicles, pets, fortune wheel, travel agency, tutorial reward).
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPlanetLife(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
		}
		return null;
	}
}
