// Stand-in for the MyJson library (see stubs/README.md): JSON node types, text parser/writer and MyJsonBinary.Read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace MyJson
{
	public interface IJsonNode
	{
		bool IsNull();
	}

	public class JsonNode_ValueNumber : IJsonNode
	{
		double value;
		bool isNull;
		public JsonNode_ValueNumber() { }
		public JsonNode_ValueNumber(double value) { this.value = value; }
		public void SetNull() { isNull = true; value = 0; }
		public bool IsNull() { return isNull; }
		public override string ToString()
		{
			if (isNull) return "null";
			if (value == Math.Floor(value) && Math.Abs(value) < 1e15) return ((long)value).ToString(CultureInfo.InvariantCulture);
			return value.ToString("R", CultureInfo.InvariantCulture);
		}
		public static explicit operator int(JsonNode_ValueNumber n) { return (int)n.value; }
		public static explicit operator uint(JsonNode_ValueNumber n) { return (uint)n.value; }
		public static explicit operator float(JsonNode_ValueNumber n) { return (float)n.value; }
		public static explicit operator bool(JsonNode_ValueNumber n) { return n.value != 0; }
	}

	public class JsonNode_ValueString : IJsonNode
	{
		string value;
		public JsonNode_ValueString(string value) { this.value = value; }
		public bool IsNull() { return value == null; }
		public override string ToString()
		{
			if (value == null) return "null";
			StringBuilder sb = new StringBuilder();
			MyJson.Quote(sb, value);
			return sb.ToString();
		}
		public static implicit operator string(JsonNode_ValueString n) { return n == null ? null : n.value; }
	}

	public class JsonNode_Array : List<IJsonNode>, IJsonNode
	{
		public bool IsNull() { return false; }
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < Count; i++)
				sb.Append(i > 0 ? "," : "").Append(this[i] == null ? "null" : this[i].ToString());
			return sb.Append(']').ToString();
		}
	}

	public class JsonNode_Object : Dictionary<string, IJsonNode>, IJsonNode
	{
		public bool IsNull() { return false; }
		public bool HaveDictItem(string key) { return ContainsKey(key); }
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, IJsonNode> kv in this)
			{
				if (sb.Length > 1) sb.Append(',');
				MyJson.Quote(sb, kv.Key);
				sb.Append(':').Append(kv.Value == null ? "null" : kv.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}

	public static class MyJson
	{
		public static IJsonNode Parse(string json)
		{
			int pos = 0;
			IJsonNode node = ReadValue(json, ref pos);
			SkipSpace(json, ref pos);
			if (pos < json.Length) throw Error(json, pos);
			return node;
		}

		internal static void Quote(StringBuilder sb, string s)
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
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		static FormatException Error(string s, int pos)
		{
			return new FormatException("bad json at " + pos + (pos < s.Length ? " near '" + s[pos] + "'" : " (end)"));
		}

		static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
		}

		static IJsonNode ReadValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw Error(s, pos);
			char c = s[pos];
			if (c == '{')
			{
				JsonNode_Object obj = new JsonNode_Object();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != '"') throw Error(s, pos);
					string key = ReadString(s, ref pos);
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != ':') throw Error(s, pos);
					pos++;
					obj[key] = ReadValue(s, ref pos);
					if (EndOfList(s, ref pos, '}')) return obj;
				}
			}
			if (c == '[')
			{
				JsonNode_Array arr = new JsonNode_Array();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true)
				{
					arr.Add(ReadValue(s, ref pos));
					if (EndOfList(s, ref pos, ']')) return arr;
				}
			}
			if (c == '"') return new JsonNode_ValueString(ReadString(s, ref pos));
			if (Word(s, ref pos, "null")) { JsonNode_ValueNumber n = new JsonNode_ValueNumber(); n.SetNull(); return n; }
			if (Word(s, ref pos, "true")) return new JsonNode_ValueNumber(1);
			if (Word(s, ref pos, "false")) return new JsonNode_ValueNumber(0);
			int start = pos;
			while (pos < s.Length && "+-.eE0123456789".IndexOf(s[pos]) >= 0) pos++;
			double d;
			if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw Error(s, start);
			return new JsonNode_ValueNumber(d);
		}

		static bool EndOfList(string s, ref int pos, char close)
		{
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ',') { pos++; return false; }
			if (pos < s.Length && s[pos] == close) { pos++; return true; }
			throw Error(s, pos);
		}

		static bool Word(string s, ref int pos, string w)
		{
			if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0) return false;
			pos += w.Length;
			return true;
		}

		static string ReadString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (pos < s.Length)
			{
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > s.Length) throw Error(s, pos);
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw Error(s, pos);
		}
	}

	public static class MyJsonBinary
	{
		public static IJsonNode Read(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
				return MyJson.Parse(reader.ReadToEnd());
		}
	}
}
