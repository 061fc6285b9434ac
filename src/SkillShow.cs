using System.Collections;
using UnityEngine;

/// <summary>
/// The skill-name banner of the battle view: shows a skill's name on the caster's side for a
/// moment before the skill's effect plays.
/// </summary>
public class SkillShow : MonoBehaviour
{
    /// <summary>
    /// The side the banner comes in from; the value + 1 is the animator's Type.
    /// </summary>
    public enum SkillName
    {
        Letf,
        Right,
    }

    public UILabel mLeftName;
    public UILabel mRightName;
    public Animator mAnimator;
    public float mShowTime = 1f;

    /// <summary>
    /// Shows the localised name of key on side and waits until the banner has gone.
    /// </summary>
    public IEnumerator YieldSkillAnimatorState(string key, SkillName side)
    {
        UILabel label = side == SkillName.Letf ? mLeftName : mRightName;
        label.text = Helper.GetLocalizationValue(key);
        label.gameObject.SetActive(true);
        mAnimator.enabled = true;
        mAnimator.SetInteger("Type", (int)side + 1);
        yield return new WaitForSeconds(mShowTime);
        mAnimator.SetInteger("Type", 0);
        label.gameObject.SetActive(false);
    }
}
