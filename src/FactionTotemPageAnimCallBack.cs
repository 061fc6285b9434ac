/*
 * Animation-event callbacks that move the totem blessing sequence forward. When a hero's glow
 * finishes, this script swaps that slot's buttons and launches its trail through
 * FactionTotemPageAnimation. When the totem shake finishes, it stops the totem effect, lifts the
 * click blocker and triggers the page refresh.
 */
using UnityEngine;

public class FactionTotemPageAnimCallBack : MonoBehaviour
{
    private FactionTotemPageAnimation ftpAnim;

    private void Awake()
    {
        ftpAnim = FindObjectOfType<FactionTotemPageAnimation>();
    }

    /// <summary>
    /// tw_add_file的FaGuang_Loop动画播放完毕的事件回调
    /// </summary>
    public void OnFaGuangFinish()
    {
        // 计算父级HeroBg的引用，根据parent下的组件控制子级显示隐藏
        GameObject infoBtn = transform.parent.Find("info_button").gameObject;
        GameObject plusBtn = transform.parent.Find("plus_button").gameObject;
        infoBtn.SetActive(false);
        plusBtn.SetActive(true);

        // The trail is the glow's sibling under the same hero slot, and it is handed over before
        // this glow object hides itself.
        ftpAnim.FlyTuoWei(transform.parent.Find("tutengtuowei").gameObject);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// totem_full_x_xx的DouDong动画播放完毕的事件回调
    /// </summary>
    public void OnDouDongFinish()
    {
        Animator anim = transform.GetComponent<Animator>();
        anim.enabled = false;
        GameObject sishouEffect = transform.Find("sishou_effect").gameObject;
        sishouEffect.SetActive(false);

        // The click blocker has stayed on since Play, and this final animation event is where it
        // is turned off.
        SmallUI.Instance.cannotClick.SetActive(false);
        ftpAnim.RefreshUI();
    }
}
