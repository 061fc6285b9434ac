using UnityEngine;

/// <summary>
/// Animation end callback that confirms the skill UI result and then advances the guide's events.
/// </summary>
public class ChangeSkillAniControl : MonoBehaviour {

    public SzSkillUI mSzSkillUI;

    public void EndPlay()
    {
        Debug.Log("播放结束..................");
        mSzSkillUI.OnSureResultAction(null);
        NewGuideMain.Instance.ControlEvents();
    }
}
