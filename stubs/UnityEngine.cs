// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): only the members that the game's scripts call. host/ drives it through Engine.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion { public static Quaternion identity; }
	public struct Color { public static Color black; }
	public struct Rect { public Rect(float x, float y, float width, float height) { } }
	public enum KeyCode { Escape }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { RGB24 }

	public static class Mathf
	{
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		/// <summary>
		/// Always the fixed step of 0.05 seconds, whereas Unity gives the real length of the last
		/// frame.
		/// </summary>
		public static float deltaTime => Engine.step;
	}

	public static class Input
	{
		/// <summary>
		/// The key is ignored, so any key reads Engine.escape, whereas Unity checks the key that is
		/// asked for.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => Engine.escape;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 360 by 640 and writable, whereas Unity reports the real screen.
		/// </summary>
		public static int width = 360, height = 640;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// A random id kept in the data folder, so each data folder counts as a new device;
				// Unity derives the id from the device.
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path);
			}
		}
	}

	public static class Application
	{
		public static string persistentDataPath, loadedLevelName;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) => Engine.Load(name);
		public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
		public static void Quit() { Console.WriteLine("[quit]"); Environment.Exit(0); }
	}

	/// <summary>Ints and strings kept in a JSON file in the data folder, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string File => Path.Combine(Application.persistentDataPath, "prefs.json");
		static Dictionary<string, object> Prefs => prefs ??= System.IO.File.Exists(File)
			? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
				.ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString())
			: new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key) => Prefs.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs));
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b && this == b;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Takes effect at once, whereas Unity destroys objects at the end of the current frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			o.destroyed = true;
			if (o is Component c) c.gameObject.components.Remove(c);
			if (o is not GameObject g) return;
			foreach (var k in g.components) k.destroyed = true;
			foreach (var child in g.transform.children.ToList()) Destroy(child.gameObject);
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			Engine.roots.Remove(g);
		}

		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

		/// <summary>
		/// The rotation is ignored and only a GameObject may be passed, whereas Unity also accepts
		/// a component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = Engine.Copy((GameObject)original);
			copy.transform.position = position;
			Engine.Wake(copy);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal bool self = true, kept;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, whereas Unity gives a plain Transform to an
			// object that is not UI.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Sends no OnEnable or OnDisable, unlike Unity; only Awake is sent, through Wake.
		/// </summary>
		public void SetActive(bool value)
		{
			self = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() =>
			Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		internal Component Copy(GameObject to)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = to;
			return c;
		}
	}

	public class Transform : Component
	{
		public Vector3 position, localScale = new Vector3(1, 1, 1);
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		/// <summary>
		/// Unity accepts null to make the object a root and by default keeps its world position;
		/// here p must not be null, and position is left as it is.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (parent == null) Engine.roots.Remove(gameObject);
			else parent.children.Remove(this);
			parent = p;
			p.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, sizeDelta;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => Engine.After(this, time, () => Send(methodName), methodName);
		public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == (Object)this && t.name == methodName);

		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Engine.Routine { owner = this };
			r.stack.Push(routine);
			Engine.routines.Add(r);
			Engine.Step(r);
		}

		// Only a coroutine started by name stops by name, and the game starts none by name.
		public void StopCoroutine(string methodName) { }

		internal void Send(string message) => GetType()
			.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
			?.Invoke(this, null);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>
		/// Only text assets: any other T gives null, and a missing Resources/NAME.json file throws,
		/// whereas Unity returns null.
		/// </summary>
		public static T Load<T>(string name) where T : Object =>
			new TextAsset { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json")) } as T;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		bool playing;
		public void Play() { playing = true; Console.WriteLine("[sound] play " + clip.name); }
		public void Stop() { if (playing) Console.WriteLine("[sound] stop " + clip.name); playing = false; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Blank: ReadPixels reads nothing, and EncodeToPNG makes a black PNG of the texture's size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		public byte[] EncodeToPNG()
		{
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[(width * 3 + 1) * height]);
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 2;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var b = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
			data.CopyTo(b, 8);
			uint crc = ~0u;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
			}
			BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
			png.Write(b);
		}
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The texture, rect and pivot are ignored, and the sprite is empty.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
	}

	/// <summary>Makes its request when it is constructed, synchronously, through one HttpClient (which honours http_proxy).</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "", error;

		public WWW(string url, byte[] postData = null)
		{
			try
			{
				var response = (postData == null ? client.GetAsync(url) : client.PostAsync(url, new ByteArrayContent(postData))).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		/// <summary>
		/// Always a blank 100 by 100 texture, whatever was downloaded, whereas Unity decodes the
		/// response into the image.
		/// </summary>
		public Texture2D texture => new Texture2D(100, 100);
	}

	/// <summary>The engine's loop, run by the host: scenes, frames in fixed steps, timers, coroutines.</summary>
	public static class Engine
	{
		public const float step = 0.05f;
		public static readonly List<GameObject> roots = new List<GameObject>();
		public static Action<string> buildScene;
		public static bool escape;
		internal static double now;
		static int frame;
		static bool loading;

		internal class Timer { public Object owner; public double at; public Action act; public string name; }
		internal class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public double wake; public int frame; }
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Routine> routines = new List<Routine>();

		public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);
		public static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		public static void After(Object owner, double delay, Action act, string name = null) =>
			timers.Add(new Timer { owner = owner, at = now + delay, act = act, name = name });

		/// <summary>Runs game code as the engine does: an exception is logged and the game goes on.</summary>
		public static bool Safe(Action act)
		{
			try { act(); return true; }
			catch (Exception e) { Console.Error.WriteLine("exception: " + (e is TargetInvocationException ? e.InnerException : e)); }
			return false;
		}

		internal static void Load(string name)
		{
			foreach (var g in roots.ToList()) if (!g.kept) Object.Destroy(g);
			Application.loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			loading = true;
			buildScene(name);
			loading = false;
			foreach (var g in roots.ToList()) Wake(g);
		}

		/// <summary>Awake for each behaviour in an active object that has not had it yet; held back while a scene is built.</summary>
		internal static void Wake(GameObject g)
		{
			if (loading || !g.activeInHierarchy) return;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken) { b.awoken = true; Safe(() => b.Send("Awake")); }
			foreach (var child in g.transform.children.ToList()) Wake(child.gameObject);
		}

		internal static GameObject Copy(GameObject original)
		{
			var copy = new GameObject(original.name) { self = original.self };
			copy.components = original.components.Select(c => c.Copy(copy)).ToList();
			copy.transform = (Transform)copy.components[0];
			copy.transform.parent = null;
			copy.transform.children = new List<Transform>();
			foreach (var b in copy.components.OfType<MonoBehaviour>()) b.awoken = b.started = false;
			foreach (var child in original.transform.children) Copy(child.gameObject).transform.SetParent(copy.transform);
			return copy;
		}

		public static void Frame()
		{
			frame++;
			now += step;
			var live = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
			foreach (var b in live) if (b && !b.started) { b.started = true; Safe(() => b.Send("Start")); }
			foreach (var b in live) if (b && b.gameObject.activeInHierarchy) Safe(() => b.Send("Update"));
			foreach (var t in timers.Where(t => t.at <= now + 1e-6).ToList())
			{
				timers.Remove(t);
				if (t.owner) Safe(t.act);
			}
			foreach (var r in routines.ToList())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.wake <= now + 1e-6 && r.frame < frame) Step(r);
			}
		}

		/// <summary>Runs a coroutine to its next yield: null, WaitForEndOfFrame and a finished WWW resume next frame.</summary>
		internal static void Step(Routine r)
		{
			r.frame = frame;
			if (!Safe(() =>
			{
				while (r.stack.Count > 0)
				{
					var e = r.stack.Peek();
					if (!e.MoveNext()) { r.stack.Pop(); continue; }
					if (e.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
					// WaitForEndOfFrame waits until the next frame here, whereas Unity resumes the
					// coroutine at the end of the same frame.
					r.wake = now + (e.Current is WaitForSeconds w ? w.seconds : 0);
					return;
				}
			})) r.stack.Clear();
			if (r.stack.Count == 0) routines.Remove(r);
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action listeners;
		public void AddListener(Action listener) => listeners += listener;
		public void Invoke() => listeners?.Invoke();
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text = ""; }
	public class Image : Component { public Sprite sprite; }
	public class Button : Component { public bool interactable = true; public UnityEvent onClick = new UnityEvent(); }
	public class InputField : Component { public string text = ""; public UnityEvent onEndEdit = new UnityEvent(); }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject;
	}
}

namespace UnityEngine.SceneManagement
{
	// The game only names this namespace; it calls nothing in it.
	public static class SceneManager { }
}
