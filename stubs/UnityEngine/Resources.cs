// Stands in for Unity's Resources and prefab instantiation: assets are read from <program folder>/Resources/,
// prefabs from JSON (format in DESIGN.md "Prefab format"), sprites and clips are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string text = File.Exists(file + ".json") ? File.ReadAllText(file + ".json") : File.Exists(file + ".txt") ? File.ReadAllText(file + ".txt") : null;
			bool prefab = systemTypeInstance != typeof(TextAsset) && Prefab.Parse(path, text);
			var type = systemTypeInstance == typeof(Object) ? (prefab ? typeof(GameObject) : typeof(TextAsset)) : systemTypeInstance;
			Object result;
			if (type == typeof(TextAsset)) result = text != null ? new TextAsset(text) : null;
			else if (type == typeof(GameObject)) result = prefab ? Prefab.LoadTemplate(path) : null;
			else if (typeof(Component).IsAssignableFrom(type)) result = prefab ? Prefab.LoadTemplate(path).GetComponent(type) : null;
			else result = (Object)Activator.CreateInstance(type, true);
			if (result == null) return null;
			if (!(result is Component)) result.name = Path.GetFileName(path);
			return s_Cache[key] = result;
		}
	}

	static class Prefab
	{
		static readonly Dictionary<string, JsonElement> s_Json = new Dictionary<string, JsonElement>();

		/// <summary>Keeps the JSON of path and says whether it is a prefab (an object with components or children).</summary>
		internal static bool Parse(string path, string text)
		{
			if (text == null || !text.TrimStart().StartsWith("{")) return false;
			var root = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
			if (!root.TryGetProperty("components", out _) && !root.TryGetProperty("children", out _)) return false;
			s_Json[path] = root;
			return true;
		}

		internal static GameObject LoadTemplate(string path)
		{
			var go = Build(path, root => Resources.s_Cache["GameObject:" + path] = root);
			go.m_PrefabPath = path;
			return go;
		}

		/// <summary>Builds the prefab at path as an inactive tree outside the scene, its fields set, no Awake yet.</summary>
		static GameObject Build(string path, Action<GameObject> created = null)
		{
			var sets = new List<(object target, JsonElement json)>();
			Engine.s_Loading++;
			try
			{
				var root = Create(s_Json[path], sets);
				created?.Invoke(root);
				var ctx = new Ctx { root = root, path = path };
				foreach (var (target, json) in sets)
					foreach (var p in json.EnumerateObject())
						if (p.Name != "type") SetMember(target, p.Name, p.Value, ctx);
				return root;
			}
			finally { Engine.s_Loading--; }
		}

		static GameObject Create(JsonElement node, List<(object, JsonElement)> sets)
		{
			var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
			if (node.TryGetProperty("active", out var a) && a.ValueKind == JsonValueKind.False) go.m_Active = false;
			if (node.TryGetProperty("components", out var comps))
				foreach (var c in comps.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					var type = FindType(typeName);
					if (type == null) { Debug.LogError("prefab: no component type " + typeName); continue; }
					sets.Add((go.AddComponent(type), c));
				}
			if (node.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray()) Create(c, sets).transform.SetParent(go.transform, false);
			return go;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out var found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
					if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name || t.FullName.Replace('+', '.') == name))
						return s_Types[name] = t;
			}
			return null;
		}

		class Ctx { public GameObject root; public string path; }

		static void SetMember(object target, string key, JsonElement value, Ctx ctx)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(key, all);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, f.GetValue(target), ctx)); return; }
				var p = t.GetProperty(key, all);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, ctx)); return; }
			}
			Debug.LogError("prefab " + ctx.path + ": " + target.GetType().Name + " has no settable member " + key);
		}

		static float[] Floats(JsonElement v) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(v.EnumerateArray(), x => x.GetSingle()));

		static object Convert(JsonElement v, Type t, object existing, Ctx ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(object)) return v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetDouble();
			if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
			if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
			if (t == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || (t.IsInterface && v.ValueKind == JsonValueKind.String))
				return Reference(v.GetString(), t, ctx);
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v.GetString(), t);
			if (t.IsArray || typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
			{
				var element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (var item in v.EnumerateArray()) list.Add(Convert(item, element, null, ctx));
				if (!t.IsArray) return list;
				var array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			var obj = existing ?? Activator.CreateInstance(t, true);
			foreach (var p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, ctx);
			return obj;
		}

		static object Reference(string path, Type t, Ctx ctx)
		{
			GameObject go;
			if (path.StartsWith("@")) go = Resources.Load<GameObject>(path.Substring(1));
			else go = path == "" ? ctx.root : ctx.root.transform.Find(path)?.gameObject;
			if (go == null) { Debug.LogError("prefab " + ctx.path + ": nothing at " + path); return null; }
			if (t == typeof(GameObject)) return go;
			var c = go.GetComponent(t);
			if (c == null) Debug.LogError("prefab " + ctx.path + ": no " + t.Name + " at " + path);
			return c;
		}

		// ---- Instantiate
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original;
			var copy = source.m_PrefabPath != null ? Build(source.m_PrefabPath) : Clone(source);
			copy.m_Name = source.m_Name + "(Clone)";
			Place(copy, false);
			if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
			else { Engine.s_Roots.Add(copy); Engine.Refresh(copy); }
			if (original is GameObject) return copy;
			var comp = (Component)original;
			return copy.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), comp)];
		}

		static void Place(GameObject go, bool asset)
		{
			go.m_Asset = asset;
			foreach (var child in go.m_Transform.m_Children) Place(child.m_GameObject, asset);
		}

		/// <summary>Copies a scene object: its tree, and the serialized fields of its components with references inside the tree remapped.</summary>
		static GameObject Clone(GameObject source)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			Engine.s_Loading++;
			try
			{
				var copy = CloneTree(source, map, pairs);
				foreach (var (from, to) in pairs)
					for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if ((f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
								f.SetValue(to, Copy(f.GetValue(from), map));
				return copy;
			}
			finally { Engine.s_Loading--; }
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.m_Name) { m_Active = source.m_Active };
			map[source] = go;
			foreach (var c in source.m_Components)
			{
				var to = c is Transform ? go.m_Transform : go.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
				map[c] = to;
				pairs.Add((c, to));
			}
			foreach (var child in source.m_Transform.m_Children)
				CloneTree(child.m_GameObject, map, pairs).m_Transform.SetParent(go.m_Transform, false);
			return go;
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < array.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
					return array;
				case IList l when value.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in l) list.Add(Copy(item, map));
					return list;
			}
			var type = value.GetType();
			if (type.IsValueType || type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			var copy = Activator.CreateInstance(type, true);
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(copy, Copy(f.GetValue(value), map));
			return copy;
		}
	}
}
