// Working replacement for SimpleJSON: parses JSON text into nodes read by key or index; a missing
// key reads as an empty node (Value "", AsInt 0, == null) that becomes real when something is assigned into it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public virtual JSONNode this[string key] { get { return new JSONLazy(this, key); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONLazy(this, null); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add(null, item); }
		public virtual JSONNode Remove(string key) { return null; }
		public virtual JSONNode Remove(int index) { return null; }
		internal virtual bool IsNull { get { return false; } }
		internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

		public int AsInt { get { int i; return int.TryParse(Value, NumberStyles.Integer, inv, out i) ? i : (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, inv, out d) ? d : 0.0; } }
		public bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : AsDouble != 0.0; } }
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONObject AsObject { get { return this as JSONObject; } }

		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		// Formats a numeric node with a .NET number format (e.g. "N0"); other nodes give their JSON text.
		public string ToString(string format)
		{
			double d;
			if (this is JSONData && double.TryParse(Value, NumberStyles.Float, inv, out d)) return d.ToString(format);
			return ToString();
		}

		public static implicit operator string(JSONNode node) { return (object)node == null ? null : node.Value; }
		public static implicit operator JSONNode(string s) { return s == null ? new JSONData(null, JSONData.Kind.Null) : new JSONData(s, JSONData.Kind.String); }

		static bool NullLike(JSONNode a) { return (object)a == null || a.IsNull; }
		public static bool operator ==(JSONNode a, string b)
		{
			if (b == null) return NullLike(a);
			return (object)a != null && a.Value == b;
		}
		public static bool operator !=(JSONNode a, string b) { return !(a == b); }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null || b is string) return a == (string)b;
			if (b is JSONNode && NullLike((JSONNode)b)) return NullLike(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static JSONNode Parse(string text) { return new Parser(text).ParseAll(); }

		// Characters written as a backslash escape, and the letter that follows the backslash.
		internal const string Escaped = "\"\\\n\r\t\b\f", EscapeCodes = "\"\\nrtbf";

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				int k = Escaped.IndexOf(c);
				if (k >= 0) sb.Append('\\').Append(EscapeCodes[k]);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}

		class Parser
		{
			readonly string s;
			int p;
			/// <summary>
			/// Null text is treated as empty and parses to a null node. SimpleJSON's own parser
			/// reads the text's length, so it fails on null.
			/// </summary>
			public Parser(string text) { s = text ?? ""; }

			public JSONNode ParseAll()
			{
				Skip();
				if (p >= s.Length) return null;
				JSONNode n = Read();
				Skip();
				if (p < s.Length) Fail("unexpected text after the value");
				return n;
			}

			void Fail(string what) { throw new FormatException("JSON parse error at " + p + ": " + what); }
			void Skip() { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

			JSONNode Read()
			{
				Skip();
				if (p >= s.Length) Fail("unexpected end");
				char c = s[p];
				if (c == '{')
				{
					JSONObject o = new JSONObject();
					p++;
					while (true)
					{
						Skip();
						if (p >= s.Length) Fail("'}' expected");
						if (s[p] == '}') { p++; return o; }
						string key = s[p] == '"' || s[p] == '\'' ? ReadString() : ReadToken();
						Skip();
						if (p >= s.Length || s[p] != ':') Fail("':' expected");
						p++;
						o[key] = Read();
						if (!Separator('}')) return o;
					}
				}
				if (c == '[')
				{
					JSONArray a = new JSONArray();
					p++;
					while (true)
					{
						Skip();
						if (p < s.Length && s[p] == ']') { p++; return a; }
						a.Add(Read());
						if (!Separator(']')) return a;
					}
				}
				if (c == '"' || c == '\'') return new JSONData(ReadString(), JSONData.Kind.String);
				string t = ReadToken();
				if (t == "null") return new JSONData(null, JSONData.Kind.Null);
				if (t == "true" || t == "false") return new JSONData(t, JSONData.Kind.Bool);
				double d;
				if (double.TryParse(t, NumberStyles.Float, inv, out d)) return new JSONData(t, JSONData.Kind.Number);
				return new JSONData(t, JSONData.Kind.String);
			}

			// After an item: true when another item follows, false when the closing bracket was read.
			bool Separator(char close)
			{
				Skip();
				if (p >= s.Length) Fail("'" + close + "' expected");
				if (s[p] == ',') { p++; return true; }
				if (s[p] == close) { p++; return false; }
				Fail("',' or '" + close + "' expected");
				return false;
			}

			string ReadToken()
			{
				int start = p;
				while (p < s.Length && ",:]}".IndexOf(s[p]) < 0 && !char.IsWhiteSpace(s[p])) p++;
				if (p == start) Fail("value expected");
				return s.Substring(start, p - start);
			}

			string ReadString()
			{
				char q = s[p++];
				StringBuilder sb = new StringBuilder();
				while (true)
				{
					if (p >= s.Length) Fail("unterminated string");
					char c = s[p++];
					if (c == q) return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (p >= s.Length) Fail("unterminated string");
					char e = s[p++];
					if (e != 'u') { int k = EscapeCodes.IndexOf(e); sb.Append(k >= 0 ? Escaped[k] : e); continue; }
					if (p + 4 > s.Length) Fail("bad \\u escape");
					sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber, inv));
					p += 4;
				}
			}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
	}

	// A string, number, bool or null value.
	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }
		string data;
		Kind kind;
		internal JSONData(string data, Kind kind) { this.data = data; this.kind = kind; }
		public JSONData(string value) : this(value, Kind.String) { }

		public override string Value
		{
			get { return data ?? ""; }
			set { data = value; kind = value == null ? Kind.Null : Kind.String; }
		}
		internal override bool IsNull { get { return kind == Kind.Null; } }
		internal override void Write(StringBuilder sb)
		{
			if (kind == Kind.String) Quote(sb, data);
			else sb.Append(kind == Kind.Null ? "null" : data);
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazy(this, null); }
			set
			{
				if ((object)value == null) value = new JSONData(null, JSONData.Kind.Null);
				if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value);
			}
		}
		public override JSONNode this[string key] { get { return new JSONLazy(this, null); } set { Add(value); } }
		public override int Count { get { return items.Count; } }
		public override void Add(string key, JSONNode item) { items.Add(item ?? new JSONData(null, JSONData.Kind.Null)); }
		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= items.Count) return null;
			JSONNode n = items[index];
			items.RemoveAt(index);
			return n;
		}
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(','); items[i].Write(sb); }
			sb.Append(']');
		}
	}

	// An object; keeps its keys in the order they were added, so it can also be read by position.
	public class JSONObject : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		int Find(string key) { for (int i = 0; i < items.Count; i++) if (items[i].Key == key) return i; return -1; }

		public override JSONNode this[string key]
		{
			get { int i = Find(key); return i >= 0 ? items[i].Value : new JSONLazy(this, key); }
			set { Add(key, value); }
		}
		public override JSONNode this[int index]
		{
			// An index past the end reads as an empty lazy node here, where SimpleJSON's object
			// returns null. A test like obj[i] == null holds in both, but reading members of the
			// result works only here.
			get { return index >= 0 && index < items.Count ? items[index].Value : new JSONLazy(this, null); }
			set
			{
				if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value);
				else Add(null, value);
			}
		}
		public override int Count { get { return items.Count; } }
		public override void Add(string key, JSONNode item)
		{
			if (item == null) item = new JSONData(null, JSONData.Kind.Null);
			// Only a null key gets a generated one here, so an empty key is stored as the empty
			// string. SimpleJSON also replaces an empty key with a generated one.
			if (key == null) key = Guid.NewGuid().ToString();
			int i = Find(key);
			if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, item);
			else items.Add(new KeyValuePair<string, JSONNode>(key, item));
		}
		public override JSONNode Remove(string key) { int i = Find(key); return i >= 0 ? Remove(i) : null; }
		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= items.Count) return null;
			JSONNode n = items[index].Value;
			items.RemoveAt(index);
			return n;
		}
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Quote(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	// What a missing key or index reads as: empty, equal to null; assigning into it creates the
	// object, array or value in its parent (key null = appended to the parent).
	class JSONLazy : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		JSONNode made;

		public JSONLazy(JSONNode parent, string key) { this.parent = parent; this.key = key; }

		void Attach(JSONNode node)
		{
			made = node;
			if (key == null) parent.Add(node); else parent[key] = node;
		}
		T Make<T>() where T : JSONNode, new()
		{
			if ((object)made == null) Attach(new T());
			return made as T;
		}

		internal override bool IsNull { get { return (object)made == null; } }
		public override JSONNode this[string k]
		{
			get { return (object)made != null ? made[k] : new JSONLazy(this, k); }
			set { JSONNode o = made ?? Make<JSONObject>(); o[k] = value; }
		}
		public override JSONNode this[int index]
		{
			get { return (object)made != null ? made[index] : new JSONLazy(this, null); }
			set { JSONNode a = made ?? Make<JSONArray>(); a[index] = value; }
		}
		public override string Value
		{
			get { return (object)made != null ? made.Value : ""; }
			set { if ((object)made != null) made.Value = value; else Attach((JSONNode)value); }
		}
		public override int Count { get { return (object)made != null ? made.Count : 0; } }
		public override void Add(string k, JSONNode item)
		{
			JSONNode target = made ?? (k == null ? (JSONNode)Make<JSONArray>() : Make<JSONObject>());
			target.Add(k, item);
		}
		public override JSONNode Remove(string k) { return (object)made != null ? made.Remove(k) : null; }
		public override JSONNode Remove(int index) { return (object)made != null ? made.Remove(index) : null; }
		internal override void Write(StringBuilder sb) { if ((object)made != null) made.Write(sb); else sb.Append("null"); }
	}
}
