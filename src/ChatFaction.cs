/*
 * A chat page that, when enabled, initializes the faction and system faction chat instances and
 * then itself, and clears their drawn layers when disabled. OnClose hides it and returns to the
 * previous page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class ChatFaction : BaseUI {

	public GameObject obj;

	protected override void  OnEnable()
	{
		base.OnEnable();
		if(ChatFactionMain.Instance != null)
		ChatFactionMain.Instance.Initialize();
		if(SystemFactionMain.Instance != null)
		SystemFactionMain.Instance.Initialize();
		Initialize();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if(ChatFactionMain.Instance != null)
			ChatFactionMain.Instance.RemoveAllObj();
		if(SystemFactionMain.Instance != null)
			SystemFactionMain.Instance.RemoveAllObj();
	}

	public void OnClose(GameObject sender)
	{
		this.gameObject.SetActive(false);
		CloseCurrentPage(true,Config.IsDestroy);
		OpenPreviousPage(true);
	}
}
