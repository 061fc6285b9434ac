// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		/// <summary>
		/// Internal here, though Unity's GetInstanceID is public; the value is the runtime hash of
		/// the reference, which stays fixed for the object's lifetime.
		/// </summary>
		internal int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// The engine's null test: a destroyed object equals null and converts to false.
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
		public override int GetHashCode() => GetInstanceID();

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0);
		public static void DestroyObject(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool self = true, keep, asset;
		// Came from a scene, a prefab or a placeholder: Find and GetComponent make what is missing.
		internal bool fromData;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			Engine.roots.Add(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => self;
		internal bool IsAsset => tr.root.gameObject.asset;
		public bool activeInHierarchy => self && !destroyed && (tr.parent == null ? !asset : tr.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self == value || destroyed) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Engine.Propagate(this, !was);
		}

		public Component AddComponent(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb) { Engine.all.Add(mb); if (Engine.suspend == 0 && activeInHierarchy) Engine.Activate(mb); }
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			// Unity gives null for a missing component, but an object made from data gets one made
			// by Engine.AddFilled; an interface type still gives null.
			return fromData && !type.IsInterface ? Engine.AddFilled(this, type) : null;
		}
		public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
		public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type) ?? (fromData ? Engine.AddFilled(this, Engine.FindType(type)) : null);

		IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform k in tr.kids.ToArray()) foreach (GameObject g in k.go.Tree(inactive)) yield return g;
		}
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Tree(includeInactive).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

		public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in Tree(false)) any |= Engine.Send(g, methodName, value, true, SendMessageOptions.DontRequireReceiver);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static IEnumerable<GameObject> Live => Engine.roots.ToArray().SelectMany(r => r.Tree(false));
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] p = name.TrimStart('/').Split('/');
				foreach (GameObject r in Engine.roots.ToArray())
					if (r.name == p[0] && r.activeInHierarchy)
					{
						Transform t = r.tr;
						for (int i = 1; i < p.Length && t != null; i++) t = t.kids.FirstOrDefault(k => k.name == p[i]);
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				return null;
			}
			return Live.FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public Camera camera => go.GetComponent<Camera>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public Component AddComponent(Type type) => go.AddComponent(type);
		public T AddComponent<T>() where T : Component => go.AddComponent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => go.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb && go != null && mb.awoken && go.activeInHierarchy)
				{
					if (value) Engine.Activate(mb); else Engine.Deactivate(mb, false);
				}
				else if (this is Animator a && value && go != null && go.activeInHierarchy) a.Entry();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started;
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		public void StopAllCoroutines() => Engine.StopRoutines(this, r => true);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call { mb = this, method = methodName, at = Time.time + time, repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Call { mb = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(c => c.mb == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.mb == (object)this && c.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 pos, scale = Vector3.one, euler;
		Quaternion rot = Quaternion.identity;

		public Vector3 localPosition { get => pos; set => pos = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Quaternion localRotation { get => rot; set { rot = value; euler = value.eulerAngles; } }
		public Vector3 localEulerAngles { get => euler; set { euler = value; rot = Quaternion.Euler(value); } }
		/// <summary>
		/// Internal here, though Unity's lossyScale is public; it multiplies the local scales up
		/// the parent chain and takes no rotation into account.
		/// </summary>
		internal Vector3 lossyScale => par == null ? scale : Vector3.Scale(par.lossyScale, scale);
		// World values ignore the parents' rotation (the UI does not rotate its containers).
		public Vector3 position
		{
			get => par == null ? pos : par.position + Vector3.Scale(par.lossyScale, pos);
			set { if (par == null) pos = value; else { Vector3 s = par.lossyScale, d = value - par.position; pos = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z); } }
		}

		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			for (Transform t = p; t != null; t = t.par) if (t == this) { Debug.LogError("Cannot make a transform its own ancestor"); return; }
			bool was = go.activeInHierarchy;
			Vector3 wp = position;
			if (par != null) par.kids.Remove(this); else Engine.roots.Remove(go);
			par = p;
			if (p != null) p.kids.Add(this); else if (!go.asset) Engine.roots.Add(go);
			if (worldPositionStays) position = wp;
			if (was != go.activeInHierarchy) Engine.Propagate(go, !was);
		}
		public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public int GetSiblingIndex() => par == null ? Engine.roots.IndexOf(go) : par.kids.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			// On a root object the call does nothing here, though GetSiblingIndex still reports
			// its place among the roots; Unity reorders root objects too.
			if (par == null) return;
			par.kids.Remove(this);
			par.kids.Insert(Math.Max(0, Math.Min(index, par.kids.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();

		public Transform Find(string name)
		{
			Transform t = this;
			// A path ending in '/' names the same child as without it ("a/b/" is "a/b").
			foreach (string part in name.TrimEnd('/').Split('/'))
			{
				Transform k = t.kids.FirstOrDefault(c => c.name == part);
				if (k == null)
				{
					// Unity gives null for a missing child, but under an object made from data a
					// placeholder child is created for each missing segment. The check reads
					// fromData on the transform Find was called on, not on the child reached so
					// far. An empty segment, as in "a//b", still gives null.
					if (!go.fromData || part.Length == 0) return null;
					k = Engine.Placeholder(part, t);
				}
				t = k;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		/// <summary>
		/// Adds the angles to localEulerAngles, where Unity multiplies the local rotation by a
		/// quaternion; the results can differ once more than one axis is turned.
		/// </summary>
		public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
