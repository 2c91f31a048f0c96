// The start: does the engine's part. It runs the frame loop on the engine stand-in's clock, prints each
// scene that loads, and reads typed lines: `press <object> <method> [argument]`, `wait <seconds>`, `quit`.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.SceneLoaded += scene => Console.WriteLine("[scene] " + scene);
		Host.Run(1f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			if (words[0] == "wait" && words.Length > 1) Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			else if (words[0] == "press" && words.Length > 2)
			{
				GameObject target = GameObject.Find(words[1]);
				if (target == null) Console.WriteLine("no object " + words[1]);
				else target.SendMessage(words[2], words.Length > 3 ? words[3] : null, SendMessageOptions.DontRequireReceiver);
				Host.Run(Host.FrameTime);
			}
			else Console.WriteLine("press <object> <method> [argument] | wait <seconds> | quit");
		}
		return 0;
	}
}
