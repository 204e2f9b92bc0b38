// Stands in for Unity's player loop: the host's entry points (Step, Print, Reset, FindById) and the
// lifecycle messages, coroutines and destruction, called by reflection by name as Unity does.
// Destroy takes effect at the end of the frame (in Step), as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly Dictionary<int, GameObject> s_Objects = new Dictionary<int, GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		internal static int s_Loading;

		/// <summary>Runs one frame of the given length: Start, Update, coroutines, end of frame, destroys.</summary>
		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.deltaTime = seconds;
			Time.time += seconds;

			// Step sends only Start and Update. Unity also sends FixedUpdate and LateUpdate every
			// frame, and this stub never calls them.
			var all = new List<MonoBehaviour>();
			foreach (var root in s_Roots.ToArray()) all.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
			foreach (var mb in all)
				if (mb.m_OnEnabled && !mb.m_Destroyed && !mb.m_Started) { mb.m_Started = true; Call(mb, "Start"); }
			foreach (var mb in all)
				if (mb.m_OnEnabled && !mb.m_Destroyed) Call(mb, "Update");
			RunCoroutines(false);
			RunCoroutines(true);

			foreach (var obj in s_PendingDestroy.ToArray()) { s_PendingDestroy.Remove(obj); DestroyNow(obj); }
		}

		/// <summary>Prints the active hierarchy: one line an object, with its id, name and what it shows.</summary>
		public static void Print(TextWriter output)
		{
			foreach (var root in s_Roots.ToArray()) Print(output, root, 0);
		}
		static void Print(TextWriter output, GameObject go, int depth)
		{
			if (!go.activeInHierarchy) return;
			var line = new System.Text.StringBuilder();
			line.Append(' ', depth * 2).Append(go.m_InstanceID).Append(' ').Append(go.m_Name);
			foreach (var c in go.m_Components)
			{
				if (c is Behaviour b && !b.enabled) continue;
				if (c is Text text) { if (!string.IsNullOrEmpty(text.text)) line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"'); }
				else if (c is Image img) { if (img.sprite != null) line.Append(" <").Append(img.sprite.name).Append('>'); }
				else if (c is InputField input) line.Append(" [input \"").Append(input.text).Append("\"]");
				else if (c is Button || c.GetType().Name.EndsWith("Button")) line.Append(" [button]");
				var isOn = c.GetType().GetProperty("isOn", BindingFlags.Public | BindingFlags.Instance);
				if (isOn != null && isOn.PropertyType == typeof(bool)) line.Append((bool)isOn.GetValue(c) ? " [on]" : " [off]");
			}
			output.WriteLine(line);
			foreach (var child in go.m_Transform.m_Children.ToArray()) Print(output, child.m_GameObject, depth + 1);
		}

		/// <summary>Destroys every object and resets the clock: a fresh world.</summary>
		public static void Reset()
		{
			foreach (var root in s_Roots.ToArray()) DestroyNow(root);
			s_Roots.Clear();
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			Resources.s_Cache.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
		}

		/// <summary>The live GameObject with that instance id, or null.</summary>
		public static GameObject FindById(int id)
		{
			s_Objects.TryGetValue(id, out var go);
			return go;
		}

		// ---- lifecycle
		internal static void Refresh(GameObject go, bool recurse = true)
		{
			if (go == null) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (go.activeInHierarchy)
				{
					if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
					if (mb.m_Enabled && !mb.m_OnEnabled && go.activeInHierarchy && !mb.m_Destroyed) { mb.m_OnEnabled = true; Call(mb, "OnEnable"); }
				}
				if ((!go.activeInHierarchy || !mb.m_Enabled) && mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
			}
			if (!go.activeInHierarchy) Stop(c => c.m_Owner.m_GameObject == go);
			if (recurse)
				foreach (var child in go.m_Transform.m_Children.ToArray()) Refresh(child.m_GameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
				foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				s_Roots.Remove(go);
				s_Objects.Remove(go.m_InstanceID);
				go.m_Transform.m_Destroyed = true;
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) return;
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					Stop(c => c.m_Owner == mb);
				}
				comp.m_GameObject.m_Components.Remove(comp);
			}
			obj.m_Destroyed = true;
		}

		// ---- messages by name, whatever the access
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return s_Methods[(type, name)] = list.ToArray();
		}

		/// <summary>
		/// Only a parameterless instance method is called, and its return value is dropped. So a
		/// Start or other message written as an IEnumerator never runs as a coroutine here, while
		/// Unity starts it as one.
		/// </summary>
		internal static void Call(MonoBehaviour target, string name)
		{
			foreach (var m in Methods(target.GetType(), name))
				if (!m.IsStatic && m.GetParameters().Length == 0) { Invoke(m, target, null); return; }
		}

		internal static bool SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo best = null;
				foreach (var m in Methods(c.GetType(), name))
				{
					var ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { best = m; break; }
					if (ps.Length == 0 && best == null) best = m;
				}
				if (best == null) continue;
				any = true;
				Invoke(best, best.IsStatic ? null : c, best.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return any;
		}

		static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// ---- coroutines
		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (var c in s_Coroutines.FindAll(which)) c.m_Done = true;
			s_Coroutines.RemoveAll(which);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_EndOfFrame == endOfFrame && c.m_Ready()) Advance(c);
		}

		internal static void Advance(Coroutine c)
		{
			while (true)
			{
				if (c.m_Done) return;
				if (c.m_Stack.Count == 0) { Stop(x => x == c); return; }
				var e = c.m_Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(x => x == c); return; }
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = e.Current;
				if (y is System.Collections.IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_EndOfFrame = y is WaitForEndOfFrame;
				if (y is WaitForSeconds w) { float until = Time.time + w.m_Seconds; c.m_Ready = () => Time.time >= until; }
				else if (y is Coroutine other) c.m_Ready = () => other.m_Done;
				else if (y is WaitForEndOfFrame) c.m_Ready = () => true;
				else { int frame = Time.frameCount; c.m_Ready = () => Time.frameCount > frame; }
				return;
			}
		}
	}
}
