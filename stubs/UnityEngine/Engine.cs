/*
 * Stand-in for Unity's player loop, not an engine: it keeps the scene's objects, calls Awake,
 * OnEnable, Start, FixedUpdate, Update, LateUpdate, OnPostRender, OnGUI, OnDisable and OnDestroy,
 * runs coroutines and Invoke, destroys at the end of the frame and loads scenes with the builders
 * the host registered. These are the hooks the host and the tests drive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static int building;
		static int sceneToLoad = -1;
		public static int CurrentScene { get; private set; }

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		/// <summary>Registers the code that builds scene index, as Unity's build settings list it.</summary>
		public static void RegisterScene(int index, Action builder) { scenes[index] = builder; }

		/// <summary>
		/// Forgets every object, pending call and registration, as a new start of the program does;
		/// static fields of the game are not touched.
		/// </summary>
		public static void Reset() {
			foreach (GameObject go in AllObjects()) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			roots.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			scenes.Clear();
			Resources.assets.Clear();
			Input.Reset();
			Time.Reset();
			building = 0;
			sceneToLoad = -1;
		}

		/// <summary>
		/// Runs build with Awake and OnEnable held back until it ends, as a scene or a prefab is
		/// deserialized before its scripts wake.
		/// </summary>
		public static void Build(Action build) {
			building++;
			try {
				build();
			} finally {
				building--;
			}
			if (building == 0) WakePending();
		}

		/// <summary>Builds scene index now, destroying what DontDestroyOnLoad did not keep.</summary>
		public static void LoadScene(int index) {
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
			foreach (GameObject go in roots.ToArray())
				if (!go.keep) DestroyNow(go);
			CurrentScene = index;
			Build(scenes[index]);
		}
		internal static void RequestScene(int index) { sceneToLoad = index; }

		public static IEnumerable<GameObject> AllObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in roots.ToArray()) AddTree(go, list);
			return list;
		}
		static void AddTree(GameObject go, List<GameObject> list) {
			if (go.destroyed || go.isAsset) return;
			list.Add(go);
			foreach (Transform c in go.transform.children.ToArray()) AddTree(c.gameObject, list);
		}

		internal static Transform NewTransform(GameObject go) {
			Transform t = new Transform();
			t.Attach(go);
			return t;
		}
		internal static void Register(GameObject go) { roots.Add(go); }

		// ---- life cycle ----

		internal static void ComponentAdded(Component c) {
			Behaviour b = c as Behaviour;
			if (b == null) return;
			if (building > 0) {
				pendingAwake.Add(b);
				return;
			}
			if (b.gameObject.activeInHierarchy) Wake(b);
		}

		static void WakePending() {
			List<Behaviour> list = new List<Behaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (Behaviour b in list)
				if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b) {
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null && !m.awoken) {
				m.awoken = true;
				Call(m, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static List<Behaviour> ActiveBehaviours(GameObject go) {
			return go.GetComponentsInChildren<Behaviour>(true).Where(b => b.isActiveAndEnabled).ToList();
		}

		internal static void ActivationChanged(GameObject go, List<Behaviour> before) {
			if (building > 0) return;
			foreach (Behaviour b in before)
				if (!b.isActiveAndEnabled) {
					Call(b, "OnDisable");
					if (b is MonoBehaviour m) StopCoroutines(m);
				}
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
				if (b.gameObject.activeInHierarchy && !before.Contains(b)) {
					if (b is MonoBehaviour m && !m.awoken) Wake(b);
					else if (b.isActiveAndEnabled) Call(b, "OnEnable");
				}
		}

		internal static void EnabledChanged(Behaviour b, bool wasActive) {
			if (building > 0) return;
			if (wasActive && !b.isActiveAndEnabled) Call(b, "OnDisable");
			else if (!wasActive && b.isActiveAndEnabled) {
				if (b is MonoBehaviour m && !m.awoken) Wake(b);
				else Call(b, "OnEnable");
			}
		}

		static void StopCoroutines(MonoBehaviour m) {
			foreach (Coroutine c in m.coroutines) c.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				else roots.Remove(go);
				return;
			}
			Behaviour b = obj as Behaviour;
			if (b != null) {
				if (b.isActiveAndEnabled) Call(b, "OnDisable");
				if (!(b is MonoBehaviour m) || m.awoken) Call(b, "OnDestroy");
				if (b is MonoBehaviour mb) StopCoroutines(mb);
			}
			obj.destroyed = true;
			if (obj is Component comp && comp.gameObject != null) comp.gameObject.components.Remove(comp);
		}

		// ---- reflection calls ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(object target, string name) {
			string key = target.GetType().FullName + "." + name;
			MethodInfo mi;
			if (!methodCache.TryGetValue(key, out mi)) {
				for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
					mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methodCache[key] = mi;
			}
			return mi;
		}

		/// <summary>
		/// Calls a message method such as Update on a script if it has one. As in Unity, an
		/// exception is logged and the frame goes on with the other scripts.
		/// </summary>
		internal static void Call(Behaviour b, string name) {
			MethodInfo mi = FindMethod(b, name);
			if (mi == null) return;
			object result;
			try {
				result = mi.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return;
			}
			// Start may be a coroutine, as in Unity.
			if (result is IEnumerator routine && b is MonoBehaviour m) StartCoroutine(m, routine, null);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the coroutine up to its next yield that has to wait.</summary>
		static void Advance(Coroutine c) {
			while (!c.done && c.stack.Count > 0) {
				if (c.owner.destroyed) { c.done = true; break; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					break;
				}
				if (!more) {
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w) c.waitingFor = Time.time + w.seconds;
				else c.waitingFor = y;
				return;
			}
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		static void ResumeCoroutines(Func<object, bool> ready) {
			foreach (MonoBehaviour m in Behaviours().OfType<MonoBehaviour>().ToList())
				foreach (Coroutine c in m.coroutines.ToArray()) {
					if (c.done || !m.gameObject.activeInHierarchy) continue;
					if (ready(c.waitingFor)) Advance(c);
				}
		}

		internal static void Invoke(MonoBehaviour target, string method, float time) {
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time });
		}

		static List<Behaviour> Behaviours() {
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Behaviour b && b.enabled && !b.destroyed) list.Add(b);
			return list;
		}

		static void CallAll(string name) {
			foreach (Behaviour b in Behaviours())
				if (b.isActiveAndEnabled) Call(b, name);
		}

		// ---- the frame ----

		/// <summary>Runs one frame: input, Start, FixedUpdate, Update, coroutines, rendering calls, destroys and a scene load.</summary>
		public static void Frame() {
			Input.NextFrame();
			foreach (Behaviour b in Behaviours())
				if (b is MonoBehaviour m && !m.started && b.isActiveAndEnabled) {
					m.started = true;
					Call(m, "Start");
				}
			// FixedUpdate runs exactly once per Frame here, however far Time advances, while Unity
			// runs it on a fixed timestep, zero or more times per frame. Coroutines waiting on
			// WaitForFixedUpdate are stepped on the same single pass.
			CallAll("FixedUpdate");
			ResumeCoroutines(y => y is WaitForFixedUpdate);
			CallAll("Update");
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time).ToList()) {
				invokes.Remove(i);
				if (!i.target.destroyed) Call(i.target, i.method);
			}
			ResumeCoroutines(y => y == null || (y is float t && t <= Time.time) || (y is Coroutine c && c.done)
				|| !(y is float || y is Coroutine || y is WaitForFixedUpdate || y is WaitForEndOfFrame));
			CallAll("LateUpdate");
			foreach (Behaviour b in Behaviours())
				if (b.GetComponent<Camera>() != null && b.isActiveAndEnabled) Call(b, "OnPostRender");
			GUI.BeginFrame();
			// OnGUI is called once per frame here, while Unity calls it once for each GUI event,
			// which is usually more than once per frame.
			CallAll("OnGUI");
			ResumeCoroutines(y => y is WaitForEndOfFrame);
			foreach (KeyValuePair<Object, float> d in destroyQueue.Where(d => d.Value <= Time.time).ToList()) {
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (sceneToLoad >= 0) {
				int s = sceneToLoad;
				sceneToLoad = -1;
				LoadScene(s);
			}
			Time.Advance();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		// ---- Instantiate ----

		/// <summary>
		/// An asset is built anew by its factory; a scene object is copied component by component,
		/// with references inside the copied tree pointed at the copies, as Unity does.
		/// </summary>
		internal static GameObject Clone(GameObject original, Transform parent, Vector3? position = null, Quaternion? rotation = null) {
			GameObject go = null;
			Build(() => {
				if (original.factory != null) {
					go = original.factory();
				} else {
					Dictionary<object, object> map = new Dictionary<object, object>();
					go = CopyTree(original, null, map);
					foreach (object copy in map.Values) if (copy is Component c && !(c is Transform)) Remap(c, map);
				}
				// A copy built by a factory keeps its own name when that name differs from the
				// original's, so "(Clone)" is not added. Unity always names the copy after the
				// original plus "(Clone)".
				if (go.name == original.name) go.name = original.name + "(Clone)";
				if (parent != null) go.transform.SetParent(parent, false);
				if (position.HasValue) go.transform.position = position.Value;
				if (rotation.HasValue) go.transform.rotation = rotation.Value;
			});
			return go;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components) {
				Component copy = go.AddComponent(c.GetType());
				// Only fields declared below MonoBehaviour, Behaviour and Component are copied, so
				// enabled is not copied and a copy of a disabled script starts enabled, while
				// Unity keeps the enabled state. Private fields without SerializeField are copied
				// too, whereas Unity leaves them at their initial values.
				foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(copy, f.GetValue(c));
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type t) {
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void Remap(Component c, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(c.GetType())) {
				object v = f.GetValue(c);
				if (v != null && map.TryGetValue(v, out object m)) f.SetValue(c, m);
				else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
					Array copy = (Array)a.Clone();
					for (int i = 0; i < copy.Length; i++)
						if (copy.GetValue(i) != null && map.TryGetValue(copy.GetValue(i), out object e)) copy.SetValue(e, i);
					f.SetValue(c, copy);
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame, as Unity does.</summary>
		public static void LoadScene(int sceneBuildIndex) { UnityEngine.Engine.RequestScene(sceneBuildIndex); }
	}
}
