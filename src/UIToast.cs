/*
 * Shows a short message. Create loads and instantiates the toast prefab from Resources. Init
 * parents it under the main camera, sets the text and sizes the background to the line count.
 * Update destroys the object once the panel alpha reaches 0.1 or below.
 */
using UnityEngine;

public class UIToast : MonoBehaviour
{
	private UIPanel mPanel;
	
	public UILabel msgLabel;
	public UISprite mSprite;
	
	public static UIToast Create(string msg)
	{
		GameObject go = Instantiate(Resources.Load("Prefabs/UI/Toast/UIToast")) as GameObject;
		
		UIToast toast = go.GetComponent<UIToast>();
		toast.gameObject.SetActive(true);
		
		// Returns whatever Init returns, which is null for a null or empty message.
		return toast.Init(msg);
		
	}
	
	public UIToast Init(string msg)
	{
		return Init(msg, new Vector3(0, -20, 0));
	}
	
	public UIToast Init(string msg,Vector3 v3)
	{
		if (msg == null || msg.Length <= 0)
		{
			return null;	
		}
		mPanel = GetComponent<UIPanel>();
		
		transform.parent = Camera.main.transform;
		transform.localPosition = v3;
		transform.localScale = Vector3.one;
		
		// Line estimate: half of Helper.GetLength(msg) times the label's x scale, rounded up, then
		// divided by lineWidth and rounded up again. Example: length 100, scale 1 and lineWidth
		// 400 give ceil(50/400) = 1 line, so the sprite gets 64 pixels of height per line.
		int line = Mathf.CeilToInt(Mathf.CeilToInt(Helper.GetLength(msg)/2f* msgLabel.transform.localScale.x) / (msgLabel.lineWidth*1f));
		
		Debug.Log(line);
		msgLabel.text = msg;
		
		mSprite.width = 640;
		mSprite.height = 64*line;
		
		return this;
	}
	
	void Start ()
	{
	}
	

	// Update is called once per frame
	void Update ()
	{
		// The toast is destroyed once its TweenAlpha has faded the panel alpha to 0.1 or below.
		if (mPanel!= null && mPanel.alpha <= 0.1f)
		{
			DestroyObject(gameObject);
		}
	}
	
	
}
