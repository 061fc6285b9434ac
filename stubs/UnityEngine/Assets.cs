// Stand-in for the Unity engine: assets (TextAsset, Texture, Sprite, AudioClip, ...) and the built-in components (Camera, Animator, AudioSource, colliders).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(Array.Empty<byte>()) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes => data;
		public string text { get { string s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		// Width and height from a PNG header; other images (and placeholders) stay 0 x 0.
		internal static T From<T>(string name, byte[] png) where T : Texture, new()
		{
			var t = new T { name = name };
			if (png != null && png.Length > 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G')
			{
				t.width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
				t.height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
			}
			return t;
		}
	}
	public class Texture2D : Texture
	{
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}
	public class Material : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }

	public class AssetBundle : Object
	{
		// A stand-in bundle: each asset asked of it is a blank one of the asked type, named as asked.
		public Object Load(string name) => Load(name, typeof(Object));
		public Object Load(string name, Type type) => Resources.Blank(name, type);
		public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { asset = Load(name, type) };
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public AssetBundleRequest() { isDone = true; progress = 1; }
		public Object asset { get; internal set; }
	}

	public sealed class Camera : Behaviour
	{
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public float orthographicSize { get; set; } = 1;
		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindObjects(typeof(Camera)))
					if (o is Camera c && c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		// There are no clips: the state last asked for plays for one second (at speed 1) from where it was started.
		internal const float clipLength = 1;
		string state;
		float startTime;
		void Enter(string stateName, float normalizedTime) { state = stateName; startTime = Time.time - normalizedTime * clipLength; Cue(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = state, normalizedTime = state == null ? 0 : (Time.time - startTime) * speed / clipLength };
		public void Play(string stateName) => Enter(stateName, 0);
		public void Play(string stateName, int layer) => Enter(stateName, 0);
		public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, normalizedTime);
		public void CrossFade(string stateName, float transitionDuration) => Enter(stateName, 0);
		public void CrossFade(string stateName, float transitionDuration, int layer) => Enter(stateName, 0);
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Enter(stateName, normalizedTime);
		public void SetInteger(string name, int value) { parameters[name] = value; Cue(name + "=" + value); }
		public void SetTrigger(string name) { parameters[name] = true; Cue(name); }
		// The clips' animation events, from the scene list: "Param=value>Method,..." (or "Trigger>...", or "State>..."): setting the
		// parameter (or playing the state) starts a clip that, clipLength of enabled play later, sends each method to the animator's object.
		// ">Method,..." is the entry state's clip, started whenever the animator comes on (its object activated or it enabled).
		internal void Entry() => Cue("");
		public string[] events = new string[0];
		string[] cue;
		float left;
		internal static List<Animator> cued = new List<Animator>();
		void Cue(string key)
		{
			string e = Array.Find(events, x => x.StartsWith(key + ">"));
			if (e == null) return;
			cue = e.Substring(key.Length + 1).Split(',');
			left = clipLength / speed;
			if (!cued.Contains(this)) cued.Add(this);
		}
		internal static void Tick(float step)
		{
			foreach (Animator a in cued.ToArray())
			{
				if (!a) { cued.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy || (a.left -= step) > 1e-4f) continue;
				cued.Remove(a);
				foreach (string m in a.cue) a.gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float dopplerLevel { get; set; } = 1;
		public float panLevel { get; set; } = 1;
		public AudioRolloffMode rolloffMode { get; set; }
		// No sound device: playing only records that the clip plays.
		internal bool isPlaying;
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c) { }
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}
	public sealed class ParticleEmitter : Component
	{
		public void ClearParticles() { }
	}
}
