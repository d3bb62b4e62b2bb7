// Stand-in for the Unity engine: physics, camera, renderers, audio, input, prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || !go.activeInHierarchy || !bounds.Hit(ray, out var d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => new Bounds(transform.position + center, size);
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		/// <summary>
		/// Takes the first live, active camera, unlike Unity, which looks for the camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => Host.comps.OfType<Camera>().FirstOrDefault(c => !c.dead && c.isActiveAndEnabled);
		Vector3 P => transform.position;
		float H => orthographicSize * 2;
		float W => H * 1920 / 1080;
		/// <summary>
		/// The screen is fixed at 1920 by 1080 and rays always point along +z, whatever the
		/// camera's rotation; Unity uses the real screen size and the camera's projection.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(P.x + (p.x / 1920 - .5f) * W, P.y + (p.y / 1080 - .5f) * H, P.z), new Vector3(0, 0, 1));
		public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3((p.x - P.x) / W + .5f, (p.y - P.y) / H + .5f, p.z - P.z);
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * 1920, v.y * 1080, v.z); }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public sealed class TrailRenderer : Renderer { }
	public class Material : Object { }
	public class Sprite : Object { }
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake = true;
		void Start() { if (playOnAwake) Play(); }
		public void Play() => PlayOneShot(clip);
		public void Stop() { if (clip && isActiveAndEnabled) Console.WriteLine("stop " + clip.name); }
		/// <summary>
		/// Only writes the clip name to the console; no audio plays, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { if (clip && isActiveAndEnabled) Console.WriteLine("sound " + clip.name); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public static class Input
	{
		internal static Vector3 pos, np; internal static bool held, down, up, nd, nu;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nk = new HashSet<KeyCode>();
		public static Vector3 mousePosition => pos;
		public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// Only button 0 is tracked here; other buttons always read false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		internal static void Begin()
		{
			pos = np; down = nd; up = nu; held = (held || nd) && !nu; nd = nu = false;
			var k = keys; keys = nk; nk = k;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> d = new Dictionary<string, string>();
		static string Fn => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		internal static void Load() => d = File.Exists(Fn) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Fn)) : new Dictionary<string, string>();
		/// <summary>
		/// Rewrites the JSON file on every set, while Unity writes prefs to disk only on Save or
		/// quit.
		/// </summary>
		static void Set(string k, string v) { d[k] = v; Save(); }
		static string Get(string k, char t) => d.TryGetValue(k, out var v) && v[0] == t ? v.Substring(1) : null;
		public static void Save() => File.WriteAllText(Fn, JsonSerializer.Serialize(d));
		public static bool HasKey(string key) => d.ContainsKey(key);
		public static void DeleteKey(string key) { if (d.Remove(key)) Save(); }
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, F.I) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => Set(key, "i" + value);
		public static void SetFloat(string key, float value) => Set(key, "f" + value.ToString("R", F.I));
		public static void SetString(string key, string value) => Set(key, "s" + value);
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
		public static string streamingAssetsPath => AppContext.BaseDirectory + "StreamingAssets";
	}

	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
}
