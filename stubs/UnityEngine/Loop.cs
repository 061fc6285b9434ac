// Stand-in for the Unity engine: the script lifecycle, coroutines, Invoke, messages, Destroy, Instantiate and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Call> invokes = new List<Call>();
		static List<(Object obj, float at)> doomed = new List<(Object, float)>();
		internal static int suspend;
		internal class Call { public MonoBehaviour mb; public string method; public float at, repeat; }

		// A fresh start: what the last run made counts as destroyed (no script hears of it).
		internal static void Reset()
		{
			void Gone(GameObject g) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; foreach (Transform k in g.tr.kids) Gone(k.go); }
			foreach (GameObject r in roots) Gone(r);
			roots = new List<GameObject>(); all = new List<MonoBehaviour>(); routines = new List<Coroutine>();
			invokes = new List<Call>(); doomed = new List<(Object, float)>(); suspend = 0; touching = new HashSet<(Collider, Collider)>(); Animator.cued.Clear();
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		// A script's method by name, private ones too, the most derived first; with an argument: one parameter, else none (or one, for messages).
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(Any).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return methods[(type, name, withArg)] = found;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		// A script type by name, from the loaded assemblies (the game's and the UI library's are loaded by name).
		internal static Type FindType(string name)
		{
			if (name == null) return null;
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (string a in new[] { "Game", "NGUI", "Plugins" }) try { Assembly.Load(a); } catch (Exception) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((found = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false)) != null) break;
			return types[name] = found;
		}

		// GetComponent on an object from a scene or prefab: the missing component is added, its inspector fields filled first.
		internal static Component AddFilled(GameObject g, Type type)
		{
			Component c;
			suspend++;
			try { if ((c = g.AddComponent(type)) != null) Fields.Fill(c, new List<Type>()); }
			finally { suspend--; }
			if (c != null && suspend == 0 && g.activeInHierarchy) Wake(g);
			return c;
		}

		internal static object Invoke(object target, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// Calls a lifecycle method if the script has it; a coroutine-shaped one (IEnumerator Start) is started.
		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0) return;
			object r = Invoke(mb, m);
			if (r is IEnumerator e) StartRoutine(mb, e, name);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
			if (mb.enabled && !mb.isOn && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.isOn = true; Message(mb, "OnEnable"); }
		}
		internal static void Deactivate(MonoBehaviour mb, bool objectOff)
		{
			if (objectOff) StopRoutines(mb, r => true);
			if (mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
		}
		// The object's activity in the hierarchy changed: scripts below it that follow it wake or sleep.
		internal static void Propagate(GameObject g, bool on)
		{
			if (suspend > 0 || g.IsAsset) return;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb) { if (on) { if (g.activeInHierarchy) Activate(mb); } else Deactivate(mb, true); }
				else if (c is Animator a && on && a.enabled && g.activeInHierarchy) a.Entry();
			foreach (Transform k in g.tr.kids.ToArray()) if (k.go.self) Propagate(k.go, on);
		}
		internal static void Wake(GameObject g) => Propagate(g, true);

		internal static bool Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (g == null || !g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, hasValue);
				if (m == null) continue;
				any = true;
				object r = Invoke(mb, m, value);
				if (r is IEnumerator e) StartRoutine(mb, e, name);
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (!mb || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
				return null;
			}
			var r = new Coroutine { owner = mb, method = method };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r;
		}
		internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine r in routines.Where(r => r.owner == (object)mb && which(r)).ToList()) { r.done = true; routines.Remove(r); }
		}
		static void Step(Coroutine r)
		{
			while (!r.done)
			{
				IEnumerator e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); more = false; r.stack.Clear(); }
				if (!more)
				{
					if (r.stack.Count > 0) r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; routines.Remove(r); }
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = y; r.frame = Time.frameCount;
				if (y is WaitForSeconds w) r.until = Time.time + w.s;
				return;
			}
		}
		internal enum Phase { Fixed, Update, End }
		static bool Ready(Coroutine r, Phase p)
		{
			object w = r.wait;
			if (w is WaitForFixedUpdate) return p == Phase.Fixed;
			if (w is WaitForEndOfFrame) return p == Phase.End;
			if (p != Phase.Update || Time.frameCount <= r.frame) return false;
			if (w is WaitForSeconds) return Time.time >= r.until - 1e-4f;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}
		static void Resume(Phase p)
		{
			foreach (Coroutine r in routines.ToArray())
			{
				if (r.done) continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { r.done = true; routines.Remove(r); continue; }
				if (Ready(r, p)) Step(r);
			}
		}

		internal static void Destroy(Object o, float t)
		{
			if (o == null) return;
			doomed.Add((o, Time.time + t));
		}
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) { g.self = false; Propagate(g, false); }
				Kill(g);
				if (g.tr.par != null) g.tr.par.kids.Remove(g.tr); else roots.Remove(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb) { Deactivate(mb, true); End(mb); }
				c.gameObject.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		static void Kill(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) { if (c is MonoBehaviour mb) End(mb); c.destroyed = true; }
			foreach (Transform k in g.tr.kids.ToArray()) Kill(k.go);
			g.destroyed = true;
		}
		static void End(MonoBehaviour mb)
		{
			StopRoutines(mb, r => true);
			invokes.RemoveAll(c => c.mb == (object)mb);
			if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
			mb.destroyed = true;
			all.Remove(mb);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			IEnumerable<GameObject> Tree(GameObject g) => g.activeInHierarchy ? new[] { g }.Concat(g.tr.kids.ToArray().SelectMany(k => Tree(k.go))) : Enumerable.Empty<GameObject>();
			var gs = roots.ToArray().SelectMany(Tree);
			return type == typeof(GameObject) ? gs : gs.SelectMany(g => g.comps).Where(type.IsInstanceOfType);
		}

		// A child that a scene or prefab does not describe, made when the code asks for it.
		internal static Transform Placeholder(string name, Transform parent)
		{
			var g = new GameObject(name) { fromData = true, layer = parent.go.layer };
			g.tr.SetParent(parent, false);
			return g.tr;
		}

		// Instantiate: a whole hierarchy with its components; fields as the engine copies them, references inside it remapped.
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// Any Object that is not a GameObject or component is copied shallowly here, so
				// lists and arrays are shared with the original, unlike Unity, which copies the
				// serialized data.
				var copy = (Object)MemberwiseCopy.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			suspend++;
			GameObject root;
			try
			{
				root = Copy(src, null, map);
				root.name = src.name + "(Clone)";
				foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) Fields.Copy(c, (Component)pair.Value, map);
			}
			finally { suspend--; }
			if (root.activeInHierarchy) Wake(root);
			return original is GameObject ? root : (Object)map[original];
		}
		static readonly MethodInfo MemberwiseCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, fromData = s.fromData, self = s.self };
			if (parent != null) g.tr.SetParent(parent, false);
			g.tr.localPosition = s.tr.localPosition; g.tr.localRotation = s.tr.localRotation; g.tr.localEulerAngles = s.tr.localEulerAngles; g.tr.localScale = s.tr.localScale;
			map[s] = g; map[s.tr] = g.tr;
			foreach (Component c in s.comps) if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
			foreach (Transform k in s.tr.kids) Copy(k.go, g.tr, map);
			return g;
		}

		// One frame, in the engine's order.
		internal static void Frame(float step)
		{
			Time.frameCount++;
			// Time advances by the step handed to Frame, not by the real clock, unlike Unity,
			// whose time and deltaTime are measured.
			Time.time += step;
			Time.deltaTime = step;
			foreach (MonoBehaviour mb in all.ToArray())
				if (mb.isOn && !mb.started && !mb.destroyed) { mb.started = true; Message(mb, "Start"); }
			// A long step runs as many FixedUpdates as fit, with no cap: a step of 0.1 at 0.02
			// gives five. Unity instead limits a frame's fixed steps through
			// Time.maximumDeltaTime.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Contacts();
				Resume(Phase.Fixed);
			}
			Time.deltaTime = step;
			Each("Update");
			foreach (Call c in invokes.Where(c => c.at <= Time.time + 1e-4f).ToList())
			{
				if (!invokes.Contains(c)) continue;
				if (c.repeat >= 0) c.at += Math.Max(c.repeat, 1e-4f); else invokes.Remove(c);
				if (!c.mb) { invokes.Remove(c); continue; }
				MethodInfo m = FindMethod(c.mb.GetType(), c.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + c.mb.GetType().Name + "." + c.method + " couldn't be called.");
				else Invoke(c.mb, m, new object[] { null });
			}
			Resume(Phase.Update);
			Animator.Tick(step);
			SceneLoader.Progress();
			Each("LateUpdate");
			Resume(Phase.End);
			foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
			SceneLoader.EndOfFrame();
		}
		// The physics stand-in: box colliders that start to overlap send OnCollisionEnter to the scripts that have it (no bodies move on their own).
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static void Contacts()
		{
			var now = new HashSet<(Collider, Collider)>();
			// Any enabled script with OnCollisionEnter hears overlaps here, with no Rigidbody
			// needed, unlike Unity, where at least one side must have one; OnCollisionStay and
			// OnCollisionExit are never sent.
			var hearing = all.Where(mb => mb.isOn && FindMethod(mb.GetType(), "OnCollisionEnter", true) != null).Select(mb => mb.gameObject).ToList();
			var boxes = hearing.Count == 0 ? new List<BoxCollider>() : FindObjects(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.enabled).ToList();
			foreach (BoxCollider a in boxes.Where(b => hearing.Contains(b.gameObject)).ToList())
				foreach (BoxCollider b in boxes)
					if (a.gameObject != b.gameObject && Overlap(a, b) && now.Add((a, b)) && !touching.Contains((a, b)))
						Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject }, true, SendMessageOptions.DontRequireReceiver);
			touching = now;
		}
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
			Vector3 ca = a.transform.position + Vector3.Scale(sa, a.center), cb = b.transform.position + Vector3.Scale(sb, b.center);
			Vector3 ha = Vector3.Scale(sa, a.size) / 2, hb = Vector3.Scale(sb, b.size) / 2;
			// Boxes are compared axis-aligned, using only scale and position, so rotation is
			// ignored, and boxes that merely touch count as overlapping, unlike Unity, which tests
			// the rotated boxes.
			return Math.Abs(ca.x - cb.x) <= Math.Abs(ha.x) + Math.Abs(hb.x) && Math.Abs(ca.y - cb.y) <= Math.Abs(ha.y) + Math.Abs(hb.y) && Math.Abs(ca.z - cb.z) <= Math.Abs(ha.z) + Math.Abs(hb.z);
		}

		static void Each(string name)
		{
			foreach (MonoBehaviour mb in all.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed && FindMethod(mb.GetType(), name, false) is MethodInfo m && m.GetParameters().Length == 0) Invoke(mb, m);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		internal static float fixedTime { get; set; }
		internal static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
		internal static void Reset() { time = deltaTime = fixedTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; }
	}
}
