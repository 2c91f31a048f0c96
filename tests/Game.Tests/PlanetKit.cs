using System;
using System.Globalization;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The planet jobs start from the player's scenes: a member of the server stand-in logs in through the
	/// game's login, the map loads, and the map's planet button (or a friend's visit) loads the planet.</summary>
	public abstract class PlanetTest : EngineTest
	{
		protected static GameStateManager G { get { return GameStateManager.instance; } }
		protected static JSONNode N(int n) { return JSON.Parse(n.ToString()); }

		protected PlanetTest()
		{
			AppConfig.ServerURL = GameServer.Start();
			Scenes.Register();
			Scenes.BuildManagers();
			// A new device: nothing an earlier test of this process left in GameStateManager's statics.
			G.deleteAll();
		}

		/// <summary>A placed object's record {id, key, sector, grade, in bag}.</summary>
		protected static object[] Lm(string id, int key, float sector, int grade = 0, int inBag = 0) { return new object[] { id, key, sector, grade, inBag }; }

		/// <summary>A new member of the server stand-in with its record edited and its placed objects; the member number.</summary>
		protected static string Member(Action<JSONObject> edit = null, params object[][] landmarks)
		{
			string no = GameServer.AddMember();
			JSONObject m = GameServer.Member(no);
			m["tutorial"] = N(30);
			m["puzzle_level"] = N(5);
			m["lm_lastkey"] = N(50);
			m["landmark_data"] = "{\"member_landmark_data\":[" + string.Join(",", landmarks.Select(l => string.Format(CultureInfo.InvariantCulture,
				"{{\"lm_id\":\"{0}\",\"lm_autokey\":{1},\"lm_position\":{2},\"lm_upgrade\":{3},\"disp_stat\":{4},\"upg_stat\":0,\"lm_unit\":2,\"visit_cap\":10}}", l))) + "]}";
			if (edit != null) edit(m);
			return no;
		}

		/// <summary>The member logs in; the map's planet button loads the own planet.</summary>
		protected static void Enter(string no)
		{
			ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.loginService(no, ""));
			Host.Run(1f);
			UnityEngine.SceneManagement.SceneManager.LoadScene("myPlanet");
			Host.Run(1.5f);
		}

		protected static PlanetGUIControl Gui { get { return PlanetGUIControl.instance; } }

		protected static JSONNode Record(string no, int key)
		{
			JSONNode lms = JSON.Parse(GameServer.Member(no)["landmark_data"].Value)["member_landmark_data"];
			for (int i = 0; i < lms.Count; i++) if (lms[i]["lm_autokey"].AsInt == key) return lms[i];
			return null;
		}

		protected static int Coin(string no) { return GameServer.Member(no)["coin"].AsInt; }

		protected static GFPolarGrid Grid { get { return LandmarkManager.instance.PolarGrid.GetComponent<GFPolarGrid>(); } }

		protected static float Sector(GameObject o) { return Grid.World2Sector(o.transform.position); }

		/// <summary>A tap on an object: the mouse pressed and released on it.</summary>
		protected static void Click(GameObject o) { Host.MouseDrag(o, Vector2.zero, 0); }

		/// <summary>The mouse pressed on an object and dragged to a sector of the planet's rim.</summary>
		protected static void DragTo(GameObject o, float sector)
		{
			Camera cam = Camera.main;
			Host.MouseDrag(o, cam.WorldToScreenPoint(Grid.GridToWorld(new Vector3(1f, sector, 0f))) - cam.WorldToScreenPoint(o.transform.position));
		}

		protected static void RunUntil(Func<bool> done, float limit, float step = 0.5f)
		{
			for (float t = 0; t < limit && !done(); t += step) Host.Run(step);
			Assert.True(done(), "not reached within " + limit + " s" + (Host.Errors.Count > 0 ? ": " + Host.Errors[0] : ""));
		}

		protected static int Requests(string memNo, string request)
		{
			lock (GameServer.Received) return GameServer.Received.Count(f => f["mem_no"] == memNo && f["request"] == request);
		}
	}
}
