// Stand-in for the Unity engine: textures, materials, sounds, animations, renderers and the
// Resources folder, which serves what the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Assets exist only as plain objects that the host registers in Resources.assets, so nothing
	/// is read from disk, and sounds are printed to the console with their volume instead of being
	/// played.
	/// </summary>
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
	}

	public class Renderer : Component
	{
		Material instance;
		public Material sharedMaterial;
		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get { if (instance == null && sharedMaterial != null) instance = new Material(sharedMaterial); return instance; }
			set { instance = value; }
		}
		/// <summary>A unit cube mesh: centred on the transform, sized by its scale.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		internal override void CopyFrom(Component source) { sharedMaterial = ((Renderer)source).sharedMaterial; }
	}

	public class SkinnedMeshRenderer : Renderer { }
	public class Collider : Component { }
	public class ParticleSystem : Component { }

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play() { if (clip) Sound(clip, volume); }
		public void PlayOneShot(AudioClip clip) { if (clip) Sound(clip, volume); }
		/// <summary>
		/// Prints like the other play calls instead of spawning a temporary object, and the
		/// position is ignored.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip) Sound(clip, volume); }
		static void Sound(AudioClip clip, float volume) { Console.WriteLine("sound: " + clip.name + " volume " + volume.ToString("0.00")); }
		internal override void CopyFrom(Component source) { AudioSource s = (AudioSource)source; clip = s.clip; volume = s.volume; loop = s.loop; }
	}

	public enum WrapMode { Default, Once, Loop, ClampForever }
	public enum PlayMode { StopSameLayer, StopAll }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public int layer;
		public float speed = 1f, normalizedTime;
		public WrapMode wrapMode;
		public bool enabled;
		public static implicit operator bool(AnimationState state) { return state != null; }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { AnimationState s; states.TryGetValue(name, out s); return s; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.name = newName;
			states[newName] = s;
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState other in states.Values)
				if (mode == PlayMode.StopAll || other.layer == s.layer) other.enabled = false;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// Switches at once; the fade length is ignored, unlike Unity, which blends.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		/// <summary>Clips have no length here, so the current one never ends and a queued one never starts.</summary>
		public void PlayQueued(string animation) { }

		internal override void CopyFrom(Component source)
		{
			foreach (AnimationState s in ((Animation)source).states.Values) AddClip(null, s.name);
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> kv in assets)
				if (kv.Key.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(kv.Value)) found.Add(kv.Value);
			return found.ToArray();
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				// The first enabled camera on an active object wins, whereas Unity looks for the
				// camera tagged MainCamera.
				foreach (GameObject go in PlayerLoop.scene)
				{
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / p.z / (tanHalf * aspect) + 1f) * 0.5f, (p.y / p.z / tanHalf + 1f) * 0.5f, p.z);
		}

		/// <summary>A point in screen pixels (y up) at z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float vx = (position.x / Screen.width - rect.x) / rect.width, vy = (position.y / Screen.height - rect.y) / rect.height;
			Vector3 local = new Vector3((vx * 2f - 1f) * tanHalf * aspect, (vy * 2f - 1f) * tanHalf, 1f) * position.z;
			return transform.position + transform.rotation * local;
		}
	}
}
