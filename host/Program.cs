// The start: what the engine does for the game's scripts (paths, the first scene, the player loop),
// and between frames the typed commands: click PATH, type PATH TEXT, wait SECONDS, show [PATH], scene NAME (a scene of the list), quit; it ends when the game quits.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string root = Directory.GetCurrentDirectory();
			while (root != null && !File.Exists(Path.Combine(root, "data", "scenes.json"))) root = Path.GetDirectoryName(root);
			if (root == null) { Console.Error.WriteLine("no data/scenes.json here or above"); return 1; }
			Player.Init(Path.Combine(root, "data"), Path.Combine(root, "work"));
			Player.LoadScene(Player.FirstScene);

			var lines = new BlockingCollection<string>();
			new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
			while (!lines.IsCompleted && !Application.quitRequested)
			{
				if (!lines.TryTake(out string line, (int)(Player.Step * 1000))) { Player.RunFrames(1); continue; }
				string[] w = line.Trim().Split(' ', 3);
				switch (w[0])
				{
					case "click": Console.WriteLine(w.Length > 1 && Player.Click(w[1]) ? "ok" : "no such active object"); break;
					case "type": Console.WriteLine(w.Length > 1 && Player.Type(w[1], w.Length > 2 ? w[2] : "") ? "ok" : "no such active object"); break;
					case "wait": Player.Wait(w.Length > 1 && float.TryParse(w[1], out float s) ? s : 1f); Console.WriteLine("ok"); break;
					case "show": Console.Write(Player.Print(w.Length > 1 ? w[1] : null)); break;
					case "scene": Player.LoadScene(w.Length > 1 ? w[1] : Player.FirstScene); Console.WriteLine(Application.loadedLevelName); break;
					case "quit": return 0;
					case "": break;
					default: Console.WriteLine("commands: click PATH, type PATH TEXT, wait SECONDS, show [PATH], scene NAME, quit"); break;
				}
			}
			return 0;
		}
	}
}
