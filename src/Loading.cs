/*
 * Drives a loading bar by shrinking a panel's clip offset and a moving animation as progress
 * rises. Init resets state and places both at their full offsets, UpdateSprite scales them by 1
 * minus the progress, and Update counts elapsed seconds while Isbool is false.
 */
using UnityEngine;

public class Loading : MonoBehaviour 
{
    	
    public UITexture mBg;
    public UIPanel mPanel;
    public UILabel mLable;
    public GameObject Huo;
    public GameObject Meizi;
    public GameObject mAnimation;


    float mValue = 0f;
    public void Init()
    {
        if(mBg != null)
            mBg.IsDestroy = false;
        index = 0;
        mValue = 0f;
        mTime = UnityEngine.Time.time;
        mbagName = Localization.Get("Tip_box_down_2");
        mLable.text = mbagName;
        mPanel.baseClipRegion = new Vector4(x, mPanel.baseClipRegion.y, mPanel.baseClipRegion.z,mPanel.baseClipRegion.w);
        mAnimation.transform.localPosition = new Vector3(mX, mAnimation.transform.localPosition.y, mAnimation.transform.localPosition.z);
        mAnimation.gameObject.SetActive(true);
    }


    public static string mbagName;
    float mTime;


    int index;
    private int mSeconds=0;
    public void UpdateSprite(float value)
    {
        // Only rising values are applied, so progress never moves back; Init resets mValue to 0.
        // For a value of 0.4, procent is 0.6, giving a clip x of -343.8 and an animation x of
        // -327. At 1 or more, both reach 0 and the animation hides.
        if (mValue < value)
        {
            mValue = value;
            float procent = 1f - value;
            if (value >= 1f)
            {
                mAnimation.gameObject.SetActive(false);
                procent = 0f;
            }
            mLable.text = mbagName;
            mPanel.baseClipRegion = new Vector4(x * procent, mPanel.baseClipRegion.y, mPanel.baseClipRegion.z, mPanel.baseClipRegion.w);

            if (mAnimation.activeInHierarchy)
            {
                mAnimation.transform.localPosition = new Vector3(mX * procent, mAnimation.transform.localPosition.y, mAnimation.transform.localPosition.z);
            }

        }
    }

    private string[] linelist = new string[] { ".", "..", "..." };

    public bool Isbool;
    void Update()
    {
        if (Isbool)
            return;

        if (UnityEngine.Time.time - mTime > 1f)
        {
            // mTime restarts at each tick, so mSeconds counts whole elapsed seconds.
            mTime = UnityEngine.Time.time;
            
            mSeconds++;
            
        }
    }
    float mX = -545f;

    float x = -573f;
    bool isbool = true;
}
