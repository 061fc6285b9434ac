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
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class Font : Object { }
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}
	public class RuntimeAnimatorController : Object { }

	public class AssetBundle : Object
	{
		// A stand-in bundle: each asset asked of it is a blank one of the asked type, named as asked.
		public Object Load(string name) => Load(name, typeof(Object));
		public Object Load(string name, Type type) => Resources.Blank(name, type);
		public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { asset = Load(name, type) };
		public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public AssetBundleRequest() { isDone = true; progress = 1; }
		public Object asset { get; internal set; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public sealed class Camera : Behaviour
	{
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public float orthographicSize { get; set; } = 1;
		public bool orthographic { get; set; } = true;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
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
		// The state last asked for; there is no animation to play.
		internal string state;
		public void Play(string stateName) => state = stateName;
		public void Play(string stateName, int layer) => state = stateName;
		public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
		public void CrossFade(string stateName, float transitionDuration) => state = stateName;
		public void CrossFade(string stateName, float transitionDuration, int layer) => state = stateName;
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => state = stateName;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
		public void SetTrigger(string name) => parameters[name] = true;
		public void ResetTrigger(string name) => parameters.Remove(name);
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool mute { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public float dopplerLevel { get; set; } = 1;
		public float panLevel { get; set; } = 1;
		public AudioRolloffMode rolloffMode { get; set; }
		// No sound device: playing only records that the clip plays.
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip c) { }
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
	}
	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public int particleCount { get; private set; }
		public void ClearParticles() => particleCount = 0;
		public void Emit() { }
	}
}
