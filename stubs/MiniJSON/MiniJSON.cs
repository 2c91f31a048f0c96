// Working replacement for Facebook.MiniJSON: JSON text to and from Dictionary<string,object>,
// List<object>, string, long, double, bool and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		// Characters written as a backslash escape, and the letter that follows the backslash.
		const string Escaped = "\"\\\n\r\t\b\f", EscapeCodes = "\"\\nrtbf";

		// Returns null when the text is null or not valid JSON.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				int p = 0;
				object v = Read(json, ref p);
				Skip(json, ref p);
				return p == json.Length ? v : null;
			}
			catch (FormatException) { return null; }
		}

		static void Skip(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }
		static void Expect(string s, ref int p, char c)
		{
			Skip(s, ref p);
			if (p >= s.Length || s[p] != c) throw new FormatException();
			p++;
		}

		static object Read(string s, ref int p)
		{
			Skip(s, ref p);
			if (p >= s.Length) throw new FormatException();
			char c = s[p];
			if (c == '{')
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				p++;
				Skip(s, ref p);
				if (p < s.Length && s[p] == '}') { p++; return d; }
				while (true)
				{
					Skip(s, ref p);
					if (p >= s.Length || s[p] != '"') throw new FormatException();
					string key = ReadString(s, ref p);
					Expect(s, ref p, ':');
					d[key] = Read(s, ref p);
					Skip(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, '}');
					return d;
				}
			}
			if (c == '[')
			{
				List<object> l = new List<object>();
				p++;
				Skip(s, ref p);
				if (p < s.Length && s[p] == ']') { p++; return l; }
				while (true)
				{
					l.Add(Read(s, ref p));
					Skip(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, ']');
					return l;
				}
			}
			if (c == '"') return ReadString(s, ref p);
			int start = p;
			while (p < s.Length && "+-.0123456789eEtruefalsn".IndexOf(s[p]) >= 0) p++;
			string t = s.Substring(start, p - start);
			if (t == "true") return true;
			if (t == "false") return false;
			if (t == "null") return null;
			long n;
			// Tokens containing e or E, and integers too large for long, become doubles here.
			// MiniJSON checks only for a dot and gives 0 when the long parse fails.
			if (t.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(t, NumberStyles.Integer, inv, out n)) return n;
			double d2;
			if (double.TryParse(t, NumberStyles.Float, inv, out d2)) return d2;
			throw new FormatException();
		}

		static string ReadString(string s, ref int p)
		{
			p++;
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (p >= s.Length) throw new FormatException();
				char c = s[p++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (p >= s.Length) throw new FormatException();
				char e = s[p++];
				if (e != 'u') { int k = EscapeCodes.IndexOf(e); sb.Append(k >= 0 ? Escaped[k] : e); continue; }
				int code;
				if (p + 4 > s.Length || !int.TryParse(s.Substring(p, 4), NumberStyles.HexNumber, inv, out code)) throw new FormatException();
				sb.Append((char)code);
				p += 4;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			// Enums are written as their number here, while MiniJSON writes them as their quoted
			// name.
			if (v == null) sb.Append("null");
			else if (v is string || v is char) WriteString(sb, v.ToString());
			else if (v is bool) sb.Append((bool)v ? "true" : "false");
			else if (v is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (v is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in (IList)v)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
			}
			else if (v is float) sb.Append(((float)v).ToString("R", inv));
			else if (v is double || v is decimal) sb.Append(Convert.ToDouble(v).ToString("R", inv));
			else if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is Enum)
				sb.Append(Convert.ToInt64(v).ToString(inv));
			else WriteString(sb, v.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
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
	}
}
