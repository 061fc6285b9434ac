/*
 * Two chat panels that share ChatData and differ only in their message type, system or gang
 * system. Each one's Instance finds the first scene object of its type and caches it. Initialize
 * must run before the panel is used.
 */
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Logging;

public class SystemChatMain : ChatData
{	
	private static SystemChatMain s_instance = null;

	public static SystemChatMain Instance
	{
		get
		{
			if (s_instance == null)
			{
				// Returns null while no such object is loaded; once found, the object is cached.
				s_instance = Object.FindObjectOfType(typeof(SystemChatMain)) as SystemChatMain;
			}

			return s_instance;
		}
	} 
	
	public void Initialize()
	{
		// Layout and capacity values must be set before InitAllObj, which runs last.
		width = -240;
		height = 58;
		max = 50;
		line = 460;
		mType = MsgType.eSystem;
		// New messages start from the number of objects already listed.
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		LineSpacing = 25;
		InitAllObj();
	}
}

public class SystemFactionMain : ChatData
{	
	private static SystemFactionMain s_instance = null;
	
	public static SystemFactionMain Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType(typeof(SystemFactionMain)) as SystemFactionMain;
			}
			
			return s_instance;
		}			
	}

	public void Initialize()
	{
		width = -240;
		height = 58;
		max = 50;
		line = 460;
		// This is the only line that differs from SystemChatMain.Initialize.
		mType = MsgType.eGangSystem;
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		LineSpacing = 25;
		InitAllObj();
	}
}
