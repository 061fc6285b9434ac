// Replacement for the SmartFox 2X client: the event names the client raises. Params: CONNECTION
// success (bool), errorMessage; CONNECTION_LOST reason; LOGIN data (SFSObject); LOGIN_ERROR
// errorMessage (string), errorCode (short); EXTENSION_RESPONSE cmd (string), params (SFSObject).
using System.Collections;

namespace Sfs2X.Core
{
	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, IDictionary args) : base(type, args) { }
	}
}
