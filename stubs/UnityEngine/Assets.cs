// Stand-in for the Unity engine: assets (Resources, TextAsset, textures, fonts, materials), plain render and
// animation components that keep state and draw nothing, WWW, and the Android bridge that answers nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_bytes; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	// Art is a blank placeholder known by its name.
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Font : Object { }
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public void CopyPropertiesFromMaterial(Material mat) { shader = mat.shader; color = mat.color; mainTexture = mat.mainTexture; }
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material((Shader)null);
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; private set; }
		public float endWidth { get; private set; }
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}


	// A camera renders nothing; it maps points between world and screen by its orthographic size, as a 2D UI camera does.
	public class Camera : Behaviour
	{
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; } = true;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		// The viewport rect in screen pixels.
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public class AudioClip : Object { }

	// An audio source plays nothing: it keeps the clip, volume and loop it was told to play.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public void Play() { }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal int m_nameHash, m_tagHash;
		internal float m_normalizedTime;
		public int tagHash { get { return m_tagHash; } }
		public float normalizedTime { get { return m_normalizedTime; } }
	}

	// An animator plays no clips: it keeps its parameters and the state it was told to play.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
		AnimatorStateInfo m_state;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public static int StringToHash(string name) { return name == null ? 0 : name.Aggregate(17, (h, c) => unchecked(h * 31 + c)); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_state; }
		public bool IsInTransition(int layerIndex) { return false; }
		public bool IsParameterControlledByCurve(int id) { return false; }
		public bool IsParameterControlledByCurve(string name) { return false; }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_state = new AnimatorStateInfo { m_nameHash = stateNameHash, m_tagHash = stateNameHash, m_normalizedTime = Math.Max(0f, normalizedTime) };
		}
		public void SetInteger(int id, int value) { m_parameters[id] = value; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string animation) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}


	public class GUIStyle
	{
	}

	public static class Resources
	{
		/// <summary>The folder Unity's Assets/Resources stands for: Resources/ next to the program.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, GameObject> s_building = new Dictionary<string, GameObject>();
		static readonly string[] s_textExtensions = { ".txt", ".csv", ".bytes", ".xml", ".tab", ".json" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			if (s_loaded.TryGetValue(key, out Object cached) && cached) return cached;
			// A view that refers back to one being built (a slot whose popup holds slots) gets that prefab, as in Unity.
			if (s_building.TryGetValue(path, out GameObject building))
				return systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? building : building.GetComponent(systemTypeInstance);
			Object asset = LoadAsset(path, systemTypeInstance);
			if (asset != null)
			{
				asset.name = Path.GetFileName(path);
				s_loaded[key] = asset;
			}
			return asset;
		}

		/// <summary>Forgets the loaded assets, so the next load reads the files again.</summary>
		public static void UnloadUnusedAssets() { s_loaded.Clear(); }

		static string FindFile(string path, IEnumerable<string> extensions)
		{
			foreach (string ext in extensions)
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		static Object LoadAsset(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				string file = FindFile(path, s_textExtensions);
				return file == null ? null : new TextAsset(File.ReadAllBytes(file));
			}
			if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Font) || type == typeof(Material) || type == typeof(AudioClip))
			{
				string file = FindFile(path, new[] { ".png", ".jpg", ".ttf", ".mat", ".mp3", ".ogg", ".wav" });
				return file == null ? null : (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			}
			string json = FindFile(path, new[] { ".json" });
			if (json != null)
			{
				string text = File.ReadAllText(json);
				if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					GameObject view;
					try { view = ViewLoader.Build(text, root => s_building[path] = root); }
					finally { s_building.Remove(path); }
					if (type == typeof(Object) || type == typeof(GameObject)) return view;
					return view.GetComponent(type);
				}
				return (Object)Newtonsoft.Json.JsonConvert.DeserializeObject(text, type);
			}
			if (type == typeof(Object))
			{
				string file = FindFile(path, s_textExtensions);
				if (file != null) return new TextAsset(File.ReadAllBytes(file));
				if (FindFile(path, new[] { ".png", ".jpg" }) != null) return new Texture2D();
				if (FindFile(path, new[] { ".ttf" }) != null) return new Font();
			}
			return null;
		}
	}

	// A web request. Only this machine is reached: a URL whose host is not a loopback address is answered with
	// an error and nothing is sent.
	public class WWW : IDisposable
	{
		/// <summary>Host name (or host:port) to "host:port" on this machine: where the hosts that the game names are
		/// answered here, from the setting otherdata/config/webhosts (read at the first request; tests may set entries).</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		static bool s_hostsRead;
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];

		public string url { get; }
		public string error { get; private set; }
		public bool isDone { get { return m_task.IsCompleted; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public byte[] bytes { get { return m_bytes; } }
		/// <summary>The answer's headers; "STATUS" holds its status line.</summary>
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, (Hashtable)null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			m_task = Send(url, postData, headers);
		}

		// The address a URL is sent to, or null where it would leave this machine.
		static Uri Route(string url)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
			ReadHosts();
			var builder = new UriBuilder(uri);
			if (HostMap.TryGetValue(uri.Authority, out string to) || HostMap.TryGetValue(uri.Host, out to))
			{
				string[] parts = to.Split(':');
				builder.Host = parts[0];
				if (parts.Length > 1) builder.Port = int.Parse(parts[1]);
			}
			return IPAddress.TryParse(builder.Host, out IPAddress ip) && IPAddress.IsLoopback(ip) || builder.Host == "localhost" ? builder.Uri : null;
		}

		// The setting's entries, once; an entry set before (by a test) stays.
		static void ReadHosts()
		{
			lock (HostMap)
			{
				if (s_hostsRead) return;
				s_hostsRead = true;
				if (!(Resources.Load("otherdata/config/webhosts", typeof(TextAsset)) is TextAsset setting)) return;
				foreach (var entry in Newtonsoft.Json.Linq.JObject.Parse(setting.text).Properties())
					if (!HostMap.ContainsKey(entry.Name)) HostMap[entry.Name] = (string)entry.Value;
			}
		}

		async Task Send(string address, byte[] postData, Hashtable headers)
		{
			Uri target = Route(address);
			if (target == null) { error = "Couldn't resolve host: not on this machine"; return; }
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (DictionaryEntry h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
				HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false);
				m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				var answer = new Dictionary<string, string> { ["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase };
				foreach (var h in response.Headers) answer[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				responseHeaders = answer;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}

		public void Dispose() { }
	}

	// The Android bridge: there is no Java runtime here, so calls reach nothing and answer default values.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		// An object field answers a bridge object that itself reaches nothing, so calls through it run.
		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace Mono.Xml
{
	// Unity's small XML reader; the game names its namespace but parses no XML with it.
	public class SecurityParser
	{
	}
}
