// Replacement for the SmartFox 2X client: the typed list's interface.
using System.Collections;

namespace Sfs2X.Entities.Data
{
	// Enumerating gives the values themselves (an SFSObject element as ISFSObject).
	public interface ISFSArray : IEnumerable
	{
		int Size();
		int Count { get; }
		SFSDataWrapper GetWrappedElementAt(int index);
		void RemoveElementAt(int index);

		int GetInt(int index);
		ISFSObject GetSFSObject(int index);

		void AddInt(int val);
		void AddSFSObject(ISFSObject val);
	}
}
