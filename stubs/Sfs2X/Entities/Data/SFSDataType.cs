// Replacement for the SmartFox 2X client: the type tags of the values SFSObject and SFSArray hold.
namespace Sfs2X.Entities.Data
{
	public enum SFSDataType
	{
		NULL, BOOL, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING,
		BOOL_ARRAY, SHORT_ARRAY, INT_ARRAY, LONG_ARRAY, FLOAT_ARRAY, DOUBLE_ARRAY, UTF_STRING_ARRAY,
		SFS_ARRAY, SFS_OBJECT, CLASS
	}

	// One value with its type tag, as GetData returns it.
	public class SFSDataWrapper
	{
		public int Type { get; }
		public object Data { get; }

		public SFSDataWrapper(SFSDataType type, object data) { Type = (int)type; Data = data; }
	}
}
