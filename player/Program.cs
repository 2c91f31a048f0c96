// The start: does the engine's part. It starts the game-server stand-in (or uses GAME_SERVER_URL), builds
// the first scene, runs the frame loop on the engine stand-in's clock, prints each scene that loads and
// the label texts that change, and reads typed lines: `press <object> <method> [argument]`, `wait <seconds>`, `quit`.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static readonly Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();

	public static int Main(string[] args)
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		AppConfig.ServerURL = string.IsNullOrEmpty(url) ? GameServer.Start() : url;
		Host.SceneLoaded += scene => Console.WriteLine("[scene] " + scene);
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
			if (words[0] == "wait" && words.Length > 1) Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			else if (words[0] == "press" && words.Length > 2)
			{
				GameObject target = GameObject.Find(words[1]);
				int number;
				object argument = words.Length < 4 ? null : int.TryParse(words[3], out number) ? (object)number : words[3];
				if (target == null) Console.WriteLine("no object " + words[1]);
				else target.SendMessage(words[2], argument, SendMessageOptions.RequireReceiver);
				Host.Run(Host.FrameTime);
			}
			else Console.WriteLine("press <object> <method> [argument] | wait <seconds> | quit");
			PrintLabels();
		}
		return 0;
	}

	// The texts of the active labels that are new or changed since the last print.
	static void PrintLabels()
	{
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			string old;
			if (label.text == string.Empty || shown.TryGetValue(label, out old) && old == label.text) continue;
			shown[label] = label.text;
			Transform parent = label.transform.parent;
			Console.WriteLine("  " + (parent != null ? parent.name + "/" : "") + label.name + ": " + label.text);
		}
	}
}
