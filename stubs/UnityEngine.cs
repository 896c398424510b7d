// Stand-in for the Unity engine (UnityEngine), the host program, which is not rebuilt here: only the
// members that the game's scripts and the host's part call. Frame.Step() plays the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Takes only a GameObject, so a component passed alone fails the cast here, where Unity
		/// would destroy just that component. OnDestroy is also called on components that were
		/// never woken, and no OnDisable runs first, unlike Unity.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			var go = (GameObject)obj;
			foreach (var c in go.GetComponentsInChildren<Component>(true))
				c.Call("OnDestroy");
			go.transform.parent = null;
			foreach (var g in go.GetComponentsInChildren<Transform>(true))
				GameObject.All.Remove(g.gameObject);
		}

		/// <summary>
		/// Includes components of inactive objects, which Unity's FindObjectsOfType leaves out.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.All.ToArray().SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal void Call(string message)
		{
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			All.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy)
				Enable(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy)
				found.AddRange(components.OfType<T>());
			foreach (var child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		/// <summary>Awake on first activation, then OnEnable; OnDisable on deactivation.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = true;
			var changed = GetComponentsInChildren<Component>();
			activeSelf = value;
			if (was == activeInHierarchy)
				return;
			foreach (var c in changed)
			{
				if (value)
					Enable(c);
				else
					c.Call("OnDisable");
			}
		}

		static void Enable(Component c)
		{
			var behaviour = c as MonoBehaviour;
			if (behaviour != null && !behaviour.awake)
			{
				behaviour.awake = true;
				c.Call("Awake");
			}
			c.Call("OnEnable");
		}
	}

	/// <summary>Stand-in only: the engine's frame loop, stepped by the host's part.</summary>
	public static class Frame
	{
		/// <summary>Start once, then Update and LateUpdate on active behaviours.</summary>
		public static void Step()
		{
			foreach (var b in Active().Where(b => !b.started))
			{
				b.started = true;
				b.Call("Start");
			}
			foreach (var b in Active())
				b.Call("Update");
			foreach (var b in Active())
				b.Call("LateUpdate");
		}

		static List<MonoBehaviour> Active()
		{
			return GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			// Reparenting only moves the child between lists; no OnEnable or OnDisable runs when
			// this changes activeInHierarchy, as it would in Unity.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float normalizedTime;
	}

	public class Animation : Component, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName }); }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		/// <summary>Rewinds the named state; false when there is none.</summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state != null)
				state.normalizedTime = 0f;
			return state != null;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D() { }
		/// <summary>
		/// Width and height are ignored; this texture has no size or pixels.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Mesh : Object { }
	public class TextAsset : Object { public string text; }
	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying only tells whether a clip was set when Play was called and stays true from
		/// then on; no sound plays.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Texture> textures;
		public Material() { textures = new Dictionary<string, Texture>(); }
		public Material(Material source) { name = source.name; textures = new Dictionary<string, Texture>(source.textures); }
		public bool HasProperty(string property) { return textures.ContainsKey(property); }
		public Texture GetTexture(string property) { return textures.GetValueOrDefault(property); }
		public void SetTexture(string property, Texture texture) { textures[property] = texture; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
	}

	public class MaterialPropertyBlock
	{
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public bool isEmpty { get { return textures.Count == 0; } }
		public void Clear() { textures.Clear(); }
		public void AddTexture(string property, Texture texture) { textures[property] = texture; }
		public Texture GetTexture(string property) { return textures.GetValueOrDefault(property); }
	}

	public class Renderer : Component
	{
		Dictionary<string, Texture> block = new Dictionary<string, Texture>();
		Material own;
		public Material sharedMaterial { get; set; }

		/// <summary>The renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				// The copy keeps the shared material's name, where Unity adds " (Instance)" to it.
				if (own == null && sharedMaterial != null)
					sharedMaterial = own = new Material(sharedMaterial);
				return own;
			}
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.textures = new Dictionary<string, Texture>(block); }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = new Dictionary<string, Texture>(properties.textures); }
	}

	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh; }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static bool isPlaying = true;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistentData");
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	/// <summary>Kept in memory.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static string GetString(string key, string defaultValue = "") { return values.GetValueOrDefault(key, defaultValue) as string; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return (int)values.GetValueOrDefault(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	/// <summary>Files under the build output's Resources/ folder, the kind given by the file's extension.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
		{
			{ ".txt", typeof(TextAsset) }, { ".yaml", typeof(TextAsset) }, { ".csv", typeof(TextAsset) },
			{ ".png", typeof(Texture2D) }, { ".mat", typeof(Material) }, { ".obj", typeof(Mesh) }, { ".wav", typeof(AudioClip) },
		};

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var full = Path.Combine(AppContext.BaseDirectory, "Resources") + "/" + path;
			var folder = Path.GetDirectoryName(full);
			var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			var kind = file == null ? null : kinds.GetValueOrDefault(Path.GetExtension(file));
			if (kind == null || !systemTypeInstance.IsAssignableFrom(kind))
				return null;
			var asset = (Object)Activator.CreateInstance(kind);
			asset.name = Path.GetFileNameWithoutExtension(file);
			if (asset is TextAsset text)
				text.text = File.ReadAllText(file);
			return asset;
		}

		/// <summary>
		/// Does nothing here; Unity unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>A GET request over HttpClient, which honours the standard proxy setting.</summary>
	public class WWW
	{
		readonly Task request;
		public string url { get; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			request = Get();
		}

		async Task Get()
		{
			try
			{
				using (var client = new HttpClient())
				using (var response = await client.GetAsync(url))
				{
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
}
