// Replacement for the SmartFox 2X client: the error thrown for data that is not valid typed JSON.
using System;

namespace Sfs2X.Entities.Exceptions
{
	public class SFSCodecError : Exception
	{
		public SFSCodecError(string message) : base(message) { }
	}
}
