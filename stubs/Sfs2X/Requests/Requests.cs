// Replacement for the SmartFox 2X client: the requests the scripts send, each one JSON line on the
// wire: {"t":"login","user","pwd","zone","params"}, {"t":"ext","cmd","params"}, {"t":"logout"}, {"t":"leave"}.
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Requests
{
	public abstract class BaseRequest
	{
		readonly string type;
		protected BaseRequest(string type) { this.type = type; }

		/// <summary>
		/// Each request becomes one JSON object here, unlike the real client, which encodes
		/// requests in SmartFoxServer's binary protocol.
		/// </summary>
		public void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			w.WriteString("t", type);
			WriteFields(w);
			w.WriteEndObject();
		}

		protected virtual void WriteFields(Utf8JsonWriter w) { }

		protected static void WriteParams(Utf8JsonWriter w, ISFSObject p)
		{
			w.WritePropertyName("params");
			SFSJson.WriteValue(w, new SFSDataWrapper(SFSDataType.SFS_OBJECT, p ?? new SFSObject()));
		}
	}

	public class LoginRequest : BaseRequest
	{
		readonly string userName, password, zoneName;
		readonly ISFSObject parameters;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) : base("login")
		{
			this.userName = userName; this.password = password; this.zoneName = zoneName; this.parameters = parameters;
		}

		protected override void WriteFields(Utf8JsonWriter w)
		{
			w.WriteString("user", userName);
			w.WriteString("pwd", password);
			w.WriteString("zone", zoneName);
			WriteParams(w, parameters);
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		readonly string extCmd;
		readonly ISFSObject parameters;

		public ExtensionRequest(string extCmd, ISFSObject parameters) : base("ext") { this.extCmd = extCmd; this.parameters = parameters; }

		protected override void WriteFields(Utf8JsonWriter w)
		{
			w.WriteString("cmd", extCmd);
			WriteParams(w, parameters);
		}
	}

	public class LogoutRequest : BaseRequest
	{
		public LogoutRequest() : base("logout") { }
	}

	/// <summary>
	/// Takes no room, while the real request can name the room to leave.
	/// </summary>
	public class LeaveRoomRequest : BaseRequest
	{
		public LeaveRoomRequest() : base("leave") { }
	}
}
