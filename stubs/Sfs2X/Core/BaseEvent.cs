// Replacement for the SmartFox 2X client: an event with its parameters (a missing one reads as null).
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; }
		public IDictionary Params { get; }

		public BaseEvent(string type, IDictionary args) { Type = type; Params = args ?? new Hashtable(); }
	}
}
