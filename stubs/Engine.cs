// Stand-in for the game engine's core (UnityEngine): objects, components, the transform tree,
// instantiation, the frame loop with its messages and coroutines, time, scenes, input, logging
// and the platform. Nothing is drawn; the host (example/) builds scenes in code and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public class MultilineAttribute : PropertyAttribute { public MultilineAttribute(int lines = 3) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class Object
	{
		static int nextId;
		[NonSerialized] int id = ++nextId;
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Engine.Clone(original, parent, worldPositionStays, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

		/// <summary>Happens at the end of the frame, after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj)
				Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
				go.transform.root.gameObject.m_Persistent = true;
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake or OnEnable runs on the new instance in this stub. Unity calls both from
		/// ScriptableObject.CreateInstance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)Activator.CreateInstance(typeof(T), true);
			Engine.FillDefaults(o, typeof(ScriptableObject), 0);
			return o;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_Active = true;
		[NonSerialized] internal bool m_Persistent;
		/// <summary>
		/// Any string is taken as a tag in this stub. Unity throws when a tag that is not defined
		/// in the project's tag list is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.roots.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
		}

		void Attach(Transform t)
		{
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Insert(0, t);
		}

		internal void MakeRect()
		{
			if (m_Transform is RectTransform)
				return;
			Transform old = m_Transform;
			RectTransform rect = new RectTransform { m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent, m_Children = old.m_Children };
			rect.m_GameObject = this;
			m_Components[m_Components.IndexOf(old)] = rect;
			m_Transform = rect;
			foreach (Transform c in rect.m_Children)
				c.m_Parent = rect;
			if ((object)old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
			old.m_Destroyed = true;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }
		/// <summary>Active in its scene, or, for a prefab, within the prefab itself.</summary>
		bool activeInPrefabOrScene
		{
			get
			{
				for (Transform t = m_Transform; t != null && t.m_GameObject != Engine.prefabRoot; t = t.m_Parent)
					if (!t.m_GameObject.m_Active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			bool was = activeInHierarchy;
			m_Active = value;
			Engine.Transit(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.type == typeof(RectTransform))
					MakeRect();
				else if (GetComponent(r.type) == null)
					AddComponent(r.type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			Engine.FillDefaults(c, typeof(Component), 0);
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
				Engine.behaviours.Add(mb);
			if (!Engine.building && activeInHierarchy)
				Engine.AwakeAndEnable(c);
			return c;
		}

		public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) return t; return default(T); }
		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInPrefabOrScene)
				return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Collect(child.m_GameObject, includeInactive, list);
		}
		/// <summary>
		/// Inactive objects are searched too in this stub. Unity's GetComponentInParent without
		/// includeInactive returns components only from active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		/// <summary>Calls the named method, whatever its access, on every behaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour))
					continue;
				MethodInfo m = Engine.Method(c.GetType(), methodName, 1) ?? Engine.Method(c.GetType(), methodName, 0);
				if (m == null)
					continue;
				found = true;
				Engine.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A name is compared only with the names of single objects in this stub, so a name holding
		/// '/' never matches a nested object. Unity reads such a name as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				GameObject found = FindIn(root, name);
				if (found)
					return found;
			}
			return null;
		}
		static GameObject FindIn(GameObject go, string name)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return null;
			if (go.name == name)
				return go;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				GameObject found = FindIn(child.m_GameObject, name);
				if (found)
					return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Awoken;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Enabled = true;
		[NonSerialized] internal bool m_EnableCalled;
		[NonSerialized] internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (Engine.building || m_Destroyed || !m_GameObject.activeInHierarchy)
					return;
				if (value)
					Engine.AwakeAndEnable(this);
				else
					Engine.Disable(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, root = routine };
			co.stack.Push(routine);
			m_Coroutines.Add(co);
			Engine.coroutines.Add(co);
			Engine.Advance(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.Call(this, Engine.Method(GetType(), methodName, 0), null));
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.root == routine)
					co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				co.Stop();
		}
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, at = Time.time + time }); }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitUntil : YieldInstruction
	{
		internal Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Reports 0.9 from the moment the load is requested until it is done. In Unity, progress
		/// rises from 0 while the scene loads and holds at 0.9 only while allowSceneActivation is
		/// false.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.9f; } }
		internal string sceneName;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;

		internal void Stop()
		{
			done = true;
			owner.m_Coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (frame >= Time.frameCount)
				return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case WaitUntil w: return (bool)Engine.Guard(() => w.predicate(), true);
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WaitForEndOfFrame _: return false;
				default: return true;
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Vector3 m_LocalPosition;
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub. Unity also reorders root objects among
			// the roots of their scene.
			if ((object)m_Parent == null)
				return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
		}
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_Children.FirstOrDefault(c => !c.m_Destroyed && c.m_GameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, m_Parent))
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = m_GameObject.activeInHierarchy;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			else
				Engine.roots.Remove(m_GameObject);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			else
				Engine.roots.Add(m_GameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
			}
			Engine.Transit(m_GameObject, was);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		/// <summary>
		/// The anchored position here is just the local x and y. In Unity it is the pivot's offset
		/// from the anchors' reference point, so it equals the local x and y only when that point
		/// sits at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : scaledDelta; } }
		internal static float scaledDelta;
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// Advances by exactly frameLength at each Engine.Step in this stub, not by the wall clock
		/// as in Unity. Anything timed by it, such as AudioSource.isPlaying, therefore follows
		/// stepped frames.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Prints only the exception type, its message and the first three stack lines, after
		/// unwrapping a TargetInvocationException to its inner exception. Unity logs the exception
		/// with its whole stack trace.
		/// </summary>
		public static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string[] stack = (e.StackTrace ?? "").Split('\n');
			LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", stack.Take(3)));
		}
	}

	public static class Application
	{
		/// <summary>
		/// Both are settable here and start from fixed defaults. In Unity, Application.version and
		/// Application.identifier are read-only and come from the player settings.
		/// </summary>
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.example.game";
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever machine runs it. Unity reports the platform
		/// the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; }
		/// <summary>The folder that the environment variable GAME_DATA_PATH names, else ./save.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Only logs the URL here. Unity hands it to the system to open, for example in a web
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Only logs and sets Engine.quit here, and Step never reads that flag, so frames keep
		/// running if the host keeps stepping. Unity shuts the player down, and ignores Quit in the
		/// editor.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quit = true;
		}
	}

	/// <summary>
	/// Only int values are kept in this stub, as key=value lines in a text file under
	/// persistentDataPath. Unity also stores floats and strings.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints;
		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, int> Ints
		{
			get
			{
				if (ints == null)
				{
					ints = new Dictionary<string, int>();
					if (System.IO.File.Exists(File))
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int eq = line.LastIndexOf('=');
							if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v))
								ints[line.Substring(0, eq)] = v;
						}
				}
				return ints;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) { return Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		/// <summary>
		/// Rewrites the whole file at every SetInt here. Unity keeps changes in memory and writes
		/// them at PlayerPrefs.Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Ints[key] = value;
			System.IO.File.WriteAllLines(File, Ints.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Set by the host from typed commands: a button press lasts one frame; one finger.</summary>
	public static class Input
	{
		static HashSet<string> pendingButtons = new HashSet<string>(), buttons = new HashSet<string>();
		static Queue<Action> pendingTouch = new Queue<Action>();
		static bool touching;
		static TouchPhase phase;
		static Vector2 touchPos;
		internal static bool overUI;

		public static void PressButton(string name) { pendingButtons.Add(name); }
		public static void TouchDown(Vector2 screenPos, bool overUI = false)
		{
			pendingTouch.Enqueue(() => { touching = true; phase = TouchPhase.Began; touchPos = screenPos; Input.overUI = overUI; });
		}
		public static void TouchMove(Vector2 screenPos) { pendingTouch.Enqueue(() => { phase = TouchPhase.Moved; touchPos = screenPos; }); }
		public static void TouchUp() { pendingTouch.Enqueue(() => phase = TouchPhase.Ended); }

		internal static void BeginFrame()
		{
			buttons = pendingButtons;
			pendingButtons = new HashSet<string>();
			if (touching && phase == TouchPhase.Ended)
				touching = false;
			else if (touching)
				phase = TouchPhase.Stationary;
			if (pendingTouch.Count > 0)
				pendingTouch.Dequeue()();
		}

		/// <summary>
		/// An unknown button name just gives false here. Unity throws an ArgumentException for a
		/// button that is not set up in the Input Manager.
		/// </summary>
		public static bool GetButtonDown(string name) { return buttons.Contains(name); }
		/// <summary>
		/// Only button 0 is ever down in this stub, driven by the one simulated touch. Unity also
		/// reports the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && touching && phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return button == 0 && touching && phase != TouchPhase.Ended; }
		public static Vector3 mousePosition { get { return touchPos; } }
		public static int touchCount { get { return touching ? 1 : 0; } }
		/// <summary>
		/// Any index gives the one simulated touch in this stub, even when no touch is down. Unity
		/// throws for an index that is not below touchCount.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch { fingerId = 0, position = touchPos, phase = phase }; }
		internal static bool Touching { get { return touching; } }
	}

	/// <summary>The host's side: scenes, the frame loop and the bookkeeping behind the objects.</summary>
	public static class Engine
	{
		public const float frameLength = 1f / 60f;
		public static bool quit;
		internal static bool building, inFixed;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static string activeScene = "";
		internal static AsyncOperation pendingLoad;
		static float fixedAccumulator;
		internal static GameObject prefabRoot;

		internal class PendingInvoke
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.m_Destroyed).ToArray(); } }

		/// <summary>An inactive holder kept across scene loads: prefabs built under it never run.</summary>
		public static Transform PrefabRoot
		{
			get
			{
				if (!prefabRoot)
				{
					prefabRoot = new GameObject("Prefabs");
					prefabRoot.m_Active = false;
					prefabRoot.m_Persistent = true;
				}
				return prefabRoot.transform;
			}
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void LoadFirstScene(string name) { LoadScene(name); }

		internal static AsyncOperation RequestScene(string name)
		{
			pendingLoad = new AsyncOperation { sceneName = name };
			return pendingLoad;
		}

		static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject root in roots.ToArray())
				if (!root.m_Persistent)
					DestroyNow(root);
			destroys.RemoveAll(d => !d.Key);
			activeScene = name;
			Time.timeSinceLevelLoad = 0;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject root in roots.ToArray())
				if (!root.m_Destroyed && root.activeInHierarchy)
					ActivateTree(root);
			SceneManager.FireLoaded(new Scene { name = name });
		}

		/// <summary>One frame of frameLength seconds.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameLength;
			Time.unscaledTime += frameLength;
			Time.realtimeSinceStartup += frameLength;
			Time.scaledDelta = frameLength * Time.timeScale;
			Time.time += Time.scaledDelta;
			Time.timeSinceLevelLoad += Time.scaledDelta;
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.scaledDelta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixed = true;
				Broadcast("FixedUpdate");
				Guard(() => Physics2D.Simulate(Time.fixedDeltaTime));
				inFixed = false;
			}
			RunStarts();
			Broadcast("Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && (!co.owner || !co.owner.m_GameObject.activeInHierarchy))
					co.Stop();
				if (!co.done && co.Ready())
					Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (PendingInvoke inv in invokes.ToArray())
			{
				if (!inv.owner)
					invokes.Remove(inv);
				else if (Time.time >= inv.at)
				{
					invokes.Remove(inv);
					Call(inv.owner, Method(inv.owner.GetType(), inv.method, 0), null);
				}
			}
			Guard(() => DG.Tweening.DOTween.Tick(Time.scaledDelta, Time.unscaledDeltaTime));
			Broadcast("LateUpdate");
			Guard(() => Renderer.CheckVisibility());
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait is WaitForEndOfFrame && co.owner && co.owner.m_GameObject.activeInHierarchy)
					Advance(co);
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (Time.time >= d.Value)
				{
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			behaviours.RemoveAll(b => b.m_Destroyed);
			if (pendingLoad != null && pendingLoad.allowSceneActivation)
			{
				AsyncOperation op = pendingLoad;
				pendingLoad = null;
				LoadScene(op.sceneName);
				op.isDone = true;
			}
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				Behaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (Behaviour b in batch)
				{
					if (b.m_Started || !b.isActiveAndEnabled)
						continue;
					b.m_Started = true;
					MethodInfo m = Method(b.GetType(), "Start", 0);
					if (m != null && Call(b, m, null) is IEnumerator e && b.isActiveAndEnabled)
						((MonoBehaviour)b).StartCoroutine(e);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.m_Started || !b.isActiveAndEnabled)
					continue;
				MethodInfo m = Method(b.GetType(), message, 0);
				if (m != null)
					Call(b, m, null);
			}
		}

		internal static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved = false;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					return;
				}
				if (co.done)
					return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = current;
				co.frame = Time.frameCount;
				if (current is WaitForSeconds w)
					co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				if (found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		internal static void Guard(Action a) { Guard(() => { a(); return true; }, false); }
		internal static T Guard<T>(Func<T> f, T fallback)
		{
			try { return f(); }
			catch (Exception e) { Debug.LogException(e); return fallback; }
		}

		static void Send(Component c, string message)
		{
			MethodInfo m = Method(c.GetType(), message, 0);
			if (m != null)
				Call(c, m, null);
		}

		internal static void AwakeAndEnable(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.m_Enabled && !b.m_EnableCalled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
			{
				b.m_EnableCalled = true;
				Send(c, "OnEnable");
				if (!b.m_Started && b is MonoBehaviour)
					pendingStarts.Add(b);
			}
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.m_EnableCalled)
				return;
			b.m_EnableCalled = false;
			Send(b, "OnDisable");
		}

		/// <summary>Runs the activation or deactivation messages when activeInHierarchy changed.</summary>
		internal static void Transit(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (building || was == now || go.m_Destroyed)
				return;
			if (now)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				AwakeAndEnable(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_Active && go.activeInHierarchy && child.m_Parent == go.m_Transform)
					ActivateTree(child.m_GameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is Behaviour b)
					Disable(b);
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_Active)
					DeactivateTree(child.m_GameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				// Every message runs before any part counts as destroyed, so OnDestroy still sees
				// the object whole (SaveTrail takes its trail out of it).
				bool active = go.activeInHierarchy;
				Component[] components = go.m_Components.ToArray();
				foreach (Component c in components)
					Stop(c, active);
				foreach (Component c in components)
					if (c.m_Awoken && !c.m_Destroyed)
						Send(c, "OnDestroy");
				foreach (Component c in components)
					c.m_Destroyed = true;
				foreach (Transform child in go.m_Transform.m_Children.ToArray())
					if (ReferenceEquals(child.m_Parent, go.m_Transform))
						DestroyNow(child.m_GameObject);
				if ((object)go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				else
					roots.Remove(go);
				go.m_Destroyed = true;
			}
			else if (obj is Transform t)
				DestroyNow(t.m_GameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c, c.m_GameObject.activeInHierarchy);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
				obj.m_Destroyed = true;
		}

		static void Stop(Component c, bool active)
		{
			if (c is Behaviour b && active)
				Disable(b);
			if (c is MonoBehaviour mb)
				mb.StopAllCoroutines();
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.m_Destroyed)
				return;
			Stop(c, active);
			if (c.m_Awoken)
				Send(c, "OnDestroy");
			c.m_Destroyed = true;
		}

		// ---- serialization rules used by Instantiate and by new components ----

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsDictionary(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>); }
		static bool PlainSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !IsList(t) && !IsDictionary(t) && !t.IsArray; }
		static bool Odin(Type t) { return t.FullName.StartsWith("Sirenix.") || (t.BaseType != null && Odin(t.BaseType)); }

		static IEnumerable<FieldInfo> Fields(Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f))
						yield return f;
		}

		/// <summary>Gives null serialized fields the engine's defaults: empty arrays, lists and strings, new plain classes.</summary>
		internal static void FillDefaults(object o, Type stop, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in Fields(o.GetType(), stop))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v != null)
				{
					if (PlainSerializable(t) && !t.IsValueType)
						FillDefaults(v, null, depth + 1);
					continue;
				}
				if (t == typeof(string))
					f.SetValue(o, "");
				else if (t.IsArray)
					f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t))
					f.SetValue(o, Activator.CreateInstance(t));
				else if (PlainSerializable(t) && !t.IsAbstract && !t.IsInterface)
				{
					object n = New(t);
					FillDefaults(n, null, depth + 1);
					f.SetValue(o, n);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool odin, int depth)
		{
			if (v == null)
				return null;
			Type t = v.GetType();
			if (v is Object o)
				return map.TryGetValue(o, out object clone) ? clone : o;
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			if (depth > 10)
				return null;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map, odin, depth + 1), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					copy.Add(CopyValue(item, map, odin, depth + 1));
				return copy;
			}
			if (IsDictionary(t))
			{
				if (!odin)
					return null;
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v)
					copy[CopyValue(e.Key, map, odin, depth + 1)] = CopyValue(e.Value, map, odin, depth + 1);
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = New(t);
				CopyFields(v, copy, null, map, odin, depth + 1);
				return copy;
			}
			return odin ? v : null;
		}

		/// <summary>Runs a constructor that needs no arguments (all optional ones taking their defaults).</summary>
		static object New(Type t)
		{
			if (t.IsValueType)
				return Activator.CreateInstance(t);
			ConstructorInfo c = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(k => k.GetParameters().All(p => p.IsOptional));
			return c != null ? c.Invoke(c.GetParameters().Select(p => p.DefaultValue).ToArray()) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map, bool odin, int depth)
		{
			foreach (FieldInfo f in Fields(from.GetType(), stop))
			{
				Type t = f.FieldType;
				if (IsDictionary(t) && !odin)
					continue;
				if (!odin && (t.IsInterface || (t == typeof(object) && !(from is PersistentCall))))
					continue;
				f.SetValue(to, t == typeof(object) ? f.GetValue(from) : CopyValue(f.GetValue(from), map, odin, depth));
			}
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			roots.Remove(go);
			go.m_Active = src.m_Active;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed)
					continue;
				Component n;
				if (c is Transform)
					n = go.m_Transform;
				else
				{
					n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.m_GameObject = go;
					go.m_Components.Add(n);
					if (n is MonoBehaviour mb)
						behaviours.Add(mb);
					if (n is Behaviour nb)
						nb.m_Enabled = ((Behaviour)c).m_Enabled;
				}
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed)
					continue;
				GameObject cc = CloneTree(child.m_GameObject, map, pairs);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
				cc.m_Transform.m_LocalPosition = child.m_LocalPosition;
				cc.m_Transform.m_LocalRotation = child.m_LocalRotation;
				cc.m_Transform.m_LocalScale = child.m_LocalScale;
			}
			return go;
		}

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, typeof(ScriptableObject), new Dictionary<object, object>(), Odin(so.GetType()), 0);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).m_GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool wasBuilding = building;
			building = true;
			GameObject go;
			try
			{
				go = CloneTree(src, map, pairs);
				foreach (KeyValuePair<Component, Component> p in pairs)
					CopyFields(p.Key, p.Value, null, map, Odin(p.Key.GetType()), 0);
			}
			finally { building = wasBuilding; }
			go.name = src.name + "(Clone)";
			Transform t = go.m_Transform, s = src.m_Transform;
			t.m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(t);
			else
				roots.Add(go);
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
				t.m_LocalScale = s.m_LocalScale;
			}
			else if (parent != null && worldStays)
			{
				t.position = s.position;
				t.rotation = s.rotation;
				t.m_LocalScale = s.m_LocalScale;
			}
			else
			{
				t.m_LocalPosition = parent == null ? s.position : s.m_LocalPosition;
				t.m_LocalRotation = parent == null ? s.rotation : s.m_LocalRotation;
				t.m_LocalScale = s.m_LocalScale;
			}
			if (!building && go.activeInHierarchy)
				ActivateTree(go);
			return original is GameObject ? go : (Object)map[original];
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
		internal static void FireLoaded(Scene scene)
		{
			if (sceneLoaded != null)
				foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
					Engine.Guard(() => d(scene, LoadSceneMode.Single));
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		/// <summary>
		/// Always an instance here, even when the scene has no event system. In Unity, current is
		/// null until an EventSystem component is enabled.
		/// </summary>
		public static EventSystem current { get; } = new EventSystem();
		/// <summary>True while the current touch came down on a UI element.</summary>
		public bool IsPointerOverGameObject(int pointerId = -1) { return Input.Touching && Input.overUI; }
	}
}
