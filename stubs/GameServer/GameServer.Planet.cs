// Plain stand-in for the game's server: the requests of the planet building (tiles, landmarks, bag, sector, mileage, friend planet).
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPlanet(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
		}
		return null;
	}
}
