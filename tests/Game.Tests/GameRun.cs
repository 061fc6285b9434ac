// The game run from its first scene through the player loop, against a GameServer on a free loopback port.
//   using var run = GameRun.Start(GameRun.Replies());        // splash, then the login scene; Replies(logins, commands) adds entries
//   run.Until(() => ...); run.UntilShown("label \"x\"");     // frames until a condition or a text on the screen (false at the cap)
//   run.Click(path); run.Type(path, text); run.Screen(path)   // as a player does; paths as Player.Print shows them
//   using var run = GameRun.ToMainScene(GameRun.Replies());  // player1 (password pass123) logged in, the main page shown
//   run.Server.Requests                                       // what the server received
// Each Start resets the game assembly's statics, a fresh work folder, Config.port at the server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	public static readonly string Root = FindRoot();
	public static string Data => Path.Combine(Root, "data");
	public const string Md5Pass123 = "32250170a0dca92d53ec9624f336ca24";
	public readonly GameServer.Server Server = new GameServer.Server { Log = TextWriter.Null };
	readonly string work = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));

	static string FindRoot()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "data", "scenes.json"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
		return d;
	}

	// The login server's replies: the server list (one server, or the given "id:..,name:.." entries), every table of
	// data/server/bags.txt ({bags}) from {data}server/ (or resUrl), player1 with its load reply; logins and commands: more ",\"key\": {...}" entries.
	public static string Replies(string logins = "", string commands = "", string servers = null, string resUrl = "{data}server/")
	{
		string list = "3^" + (servers ?? "id:1,name:Local,ip:127.0.0.1,state:1,sort_id:1,server_zone:Game") + ";assets;{bags};" + resUrl + ";SimpleChinese";
		return "{\"logins\": {\"request_msg\": {\"error\": " + JsonSerializer.Serialize(list) + "},"
			+ "\"player1@Meishuihu\": {\"error\": \"4^0^0^player1^" + Md5Pass123 + "\"},"
			+ "\"player1\": {\"params\": {\"user_name\": \"player1\", \"user_pwd\": \"" + Md5Pass123 + "\", \"user_id\": 1, \"language\": \"SimpleChinese\"}}" + logins + "},"
			+ "\"commands\": {\"load\": {\"userinfo\": {\"id\": 1, \"user_name\": \"player1\", \"level\": 1, \"exp\": 40, \"gold_count\": 100, \"silver_count\": 5000,"
			+ " \"wheat_count\": 50, \"shiqi_count\": 50, \"complete_tutorial\": 8, \"cur_line_up\": 1}, \"friendsCount\": 0, \"index\": 0,"
			+ " \"userhero\": {\"id\": {\"$int[]\": [1, 2]}, \"user_id\": {\"$int[]\": [1, 1]}, \"hero_id\": {\"$int[]\": [1, 2]}, \"level\": {\"$int[]\": [3, 1]},"
			+ " \"type\": {\"$int[]\": [1, 0]}, \"battle_order_1\": {\"$int[]\": [1, 0]}}},"
			+ "\"hasnewmsg\": {\"has_new_msg\": 0, \"has_new_msg_2\": 0, \"has_new_msg_3\": 0, \"silvercount\": 5000, \"goldcount\": 100}, \"resetvalue\": {\"isu\": 0, \"isb\": 0}" + commands + "}}";
	}

	public static GameRun Start(string replies)
	{
		ResetStatics();
		Debug.quiet = true;
		var run = new GameRun();
		run.Server.Start(0, replies, Data);
		Config.port = run.Server.Port;
		// A fresh install: no table cache, so ResUpdate downloads the tables as they are now.
		if (Directory.Exists(Path.Combine(Data, "Config"))) Directory.Delete(Path.Combine(Data, "Config"), true);
		Player.RealSleepMs = 1;
		Player.Init(Data, run.work);
		Player.LoadScene(Player.FirstScene);
		return run;
	}

	// Logs player1 in from the first scene (server list, tables, account, start) and waits for the main page.
	public static GameRun ToMainScene(string replies)
	{
		GameRun run = Start(replies);
		run.LogIn("player1", "pass123");
		Assert.True(run.Click("Login/SelectServer/start"));
		Assert.True(run.UntilShown("Camera/UserInfo/name/Label", 60), "no main page");
		return run;
	}

	// Waits for the server selector, then types the account into the login box and logs in.
	public void LogIn(string user, string password)
	{
		Assert.True(Until(() => Player.Find("Login/SelectServer")?.activeInHierarchy == true, 60), "no server selector");
		Assert.True(Click("Login/SelectServer/user"));
		Assert.True(Type("Login/loginBox/login/user", user));
		Assert.True(Type("Login/loginBox/login/password", password));
		Assert.True(Click("Login/loginBox/login/1"));
		Until(() => Player.Find("Login/loginBox")?.activeSelf == false || Player.Find("SmallUI/tipBox")?.activeSelf == true, 10);
	}

	// The game's own statics back to their first values: each static field as it was before the first run, lists and tables with their first contents.
	static List<(FieldInfo f, object value, object[] items)> first;
	static void ResetStatics()
	{
		if (first == null)
		{
			first = new List<(FieldInfo, object, object[])>();
			foreach (Type t in typeof(GlobalData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				try { RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (TypeInitializationException) { continue; }
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
				{
					object v = f.GetValue(null);
					first.Add((f, v, v is IDictionary d ? d.Cast<object>().ToArray() : v is IList l ? l.Cast<object>().ToArray() : null));
				}
			}
		}
		foreach ((FieldInfo f, object value, object[] items) in first)
		{
			if (!f.IsInitOnly) f.SetValue(null, value);
			if (value is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in items) d[e.Key] = e.Value; }
			else if (value is IList l && l.IsFixedSize) for (int i = 0; i < items.Length; i++) l[i] = items[i];
			else if (value is IList list) { list.Clear(); foreach (object x in items) list.Add(x); }
		}
	}

	public bool Until(Func<bool> done, float seconds = 30)
	{
		for (int i = 0; i < seconds / Player.Step; i++)
		{
			if (done()) return true;
			Player.RunFrames(1);
		}
		return done();
	}
	public bool UntilShown(string text, float seconds = 30) => Until(() => Player.Print().Contains(text), seconds);
	public bool Click(string path) => Player.Click(path);
	public bool Type(string path, string text) => Player.Type(path, text);
	public string Screen(string path = null) => Player.Print(path);
	public bool Sent(string cmd) => Server.Requests.Any(r => r.Cmd == cmd);

	public void Dispose()
	{
		Server.Stop();
		try { Directory.Delete(work, true); } catch (IOException) { }
	}
}
