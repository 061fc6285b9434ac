// Replacement for the SmartFox 2X client: the typed JSON form of SFSObject/SFSArray (wire and replies
// files), and the text and hex dumps.
// Plain JSON maps to natural types: an integral number to int (to long past int's range), another
// number to double, true/false to bool, a string to utf string, null to null, an object to SFSObject,
// an array to SFSArray. Other types are written as a one-key object whose key starts with '$':
// {"$short": 1}, {"$int": 1}, {"$long": 5}, {"$float": 1.5}, {"$double": 2}, {"$bool[]": [true]},
// {"$short[]": [1]}, {"$int[]": [1,2]}, {"$long[]": [1]}, {"$float[]": [1.5]}, {"$double[]": [1.5]},
// {"$utf[]": ["a"]}, {"$class": any JSON} (PutClass values, kept as a JsonElement when read back).
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Exceptions;

namespace Sfs2X.Util
{
	/// <summary>
	/// Encodes typed data as JSON text, where the real client's codec writes SmartFoxServer's
	/// binary format.
	/// </summary>
	public static class SFSJson
	{
		public static SFSObject ReadObject(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ReadObject(doc.RootElement);
		}

		public static SFSObject ReadObject(JsonElement e)
		{
			if (e.ValueKind != JsonValueKind.Object)
				throw new SFSCodecError("an SFSObject must be a JSON object: " + e.GetRawText());
			return (SFSObject)Read(e).Data;
		}

