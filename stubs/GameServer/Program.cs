// Stand-in for the game's server and its login server: the console start of Server (see Server.cs).
// Usage: GameServer --replies FILE [--port 9933] [--data DIR]; a line "push CMD {json}" sends a push.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 9933;
			string replies = null, data = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--replies") replies = args[i + 1];
				else if (args[i] == "--data") data = args[i + 1];
			}
			if (replies == null)
			{
				Console.Error.WriteLine("usage: GameServer --replies FILE [--port 9933] [--data DIR]");
				return 2;
			}
			Server server = new Server();
			server.Start(port, File.ReadAllText(replies), data);
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
			// Started with '&' from a terminal, reading the console would stop the process: wait for the foreground.
			while (!OperatingSystem.IsWindows() && isatty(0) == 1 && tcgetpgrp(0) != getpgrp()) Thread.Sleep(500);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(' ', 3);
				if (parts[0] != "push" || parts.Length < 2)
				{
					if (parts[0].Length > 0) Console.WriteLine("commands: push CMD {json}");
					continue;
				}
				try { server.Push(parts[1], SFSObject.NewFromJsonData(parts.Length > 2 ? parts[2] : "{}")); }
				catch (Exception e) { Console.WriteLine("bad push: " + e.Message); }
			}
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		[DllImport("libc")] static extern int isatty(int fd);
		[DllImport("libc")] static extern int tcgetpgrp(int fd);
		[DllImport("libc")] static extern int getpgrp();
	}
}
