// Stand-in for the Unity engine (UnityEngine): its object model, life cycle, coroutines and scene
// loading, run headless by a host that calls Engine.Frame once a frame. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return o is null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o is null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives only the name, unlike Unity, which adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find<T>().ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return Engine.Find<T>().FirstOrDefault(); }
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Asset;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool ui = components.Any(t => typeof(RectTransform).IsAssignableFrom(t) || typeof(UI.Graphic).IsAssignableFrom(t));
			transform = ui ? new RectTransform() : new Transform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			Engine.s_Objects.Add(this);
			foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(t);
		}

		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && !m_Asset && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is Behaviour b && activeInHierarchy && !Engine.s_Loading)
				Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.m_Children)
			{
				if (found != null)
					break;
				if (child.gameObject.activeInHierarchy)
					found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			List<GameObject> before = Engine.ActiveTree(this);
			m_Active = value;
			if (!Engine.s_Loading)
				Engine.ActiveChanged(before, Engine.ActiveTree(this));
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		internal virtual Component CloneFor(GameObject go)
		{
			// MemberwiseClone copies every field, private and unserialized ones included, and
			// leaves lists and arrays shared with the original, unlike Unity's Instantiate, which
			// copies only serialized fields and gives the clone its own collections.
			Component c = (Component)MemberwiseClone();
			c.m_GameObject = go;
			return c;
		}
	}

	public class Transform : Component
	{
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// A child's world position is only its parent's position plus localPosition; the
			// parent's rotation and localScale are ignored here, unlike Unity, which applies both.
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		/// <summary>Keeps the world position, as Unity does.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 world = position;
				if (m_Parent != null)
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null)
					value.m_Children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Only a direct child with exactly that name matches; a path such as a/b is not walked,
		/// unlike Unity's Find.
		/// </summary>
		public Transform Find(string n) { return m_Children.FirstOrDefault(c => c.name == n); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		internal bool m_Awoken, m_Live, m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (!gameObject.activeInHierarchy || Engine.s_Loading)
					return;
				if (value)
					Engine.Wake(this);
				else
					Engine.Sleep(this, false);
			}
		}

		internal override Component CloneFor(GameObject go)
		{
			Behaviour b = (Behaviour)base.CloneFor(go);
			b.m_Awoken = b.m_Live = b.m_Started = false;
			return b;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			Engine.s_Coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.m_Done = true;
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		/// <summary>Calls the named method of this script after the delay.</summary>
		public void Invoke(string methodName, float time) { Engine.s_Invokes.Add(Tuple.Create(this, methodName, Engine.s_Time + time)); }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>
	/// The host's side of the engine: runs frames, loads scenes through the host's builder and
	/// reports the exceptions that scripts threw (logged and skipped, as Unity does).
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Tuple<MonoBehaviour, string, double>> s_Invokes = new List<Tuple<MonoBehaviour, string, double>>();
		static readonly HashSet<Behaviour> s_EnabledThisFrame = new HashSet<Behaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal static bool s_Loading;
		internal static double s_Time;
		static int s_PendingScene = -1;

		public static int ActiveScene { get; private set; }
		/// <summary>Fills a scene with the objects of the build index given.</summary>
		public static Action<int> SceneBuilder;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }

		/// <summary>Destroys every object and loads the scene of the build index at once.</summary>
		public static void LoadScene(int buildIndex)
		{
			foreach (GameObject go in s_Objects.ToArray())
				DestroyTree(go);
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_PendingScene = -1;
			ActiveScene = buildIndex;
			s_Loading = true;
			try
			{
				if (SceneBuilder != null)
					SceneBuilder(buildIndex);
			}
			finally
			{
				s_Loading = false;
			}
			WakeAll(s_Objects.ToArray());
		}

		internal static void RequestLoad(int buildIndex) { s_PendingScene = buildIndex; }

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			s_Time += deltaTime;
			Time.time = (float)s_Time;
			Time.frameCount++;
			s_EnabledThisFrame.Clear();
			Behaviour[] all = Behaviours();
			foreach (Behaviour b in all)
			{
				if (IsLive(b) && !b.m_Started)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			foreach (Behaviour b in all)
				if (IsLive(b) && b.m_Started)
					Send(b, "Update");
			RunCoroutines();
			foreach (Behaviour b in all)
				if (IsLive(b) && b.m_Started)
					Send(b, "LateUpdate");
			FlushDestroy();
			if (s_PendingScene >= 0)
				LoadScene(s_PendingScene);
		}

		/// <summary>Takes a built object out of the scene, as a prefab asset that is only cloned.</summary>
		public static void MakeAsset(GameObject go)
		{
			go.m_Asset = true;
			foreach (Transform t in go.transform.m_Children)
				MakeAsset(t.gameObject);
			s_Objects.Remove(go);
		}

		internal static void Quit()
		{
			foreach (Behaviour b in Behaviours())
				if (IsLive(b))
					Send(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		static Behaviour[] Behaviours() { return s_Objects.SelectMany(o => o.m_Components).OfType<MonoBehaviour>().ToArray(); }

		static bool IsLive(Behaviour b) { return b.m_Live && !b.m_Destroyed && !s_EnabledThisFrame.Contains(b); }

		internal static IEnumerable<T> Find<T>() where T : Object
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T g)
					yield return g;
				foreach (T c in go.m_Components.OfType<T>())
					yield return c;
			}
		}

		static MethodInfo Method(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			if (!s_Methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_Methods[key] = m;
			}
			return m;
		}

		internal static void Send(Behaviour b, string message)
		{
			MethodInfo m = b is MonoBehaviour ? Method(b.GetType(), message) : null;
			if (m == null)
				return;
			try
			{
				if (m.Invoke(b, null) is IEnumerator routine)
					((MonoBehaviour)b).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static void Wake(Behaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.m_Live && !b.m_Destroyed)
			{
				b.m_Live = true;
				s_EnabledThisFrame.Add(b);
				Send(b, "OnEnable");
			}
		}

		internal static void Sleep(Behaviour b, bool stopCoroutines)
		{
			if (b.m_Live)
			{
				b.m_Live = false;
				Send(b, "OnDisable");
			}
			if (stopCoroutines && b is MonoBehaviour mb)
				StopCoroutines(mb);
		}

		static void WakeAll(IEnumerable<GameObject> objects)
		{
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Behaviour b in go.m_Components.OfType<Behaviour>().ToArray())
						Wake(b);
		}

		internal static List<GameObject> ActiveTree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			if (go.activeInHierarchy)
			{
				list.Add(go);
				foreach (Transform t in go.transform.m_Children)
					list.AddRange(ActiveTree(t.gameObject));
			}
			return list;
		}

		internal static void ActiveChanged(List<GameObject> before, List<GameObject> after)
		{
			WakeAll(after.Except(before));
			foreach (GameObject go in before.Except(after))
				foreach (Behaviour b in go.m_Components.OfType<Behaviour>().ToArray())
					Sleep(b, true);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)owner)
					c.m_Done = true;
		}

		/// <summary>Runs a coroutine until its next yield; a yielded IEnumerator runs nested at once.</summary>
		internal static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.m_Done = true;
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					c.m_Done = c.m_Stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = top.Current is WaitForSeconds w ? s_Time + w.m_Seconds : top.Current;
				c.m_Frame = Time.frameCount;
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				// Any yielded value other than a WaitForSeconds or a Coroutine, an AsyncOperation
				// included, resumes on the next frame, unlike Unity, which waits for the operation
				// to finish.
				bool ready = c.m_Wait is double until ? s_Time >= until - 1e-6
					: c.m_Wait is Coroutine other ? other.m_Done
					: Time.frameCount > c.m_Frame;
				if (ready)
					Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (Tuple<MonoBehaviour, string, double> call in s_Invokes.ToArray())
			{
				if (s_Time < call.Item3 - 1e-6)
					continue;
				s_Invokes.Remove(call);
				if (call.Item1)
				{
					MethodInfo m = Method(call.Item1.GetType(), call.Item2);
					try
					{
						m.Invoke(call.Item1, null);
					}
					catch (TargetInvocationException e)
					{
						Report(e.InnerException);
					}
				}
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !s_DestroyQueue.Contains(obj))
				s_DestroyQueue.Add(obj);
		}

		static void FlushDestroy()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] queue = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in queue)
				{
					if (o is GameObject go)
						DestroyTree(go);
					else if (o is Component c && !(c is Transform))
						Kill(c);
				}
			}
		}

		static void Kill(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c is Behaviour b)
			{
				Sleep(b, true);
				if (b.m_Awoken)
					Send(b, "OnDestroy");
			}
			c.m_Destroyed = true;
			c.gameObject.m_Components.Remove(c);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			foreach (Transform child in go.transform.m_Children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray())
				Kill(c);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		/// <summary>Clones the object's GameObject with its components and children; references inside the clone point at the clone.</summary>
		internal static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject or a component can be cloned; a ScriptableObject gives a
			// NullReferenceException here, unlike Unity, which copies it.
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool loading = s_Loading;
			s_Loading = true;
			GameObject copy = Clone(source, null, map);
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped))
							f.SetValue(c, mapped);
					}
				}
			}
			s_Loading = loading;
			if (!loading)
				WakeAll(ActiveTree(copy));
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name, unlike Unity, which appends (Clone) to it.
			GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.m_Active = source.m_Active;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.m_Components.Where(c => !(c is Transform)))
			{
				Component copy = c.CloneFor(go);
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
				Clone(child.gameObject, go.transform, map);
			return go;
		}
	}
}
