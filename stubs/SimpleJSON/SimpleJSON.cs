// Stands in for the SimpleJSON library: JSON nodes that parse, index, build and write JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		// A missing key or position gives a placeholder that compares equal to null; writing
		// through it creates the node in its parent.
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { Add(aKey, value); } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { Add(value); } }

		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public virtual IEnumerable<string> Keys { get { yield break; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add(null, aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }

		double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}
		public virtual int AsInt { get { return (int)AsDouble; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public float AsFloat { get { return (float)AsDouble; } }
		public virtual bool AsBool
		{
			get
			{
				bool b;
				double d;
				if (bool.TryParse(Value, out b)) return b;
				// Numeric text decides here, so "0" reads as false; SimpleJSON's own AsBool
				// returns true for any non-empty text that bool.TryParse rejects.
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
				return !string.IsNullOrEmpty(Value);
			}
			set { Value = value ? "true" : "false"; }
		}
		public JSONArray AsArray { get { return this as JSONArray; } }

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
		internal abstract void Write(StringBuilder sb);

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		static bool IsMissing(object o) { return o is null || o is JSONLazyCreator || o is JSONNull; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (IsMissing(a) || IsMissing(b)) return IsMissing(a) && IsMissing(b);
			return false;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static implicit operator JSONNode(int n) { return new JSONNumber((double)n); }
		public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
		public static implicit operator JSONNode(bool b) { return new JSONBool(b); }

		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i < aJSON.Length) throw new FormatException("JSON: unexpected '" + aJSON[i] + "' at " + i);
			return node;
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON: '" + c + "' expected at " + i);
			i++;
		}

		static bool Next(string s, ref int i, char c)
		{
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == c) { i++; return true; }
			return false;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			if (Next(s, ref i, '{'))
			{
				var obj = new JSONObject();
				if (Next(s, ref i, '}')) return obj;
				do
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(key, ParseValue(s, ref i));
				} while (Next(s, ref i, ','));
				Expect(s, ref i, '}');
				return obj;
			}
			if (Next(s, ref i, '['))
			{
				var arr = new JSONArray();
				if (Next(s, ref i, ']')) return arr;
				do arr.Add(ParseValue(s, ref i)); while (Next(s, ref i, ','));
				Expect(s, ref i, ']');
				return arr;
			}
			if (i < s.Length && s[i] == '"') return new JSONString(ParseString(s, ref i));

			int begin = i;
			while (i < s.Length && ",:]}".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i])) i++;
			string token = s.Substring(begin, i - begin);
			double d;
			if (token == "true" || token == "false") return new JSONBool(token == "true");
			if (token == "null") return new JSONNull();
			if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new JSONNumber(d);
			// An unquoted token that is not a number, bool or null throws here, while SimpleJSON
			// itself keeps such a token as a string.
			throw new FormatException("JSON: bad value '" + token + "' at " + begin);
		}

		static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
		}
	}

	public class JSONObject : JSONNode
	{
		readonly List<string> m_Keys = new List<string>();
		readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override int Count { get { return m_Keys.Count; } }
		public override IEnumerable<string> Keys { get { return m_Keys.ToArray(); } }
		public override IEnumerable<JSONNode> Childs { get { foreach (string k in m_Keys.ToArray()) yield return m_Dict[k]; } }

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null) aKey = m_Keys.Count.ToString();
			if (!m_Dict.ContainsKey(aKey)) m_Keys.Add(aKey);
			m_Dict[aKey] = aItem ?? new JSONNull();
		}
		public override JSONNode Remove(string aKey)
		{
			JSONNode n;
			if (!m_Dict.TryGetValue(aKey, out n)) return null;
			m_Dict.Remove(aKey);
			m_Keys.Remove(aKey);
			return n;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, m_Keys[i]);
				sb.Append(':');
				m_Dict[m_Keys[i]].Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : base[aIndex]; }
			set
			{
				if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value ?? new JSONNull();
				else Add(value);
			}
		}
		public override int Count { get { return m_List.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return m_List.ToArray(); } }

		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem ?? new JSONNull()); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0) sb.Append(',');
				m_List[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONString : JSONNode
	{
		string m_Data;
		public JSONString(string aData) { m_Data = aData; }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		internal override void Write(StringBuilder sb) { WriteString(sb, m_Data); }
	}

	public class JSONNumber : JSONNode
	{
		double m_Data;
		public JSONNumber(double aData) { m_Data = aData; }
		// Keeps the float's shortest text (0.1f stays 0.1).
		public JSONNumber(float aData) : this(double.Parse(aData.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)) { }
		public override string Value
		{
			get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
			set { double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_Data); }
		}
		internal override void Write(StringBuilder sb) { sb.Append(Value); }
	}

	public class JSONBool : JSONNode
	{
		bool m_Data;
		public JSONBool(bool aData) { m_Data = aData; }
		public override string Value { get { return m_Data ? "true" : "false"; } set { bool.TryParse(value, out m_Data); } }
		internal override void Write(StringBuilder sb) { sb.Append(Value); }
	}

	public class JSONNull : JSONNode
	{
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}

	// The placeholder for a missing key or position. The first write through it makes the node
	// (an object for a key, an array for a position, or a value) and adds it to the parent.
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Parent;
		readonly string m_Key;
		JSONNode m_Node;

		public JSONLazyCreator(JSONNode aParent, string aKey)
		{
			m_Parent = aParent;
			m_Key = aKey;
		}

		void Set(JSONNode aNode)
		{
			m_Node = aNode;
			m_Parent.Add(m_Key, aNode);
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (m_Node is null) Set(aKey == null ? (JSONNode)new JSONArray() : new JSONObject());
			m_Node.Add(aKey, aItem);
		}

		public override string Value { get { return ""; } set { Set(new JSONString(value)); } }
		public override int AsInt { get { return 0; } set { Set(new JSONNumber((double)value)); } }
		public override bool AsBool { get { return false; } set { Set(new JSONBool(value)); } }
		internal override void Write(StringBuilder sb) { }
	}
}
