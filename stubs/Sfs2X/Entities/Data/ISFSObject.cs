// Replacement for the SmartFox 2X client: the typed key/value container's interface.
namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Only part of the real interface: it has PutShort and PutDouble but no GetShort, GetDouble or
	/// any byte getters and putters.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		SFSDataWrapper GetData(string key);
		string GetDump();
		string GetHexDump();

		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		string GetUtfString(string key);
		bool[] GetBoolArray(string key);
		short[] GetShortArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);
		object GetClass(string key);

		void PutBool(string key, bool val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutIntArray(string key, int[] val);
		void PutSFSArray(string key, ISFSArray val);
		void PutSFSObject(string key, ISFSObject val);
		void PutClass(string key, object val);
	}
}
