/*
 * Animation event handlers: End1 sets panel one's alpha to 0.99 and advances the guide, while End2
 * sets panel two's alpha and stops the build page's centre animation.
 */
using UnityEngine;

public class BuildShowAniControl : MonoBehaviour {

    public UIPanel mUIPanel1;

    public UIPanel mUIPanel2;

    public void End1()
    {
        mUIPanel1.alpha = 0.99f;

        NewGuideMain.Instance.ControlEvents();

    }

    public void End2()
    {
        mUIPanel2.alpha = 0.99f;
        BuildPage._instance.centreAni.enabled = false;
    }
}
