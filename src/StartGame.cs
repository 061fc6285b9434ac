/*
 * Plays the Start_Game intro animations for PveGuide and, as each ends, returns control to
 * PveGuide.MainEvent.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public bool Isbool;
    public Animator mAnimator;
    public void PlayAni1()
    {
        // Cleared so that PveGuide.MainEvent holds at step 2 until End2 runs.
        Isbool = false;
        mAnimator.enabled = true;
        mAnimator.SetInteger("Type", 1);
    }
    public void PlayAni2()
    {
        mAnimator.enabled = true;
        mAnimator.SetInteger("Type", 2);
    }
    public void End1()
    {
        mAnimator.enabled = false;
        mAnimator.SetInteger("Type", 0);
        // Hides the text and background but keeps the object for PlayAni2.
        this.transform.Find("Label").gameObject.SetActive(false);
        this.transform.Find("bg").gameObject.SetActive(false);
        NewGuideMain.Instance.GetComponent<PveGuide>().MainEvent();
        Debug.Log("End1");
    }
    public void End2()
    { 
        
        mAnimator.enabled = false;
        mAnimator.SetInteger("Type", 0);
        // Set before MainEvent so its step-2 hold is passed; the object is destroyed afterwards.
        Isbool = true;
        NewGuideMain.Instance.GetComponent<PveGuide>().MainEvent();
        Destroy(this.gameObject);
        Debug.Log("End2");

    }
}
