// Stands in for Unity's Resources and prefab instantiation: assets are read from <program folder>/Resources/,
// prefabs from JSON (format in DESIGN.md "Prefab format"), sprites are blank placeholders.
using System;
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
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			if (s_Cache.TryGetValue(key, out var cached)) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string text = File.Exists(file + ".json") ? File.ReadAllText(file + ".json") : File.Exists(file + ".txt") ? File.ReadAllText(file + ".txt") : null;
			Object result;
			if (systemTypeInstance == typeof(TextAsset)) result = text != null ? new TextAsset(text) : null;
			else if (systemTypeInstance == typeof(GameObject)) result = text != null ? Prefab.LoadTemplate(path, text) : null;
			else result = (Object)Activator.CreateInstance(systemTypeInstance, true);
			if (result == null) return null;
			result.name = Path.GetFileName(path);
			return s_Cache[key] = result;
		}
	}

	static class Prefab
	{
		static readonly Dictionary<string, JsonElement> s_Json = new Dictionary<string, JsonElement>();

		internal static GameObject LoadTemplate(string path, string text)
		{
			s_Json[path] = JsonDocument.Parse(text).RootElement;
			var go = Build(path);
			go.m_PrefabPath = path;
			return go;
		}

		/// <summary>Builds the prefab at path as an inactive tree outside the scene, its fields set, no Awake yet.</summary>
		static GameObject Build(string path)
		{
			var sets = new List<(object target, JsonElement json)>();
			Engine.s_Loading++;
			try
			{
				var root = Create(s_Json[path], sets);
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
					if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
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
			if (t == typeof(string)) return v.GetString();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return Enum.Parse(t, v.GetString());
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
			if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
			if (t == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Reference(v.GetString(), t, ctx);
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v.GetString(), t);
			if (t.IsArray)
			{
				var element = t.GetElementType();
				var array = Array.CreateInstance(element, v.GetArrayLength());
				int i = 0;
				foreach (var item in v.EnumerateArray()) array.SetValue(Convert(item, element, null, ctx), i++);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			{
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], null, ctx));
				return list;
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
		internal static GameObject Instantiate(GameObject original)
		{
			// Unity copies the original as it stands, including changes made after loading. This
			// stub rebuilds from the prefab JSON by path, so only the file's values reach the
			// copy, and an object with no prefab path cannot be copied.
			var copy = Build(original.m_PrefabPath);
			copy.m_Name = original.m_Name + "(Clone)";
			Place(copy);
			Engine.s_Roots.Add(copy);
			Engine.Refresh(copy);
			return copy;
		}

		static void Place(GameObject go)
		{
			go.m_Asset = false;
			foreach (var child in go.m_Transform.m_Children) Place(child.m_GameObject);
		}
	}
}
