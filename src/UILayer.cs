using UnityEngine;

/// <summary>
/// 2D UI 绘制层
/// </summary>
public class UILayer : MonoBehaviour {
  
	/// <summary>
	/// 层的大小
	/// </summary>
	public Vector2 Size { get; set; }
	/// <summary>
	/// 2D 类型GUI相机 跟 背景分开
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static UILayer Create(string name)
	{ 
		GameObject g = new GameObject(name);
		UILayer u =(UILayer) g.AddComponent(typeof(UILayer));
		// 将层的遮罩设置为2dGUI(8)
		u.gameObject.layer = LayerMask.NameToLayer("2dGUI(8)");
		return u; 
	}


	// 增加子类
	public void AddChild(GameObject obj, Vector3 pos)
	{
		// Setting parent keeps the world position, so localPosition is set afterwards to place the
		// child relative to the layer.
		obj.transform.parent = gameObject.transform;
		// 指定相对坐标
		obj.transform.localPosition = pos;
	}
}
