/*
 * Stand-ins for Unity's runtime services: Time (a fixed step a frame), Input (set by the host or a
 * test for the next frames), Screen, Application, Cursor, PlayerPrefs (kept in a file under
 * Application.persistentDataPath), Resources (assets the host registers), Debug and the phone side
 * (AndroidJavaClass, which only logs what it is asked).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public const float Step = 0.02f;
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get { return Step * timeScale; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static int frameCount { get; private set; }
		internal static void Advance() {
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = 0; timeScale = 1; frameCount = 0; }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Minus, Plus, Equals, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
		LeftAlt, RightAlt, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>
	/// Keys and buttons are held for a number of frames; GetKeyDown and GetButtonDown are true on
	/// the first frame of a hold. Mouse button 0 and 1 are the Fire1 and Fire2 buttons.
	/// </summary>
	public static class Input
	{
		static readonly Dictionary<string, int> holds = new Dictionary<string, int>();
		static HashSet<string> now = new HashSet<string>(), before = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
		static readonly HashSet<int> lifted = new HashSet<int>();
		static Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();
		static Touch[] current = new Touch[0];
		public static Vector3 mousePosition;

		public static void Hold(KeyCode key, int frames = 1) { holds["key:" + key] = frames; }
		public static void HoldButton(string button, int frames = 1) { holds["button:" + button] = frames; }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		/// <summary>A finger put down, or moved when it is down already.</summary>
		public static void SetTouch(int fingerId, float x, float y) { fingers[fingerId] = new Vector2(x, y); lifted.Remove(fingerId); }
		public static void ReleaseTouch(int fingerId) { if (fingers.Remove(fingerId)) lifted.Add(fingerId); }

		internal static void Reset() {
			holds.Clear(); now.Clear(); before.Clear(); axes.Clear(); fingers.Clear(); lifted.Clear();
			lastFingers.Clear(); current = new Touch[0]; mousePosition = Vector3.zero;
		}

		internal static void NextFrame() {
			before = now;
			now = new HashSet<string>(holds.Where(h => h.Value > 0).Select(h => h.Key));
			foreach (string k in holds.Keys.ToList()) {
				holds[k]--;
				if (holds[k] <= 0) holds.Remove(k);
			}
			List<Touch> list = new List<Touch>();
			foreach (KeyValuePair<int, Vector2> f in fingers) {
				Touch t = new Touch { fingerId = f.Key, position = f.Value };
				if (!lastFingers.ContainsKey(f.Key)) t.phase = TouchPhase.Began;
				else {
					t.deltaPosition = f.Value - lastFingers[f.Key];
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				list.Add(t);
			}
			foreach (int id in lifted)
				list.Add(new Touch { fingerId = id, position = lastFingers.ContainsKey(id) ? lastFingers[id] : Vector2.zero, phase = TouchPhase.Ended });
			lifted.Clear();
			lastFingers = new Dictionary<int, Vector2>(fingers);
			current = list.ToArray();
		}

		public static bool GetKey(KeyCode key) { return now.Contains("key:" + key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains("key:" + key) && !before.Contains("key:" + key); }
		public static bool GetButton(string name) { return now.Contains("button:" + name); }
		public static bool GetButtonDown(string name) { return now.Contains("button:" + name) && !before.Contains("button:" + name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetMouseButtonDown(int b) { return GetButtonDown("Fire" + (b + 1)); }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { English, Spanish, Portuguese, French, German, Italian, Russian, Chinese, Japanese, Unknown }

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
		public static bool quitRequested;
		/// <summary>The host sets it to the data folder; PlayerPrefs live there.</summary>
		public static string persistentDataPath {
			get { return dataPath; }
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		/// <summary>From the machine's locale, as Unity takes it from the system's: LANG es_ES.UTF-8 is Spanish, any other English.</summary>
		public static SystemLanguage systemLanguage {
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English; }
		}
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static void Quit() {
			quitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	/// <summary>Preferences in the file PlayerPrefs.txt under persistentDataPath, one "kind key value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(v => Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value)));
		}
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) {
			string v;
			return Values.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f) {
			string v;
			return Values.TryGetValue(key, out v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>Assets by path, registered by the host: a GameObject asset is built by its factory.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Registers a prefab: Load gives an asset that is not in the scene, and Instantiate of it
		/// builds a fresh copy with the factory.
		/// </summary>
		public static void Register(string path, Func<GameObject> factory) {
			GameObject asset = null;
			Engine.Build(() => {
				asset = factory();
				MarkAsset(asset);
				Engine.roots.Remove(asset);
			});
			asset.factory = factory;
			assets[path] = asset;
		}
		public static void Register(string path, Object asset) { assets[path] = asset; }
		static void MarkAsset(GameObject go) {
			go.isAsset = true;
			foreach (Transform t in go.transform.children) MarkAsset(t.gameObject);
		}

		public static Object Load(string path) {
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;
		/// <summary>Where the logs go; the host prints them, tests may collect them.</summary>
		public static Action<string> Sink = s => { };
		public static readonly List<string> Errors = new List<string>();
		public static void Log(object message) { Sink("" + message); }
		public static void LogError(object message) { Errors.Add("" + message); Sink("error: " + message); }
		public static void LogException(Exception e) { LogError(e); }
	}

	/// <summary>The phone side: ads, analytics, rating and sign-in calls are logged and do nothing else.</summary>
	public class AndroidJavaClass
	{
		public static readonly List<string> Calls = new List<string>();
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public void CallStatic(string methodName, params object[] args) {
			string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
			Calls.Add(call);
			Debug.Log("AndroidJavaClass " + call);
		}
	}
}
