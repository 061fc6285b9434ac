using UnityEngine;

/// <summary>
/// UITTF文字对象缓存池.
/// </summary>
public class UITextPool
{
	// 支持的字体大小（请通知美术，控制支持的字号个数在合理范围内）
    public enum TYPETTF
    {
        /// <summary>
        /// These values are the font sizes themselves: (int)eTTF_BIG gives 28.
        /// </summary>
        eTTF_Default = 24,              //公告： 24
        eTTF_SM_SIZE = 22,              //属性：未选中的颜色 22
        eTTF_BIG = 28,                  //武将名称 28
    };

	// 支持的字体大小（请通知美术，控制支持的字号个数在合理范围内） 
    public enum TYPE
    {
        /// <summary>
        /// These values, 3 to 6, are not sizes. The size appears only in the name.
        /// </summary>
        eFontLishu_28 = 3,
        eFontLishu_30 = 4,
        eFontLishu_36 = 5,
        eFontLishu_48 = 6,
    };

	/// <summary>
	/// 获取指定字号、文字内容、颜色的文字渲染的UILabel。主要用于动态改变文字的情况。
	/// </summary>
	/// <param name="fontSize">Font size.</param>
	/// <param name="strText">String.</param>
	/// <param name="color">Color.</param>
	/// <param name="pivot">锚点, Default UIWidget.Pivot.Left</param>
	public static UILabel GetTextTTF(int fontSize , string strText, Color32 color, UIWidget.Pivot pivot = UIWidget.Pivot.Left)
	{ 
		// Every call creates a new label. Nothing is taken from or returned to a pool here.
		UILabel ttf = UILabel.Create(strText, color, fontSize, pivot); 

		return ttf;
	}
}
