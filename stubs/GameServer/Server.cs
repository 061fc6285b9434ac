// Stand-in for the game's server and its login server (not a rebuilt one): answers from a replies file.
//
// Wire (one JSON object per line each way, UTF-8; params in Sfs2X's typed JSON, see Sfs2X/Util/SFSJson.cs):
//   client -> server  {"t":"login","user":U,"pwd":P,"zone":Z,"params":{...}}  {"t":"ext","cmd":C,"params":{...}}
//                     {"t":"logout"}  {"t":"leave"}
//   server -> client  {"t":"login","params":{...}}  {"t":"login_error","message":M,"code":N}
//                     {"t":"ext","cmd":C,"params":{...}}   (replies and pushes)
//
// Replies file:
//   { "logins":   { "<user>@<zone>" or "<user>": REPLY or [REPLY, ...] },
//     "commands": { "<cmd>@<user>" or "<cmd>": {...params...} or [{...}, ...] } }
//   REPLY is {"error": "3^...;...", "code": 0} (a LOGIN_ERROR, the login server's way of answering:
//   server list, register, password, tips...) or {"params": {...}} (a LOGIN with these parameters).
//   A login looks up "<user>@<zone>" first, then "<user>"; a user with neither gets the error "11"
//   (not registered). A command looks up "<cmd>@<user>" (the user logged in on that connection) first,
//   then "<cmd>". A list is served in turn and its last entry repeats: for logins counted on each
//   connection, for commands across the server. An extension request gets its command's params with
//   the request's eventindex echoed; a command with no entry gets sync_error 1. A login or command
//   reply (and a push) without sync_error gets sync_error 0. Every "{data}" in the file becomes the
//   file:// URL of the data/ folder (ending in '/'): the one given, else data/ beside Game.sln found
//   upwards from the current folder or the program's folder; "{bags}" becomes the version list that the
//   resource server hands out, data/server/bags.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	public class Server
	{
		// One request as received: Type is login, ext, logout or leave; Cmd the command or the user name.
		public class Request
		{
			public string Type, Cmd, Zone;
			public SFSObject Params;
		}

		class Client
		{
			public TcpClient Tcp;
			public StreamWriter Out;
			public Dictionary<string, int> LoginTurns = new Dictionary<string, int>();
			public string User;
		}

		TcpListener listener;
		JsonDocument replies;
		readonly Dictionary<string, int> commandTurns = new Dictionary<string, int>();
		readonly List<Client> clients = new List<Client>();
		readonly List<Request> requests = new List<Request>();

		public int Port { get; private set; }
		public TextWriter Log = Console.Out;

		public List<Request> Requests { get { lock (requests) return new List<Request>(requests); } }

		// Listens on 127.0.0.1:port (0 picks a free port, see Port).
		public void Start(int port, string repliesJson, string dataDir = null)
		{
			string dir = Path.GetFullPath(dataDir ?? FindData()), bags = Path.Combine(dir, "server", "bags.txt");
			string url = new Uri(dir + Path.DirectorySeparatorChar).AbsoluteUri;
			string list = File.Exists(bags) ? JsonSerializer.Serialize(File.ReadAllText(bags).TrimEnd())[1..^1] : "";
			replies = JsonDocument.Parse(repliesJson.Replace("{data}", url).Replace("{bags}", list));
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "GameServer accept" }.Start();
		}

		static string FindData()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "data");
			return "data";
		}

		public void Stop()
		{
			listener?.Stop();
			lock (clients) foreach (Client c in clients) c.Tcp.Close();
		}

		// Sends a server push to every connected client.
		public void Push(string cmd, SFSObject data)
		{
			if (!data.ContainsKey("sync_error")) data.PutInt("sync_error", 0);
			string line = Line("ext", w => { w.WriteString("cmd", cmd); WriteParams(w, data); });
			lock (clients) foreach (Client c in clients) Send(c, line);
			Log.WriteLine("push " + cmd + " " + data.ToJson());
		}

		void Accept()
		{
			while (true)
			{
				Client c = new Client();
				try { c.Tcp = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				c.Out = new StreamWriter(c.Tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
				lock (clients) clients.Add(c);
				new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer client" }.Start();
			}
		}

		void Serve(Client c)
		{
			try
			{
				StreamReader reader = new StreamReader(c.Tcp.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Trim().Length > 0) Handle(c, line);
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			lock (clients) clients.Remove(c);
			c.Tcp.Close();
		}

		void Handle(Client c, string line)
		{
			Request r = new Request();
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(line))
				{
					JsonElement m = doc.RootElement;
					r.Type = m.GetProperty("t").GetString();
					r.Cmd = Str(m, r.Type == "login" ? "user" : "cmd");
					r.Zone = Str(m, "zone");
					r.Params = m.TryGetProperty("params", out JsonElement p) ? SFSJson.ReadObject(p) : new SFSObject();
				}
			}
			catch (Exception e)
			{
				Log.WriteLine("bad request (" + e.Message + "): " + line);
				return;
			}
			lock (requests) requests.Add(r);
			Log.WriteLine(r.Type + (r.Cmd != null ? " " + r.Cmd : "") + (r.Zone != null ? " zone=" + r.Zone : "") + " " + r.Params.ToJson());
			try
			{
				if (r.Type == "login") Login(c, r);
				else if (r.Type == "ext") Extension(c, r);
			}
			catch (Exception e) { Log.WriteLine("bad reply in the replies file for " + r.Cmd + ": " + e.Message); }
		}

		static string Str(JsonElement m, string name)
		{
			return m.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}

		void Login(Client c, Request r)
		{
			JsonElement reply;
			if (!Pick("logins", r.Cmd + "@" + r.Zone, c.LoginTurns, out reply) && !Pick("logins", r.Cmd, c.LoginTurns, out reply))
			{
				Send(c, Line("login_error", w => { w.WriteString("message", "11"); w.WriteNumber("code", 0); }));
				return;
			}
			if (reply.TryGetProperty("error", out JsonElement error))
			{
				short code = reply.TryGetProperty("code", out JsonElement n) ? n.GetInt16() : (short)0;
				Send(c, Line("login_error", w => { w.WriteString("message", error.GetString()); w.WriteNumber("code", code); }));
				return;
			}
			SFSObject data = reply.TryGetProperty("params", out JsonElement p) ? SFSJson.ReadObject(p) : new SFSObject();
			if (!data.ContainsKey("sync_error")) data.PutInt("sync_error", 0);
			c.User = r.Cmd;
			Send(c, Line("login", w => WriteParams(w, data)));
		}

		void Extension(Client c, Request r)
		{
			SFSObject data = null;
			lock (commandTurns)
				if (Pick("commands", r.Cmd + "@" + c.User, commandTurns, out JsonElement reply) || Pick("commands", r.Cmd, commandTurns, out reply))
					data = SFSJson.ReadObject(reply);
			if (data == null) { data = new SFSObject(); data.PutInt("sync_error", 1); }
			else if (!data.ContainsKey("sync_error")) data.PutInt("sync_error", 0);
			if (r.Params.ContainsKey("eventindex")) data.PutInt("eventindex", r.Params.GetInt("eventindex"));
			Send(c, Line("ext", w => { w.WriteString("cmd", r.Cmd); WriteParams(w, data); }));
		}

		// The entry for key in section, taking a list's entries in turn (the last one repeats).
		bool Pick(string section, string key, Dictionary<string, int> turns, out JsonElement reply)
		{
			reply = default;
			if (key == null || !replies.RootElement.TryGetProperty(section, out JsonElement s) || !s.TryGetProperty(key, out reply))
				return false;
			if (reply.ValueKind == JsonValueKind.Array)
			{
				turns.TryGetValue(key, out int turn);
				turns[key] = turn + 1;
				reply = reply[Math.Min(turn, reply.GetArrayLength() - 1)];
			}
			return true;
		}

		static void WriteParams(Utf8JsonWriter w, SFSObject data)
		{
			w.WritePropertyName("params");
			SFSJson.WriteValue(w, new SFSDataWrapper(SFSDataType.SFS_OBJECT, data));
		}

		static string Line(string type, Action<Utf8JsonWriter> fields)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				w.WriteString("t", type);
				fields(w);
				w.WriteEndObject();
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Send(Client c, string line)
		{
			try { lock (c) c.Out.WriteLine(line); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}
	}
}
