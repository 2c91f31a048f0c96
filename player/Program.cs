// The start: does the engine's part. It starts the game-server stand-in (or uses GAME_SERVER_URL), builds
// the first scene, runs the frame loop on the engine stand-in's clock, prints each scene that loads and
// the label texts that change (and the printed labels that go out of view), and reads typed lines: a button
// press on a shown object, the clock, the engine's mouse, touch and keyboard input (text typed into a text box)
// and the app's pause and resume (see Help). PlayerPrefs and the server's members are kept in files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SimpleJSON;
using UnityEngine;

public static class Program
{
	static readonly OrderedDictionary<Component, (string name, string text)> shown = new OrderedDictionary<Component, (string, string)>();
	static readonly HashSet<Component> inView = new HashSet<Component>();
	static string board;
	static HashSet<GameObject> roots = new HashSet<GameObject>();
	static string rootsScene;
	const string Help = "press <object> <method> [argument] | type <object> <text> | click <object> | drag <object> <dx> <dy> | touch <x> <y> <dx> <dy> | pinch <x> <y> <gap> <change> | pause | resume | back | wait <seconds> | quit";

	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-player");
		Host.KeepPrefsIn(Setting("PLAYER_PREFS_FILE", Path.Combine(data, "prefs.json")));
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		AppConfig.ServerURL = string.IsNullOrEmpty(url) ? GameServer.Start(Setting("GAME_SERVER_FILE", Path.Combine(data, "members.json"))) : url;
		Services();
		Directory.CreateDirectory(Application.temporaryCachePath);
		Host.SceneLoaded += scene => {
			Console.WriteLine("[scene] " + scene);
			// The labels the load destroyed go without a line each.
			foreach (Component label in new List<Component>(shown.Keys)) if (label == null) shown.Remove(label);
		};
		Scenes.Register();
		Scenes.BuildFirstScene();
		Console.WriteLine("[scene] first scene (logo)");
		Host.Run(Host.FrameTime);
		PrintLabels();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			string[] all = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = words.Length > 1 ? Find(words[1]) : null;
			if (words[0] == "wait" && words.Length > 1) Wait(Number(words[1]));
			else if (words[0] == "pause" || words[0] == "resume") Host.Pause(words[0] == "pause");
			else if (words[0] == "back") { Input.KeysDown.Add(KeyCode.Escape); Host.Run(Host.FrameTime); }
			else if (words[0] == "touch" && all.Length == 5) Host.Touch(new Vector2(Number(all[1]), Number(all[2])), new Vector2(Number(all[3]), Number(all[4])));
			else if (words[0] == "pinch" && all.Length == 5)
			{
				Vector2 centre = new Vector2(Number(all[1]), Number(all[2])), half = new Vector2(Number(all[3]) / 2, 0f), spread = new Vector2(Number(all[4]) / 2, 0f);
				Host.Touch(centre - half, -spread, 10, centre + half, spread);
			}
			else if (words.Length > 1 && target == null && (words[0] == "press" || words[0] == "click" || words[0] == "drag" || words[0] == "type")) Console.WriteLine("no object " + words[1] + " on the screen");
			else if (words[0] == "type" && words.Length > 2 && target.GetComponent<UIInput>() != null) target.GetComponent<UIInput>().value = string.Join(" ", all, 2, all.Length - 2);
			else if (words[0] == "click" && words.Length == 2) Host.MouseDrag(target, Vector2.zero, 0);
			else if (words[0] == "drag" && all.Length == 4) Host.MouseDrag(target, new Vector2(Number(all[2]), Number(all[3])));
			else if (words[0] == "press" && words.Length > 2)
			{
				int number;
				object argument = words.Length < 4 ? null : int.TryParse(words[3], out number) ? (object)number : words[3];
				target.SendMessage(words[2], argument, SendMessageOptions.RequireReceiver);
				Host.Run(Host.FrameTime);
			}
			else Console.WriteLine(Help);
			PrintLabels();
			PlayerPrefs.Save();
			// The game ended the app (Application.Quit), as the engine ends it.
			if (Application.QuitCalled) break;
		}
		PlayerPrefs.Save();
		GameServer.Stop();
		return 0;
	}

	static string Setting(string name, string otherwise)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? otherwise : value;
	}

	// What the services outside the game hold, from settings: the Facebook user signed in (FB_USER_ID, FB_USER_NAME),
	// the account's friends (FB_FRIENDS_FILE: [{"id", "name", "installed", "picture"}]), what the server's operator set
	// (GAME_SERVER_SETTINGS: {"notices": [["picture", "link"]], "coupons": [["code", "product"]], "daily_coupon": "code",
	// "version", "min_version", "maintenance": true, "work_time": "from|to"}), how the player takes a rewarded ad (AD_OUTCOME:
	// Granted, Declined or Unavailable) and whether the player closes Facebook's dialogs (FB_DIALOGS_CANCELLED: true).
	static void Services()
	{
		JSONNode friends = Json("FB_FRIENDS_FILE"), server = Json("GAME_SERVER_SETTINGS");
		Facebook.Unity.FB.LocalUser = new Facebook.Unity.FBUser(Setting("FB_USER_ID", Facebook.Unity.FB.LocalUser.id), Setting("FB_USER_NAME", Facebook.Unity.FB.LocalUser.name));
		for (int i = 0; i < friends.Count; i++)
			Facebook.Unity.FB.Friends.Add(new Facebook.Unity.FBUser(friends[i]["id"].Value, friends[i]["name"].Value) { installed = friends[i]["installed"].Value != "false", pictureUrl = friends[i]["picture"].Value });
		for (int i = 0; i < server["notices"].Count; i++) GameServer.Notices.Add(new[] { server["notices"][i][0].Value, server["notices"][i][1].Value });
		for (int i = 0; i < server["coupons"].Count; i++) GameServer.Coupons[server["coupons"][i][0].Value] = server["coupons"][i][1].Value;
		GameServer.DailyCoupon = server["daily_coupon"].Value;
		if (server["version"].Value != "") GameServer.Version = server["version"].Value;
		if (server["min_version"].Value != "") GameServer.MinVersion = server["min_version"].Value;
		GameServer.Maintenance = server["maintenance"].AsBool;
		GameServer.WorkTime = server["work_time"].Value;
		Facebook.Unity.FB.DialogsCancelled = Setting("FB_DIALOGS_CANCELLED", "false") == "true";
		FGLEnhance.RewardedAdOutcome = (FGLEnhance.RewardOutcome)Enum.Parse(typeof(FGLEnhance.RewardOutcome), Setting("AD_OUTCOME", "Granted"));
	}

	static JSONNode Json(string setting)
	{
		string file = Environment.GetEnvironmentVariable(setting);
		return string.IsNullOrEmpty(file) ? new JSONObject() : JSON.Parse(File.ReadAllText(file));
	}

	// The clock advanced: a long wait (the device left alone for hours) runs in at most 3000 frames.
	static void Wait(float seconds)
	{
		float frame = Host.FrameTime;
		Host.FrameTime = Math.Max(frame, seconds / 3000f);
		try { Host.Run(seconds); } finally { Host.FrameTime = frame; }
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	// An active object by name or path ("Parent/Child"), as a tap reaches only what is shown; "name#k" is the k-th
	// (from 0) shown child of that name under the parent before it, "#k" the k-th shown child whatever its name.
	static GameObject Find(string path)
	{
		GameObject found = null;
		foreach (string part in path.Split('/'))
		{
			int hash = part.IndexOf('#');
			string name = hash < 0 ? part : part.Substring(0, hash);
			int index = 0;
			if (hash >= 0 && !int.TryParse(part.Substring(hash + 1), out index)) return null;
			if (found == null)
			{
				found = GameObject.Find(name);
				if (found == null || index == 0) continue;
				if (found.transform.parent == null) return null;
				found = found.transform.parent.gameObject;
			}
			GameObject next = null;
			foreach (Transform child in found.transform)
				if (child.gameObject.activeInHierarchy && (name == "" || child.name == name) && index-- == 0) { next = child.gameObject; break; }
			if (next == null) return null;
			found = next;
		}
		return found;
	}

	// The texts of the active labels (NGUI's, and the map's and the planet's text meshes) that are new or changed since the last print,
	// and the printed labels that have gone out of view (hidden or destroyed) since.
	static void PrintLabels()
	{
		inView.Clear();
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>()) Print(label, label.text);
		foreach (EasyFontTextMesh mesh in UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>()) Print(mesh, mesh.Text);
		foreach (tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>()) Print(mesh, mesh.text);
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Print(mesh, mesh.text);
		foreach (Component label in new List<Component>(shown.Keys))
			if (!inView.Contains(label)) { Console.WriteLine("  " + shown[label].name + ": (hidden)"); shown.Remove(label); }
		PrintRoots();
		string now = PuzzleScene.Board();
		if (now != null && now != board) Console.Write("  board (Piece<column>,<row>; column 0 on the right):\n" + now);
		board = now;
	}

	// The game's objects that opened or closed at the top of the scene (overlays such as the network check) since the last print.
	static void PrintRoots()
	{
		var now = new HashSet<GameObject>();
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (b.transform.parent == null && b.GetType().Assembly == typeof(AppConfig).Assembly) now.Add(b.gameObject);
		if (rootsScene == Host.CurrentScene)
		{
			foreach (GameObject go in now) if (!roots.Contains(go)) Console.WriteLine("  [open] " + go.name);
			foreach (GameObject go in roots) if (!now.Contains(go)) Console.WriteLine("  [closed] " + go.name);
		}
		roots = now;
		rootsScene = Host.CurrentScene;
	}

	static void Print(Component label, string text)
	{
		inView.Add(label);
		(string name, string text) old;
		if (text == string.Empty || shown.TryGetValue(label, out old) && old.text == text) return;
		Transform parent = label.transform.parent;
		shown[label] = ((parent != null ? parent.name + "/" : "") + label.name, text);
		Console.WriteLine("  " + shown[label].name + ": " + text);
	}
}
