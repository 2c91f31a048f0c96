// Plain stand-in for the game's server: the requests of the puzzle flow (stage start, hearts, records, in-game items, ranking).
using System;
using System.Collections.Generic;
using SimpleJSON;

public static partial class GameServer
{
	// Answers this area's requests; null for a request of another area.
	static JSONNode AnswerPuzzle(string request, Dictionary<string, string> f, JSONObject m, JSONObject reply)
	{
		switch (request)
		{
			case "usePuzzleItemInGame":
				// In-game item n (PU_GITEMn) is stock slot n+3.
				int slot = GetInt(f, "item_no") + 3;
				m["puzzle_items"][slot] = Num(Math.Max(0, m["puzzle_items"][slot].AsInt - 1));
				reply["puzzle_items"] = m["puzzle_items"];
				return reply;
		}
		return null;
	}
}
