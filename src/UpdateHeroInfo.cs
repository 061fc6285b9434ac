/*
 * Keeps one side's battle-report hero portraits in step with mList, whose order decides which slot
 * shows which hero. DeathUpdate moves the given hero to the end of mList through Pop, then redraws
 * all slots through UpdateSpriteList. Slots past the end of mList are hidden, and heroes with fc
 * at or below zero are drawn from the gray atlases. The first slot's plane is set to 1.02 before
 * the redraw and to 1.1 after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UpdateHeroInfo : MonoBehaviour
{
    public HeroUI[] HeroUIList;
    public List<HeroData> mList;
    private UISprite mCurrentSprite;

    public void DeathUpdate(HeroData d, bool isAttack)
    {
        HeroUIList[0].mPlane.transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
        Pop(d);
        UpdateSpriteList(isAttack);
    }

    /// <summary>
    /// 更新战报武将的信息状态
    /// </summary>
    public void UpdateSpriteList(bool isAttack)
    {
        for (int i = 0; i < HeroUIList.Length; i++)
        {
            // Slots beyond the list are hidden, and list entries beyond the slot count are not
            // shown.
            if (i >= mList.Count)
            {
                HeroUIList[i].gameObject.SetActive(false);
            }
            else
            {
                HeroUIList[i].gameObject.SetActive(true);
                HeroUIList[i].mSprite.spriteName = mList[i].hero.portrait;
                HeroUIList[i].mSpriteAttri.spriteName = Helper.GetHeroFiveElement(mList[i].hero.five_element);
                HeroUIList[i].mSpriteBg.spriteName = "card_frame_" + mList[i].hero.grade;

                HeroUIList[i].mLevel.gameObject.SetActive(ControlFight.mControlFight.is_show_Level);
                HeroUIList[i].mLevelBg.gameObject.SetActive(ControlFight.mControlFight.is_show_Level);
                HeroUIList[i].mLevel.text = "Lv" + mList[i].level;
                // Defeated heroes (fc <= 0) use the gray atlases. Index 0 holds portraits and
                // index 1 holds element icons and frames.
                if (mList[i].fc <= 0)
                {
                    HeroUIList[i].mSpriteAttri.atlas = ControlFight.mControlFight.mUIAtlasGray[1];
                    HeroUIList[i].mSpriteBg.atlas = ControlFight.mControlFight.mUIAtlasGray[1];
                    HeroUIList[i].mSprite.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                }
                else
                {
                    HeroUIList[i].mSpriteAttri.atlas = ControlFight.mControlFight.mUIAtlas[1];
                    HeroUIList[i].mSpriteBg.atlas = ControlFight.mControlFight.mUIAtlas[1];
                    HeroUIList[i].mSprite.atlas = ControlFight.mControlFight.mUIAtlas[0];
                }
            }
        }
        HeroUIList[0].mPlane.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    /// <summary>
    /// 把武将推到最后
    /// </summary>
    public void Pop(HeroData d)
    {
        // Remove takes out the first matching entry, so [A, B, C] with Pop(A) becomes [B, C, A].
        mList.Remove(d);
        mList.Add(d);
    }

    /// <summary>
    /// 置灰
    /// </summary>
    public void SetAshing(UISprite obj, bool Isdeath)
    {
        if (Isdeath)
        {
            // A dead hero is tinted to 40% gray, and a living one is restored to full white.
            obj.color = new Color(0.4f, 0.4f, 0.4f, 1);
        }
        else
        {
            obj.color = new Color(1, 1, 1, 1);
        }
    }

    public void SetTouXiang(UISprite obj)
    {
    }
}
