using UnityEngine;


/// <summary>
/// One step of a guide. A guide is an ordered list of these in NewGuideMain.Instance.GuideDataList.
/// </summary>
public class GuideData
{
    public Type type;
    //标签的引导对话
    public string content;
    //引导对话的性别
    public Gender gender;
    //引导的标签位置
    public string path;
    //标签方位
    public Direction direction;
    //连接下一步
    public bool IsSuspended;
	//是否可以进入下一步

	public bool IsNext;

	public bool IsDelete;


	//隐藏点击按钮的深度
	public bool IsHiddenBtnDepth;
	//隐藏悬浮窗的深度
	public bool IsHiddenSuspendedDepth;

	//是否触发初始化步骤
	public bool IsInit;

	//步骤 
	private int setp=-1;


	//深度
	public int x;
	public int y;

	//特殊情况下的位置
	public Vector3 v3;
	/// <summary>
	/// Assigning any value also sets IsNext to true. The default -1 means no step number was given.
	/// </summary>
	public int Setp 
	{ 
		set
		{
			setp = value;
			IsNext=true;
		}
		get
		{
			return setp;
		}
	}
    /// <summary>
    /// 引导类型
    /// </summary>
    public enum Type
    {
        LeftDialog,
		RightDialog,
        Depth,
		LeftDepth,
		RightDepth
    }
    /// <summary>
    /// 引导对话框方位
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
		No
    }

    /// <summary>
    /// 引导对话框性别
    /// </summary>
    public enum Gender
    {
        Boy,Gift
    }
}
