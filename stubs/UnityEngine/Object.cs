// Stands in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour (lifecycle runs in Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextId;
		internal readonly int m_InstanceID = ++s_NextId;
		internal bool m_Destroyed;
		internal string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }
		public int GetInstanceID() => m_InstanceID;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Dead(Object o) => (object)o == null || o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object exists) => !Dead(exists);

		/// <summary>A prefab is built anew from its file.</summary>
		public static GameObject Instantiate(GameObject original) => Prefab.Instantiate(original);

		/// <summary>Takes effect at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.s_PendingDestroy.Add(obj);
		}
		/// <summary>
		/// Does nothing here, where Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly RectTransform m_Transform;
		internal bool m_Active = true;
		internal bool m_Asset;      // a prefab template, or a tree being built: never active, not in the scene
		internal string m_PrefabPath;

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			m_Asset = Engine.s_Loading > 0;
			Engine.s_Objects[m_InstanceID] = this;
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!m_Asset) Engine.s_Roots.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform => m_Transform;
		public bool activeSelf => m_Active;
		public bool activeInHierarchy
		{
			get
			{
				if (!m_Active || m_Destroyed) return false;
				var p = m_Transform.m_Parent;
				return p != null ? p.m_GameObject.activeInHierarchy : !m_Asset;
			}
		}
		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return m_Transform;
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.Refresh(this, false);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_Components) if (c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.m_Components) if (c is T t) list.Add(t);
			foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, includeInactive, list);
		}
		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.SendMessage(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object of that name.</summary>
		public static GameObject Find(string name)
		{
			// Compares whole names only, so a name with slashes is not walked through the
			// hierarchy as a path, as Unity does.
			foreach (var root in Engine.s_Roots.ToArray())
				foreach (var t in root.GetComponentsInChildren<Transform>())
					if (t.m_GameObject.m_Name == name) return t.m_GameObject;
			return null;
		}
	}

	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
	}

	public partial class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; Engine.Refresh(m_GameObject, false); } }
		}
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnabled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = this };
			c.m_Stack.Push(routine);
			Engine.s_Coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) => Engine.Stop(c => c == routine);
		public void StopAllCoroutines() => Engine.Stop(c => c.m_Owner == this);

		public static void print(object message) => Debug.Log(message);
	}

	public partial class YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Func<bool> m_Ready;
		internal bool m_EndOfFrame, m_Done;
	}
	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
}
