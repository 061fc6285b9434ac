using System.Collections;
using UnityEngine;

/// <summary>
/// One side's card in the battle view (TileAnimation.mAttackUI or mDefendUI): the hero's card,
/// level, name, HP and stars, the player's name, the heroes left, and the roster it inherits.
/// </summary>
public class BoundUI : UpdateHeroInfo
{
    /// <summary>
    /// Values of the animator's Type parameter.
    /// </summary>
    public enum AniType
    {
        Normal = 0,
        GongJi,
        ShouJi,
        MoFa,
        Buff,
    }

    public UITexture Hero;
    public UITexture Bg;
    public UILabel Level;
    public UILabel HeroName;
    public UILabel Hp;
    public UILabel PlayerName;
    public UISprite Sx;
    public UIPanel mPanel;
    public Animator mAnimator;
    // Heroes left and heroes in all.
    public UILabel[] HeroNum;
    public UISprite[] mStars;
    // Seconds an animator state plays before the card goes back to Normal.
    public float mAniTime = 0.5f;

    /// <summary>
    /// True for the attacking side's card.
    /// </summary>
    public bool IsAttack
    {
        get
        {
            return ControlFight.mTileAni != null && ControlFight.mTileAni.mAttackUI == this;
        }
    }

    /// <summary>
    /// Shows hp; with ControlFight.is_show_hp off the defending side's HP is masked.
    /// </summary>
    public void SetHp(int hp)
    {
        if (IsAttack || ControlFight.mControlFight.is_show_hp)
        {
            Hp.text = hp.ToString();
        }
        else
        {
            Hp.text = "??????";
        }
    }

    public IEnumerator YieldSetAnimatorState(AniType type)
    {
        return YieldSetAnimatorState(0f, type);
    }

    /// <summary>
    /// After time seconds plays the state for mAniTime seconds, then goes back to Normal.
    /// </summary>
    public IEnumerator YieldSetAnimatorState(float time, AniType type)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }
        mAnimator.enabled = true;
        mAnimator.SetInteger("Type", (int)type);
        yield return new WaitForSeconds(mAniTime);
        mAnimator.SetInteger("Type", (int)AniType.Normal);
    }
}
