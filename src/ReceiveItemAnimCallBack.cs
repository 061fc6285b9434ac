/*
 * Ends the reward reveal: it lifts the input block set by ReceiveItem.OnClose and deactivates the
 * ReceiveItem object.
 */
using UnityEngine;

public class ReceiveItemAnimCallBack : MonoBehaviour {
	
	ReceiveItem ri;

	void Awake()
	{
		// Binds to the first active ReceiveItem present when this component awakes; if none exists
		// at that moment, ri stays null.
		ri = FindObjectOfType<ReceiveItem>();
	}

    public void OnReceiveItemAnimationFinish ()
    {
		SmallUI.Instance.cannotClick.SetActive(false);
		
		ri.gameObject.SetActive(false);
	}
}
