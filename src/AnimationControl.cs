/*
 * Each time the object is enabled, restarts the "jianghudongzuo" Animator state from its start.
 * When AnimationEnd is called, it turns the Animator off and moves both assigned objects to local
 * x 0.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviour {
    public GameObject gongchengbazhai;
    public GameObject jiefujipin;

    private Animator mAnimator;

    void Awake()
    {
        mAnimator = this.gameObject.GetComponent<Animator>();
    }

    void OnEnable()
    {
        if (mAnimator != null)
        {
            mAnimator.enabled = true;
            // A zero-length cross-fade on layer 0 at normalized time 0 jumps straight to the
            // state's first frame.
            mAnimator.CrossFade("jianghudongzuo",0,0);
        }
    }

    public void AnimationEnd()
    {
        if (mAnimator != null)
        {
            mAnimator.enabled = false;
        }
        // Only x is reset; y and z keep their current local values.
        gongchengbazhai.transform.localPosition = new Vector3(0, gongchengbazhai.transform.localPosition.y, gongchengbazhai.transform.localPosition.z);
        jiefujipin.transform.localPosition = new Vector3(0, jiefujipin.transform.localPosition.y, jiefujipin.transform.localPosition.z);
    }
	
}
