/*
 * Lets a UI event hand control to NewGuideMain.Instance.ControlEvents.
 */
using UnityEngine;
public class NewGuideEnd : MonoBehaviour {

    /// <summary>
    /// 发出新手引导动机
    /// </summary>
    public void NewGuideContinueTo()
    {
        NewGuideMain.Instance.ControlEvents();
    }

}
