/*
 * End1 passes the stored index to mDel when one is set; End2 resets the Animator's Type parameter
 * to 0 and then disables the Animator.
 */
using UnityEngine;

public class CharacterAni : MonoBehaviour
{
    public Animator mAnimator;
    public int index;
    public delegate void Del(int index);
    public Del mDel;

    public void End1()
    {
        if (mDel != null)
        {
            mDel(index);
        }
    }

    public void End2()
    {
        mAnimator.SetInteger("Type", 0);
        mAnimator.enabled = false;
    }



}
