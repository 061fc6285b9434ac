// Replacement for the SmartFox 2X client: the client's debug log (to standard error when debug is on).
using System;

namespace Sfs2X.Logging
{
	public class Logger
	{
		readonly bool enabled;

		public Logger(bool enabled) { this.enabled = enabled; }

		public void Debug(string message)
		{
			if (enabled) Console.Error.WriteLine("[SFS DEBUG] " + message);
		}
	}
}
