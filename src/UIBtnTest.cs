/*
 * Toggles the active state of the target object on each click, doing nothing when no target is
 * set.
 */
using UnityEngine;

public class UIBtnTest : MonoBehaviour {
	public GameObject go;
	void Start () {
	}
	
	public void OnClickBtn (GameObject obj) {
	if(go !=null)
	{
		if(go.activeInHierarchy)
		{
		go.gameObject.SetActive(false);
		}
		else
		{
			go.gameObject.SetActive(true);
		}
	}
		
	}
}
