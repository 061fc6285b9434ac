using Sfs2X;

/// <summary>
/// The one SmartFox client, kept across scene loads.
/// </summary>
public class SmartFoxConnection
{
	public static SmartFox Connection { get; set; }

	public static bool IsInitialized
	{
		get { return Connection != null; }
	}
}
