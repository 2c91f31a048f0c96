using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The planet jobs start from the player's scenes: a member of the server stand-in logs in from the
	/// loading screen, the map loads, and the map's planet button (or a friend's visit) loads the planet.</summary>
	public abstract class PlanetTest : PuzzleTest
	{
		protected static GameStateManager G { get { return GameStateManager.instance; } }
		protected static PlanetGUIControl Gui { get { return PlanetGUIControl.instance; } }

		public override void Dispose()
		{
			FB.LogOut();
			FB.Friends = new List<FBUser>();
			base.Dispose();
		}

		/// <summary>A placed object's record {id, key, sector, grade, in bag}.</summary>
		protected static object[] Lm(string id, int key, float sector, int grade = 0, int inBag = 0) { return new object[] { id, key, sector, grade, inBag }; }

		/// <summary>A member's record: stage 5, the placed objects (none given: a new member's, the travel agency and the
		/// casino), then the test's own edit.</summary>
		protected static Action<JSONObject> Planet(Action<JSONObject> edit = null, params object[][] landmarks)
		{
			return m => {
				m["puzzle_level"] = N(5);
				m["lm_lastkey"] = N(50);
				if (landmarks.Length > 0) m["landmark_data"] = "{\"member_landmark_data\":[" + string.Join(",", landmarks.Select(l => string.Format(CultureInfo.InvariantCulture,
					"{{\"lm_id\":\"{0}\",\"lm_autokey\":{1},\"lm_position\":{2},\"lm_upgrade\":{3},\"disp_stat\":{4},\"upg_stat\":0,\"lm_unit\":2,\"visit_cap\":10}}", l))) + "]}";
				if (edit != null) edit(m);
			};
		}

		/// <summary>Another member, with the record.</summary>
		protected static string Member(Action<JSONObject> record)
		{
			AppConfig.ServerURL = GameServer.Start();
			string no = GameServer.AddMember();
			record(GameServer.Member(no));
			return no;
		}

		/// <summary>The member (a new device) logs in and reaches the map.</summary>
		protected static string Login(Action<JSONObject> record)
		{
			return EnterMap(m => { GameStateManager.instance.deleteAll(); record(m); });
		}

		/// <summary>The member logs in; the map's planet button loads the own planet.</summary>
		protected static string Enter(Action<JSONObject> record)
		{
			string no = Login(record);
			Map.LoadMyPlanet();
			Host.Run(1.5f);
			return no;
		}

		/// <summary>The member, signed in to Facebook with the friend among its friends, visits the friend's planet from
		/// the map's friends window.</summary>
		protected static string Visit(Action<JSONObject> record, string friend, string name)
		{
			GameServer.Member(friend)["fb_id"] = "fb" + friend;
			GameServer.Member(friend)["fb_name"] = name;
			FB.LocalUser = new FBUser("fb-me", "Me");
			FB.Friends = new List<FBUser> { new FBUser("fb" + friend, name) };
			string no = Login(record);
			FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
			Map.ShowFriendMenu(0);
			Host.Run(1f);
			GameObject.Find("Container_Friend").GetComponentsInChildren<ScrollObjectGameFriends>().Single(r => r.friendMEMID == friend).loadFriendPlanet();
			Host.Run(1.5f);
			return no;
		}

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
