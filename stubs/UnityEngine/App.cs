// Stand-in for the Unity engine: Application, Debug, WWW, PlayerPrefs, Screen, SystemInfo, Input and the device plug-in bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;
		public static string dataPath { get; internal set; } = "";
		public static string persistentDataPath { get; internal set; } = "";
		// A desktop player: the scripts' Android and iOS branches stay off.
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		internal static int loadedLevel = -1;
		// OpenURL and Quit only record what was asked.
		public static List<string> openedUrls { get; } = new List<string>();
		public static bool quitRequested { get; private set; }
		public static void OpenURL(string url) => openedUrls.Add(url);
		public static void Quit() => quitRequested = true;
		public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
		public static void LoadLevel(string name) => SceneLoader.Request(name, null);
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); SceneLoader.Request(name, op); return op; }
		internal static void Reset()
		{
			logCallback = null; loadedLevelName = ""; loadedLevel = -1; openedUrls.Clear(); quitRequested = false;
			runInBackground = false;
		}
	}

	public static class Debug
	{
		// Quiet: Log and LogWarning are not written to standard error (errors and exceptions always are).
		public static bool quiet;
		[ThreadStatic] static bool inCallback;
		static readonly object gate = new object();
		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", null);
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", null);
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", null);
		public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message,
			string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));

		static void Write(LogType type, string message, string stack)
		{
			bool error = type == LogType.Error || type == LogType.Exception;
			if (error || !quiet)
				lock (gate) Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
			// As in the engine, the callback hears the main thread (the one that runs the frames) only.
			Application.LogCallback cb = Application.logCallback;
			if (cb == null || inCallback || (Player.mainThread != 0 && Environment.CurrentManagedThreadId != Player.mainThread)) return;
			inCallback = true;
			try { cb(message, stack ?? Environment.StackTrace, type); }
			catch (Exception e) { lock (gate) Console.Error.WriteLine("Exception in the log callback: " + e); }
			finally { inCallback = false; }
		}
	}

	// file:// and the player's own jar:file://X!/assets/Y are read at once; http(s):// is requested for real on a background thread.
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		volatile bool done;
		byte[] data;
		string err;
		public string url { get; }
		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			string path = LocalPath(url);
			if (path != null)
			{
				try { data = File.ReadAllBytes(path); } catch (Exception) { err = "Couldn't open file " + path; }
				done = true;
				return;
			}
			if (!url.StartsWith("http://") && !url.StartsWith("https://")) { err = "<url> malformed"; done = true; return; }
			Task.Run(async () =>
			{
				try
				{
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) { req.Content = new ByteArrayContent(postData); req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
					if (headers != null) foreach (DictionaryEntry h in headers) req.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value?.ToString());
					using (HttpResponseMessage res = await http.SendAsync(req))
					{
						data = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
				done = true;
			});
		}
		static string LocalPath(string url)
		{
			if (url.StartsWith("jar:file://"))
			{
				string s = url.Substring(11);
				int bang = s.IndexOf("!/assets");
				return bang < 0 ? s : s.Substring(0, bang) + s.Substring(bang + 8);
			}
			return url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : null;
		}
		public bool isDone => done;
		public float progress => done ? 1 : 0;
		public string error => done ? err : null;
		public byte[] bytes => done ? data ?? Array.Empty<byte>() : Array.Empty<byte>();
		public string text { get { string s = Encoding.UTF8.GetString(bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public Texture2D texture => Texture.From<Texture2D>(Path.GetFileNameWithoutExtension(url.Split('?')[0]), bytes);
		public AssetBundle assetBundle => done && err == null ? new AssetBundle { name = url } : null;
		public void Dispose() { }
		public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
		public static string UnEscapeURL(string s) => System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
	}

	// Kept in a file under Application.persistentDataPath, written at each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				try { prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)); } catch (Exception) { }
				return prefs ??= new Dictionary<string, string[]>();
			}
		}
		internal static void Reset() => prefs = null;
		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type) => Prefs.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
		public static void SetInt(string key, int value) => Set(key, "int", value.ToString());
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void Save()
		{
			if (prefs == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		// The desktop's resolution; SetResolution changes the player's width and height.
		public static Resolution currentResolution => new Resolution { width = 960, height = 640 };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		internal static void Reset() { width = 960; height = 640; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return string.Concat(h.Select(b => b.ToString("x2")));
			}
		}
	}

	public static class Input
	{
		// The text typed during this frame (Player.Type sets it for one frame).
		public static string inputString { get; internal set; } = "";
	}

	// The Java bridge of an Android device; this player is a desktop one, so the calls go nowhere.
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) { }
		public void CallStatic(string methodName, params object[] args) { }
	}
}
