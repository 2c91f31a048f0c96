// Plain stand-in for the game's server: the requests of the puzzle flow (stage start, hearts, records, in-game items, ranking).
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPuzzle(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
		}
		return null;
	}
}
