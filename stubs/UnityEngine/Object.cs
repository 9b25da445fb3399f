/*
 * Stand-in for Unity's object model (not the engine): Object, GameObject, Component, Behaviour and
 * MonoBehaviour, with names, active flags, components, Find, Instantiate, Destroy at the end of the
 * frame and DontDestroyOnLoad. A destroyed object compares equal to null, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy) {
					if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		/// <summary>
		/// worldPositionStays is ignored, and the copy is always parented with its local position
		/// kept, which Unity does only when that argument is false.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) {
			GameObject go = Engine.Clone(original as GameObject ?? ((Component)original).gameObject, parent);
			// For a component original, this returns the first component of that type on the copy,
			// which is not the matching one when the object has several. Unity returns the copy of
			// the given component itself.
			return original is Component ? go.GetComponent(original.GetType()) : go;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Instantiate(original, position, rotation, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
			GameObject go = Engine.Clone(original as GameObject ?? ((Component)original).gameObject, parent, position, rotation);
			return original is Component ? go.GetComponent(original.GetType()) : go;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return (T)Instantiate((Object)original, position, rotation, parent);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keep;
		// Assets registered as Resources are built anew by their factory when instantiated.
		internal Func<GameObject> factory;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = Engine.NewTransform(this);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy {
			get { return !destroyed && !isAsset && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (value == activeSelfFlag) return;
			List<Behaviour> before = Engine.ActiveBehaviours(this);
			activeSelfFlag = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type == typeof(RectTransform) && !(transform is RectTransform)) {
					// A UI object's transform: the RectTransform takes the place of the plain one.
					Transform old = transform;
					RectTransform rt = new RectTransform();
					rt.Attach(this);
					rt.localPosition = old.localPosition;
					rt.localRotation = old.localRotation;
					rt.localScale = old.localScale;
					transform = rt;
					if (old.parentT != null) {
						rt.parentT = old.parentT;
						old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
					}
					foreach (Transform child in old.children) {
						child.parentT = rt;
						rt.children.Add(child);
					}
				}
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			if (type.IsInstanceOfType(transform)) return transform;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy && !go.isAsset)) return;
			if (go.transform is T t) list.Add(t);
			foreach (Component c in go.components)
				if (c is T tc && !c.destroyed) list.Add(tc);
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name) {
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.AllObjects()) {
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) {
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		internal virtual void Attach(GameObject go) { gameObject = go; }
		/// <summary>As in Unity, a component's name is its object's.</summary>
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (value == enabledFlag) return;
				bool wasActive = isActiveAndEnabled;
				enabledFlag = value;
				Engine.EnabledChanged(this, wasActive);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal object waitingFor;
		internal bool done;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			IEnumerator routine = (IEnumerator)Engine.FindMethod(this, methodName).Invoke(this, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
		}

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
