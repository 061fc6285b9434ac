/*
 * A page whose first button, hooked each time the page is enabled, closes the current page through
 * OnReturnAction.
 */
using UnityEngine;

public class InfoUI : BaseUI {
	public InfoUI(){

	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	void OnReturnAction(GameObject sender){
        CloseCurrentPage(true);
	}
}
