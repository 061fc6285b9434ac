// Stand-in for the Unity engine: scenes and prefabs from the lists in data/, Resources, inspector fields, and the player loop (Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	// What a component shows on the screen printout (labels, sprites, textures, toggles, sliders, inputs).
	public interface IScreenText { string ScreenText { get; } }

	internal static class SceneLoader
	{
		internal static List<string> sceneNames = new List<string>();
		static Dictionary<string, JsonElement> scenes = new Dictionary<string, JsonElement>();
		internal static Dictionary<string, JsonElement> prefabs = new Dictionary<string, JsonElement>();
		// prefabs.json "assets": { "Card/": "Texture", ... }: what a missing, untyped Resources path under that folder stands for.
		internal static List<(string prefix, Type type)> assetFolders = new List<(string, Type)>();
		internal static string pending;
		static AsyncOperation pendingOp;

		static Dictionary<string, JsonElement> Read(string file)
		{
			var d = new Dictionary<string, JsonElement>();
			if (!File.Exists(file)) return d;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject()) d[p.Name] = p.Value.Clone();
			return d;
		}
		internal static void Init()
		{
			scenes = Read(Path.Combine(Application.dataPath, "scenes.json"));
			sceneNames = scenes.Keys.ToList();
			prefabs = Read(Path.Combine(Application.dataPath, "prefabs.json"));
			assetFolders = new List<(string, Type)>();
			if (prefabs.Remove("assets", out JsonElement a))
				foreach (JsonProperty p in a.EnumerateObject()) assetFolders.Add((p.Name, Engine.FindType(p.Value.GetString()) ?? typeof(Texture)));
			pending = null; pendingOp = null;
		}
		internal static string NameAt(int index) => index >= 0 && index < sceneNames.Count ? sceneNames[index] : "#" + index;
		internal static void Request(string name, AsyncOperation op) { pending = name; pendingOp = op; }
		internal static void Progress() { if (pendingOp != null) pendingOp.progress = Math.Min(0.9f, pendingOp.progress + 0.3f); }
		internal static void EndOfFrame()
		{
			// An asynchronous load shows its progress for a few frames first.
			if (pending == null || pendingOp != null && pendingOp.progress < 0.9f) return;
			string name = pending; AsyncOperation op = pendingOp;
			pending = null; pendingOp = null;
			Load(name);
			if (op != null) { op.progress = 1; op.isDone = true; }
		}

		// LoadLevel: what was not kept with DontDestroyOnLoad goes, the scene's objects come.
		static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out JsonElement objs))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the scene list (data/scenes.json).");
				return;
			}
			foreach (GameObject r in Engine.roots.ToArray()) if (!r.keep) Engine.DestroyNow(r);
			List<GameObject> made = Build(objs.EnumerateArray(), false);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneNames.IndexOf(name);
			foreach (GameObject g in made) if (g.activeInHierarchy) Engine.Wake(g);
			foreach (MonoBehaviour mb in Engine.all.ToArray())
				if (mb.isOn && Engine.FindMethod(mb.GetType(), "OnLevelWasLoaded", true) is MethodInfo m) Engine.Invoke(mb, m, Application.loadedLevel);
		}

		// Builds objects (a scene's roots, or one prefab as a template that is not in the scene); scripts get their fields before Awake.
		internal static List<GameObject> Build(IEnumerable<JsonElement> objs, bool asset)
		{
			var made = new List<(GameObject g, JsonElement e)>();
			Engine.suspend++;
			try
			{
				List<GameObject> roots = objs.Select(e => Make(e, null, made)).ToList();
				if (asset) foreach (GameObject r in roots) { r.asset = true; Engine.roots.Remove(r); }
				foreach (var (g, e) in made)
				{
					if (e.TryGetProperty("arrays", out JsonElement arrays))
						foreach (JsonProperty p in arrays.EnumerateObject()) Fields.Set(g, p.Name, p.Value, roots, true);
					if (e.TryGetProperty("fields", out JsonElement fields))
						foreach (JsonProperty p in fields.EnumerateObject()) Fields.Set(g, p.Name, p.Value, roots, false);
				}
				foreach (var (g, e) in made) foreach (Component c in g.comps.ToArray()) Fields.Fill(c, new List<Type>());
				return roots;
			}
			finally { Engine.suspend--; }
		}
		static GameObject Make(JsonElement e, Transform parent, List<(GameObject, JsonElement)> made)
		{
			string Str(string k, string d) => e.TryGetProperty(k, out JsonElement v) ? v.GetString() : d;
			var g = new GameObject(Str("name", "GameObject")) { fromData = true, tag = Str("tag", "Untagged") };
			if (e.TryGetProperty("layer", out JsonElement layer)) g.layer = layer.GetInt32();
			if (e.TryGetProperty("active", out JsonElement active)) g.self = active.GetBoolean();
			// "complete": its children are all listed, so Find and GetComponent make nothing on it.
			if (e.TryGetProperty("complete", out JsonElement complete)) g.fromData = !complete.GetBoolean();
			if (parent != null) g.tr.SetParent(parent, false);
			made.Add((g, e));
			if (e.TryGetProperty("scripts", out JsonElement scripts))
				foreach (JsonElement s in scripts.EnumerateArray())
				{
					Type t = Engine.FindType(s.GetString());
					if (t == null || !typeof(Component).IsAssignableFrom(t)) Debug.LogWarning("The script " + s.GetString() + " on " + g.name + " is missing.");
					else if (t == typeof(Transform) || g.comps.Any(c => c.GetType() == t && !(c is MonoBehaviour))) continue;
					else g.AddComponent(t);
				}
			if (e.TryGetProperty("children", out JsonElement kids))
				foreach (JsonElement k in kids.EnumerateArray()) Make(k, g.tr, made);
			return g;
		}

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void ResetCache() { foreach (Object o in cache.Values) if (o is GameObject g) Engine.DestroyNow(g); else if (!ReferenceEquals(o, null)) o.destroyed = true; cache.Clear(); }
		internal static GameObject Prefab(string path)
		{
			if (!prefabs.TryGetValue(path, out JsonElement e)) return null;
			return (GameObject)Cached("prefab:" + path, () => Build(new[] { e }, true)[0]);
		}
		internal static Object Cached(string key, Func<Object> make)
		{
			if (cache.TryGetValue(key, out Object o) && o) return o;
			return cache[key] = make();
		}
	}

	// Inspector fields: values from the lists, placeholders for null references, and the engine's copy for Instantiate.
	internal static class Fields
	{
		const BindingFlags Own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Outside code (the engine and UI library stand-ins) keeps all its fields; the game's scripts what the engine serialises.
		static bool Outside(Type t) { string a = t.Assembly.GetName().Name; return a == "UnityEngine" || a == "NGUI"; }
		static bool IsBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Own))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (Outside(t) || f.IsPublic || f.IsDefined(typeof(SerializeField))))
						yield return f;
		}
		// What the engine can store for a script: plain values, engine objects, [Serializable] classes of the game, arrays and lists of these.
		static bool Storable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (Elem(t) is Type e && Elem(e) == null && Storable(e))
			|| (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
		static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		internal static void Copy(Component from, Component to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Serialized(from.GetType()))
			{
				if (Outside(f.DeclaringType) || Storable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && Elem(v.GetType()) != null)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(CopyValue(x, map));
				return n;
			}
			return v;
		}

		// Each null GameObject or component field of a game script gets a child named after the field that carries it
		// (but one that the list sets to null stays None, as in the inspector).
		static readonly HashSet<(Component, string)> none = new HashSet<(Component, string)>();
		internal static void Fill(Component c, List<Type> chain)
		{
			if (!(c is MonoBehaviour) || Outside(c.GetType()) || chain.Contains(c.GetType())) return;
			chain = chain.Append(c.GetType()).ToList();
			foreach (FieldInfo f in Serialized(c.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) != null || !Storable(t) || none.Contains((c, f.Name))) continue;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (Elem(t) != null) f.SetValue(c, t.IsArray ? Array.CreateInstance(Elem(t), 0) : Activator.CreateInstance(t));
				else if (IsRef(t) && !chain.Contains(t)) f.SetValue(c, Child(c.transform, f.Name, t, chain));
			}
		}
		static object Child(Transform parent, string name, Type t, List<Type> chain)
		{
			Transform k = parent.kids.FirstOrDefault(x => x.name == name);
			if (k == null && t != typeof(GameObject) && t.IsAbstract) return null;
			k = k ?? Engine.Placeholder(name, parent);
			if (t == typeof(GameObject)) return k.go;
			Component c = k.go.comps.FirstOrDefault(t.IsInstanceOfType);
			if (c == null && (c = k.go.AddComponent(t)) != null) Fill(c, chain);
			return c;
		}

		// "Type.field": VALUE from a list entry; with length=true, VALUE is an array field's length.
		internal static void Set(GameObject g, string key, JsonElement v, List<GameObject> roots, bool length)
		{
			int dot = key.LastIndexOf('.');
			string typeName = dot < 0 ? "" : key.Substring(0, dot), field = key.Substring(dot + 1);
			Component c = g.comps.FirstOrDefault(x => x.GetType().Name == typeName || x.GetType().FullName == typeName) ?? g.GetComponent(typeName);
			if (c == null) { Debug.LogWarning("No component " + typeName + " on " + g.name + " for " + key); return; }
			MemberInfo m = null;
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
				m = (MemberInfo)t.GetField(field, Own) ?? t.GetProperty(field, Own);
			Type type = m is FieldInfo fi ? fi.FieldType : (m as PropertyInfo)?.PropertyType;
			if (type == null) { Debug.LogWarning("No field " + key + " on " + g.name); return; }
			object value = length ? Sized(type, v.GetInt32(), c, field) : Convert(v, type, roots);
			if (!length && v.ValueKind == JsonValueKind.Null) none.Add((c, m.Name));
			if (m is FieldInfo f) f.SetValue(c, value); else ((PropertyInfo)m).SetValue(c, value);
		}
		static object Sized(Type type, int n, Component c, string field)
		{
			Type e = Elem(type);
			if (e == null) return null;
			var list = new List<object>();
			for (int i = 0; i < n; i++)
			{
				Transform k = IsRef(e) ? Engine.Placeholder(field, c.transform) : null;
				list.Add(k == null ? e == typeof(string) ? "" : e.IsValueType ? Activator.CreateInstance(e) : null
					: e == typeof(GameObject) ? k.go : e == typeof(Transform) ? k : (object)k.go.GetComponent(e));
			}
			return Collection(type, e, list);
		}
		static object Collection(Type type, Type e, List<object> items)
		{
			if (type.IsArray) { Array a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
			var l = (IList)Activator.CreateInstance(type);
			foreach (object x in items) l.Add(x);
			return l;
		}
		static object Convert(JsonElement v, Type t, List<GameObject> roots)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.Array && Elem(t) != null)
				return Collection(t, Elem(t), v.EnumerateArray().Select(x => Convert(x, Elem(t), roots)).ToList());
			if (v.ValueKind == JsonValueKind.String && t != typeof(string))
			{
				string s = v.GetString();
				if (s.StartsWith("#")) return Reference(s.Substring(1), t, roots);
				if (s.StartsWith("@")) return Resources.FromFile(Path.Combine(Application.dataPath, s.Substring(1)), t);
				if (t.IsEnum) return Enum.Parse(t, s, true);
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t);
				foreach (JsonProperty p in v.EnumerateObject())
					if (t.GetField(p.Name) is FieldInfo f) f.SetValue(o, Convert(p.Value, f.FieldType, roots));
				return o;
			}
			object raw = v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Number ? v.GetDouble() : (object)v.GetBoolean();
			if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt64(raw));
			return System.Convert.ChangeType(raw, t == typeof(object) ? raw.GetType() : t, CultureInfo.InvariantCulture);
		}
		static object Reference(string path, Type t, List<GameObject> roots)
		{
			GameObject g = Player.Walk(roots, path);
			if (g == null) { Debug.LogWarning("No object " + path + " for a reference"); return null; }
			return t == typeof(GameObject) ? g : t == typeof(Transform) ? g.tr : (object)g.GetComponent(t);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public static class Resources
	{
		static readonly string[] textExt = { ".txt", ".json", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml", ".ini" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };
		static readonly string[] audioExt = { ".wav", ".mp3", ".ogg", ".aif" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// A prefab of the list, else a file under data/Resources, else a blank placeholder.
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			GameObject prefab = SceneLoader.Prefab(path);
			if (prefab != null)
			{
				if (type.IsInstanceOfType(prefab)) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type) as Object;
			}
			string file = Files(Path.GetDirectoryName(path), Path.GetFileName(path), false).FirstOrDefault();
			if (file != null && FromFile(file, type) is Object asset) return asset;
			// A path that matches neither a prefab nor a file gives a blank placeholder here,
			// where Unity's Resources.Load gives null; only a missing TextAsset still gives null.
			return Blank(path, type);
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = path.TrimEnd('/');
			var found = SceneLoader.prefabs.Keys.Where(k => k.StartsWith(dir + "/")).Select(k => (Object)SceneLoader.Prefab(k))
				.Select(p => typeof(Component).IsAssignableFrom(type) ? ((GameObject)p).GetComponent(type) as Object : p).ToList();
			found.AddRange(Files(dir, null, true).Select(f => FromFile(f, type)));
			return found.Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
		}
		/// <summary>
		/// The body is empty, so nothing is released, unlike Unity, which unloads the asset from
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// The operation comes back already finished with progress 1, where Unity's runs over the
		/// following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };

		static IEnumerable<string> Files(string dir, string name, bool all)
		{
			string d = Path.Combine(Application.dataPath, "Resources", dir ?? "");
			if (!Directory.Exists(d)) return Enumerable.Empty<string>();
			return all ? Directory.GetFiles(d, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				: Directory.GetFiles(d).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal);
		}
		// An asset file: a TextAsset for text, a Texture (or Sprite) for an image, an AudioClip for a sound.
		internal static Object FromFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			if (!File.Exists(file)) { Debug.LogWarning("No asset file " + file); return null; }
			Object o = SceneLoader.Cached("file:" + file + ":" + type.Name, () =>
			{
				if (type == typeof(Sprite) && imageExt.Contains(ext)) return new Sprite { name = name, texture = Texture.From<Texture2D>(name, File.ReadAllBytes(file)) };
				if (imageExt.Contains(ext) || typeof(Texture).IsAssignableFrom(type)) return Texture.From<Texture2D>(name, File.ReadAllBytes(file));
				if (audioExt.Contains(ext) || type == typeof(AudioClip)) return new AudioClip { name = name };
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			});
			return type.IsInstanceOfType(o) ? o : null;
		}
		// A blank placeholder: an asset of the asked type (or of the folder's type in the list), else a blank prefab.
		internal static Object Blank(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == null) type = SceneLoader.assetFolders.FirstOrDefault(a => path.StartsWith(a.prefix)).type ?? typeof(GameObject);
			if (type == typeof(TextAsset)) return null;
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				var g = (GameObject)SceneLoader.Cached("blank:" + path, () =>
				{
					var b = new GameObject(name) { fromData = true, asset = true };
					Engine.roots.Remove(b);
					return b;
				});
				return type == typeof(GameObject) ? g : g.GetComponent(type) as Object;
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			return SceneLoader.Cached("blank:" + path + ":" + type.Name, () => { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; });
		}
	}

	// The player loop: the engine's own part that the start (host/) and the tests drive.
	public static class Player
	{
		public static float Step = 0.02f;
		public static int RealSleepMs = 1;
		internal static int mainThread;

		public static void Init(string dataPath, string persistentDataPath)
		{
			Application.dataPath = Path.GetFullPath(dataPath).TrimEnd('/');
			Application.persistentDataPath = Path.GetFullPath(persistentDataPath).TrimEnd('/');
			Directory.CreateDirectory(Application.persistentDataPath);
			mainThread = Environment.CurrentManagedThreadId;
			Engine.Reset(); Time.Reset(); Application.Reset(); PlayerPrefs.Reset(); Screen.Reset(); Random.Reset();
			Input.inputString = "";
			SceneLoader.ResetCache();
			SceneLoader.Init();
		}
		public static string FirstScene => SceneLoader.sceneNames.FirstOrDefault();
		public static IEnumerable<GameObject> Roots => Engine.roots.ToArray();

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			for (int i = 0; i < 10 && SceneLoader.pending != null; i++) RunFrames(1);
		}
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				if (RealSleepMs > 0) System.Threading.Thread.Sleep(RealSleepMs);
				Engine.Frame(Step);
			}
		}
		public static void Wait(float seconds) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / Step - 1e-4)));

		// The UI camera's part of a click: press, release, click on the object; then one frame.
		public static bool Click(string path)
		{
			GameObject g = Find(path);
			if (g == null || !g.activeInHierarchy) return false;
			if (g.comps.OfType<Collider>().FirstOrDefault() is Collider c && !c.enabled) return false;
			Engine.Send(g, "OnPress", true, true, SendMessageOptions.DontRequireReceiver);
			Engine.Send(g, "OnPress", false, true, SendMessageOptions.DontRequireReceiver);
			Engine.Send(g, "OnClick", null, false, SendMessageOptions.DontRequireReceiver);
			RunFrames(1);
			return true;
		}
		// Select the input, type the text during one frame, deselect it.
		public static bool Type(string path, string text)
		{
			GameObject g = Find(path);
			if (g == null || !g.activeInHierarchy) return false;
			Engine.Send(g, "OnSelect", true, true, SendMessageOptions.DontRequireReceiver);
			Input.inputString = text;
			RunFrames(1);
			Input.inputString = "";
			Engine.Send(g, "OnSelect", false, true, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// The screen: one line per active object, its path and what its components show.
		public static string Print(string path = null)
		{
			var sb = new StringBuilder();
			void Line(GameObject g, string p)
			{
				if (!g.activeInHierarchy) return;
				sb.Append(p);
				foreach (IScreenText s in g.comps.OfType<IScreenText>())
				{
					string t = null;
					try { t = s.ScreenText; } catch (Exception e) { t = "<" + e.GetType().Name + ">"; }
					if (!string.IsNullOrEmpty(t)) sb.Append("  ").Append(t);
				}
				sb.Append('\n');
				foreach (Transform k in g.tr.kids.ToArray()) Line(k.go, p + "/" + Segment(g.tr.kids, k));
			}
			if (path == null) { var rs = Engine.roots.Select(r => r.tr).ToList(); foreach (Transform r in rs) Line(r.go, Segment(rs, r)); }
			else if (Find(path) is GameObject g) Line(g, path);
			return sb.ToString();
		}
		static string Segment(List<Transform> level, Transform t)
		{
			int i = level.Where(x => x.name == t.name).ToList().IndexOf(t);
			return i > 0 ? t.name + "[" + i + "]" : t.name;
		}

		// The object at Root/Child/... among the scene's roots, active or not; "Name[2]" is the third of that name.
		public static GameObject Find(string path) => Walk(Engine.roots, path);
		internal static GameObject Walk(List<GameObject> roots, string path)
		{
			IEnumerable<Transform> level = roots.Select(r => r.tr);
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				string name = part; int index = 0;
				int b = part.LastIndexOf('[');
				if (b > 0 && part.EndsWith("]") && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out index)) name = part.Substring(0, b);
				else index = 0;
				t = level.Where(x => x.name == name).Skip(index).FirstOrDefault() ?? (index == 0 ? null : level.FirstOrDefault(x => x.name == part));
				if (t == null) return null;
				level = t.kids;
			}
			return t?.go;
		}
	}
}
