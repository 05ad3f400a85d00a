// Stand-in for Facebook.MiniJSON.Json of the Facebook SDK for Unity 6: a small JSON reader and writer.
// Objects read as Dictionary<string,object>, arrays as List<object>, numbers as long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Returns null for null or malformed text.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			int i = 0;
			try
			{
				object value = ReadValue(json, ref i);
				SkipSpace(json, ref i);
				// Any non-space text after the first value makes the result null in this stub,
				// whereas Facebook's MiniJSON returns the first value it parsed and ignores
				// whatever follows it.
				return i == json.Length ? value : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		// Skips spaces; true (and consumed) when the next character is c.
		static bool Next(string s, ref int i, char c)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length || s[i] != c)
				return false;
			i++;
			return true;
		}

		static void Expect(string s, ref int i, char c)
		{
			if (!Next(s, ref i, c))
				throw new FormatException("expected '" + c + "' at " + i);
		}

		static object ReadValue(string s, ref int i)
		{
			if (Next(s, ref i, '{'))
			{
				Dictionary<string, object> obj = new Dictionary<string, object>();
				if (Next(s, ref i, '}'))
					return obj;
				do
				{
					SkipSpace(s, ref i);
					string key = ReadString(s, ref i);
					Expect(s, ref i, ':');
					obj[key] = ReadValue(s, ref i);
				} while (Next(s, ref i, ','));
				Expect(s, ref i, '}');
				return obj;
			}
			if (Next(s, ref i, '['))
			{
				List<object> list = new List<object>();
				if (Next(s, ref i, ']'))
					return list;
				do
					list.Add(ReadValue(s, ref i));
				while (Next(s, ref i, ','));
				Expect(s, ref i, ']');
				return list;
			}
			if (i < s.Length && s[i] == '"')
				return ReadString(s, ref i);
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
				i++;
			string num = s.Substring(start, i - start);
			long l;
			double d;
			if (num.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
				return l;
			if (num.Length > 0 && double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			throw new FormatException("bad value at " + start);
		}

		static bool Word(string s, ref int i, string word)
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
				return false;
			i += word.Length;
			return true;
		}

		static string ReadString(string s, ref int i)
		{
			if (i >= s.Length || s[i] != '"')
				throw new FormatException("expected string at " + i);
			StringBuilder sb = new StringBuilder();
			i++;
			while (i < s.Length)
			{
				char c = s[i++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\' || i >= s.Length)
				{
					sb.Append(c);
					continue;
				}
				char e = s[i++];
				int simple = "bfnrt".IndexOf(e);
				if (simple >= 0)
					sb.Append("\b\f\n\r\t"[simple]);
				else if (e == 'u' && i + 4 <= s.Length)
				{
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
					i += 4;
				}
				else
					sb.Append(e);
			}
			throw new FormatException("unterminated string");
		}

		static void Write(StringBuilder sb, object obj)
		{
			if (obj == null)
				sb.Append("null");
			else if (obj is string || obj is char)
				WriteString(sb, obj.ToString());
			else if (obj is bool)
				sb.Append((bool)obj ? "true" : "false");
			else if (obj is IDictionary)
			{
				string separator = "{";
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					sb.Append(separator);
					separator = ",";
					WriteString(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append(separator == "{" ? "{}" : "}");
			}
			else if (obj is IList)
			{
				sb.Append('[');
				string separator = "";
				foreach (object item in (IList)obj)
				{
					sb.Append(separator);
					separator = ",";
					Write(sb, item);
				}
				sb.Append(']');
			}
			else if (obj is float || obj is double || obj is decimal)
				sb.Append(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
			else if (obj.GetType().IsPrimitive)
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			else
				WriteString(sb, obj.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				int simple = "\"\\\b\f\n\r\t".IndexOf(c);
				if (simple >= 0)
					sb.Append('\\').Append("\"\\bfnrt"[simple]);
				else if (c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
