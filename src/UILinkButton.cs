/*
 * Builds a clickable underlined text link. It wraps a UIButton with a collider sized to the label,
 * adds a press-scale effect, and exposes the label's text and size.
 */
using UnityEngine;

public class UILinkButton : MonoBehaviour {

	public UIButton Btn { get; set; }
	public UILabel TextTTF { get; set; }  
	/// <summary>
	/// A private member that only SetText reads; it is sized there when it is not null.
	/// </summary>
	UISprite SpriteLine { get; set; } 

	public object UserData { get; set; }

	/// <summary>
	/// The link's text is wrapped in [u] and [/u] markup so the label renders it underlined;
	/// funcDel runs on click.
	/// </summary>
	public static UILinkButton CreateTTF(string text, Color color, int fontSise, EventDelegate.Callback funcDel, UIWidget.Pivot pivot = UIWidget.Pivot.Left)
	{
		UILinkButton linkBtn = null;
		
		// new 一个Callback使用的控件，并绑定点击后的回调函数 或类的静态方法
		UIButton btn = UIButton.Create("linklabel", funcDel);
		
		// 给控件添加一个 UILinkButton 组件脚本到BTN上
		linkBtn = btn.gameObject.AddComponent<UILinkButton>();
		
		// 为控件添加碰撞脚本
		BoxCollider boxCol = linkBtn.gameObject.AddComponent<BoxCollider>();
		
		// 控件点击后的 缩放趣味效果
		UIButtonScale scaleBtn = linkBtn.gameObject.AddComponent<UIButtonScale>();
		scaleBtn.hover = Vector3.one; 
		// The button shrinks to 95% while pressed and stays at full size on hover.
		scaleBtn.pressed = new Vector3(0.95f, 0.95f, 0.95f); 
		 
		// 给按钮添加text
		UILabel textLabel = UILabel.Create(linkBtn.gameObject, "[u]" + text + "[/u]", color, fontSise, pivot); 
		// The label is recentered after creation whatever pivot was passed, so the collider
		// centered at (0, 0) covers it.
		textLabel.pivot = UIWidget.Pivot.Center;
		linkBtn.TextTTF = textLabel; 
		// 重置按钮的碰撞大小，以实现比较灵敏的点击判断
		boxCol.size = new Vector3(textLabel.width, textLabel.height);
		// Only the z value is offset; x and y stay centered on the label.
		boxCol.center = new Vector3(0, 0, -111);

		// 按钮 指定鼠标经过和按下时的颜色
		btn.hover = Color.white;
		// Hover and pressed both use white, so the button color does not change.
		btn.pressed = Color.white;
          	
		// 绑定后面找方便
		linkBtn.Btn = btn; 
		
		return linkBtn;
	}

	/// <summary>
	/// Width and Height read the label, so after SetText they report the new text's size; the
	/// collider keeps the size set at creation.
	/// </summary>
	public void SetText(string str)
	{
		TextTTF.text = str;
		if (SpriteLine != null)
		{
			SpriteLine.width = TextTTF.width;
			SpriteLine.height = 1;
		}
	}
	
	//宽
	public float Width {
		get{
			return TextTTF.width;
		}
	}
	
	//高
	public float Height {
		get{
			return TextTTF.height;
		}
	}
		
}
