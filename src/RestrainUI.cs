/*
 * Plays the five-element restraint effect between the front attacker and the front defender in a
 * fight. SetRestrain labels both sides with "word_" element sprites and takes 20% of fc from the
 * countered side's front hero. It then updates that side's HP bar, lays the sprites out for the
 * chosen side and yields a one-second wait. Play, PlaySound and PlayEnd add screen shake, a flare
 * particle, the restraint sound and animator shutdown. Play reads the side stored in mIsbool by
 * SetRestrain.
 */
using System.Collections;
using UnityEngine;

public class RestrainUI : MonoBehaviour
{
    public Transform[] mSprite;
    public Transform mZhong;
    public Animator mAnimator;
    public bool mIsbool;
    public static AudioSource audioKeZhi; 
    /// <param name="IsBool">true 左边</param>
    public IEnumerator SetRestrain(bool IsBool)
    {
        mIsbool = IsBool;
        gameObject.SetActive(true);
        // The animator follows the fight's playback speed, and it is re-enabled here because
        // PlayEnd disables it.
        mAnimator.speed = ControlFight.PlaySpeed;
        mAnimator.enabled = true;
        RestrainType(ControlFight.mControlFight.mDefendList[0].hero.five_element);
        int type1 = ControlFight.mControlFight.mAttackList[0].hero.five_element;
        int type2 = ControlFight.mControlFight.mDefendList[0].hero.five_element;
        UISprite mSprite1 = mSprite[1].GetComponent<UISprite>();
        mSprite1.spriteName = "word_" + RestrainType(ControlFight.mControlFight.mAttackList[0].hero.five_element);
        mSprite1.MakePixelPerfect();
        UISprite mSprite3 = mSprite[3].GetComponent<UISprite>();
        mSprite3.spriteName = "word_" + RestrainType(ControlFight.mControlFight.mDefendList[0].hero.five_element);
        mSprite3.MakePixelPerfect();
        // For the true side the defender loses HP. With fc 1234, dps is floor(246.8) = 246, fc
        // becomes 988 and -246 is shown.
        if (IsBool)
        {
            int dps = Mathf.FloorToInt(ControlFight.mControlFight.mDefendList[0].fc*0.2f);
            ControlFight.mControlFight.mDefendList[0].fc -= dps;
            ControlFight.mTileAni.mDefendUI.SetHp(ControlFight.mControlFight.mDefendList[0].fc);
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, -dps, -10, true));
            mSprite[1].transform.localPosition = new Vector3(-138.5f, 115, 0);
            mSprite[4].transform.localPosition = new Vector3(-135, 100, 0);
            mSprite[3].transform.localPosition = new Vector3(172.5f, -70, 0);
            mZhong.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            int dps = Mathf.FloorToInt(ControlFight.mControlFight.mAttackList[0].fc*0.2f);
            ControlFight.mControlFight.mAttackList[0].fc -= dps;
            ControlFight.mTileAni.mAttackUI.SetHp(ControlFight.mControlFight.mAttackList[0].fc);
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, -dps, -10, true));
            mSprite[1].transform.localPosition = new Vector3(-138.5f, -70, 0);
            mSprite[4].transform.localPosition = new Vector3(176, 110, 0);
            mSprite[3].transform.localPosition = new Vector3(172.5f, 115, 0);
            // Rotating mZhong 180 degrees around Y mirrors it toward the other side.
            mZhong.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        yield return CommAnimation.WaitForSeconds(1f);
    }

    /// <summary>
    /// Maps element codes 1 to 6 to sprite suffixes, so 4 gives "word_fire"; any other code gives
    /// "no".
    /// </summary>
    public static string RestrainType(int type)
    {
        if (type == 1)
        {
            return "gold";
        }
        if (type == 2)
        {
            return "wood";
        }
        if (type == 3)
        {
            return "water";
        }
        if (type == 4)
        {
            return "fire";
        }
        if (type == 5)
        {
            return "earth";
        }
        if (type == 6)
        {
            return "all";
        }
        return "no";
    }

    void PlaySound()
    {
        // The AudioSource is stored in a static field, so every instance shares and reuses the
        // same source.
        audioKeZhi = ControlFight.PlaySound(audioKeZhi, transform, "Sound/effect/kapaikezhi");
    }

    void Play()
    {
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
        if (mIsbool)
        {
            // The flare's x position is mirrored according to the side stored by SetRestrain.
            AttackAnimation.PlayParticleTwo("Effect1/Per/flare 25", 7, new Vector3(-0.2912707f, 0.2104976f, 0));
        }
        else
        {
            AttackAnimation.PlayParticleTwo("Effect1/Per/flare 25", 7, new Vector3(0.3491465f, 0.2104976f, 0));
        }
    }

    void PlayEnd()
    {
        mAnimator.enabled = false;
    }
}
