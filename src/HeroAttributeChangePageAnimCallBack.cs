/*
 * Forwards the animation events of a HeroAttributeChangePage's clips back to that page. Each
 * public handler calls one page method, so finishing one clip starts the next step, shows the
 * result, updates fragments or switches pages.
 */
using UnityEngine;

public class HeroAttributeChangePageAnimCallBack : MonoBehaviour
{
    private HeroAttributeChangePage baiJiangPage;
    void Awake() {
        // Binds once to the first active HeroAttributeChangePage in the scene, and every handler
        // calls into it.
        baiJiangPage = FindObjectOfType<HeroAttributeChangePage>();
    }

    /// <summary>
    /// 播放物品发光动画完成
    /// </summary>
    public void OnItemFaGuangFinish() {
        baiJiangPage.Play(2);
    }

    /// <summary>
    /// 属性变化动画完成时
    /// </summary>
    public void OnAttributeChangeFinish() {
        baiJiangPage.PopUpResult();
    }

    /// <summary>
    /// 假卡解说字动画完成
    /// </summary>
    public void OnJieShuoFinish() {
        baiJiangPage.UpdateAllFrags();
    }

    /// <summary>
    /// 退出场景动画完成
    /// </summary>
    public void OnOutPageFinish() {
        baiJiangPage.GoToBaiJiangPage();
    }

    /// <summary>
    /// 进入场景动画完成
    /// </summary>
    public void OnInPageFinish() {
        SmallUI.Instance.cannotClick.SetActive(false);
        Helper.UpdateAllSprites(baiJiangPage.transform);
    }
}
