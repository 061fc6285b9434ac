/*
 * Relays animation events to HeroBaiJiangPage. Item glow, hero compound and middle glow each call
 * the next step, ending in PopUpResult. The page-switch handlers unblock input, open the next
 * page, or re-enable the root Animator that PlayInPageAnim and PlayOutPageAnim disable.
 */
using UnityEngine;

public class HeroCompoundPageAnimCallBack : MonoBehaviour
{
    private HeroBaiJiangPage baiJiangPage;
    void Awake() {
        // Binds once to the first active HeroBaiJiangPage found on wake; every handler calls into
        // it.
        baiJiangPage = FindObjectOfType<HeroBaiJiangPage>();
    }

    /// <summary>
    /// 播放物品发光动画完成
    /// </summary>
    public void OnItemFaGuangFinish() {
        baiJiangPage.Play(2);
    }

    /// <summary>
    /// 播放英雄和成分对象合成动画完成
    /// </summary>
    public void OnHeroCompoundFinish() {
        baiJiangPage.Play(3);
    }

    /// <summary>
    /// 物品中间发光动画完成
    /// </summary>
    public void OnMiddleFaGuangFinish() {
        //播放结束后弹出白降结果
        baiJiangPage.PopUpResult();
    }

    /// <summary>
    /// 退出场景动画完成
    /// </summary>
    public void OnOutPageFinish() {
        baiJiangPage.GoToAttributeChangePage();
        baiJiangPage.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// 进入场景动画完成
    /// </summary>
    public void OnInPageFinish() {
        SmallUI.Instance.cannotClick.SetActive(false);
        Helper.UpdateAllSprites(baiJiangPage.transform);
        // Restores the main-slot icon to unit scale once the entry clip ends.
        baiJiangPage.buttons[3].transform.Find("icon").localScale = Vector3.one;
        baiJiangPage.GetComponent<Animator>().enabled = true;
    }

    public void OnIdleAnimFinish() {
        baiJiangPage.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// 动态背景动画开始播放
    /// </summary>
    public void OnBackgroundAnimBegin() {
        baiJiangPage.animators[5].enabled = false;
    }
}
