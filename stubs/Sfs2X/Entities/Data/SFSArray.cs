// Replacement for the SmartFox 2X client: a typed list; getters behave as SFSObject's.
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Only int and SFSObject elements have typed adders and getters here, while the real SFSArray
	/// also has them for strings, bools, longs and other types.
	/// </summary>
	public class SFSArray : ISFSArray
	{
		readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

		public static SFSArray NewInstance() { return new SFSArray(); }

		public int Size() { return data.Count; }
		public int Count { get { return data.Count; } }
		public SFSDataWrapper GetWrappedElementAt(int index) { return data[index]; }
		public void Add(SFSDataWrapper val) { data.Add(val); }
		public void RemoveElementAt(int index) { data.RemoveAt(index); }
		public IEnumerator GetEnumerator() { foreach (SFSDataWrapper w in data) yield return w.Data; }

		public int GetInt(int index) { return (int)data[index].Data; }
		public ISFSObject GetSFSObject(int index) { return (ISFSObject)data[index].Data; }

		public void AddInt(int val) { data.Add(new SFSDataWrapper(SFSDataType.INT, val)); }
		public void AddSFSObject(ISFSObject val) { data.Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
	}
}
