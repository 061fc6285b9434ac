// Replacement for the SmartFox 2X client: connects over TCP, sends each request as one JSON line,
// reads the server's JSON lines on a background thread and queues events that only ProcessEvents()
// hands to the listeners, on the caller's thread. Server lines: {"t":"login","params":{...}},
// {"t":"login_error","message":"...","code":N}, {"t":"ext","cmd":"...","params":{...}}.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	/// <summary>
	/// Events here always wait in a queue for ProcessEvents, while the real client hands them out
	/// at once when ThreadSafeMode is off.
	/// </summary>
	public class SmartFox
	{
		class Link { public TcpClient Tcp = new TcpClient(); public Stream Stream; public volatile bool Closed; }

		readonly Logger log;
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly ConcurrentQueue<BaseEvent> events = new ConcurrentQueue<BaseEvent>();
		volatile Link link;
		volatile bool connected;

		public SmartFox() : this(false) { }
		public SmartFox(bool debug) { log = new Logger(debug); }

		public bool IsConnected { get { return connected; } }
		public string CurrentIp { get; private set; }

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!listeners.TryGetValue(eventType, out List<EventListenerDelegate> list))
				listeners[eventType] = list = new List<EventListenerDelegate>();
			if (!list.Contains(listener)) list.Add(listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			if (listeners.TryGetValue(eventType, out List<EventListenerDelegate> list)) list.Remove(listener);
		}

		public void RemoveAllEventListeners() { listeners.Clear(); }

		public void Connect(string host, int port)
		{
			if (connected || link != null && !link.Closed) return;
			CurrentIp = host;
			Link l = new Link();
			link = l;
			new Thread(() => Run(l, host, port)) { IsBackground = true, Name = "SmartFox " + host + ":" + port }.Start();
		}

		/// <summary>
		/// Reads the server as newline-separated JSON, not the real client's binary SmartFoxServer
		/// protocol, so this client only works with a server that speaks this line form.
		/// </summary>
		void Run(Link l, string host, int port)
		{
			try
			{
				l.Tcp.Connect(host, port);
				l.Stream = l.Tcp.GetStream();
			}
			catch (Exception e)
			{
				if (l.Closed) return;
				l.Closed = true;
				log.Debug("connection to " + host + ":" + port + " failed: " + e.Message);
				Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
				return;
			}
			if (l.Closed) { l.Tcp.Close(); return; }
			connected = true;
			Raise(SFSEvent.CONNECTION, "success", true);
			string reason = "unknown";
			try
			{
				StreamReader reader = new StreamReader(l.Stream, new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					log.Debug("in: " + line);
					if (line.Trim().Length > 0) Receive(line);
				}
			}
			catch (Exception e) { reason = e.Message; }
			if (l.Closed) return;
			l.Closed = true;
			connected = false;
			l.Tcp.Close();
			Raise(SFSEvent.CONNECTION_LOST, "reason", reason);
		}

		void Receive(string line)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(line))
				{
					JsonElement m = doc.RootElement;
					string t = m.GetProperty("t").GetString();
					// A login event carries only "data" here; the real client's LOGIN event also
					// gives the logged-in user under "user".
					if (t == "login")
						Raise(SFSEvent.LOGIN, "data", Params(m));
					else if (t == "login_error")
						Raise(SFSEvent.LOGIN_ERROR, "errorMessage", m.GetProperty("message").GetString(),
							"errorCode", m.TryGetProperty("code", out JsonElement c) ? c.GetInt16() : (short)0);
					else if (t == "ext")
						Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", m.GetProperty("cmd").GetString(), "params", Params(m));
					else
						log.Debug("unknown message: " + line);
				}
			}
			catch (Exception e) when (!(e is IOException))
			{
				Console.Error.WriteLine("[SFS] bad message from server (" + e.Message + "): " + line);
			}
		}

		static SFSObject Params(JsonElement m)
		{
			return m.TryGetProperty("params", out JsonElement p) ? SFSJson.ReadObject(p) : new SFSObject();
		}

		void Raise(string type, params object[] args)
		{
			Hashtable p = new Hashtable();
			for (int i = 0; i < args.Length; i += 2) p[args[i]] = args[i + 1];
			events.Enqueue(new SFSEvent(type, p));
		}

		public void Send(BaseRequest request)
		{
			Link l = link;
			if (!connected || l == null)
			{
				log.Debug("not connected: request dropped");
				return;
			}
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				request.Write(w);
			ms.WriteByte((byte)'\n');
			log.Debug("out: " + Encoding.UTF8.GetString(ms.ToArray()).TrimEnd());
			try
			{
				lock (l) { l.Stream.Write(ms.GetBuffer(), 0, (int)ms.Length); l.Stream.Flush(); }
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
				log.Debug("send failed: " + e.Message);
				l.Tcp.Close();
			}
		}

		public void Disconnect()
		{
			Link l = link;
			if (l == null || l.Closed) return;
			bool was = connected;
			l.Closed = true;
			connected = false;
			l.Tcp.Close();
			if (was) Raise(SFSEvent.CONNECTION_LOST, "reason", "manual");
		}

		// Hands the events queued so far to their listeners; events raised meanwhile wait for the next call.
		public void ProcessEvents()
		{
			for (int n = events.Count; n > 0 && events.TryDequeue(out BaseEvent e); n--)
			{
				if (listeners.TryGetValue(e.Type, out List<EventListenerDelegate> list))
					foreach (EventListenerDelegate d in list.ToArray()) d(e);
			}
		}
	}
}
