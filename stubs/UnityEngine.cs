// Stand-in for the Unity engine: the members that src/ calls, and Engine, the host's hook that runs frames as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Engine {
		static List<MonoBehaviour> behaviours = new(), added = new();
		static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
		static List<(MonoBehaviour owner, string method, float due)> invokes = new();
		static float clock;

		internal static void Add(MonoBehaviour behaviour) => added.Add(behaviour);
		internal static object Call(MonoBehaviour behaviour, string method) =>
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) routines.Add((owner, routine));
		}
		internal static void Invoke(MonoBehaviour owner, string method, float seconds) => invokes.Add((owner, method, clock + seconds));

		public static void Frame(float seconds) {
			var waiting = routines.ToList();
			Time.deltaTime = seconds * Time.timeScale;
			Time.realtimeSinceStartup += seconds;
			clock += Time.deltaTime;
			var fresh = added.ToList();
			added.Clear();
			behaviours.AddRange(fresh);
			// Awake and Start run together at the next frame, even on inactive objects, unlike
			// Unity, which calls Awake inside AddComponent and holds both until the object is
			// active.
			fresh.ForEach(b => Call(b, "Awake"));
			fresh.ForEach(b => Call(b, "Start"));
			foreach (var b in behaviours.ToList())
				if (b.gameObject.activeInHierarchy) Call(b, "Update");
			// Routines advance even when their object is inactive, unlike Unity, where
			// deactivating a GameObject stops its coroutines.
			foreach (var r in waiting)
				if (!(r.routine.Current is WWW www && !www.isDone) && !r.routine.MoveNext()) routines.Remove(r);
			foreach (var i in invokes.Where(i => i.due <= clock).ToList()) {
				invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		public static void Quit() {
			behaviours.ForEach(b => Call(b, "OnDestroy"));
			behaviours.Clear();
			added.Clear();
			routines.Clear();
			invokes.Clear();
		}
	}

	public class MonoBehaviour {
		public GameObject gameObject;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void StartCoroutine(string method) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, method));
		public void Invoke(string method, float seconds) => Engine.Invoke(this, method, seconds);
	}

	public class GameObject {
		public string name;
		public GameObject parent;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
		List<MonoBehaviour> components = new();

		public GameObject(string name) { this.name = name; }
		public T AddComponent<T>() where T : MonoBehaviour, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			Engine.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Only the flag changes: unlike Unity, no OnEnable or OnDisable is called on the
		/// components.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
	}

	public enum KeyCode { P, Return, Backspace, Space, LeftControl }

	public static class Input {
		public static HashSet<KeyCode> down = new(), up = new();
		public static Dictionary<string, float> axes = new();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);
	}

	public static class Time {
		public static float deltaTime, timeScale = 1, realtimeSinceStartup;
	}

	// Kept in one plain text file, a "key<TAB>value" line each, read at first use and written on each set.
	public static class PlayerPrefs {
		static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PlayerPrefs.txt");
		static Dictionary<string, string> values;
		public static string file { get => path; set { path = value; values = null; } }
		static Dictionary<string, string> Values => values ??= File.Exists(path)
			? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Values.ContainsKey(key);
		/// <summary>
		/// A missing key throws here, unlike Unity's GetInt and GetFloat, which return 0.
		/// </summary>
		public static int GetInt(string key) => int.Parse(Values[key], CultureInfo.InvariantCulture);
		public static float GetFloat(string key) => float.Parse(Values[key], CultureInfo.InvariantCulture);
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		static void Set(string key, string value) {
			Values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, Values.Select(pair => pair.Key + "\t" + pair.Value));
		}
	}

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new();
		public void AddField(string name, string value) => fields.Add(new(name, value));
		public void AddField(string name, int value) => AddField(name, value.ToString(CultureInfo.InvariantCulture));
	}

	// A real HTTP request through HttpClient's default proxy: GET for a URL alone, POST of a form's fields.
	public class WWW {
		Task<string> answer;
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) { answer = Task.Run(() => Fetch(url, form)); }
		static async Task<string> Fetch(string url, WWWForm form) {
			try {
				var client = new HttpClient();
				var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				return await response.Content.ReadAsStringAsync();
			} catch (Exception) {
				return string.Empty;
			}
		}
		public bool isDone => answer.IsCompleted;
		public string text => answer.Result;
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public static Color white => new Color(1, 1, 1);
	}

	public static class Mathf {
		public static float Abs(float value) => Math.Abs(value);
		public static float Floor(float value) => MathF.Floor(value);
	}

	public static class AudioListener {
		public static float volume = 1;
	}
}
