/*
 * Button handler that closes the current page, then opens and initialises the page named by mTag.
 */
using UnityEngine;

public class OpenTagMain : MonoBehaviour {
	public UIButton mBtn;
	public string mTag;
	public bool IsAdd = true;
	void Awake()
	{
		UIEventListener.Get(mBtn.gameObject).onClick = OnTagOpen;
	}
	
	void OnTagOpen(GameObject obj)
	{
		BaseUI.CloseCurrentPage(false, true);
		BaseUI dt = BaseUI.OpenPage(mTag, IsAdd);
		dt.Initialize();
	}
}
