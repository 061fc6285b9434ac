/*
 * Plays the opening story animation segment by segment, then loads MainScene. Play starts segment
 * 1, and plot2 to plot4 record the reached segment and re-enable the button. Each click passes
 * that segment to the animator until plotEnd shows the Loading panel.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Plot : BaseMono
{
    public Animator mAnimator;
    public CreateCharacter mCreateCharacter;
    public UIButton mBtn;
    public Transform[] mAni; 
    public Loading mLoading;
    private int mType = 0;
    public Transform mTex;
    private bool isbool = false;
    public UIButton m_Tg;
	/// <summary>
	/// Hides character creation, shows this panel and locks the button until a later segment
	/// enables it.
	/// </summary>
	public void Play()
	{
        Debug.Log("Play");
        mCreateCharacter.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        mBtn.isEnabled = false;
        mAnimator.enabled = true;
        mType = 1;
        SetUI();
        mAnimator.SetInteger("Type", 1);
	}
	/// <summary>
	/// plot2, plot3 and plot4 only set mType and re-enable the button; the next click plays that
	/// segment.
	/// </summary>
	public void plot2()
	{
        Debug.Log("plot2");
        mType = 2;
        mBtn.isEnabled = true;
	}



    public void plot3()
    {
        Debug.Log("plot3");
        mType = 3;
        mBtn.isEnabled = true;
    }

    /// <summary>
    /// Deactivating and then reactivating mTex restarts whatever runs when it is enabled.
    /// </summary>
    public void Show()
    {
        mTex.gameObject.SetActive(false);
        mTex.gameObject.SetActive(true);
    }

    public void plot4()
    {
        Debug.Log("plot4");
        mType = 4;
        mBtn.isEnabled = true;
    }

    /// <summary>
    /// The isbool guard makes the scene load start only once, even on repeated calls.
    /// </summary>
    public void plotEnd()
    {
        Debug.Log("plotEnd");
        if (!isbool)
        {
            isbool = true;
            mType = 5;
            mBtn.isEnabled = true;
            mAnimator.enabled = false;
            mCreateCharacter.gameObject.SetActive(true);

            mLoading.gameObject.SetActive(true);
            mLoading.Init();
            mLoading.UpdateSprite(0);
            mLoading.mLable.text = Loading.mbagName;
            LoadSceneAsync("MainScene");
        }
    }

    public void StopIng()
    {
        m_Tg.gameObject.SetActive(true);
        mAnimator.enabled = false;
    }


    public void OnClickIng()
    {
        mAnimator.enabled = true;
        if (mBtn.isEnabled)
        {
            OnClickPlot(mBtn.gameObject);
        }
    }
	public void OnClickPlot(GameObject obj)
	{ 
        // Segments 1 to 4 play; once plotEnd sets 5, clicks do nothing.
        if(mType<=4)
        {
            Debug.Log("mType" + mType);
            mBtn.isEnabled = false;
            PlayAni();
        }
    }

	private void PlayAni()
	{
        mAnimator.enabled = true;
        mAnimator.SetInteger("Type", mType);
	}

    

	/// <summary>
	/// While a load is pending, feeds async.progress into the loading sprite each frame.
	/// </summary>
	void Update()
	{
        if (mLoading != null)
            if (async != null)
            {
                mLoading.UpdateSprite(async.progress);


                if (async.progress >= 0.9f || async.isDone)
                {
                    Debug.Log("End"+async.progress);

                }
            }
    }
	private void SetUI()
	{
        // Hides the first four mAni entries with the animator paused, then restores its enabled
        // state; mAni needs at least four items.
        bool isEnable = mAnimator.enabled;
        mAnimator.enabled = false;
        for (int i = 0; i < 4; i++)
        {
            mAni[i].gameObject.SetActive(false);
        }
        mAnimator.enabled = isEnable;
	}
	
}
