/*
 * Window page that initializes the player and system chat instances on enable and clears their
 * drawn layers on disable. OnClose only deactivates it, without opening a previous page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class ChatWindow : BaseUI {

	public GameObject obj;
	protected override void  OnEnable()
	{
		base.OnEnable();
		if(ChatMain.Instance != null)
			ChatMain.Instance.Initialize();
		if(SystemChatMain.Instance != null)
			SystemChatMain.Instance.Initialize();
		Initialize();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if(ChatMain.Instance != null)
			ChatMain.Instance.RemoveAllObj();
		if(SystemChatMain.Instance != null)
			SystemChatMain.Instance.RemoveAllObj();
	}
	
	public void OnClose(GameObject sender)
	{
		this.gameObject.SetActive(false);
	}
}
