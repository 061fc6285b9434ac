// Replacement for the SmartFox 2X client: a typed key/value container; a getter on a value of
// another type throws InvalidCastException, on a missing key it returns null (or throws for a value type).
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	public class SFSObject : ISFSObject
	{
		readonly OrderedDictionary<string, SFSDataWrapper> data = new OrderedDictionary<string, SFSDataWrapper>();

		public static SFSObject NewInstance() { return new SFSObject(); }
		public static SFSObject NewFromJsonData(string json) { return SFSJson.ReadObject(json); }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return data.Keys.ToArray(); }
		public SFSDataWrapper GetData(string key) { return data.TryGetValue(key, out SFSDataWrapper w) ? w : null; }
		public void Put(string key, SFSDataWrapper val) { data[key] = val; }
		public string GetDump() { return SFSJson.Dump(this); }
		/// <summary>
		/// Dumps the UTF-8 bytes of the typed JSON text, unlike the real client, whose hex dump
		/// shows the object's binary serialized form.
		/// </summary>
		public string GetHexDump() { return SFSJson.HexDump(ToJson()); }
		/// <summary>
		/// Gives the $-tagged typed JSON, where the real ToJson writes plain JSON without type
		/// tags.
		/// </summary>
		public string ToJson() { return SFSJson.Write(this); }

		T Get<T>(string key) { return (T)GetData(key)?.Data; }
		void Set(string key, SFSDataType type, object val) { data[key] = new SFSDataWrapper(type, val); }

		public bool GetBool(string key) { return Get<bool>(key); }
		public int GetInt(string key) { return Get<int>(key); }
		public long GetLong(string key) { return Get<long>(key); }
		public float GetFloat(string key) { return Get<float>(key); }
		public string GetUtfString(string key) { return Get<string>(key); }
		public bool[] GetBoolArray(string key) { return Get<bool[]>(key); }
		public short[] GetShortArray(string key) { return Get<short[]>(key); }
		public int[] GetIntArray(string key) { return Get<int[]>(key); }
		public long[] GetLongArray(string key) { return Get<long[]>(key); }
		public float[] GetFloatArray(string key) { return Get<float[]>(key); }
		public double[] GetDoubleArray(string key) { return Get<double[]>(key); }
		public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
		public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }
		public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
		public object GetClass(string key) { return GetData(key)?.Data; }

		public void PutBool(string key, bool val) { Set(key, SFSDataType.BOOL, val); }
		public void PutShort(string key, short val) { Set(key, SFSDataType.SHORT, val); }
		public void PutInt(string key, int val) { Set(key, SFSDataType.INT, val); }
		public void PutLong(string key, long val) { Set(key, SFSDataType.LONG, val); }
		public void PutFloat(string key, float val) { Set(key, SFSDataType.FLOAT, val); }
		public void PutDouble(string key, double val) { Set(key, SFSDataType.DOUBLE, val); }
		public void PutUtfString(string key, string val) { Set(key, SFSDataType.UTF_STRING, val); }
		public void PutIntArray(string key, int[] val) { Set(key, SFSDataType.INT_ARRAY, val); }
		public void PutSFSArray(string key, ISFSArray val) { Set(key, SFSDataType.SFS_ARRAY, val); }
		public void PutSFSObject(string key, ISFSObject val) { Set(key, SFSDataType.SFS_OBJECT, val); }
		public void PutClass(string key, object val) { Set(key, SFSDataType.CLASS, val); }
	}
}