		public static SFSDataWrapper Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return new SFSDataWrapper(SFSDataType.INT, i);
					if (e.TryGetInt64(out long l)) return new SFSDataWrapper(SFSDataType.LONG, l);
					return new SFSDataWrapper(SFSDataType.DOUBLE, e.GetDouble());
				case JsonValueKind.True:
				case JsonValueKind.False: return new SFSDataWrapper(SFSDataType.BOOL, e.GetBoolean());
				case JsonValueKind.String: return new SFSDataWrapper(SFSDataType.UTF_STRING, e.GetString());
				case JsonValueKind.Null: return new SFSDataWrapper(SFSDataType.NULL, null);
				case JsonValueKind.Array:
					SFSArray arr = new SFSArray();
					foreach (JsonElement x in e.EnumerateArray()) arr.Add(Read(x));
					return new SFSDataWrapper(SFSDataType.SFS_ARRAY, arr);
			}
			JsonProperty[] props = e.EnumerateObject().ToArray();
			if (props.Length == 1 && props[0].Name.StartsWith("$"))
				return ReadTyped(props[0].Name, props[0].Value);
			SFSObject obj = new SFSObject();
			foreach (JsonProperty p in props) obj.Put(p.Name, Read(p.Value));
			return new SFSDataWrapper(SFSDataType.SFS_OBJECT, obj);
		}

		static SFSDataWrapper ReadTyped(string tag, JsonElement v)
		{
			try
			{
				switch (tag)
				{
					case "$short": return new SFSDataWrapper(SFSDataType.SHORT, v.GetInt16());
					case "$int": return new SFSDataWrapper(SFSDataType.INT, v.GetInt32());
					case "$long": return new SFSDataWrapper(SFSDataType.LONG, v.GetInt64());
					case "$float": return new SFSDataWrapper(SFSDataType.FLOAT, v.GetSingle());
					case "$double": return new SFSDataWrapper(SFSDataType.DOUBLE, v.GetDouble());
					case "$bool[]": return new SFSDataWrapper(SFSDataType.BOOL_ARRAY, v.EnumerateArray().Select(x => x.GetBoolean()).ToArray());
					case "$short[]": return new SFSDataWrapper(SFSDataType.SHORT_ARRAY, v.EnumerateArray().Select(x => x.GetInt16()).ToArray());
					case "$int[]": return new SFSDataWrapper(SFSDataType.INT_ARRAY, v.EnumerateArray().Select(x => x.GetInt32()).ToArray());
					case "$long[]": return new SFSDataWrapper(SFSDataType.LONG_ARRAY, v.EnumerateArray().Select(x => x.GetInt64()).ToArray());
					case "$float[]": return new SFSDataWrapper(SFSDataType.FLOAT_ARRAY, v.EnumerateArray().Select(x => x.GetSingle()).ToArray());
					case "$double[]": return new SFSDataWrapper(SFSDataType.DOUBLE_ARRAY, v.EnumerateArray().Select(x => x.GetDouble()).ToArray());
					case "$utf[]": return new SFSDataWrapper(SFSDataType.UTF_STRING_ARRAY, v.EnumerateArray().Select(x => x.GetString()).ToArray());
					case "$class": return new SFSDataWrapper(SFSDataType.CLASS, v.Clone());
				}
			}
			catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException)
			{
				throw new SFSCodecError("bad value for " + tag + ": " + v.GetRawText());
			}
			throw new SFSCodecError("unknown type tag " + tag);
		}

		public static string Write(object sfs)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteValue(w, Wrap(sfs));
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static SFSDataWrapper Wrap(object sfs)
		{
			return sfs is ISFSArray ? new SFSDataWrapper(SFSDataType.SFS_ARRAY, sfs) : new SFSDataWrapper(SFSDataType.SFS_OBJECT, sfs);
		}

		public static void WriteValue(Utf8JsonWriter w, SFSDataWrapper v)
		{
			object d = v.Data;
			switch ((SFSDataType)v.Type)
			{
				case SFSDataType.NULL: w.WriteNullValue(); return;
				case SFSDataType.BOOL: w.WriteBooleanValue((bool)d); return;
				case SFSDataType.INT: w.WriteNumberValue((int)d); return;
				case SFSDataType.UTF_STRING: if (d == null) w.WriteNullValue(); else w.WriteStringValue((string)d); return;
				case SFSDataType.DOUBLE:
					double x = (double)d;
					if (x != Math.Floor(x)) { w.WriteNumberValue(x); return; }
					break;
				case SFSDataType.SFS_OBJECT:
					if (d == null) { w.WriteNullValue(); return; }
					ISFSObject o = (ISFSObject)d;
					w.WriteStartObject();
					foreach (string k in o.GetKeys()) { w.WritePropertyName(k); WriteValue(w, o.GetData(k)); }
					w.WriteEndObject();
					return;
				case SFSDataType.SFS_ARRAY:
					if (d == null) { w.WriteNullValue(); return; }
					ISFSArray a = (ISFSArray)d;
					w.WriteStartArray();
					for (int i = 0; i < a.Size(); i++) WriteValue(w, a.GetWrappedElementAt(i));
					w.WriteEndArray();
					return;
			}
			w.WriteStartObject();
			w.WritePropertyName(Tag((SFSDataType)v.Type));
			if (d is JsonElement je) je.WriteTo(w);
			else JsonSerializer.Serialize(w, d, d?.GetType() ?? typeof(object));
			w.WriteEndObject();
		}

		static string Tag(SFSDataType t)
		{
			switch (t)
			{
				case SFSDataType.BOOL_ARRAY: return "$bool[]";
				case SFSDataType.SHORT_ARRAY: return "$short[]";
				case SFSDataType.INT_ARRAY: return "$int[]";
				case SFSDataType.LONG_ARRAY: return "$long[]";
				case SFSDataType.FLOAT_ARRAY: return "$float[]";
				case SFSDataType.DOUBLE_ARRAY: return "$double[]";
				case SFSDataType.UTF_STRING_ARRAY: return "$utf[]";
				default: return "$" + t.ToString().ToLowerInvariant();
			}
		}

		// Readable dump: one "(type) key: value" line per entry, nested containers indented.
		public static string Dump(object sfs)
		{
			StringBuilder sb = new StringBuilder();
			DumpValue(sb, Wrap(sfs), 0);
			return sb.ToString(1, sb.Length - 1);
		}

		static void DumpValue(StringBuilder sb, SFSDataWrapper v, int depth)
		{
			string pad = new string('\t', depth);
			if (v.Data is ISFSObject o)
			{
				sb.Append('\n').Append(pad).Append("{\n");
				foreach (string k in o.GetKeys()) DumpEntry(sb, k, o.GetData(k), depth + 1);
				sb.Append(pad).Append('}');
			}
			else if (v.Data is ISFSArray a)
			{
				sb.Append('\n').Append(pad).Append("[\n");
				for (int i = 0; i < a.Size(); i++) DumpEntry(sb, null, a.GetWrappedElementAt(i), depth + 1);
				sb.Append(pad).Append(']');
			}
			else if (v.Data is Array arr && !(v.Data is string))
				sb.Append('[').Append(string.Join(", ", arr.Cast<object>())).Append(']');
			else if (v.Data is JsonElement je)
				sb.Append(je.GetRawText());
			else
				sb.Append(v.Data is IFormattable f ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : v.Data ?? "null");
		}

		static void DumpEntry(StringBuilder sb, string key, SFSDataWrapper v, int depth)
		{
			sb.Append('\t', depth).Append('(').Append(((SFSDataType)v.Type).ToString().ToLowerInvariant()).Append(") ");
			if (key != null) sb.Append(key).Append(": ");
			DumpValue(sb, v, depth);
			sb.Append('\n');
		}

		// Hex dump of the typed JSON form's UTF-8 bytes: 16 bytes a row, then their printable characters.
		public static string HexDump(string json)
		{
			byte[] b = Encoding.UTF8.GetBytes(json);
			StringBuilder sb = new StringBuilder();
			for (int r = 0; r < b.Length; r += 16)
			{
				int n = Math.Min(16, b.Length - r);
				for (int i = 0; i < 16; i++) sb.Append(i < n ? b[r + i].ToString("X2") + " " : "   ");
				sb.Append('\t');
				for (int i = 0; i < n; i++) sb.Append(b[r + i] >= 32 && b[r + i] < 127 ? (char)b[r + i] : '.');
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}
