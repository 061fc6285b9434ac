/*
 * Drives the blessing animation chain for the totem page. Play(0) blocks input and shows the glow
 * on each selected hero slot. Each glow's animation event calls FlyTuoWei, and when the trail
 * tween ends it starts the matching totem's animator and effect. That animation's event then calls
 * RefreshUI, which rebuilds the page and shows the result toast. The hero count and
 * FuLingTotemIndex are read from the sibling FactionTotemPageUI, so HandleFuLing sets the blessed
 * totem before calling Play. Stop and Reset return every hero slot and totem to a hidden, inactive
 * state.
 */
using UnityEngine;

public class FactionTotemPageAnimation : MonoBehaviour, IAnimation
{
    private FactionTotemPageUI ftpUI;

    /// <summary>
    /// Number of animation types; Reset loops from 0 to animCount - 1, so with 1 only type 0 is
    /// stopped.
    /// </summary>
    private int animCount = 1;

    /// <summary>
    /// 动画数量
    /// </summary>
    public int AnimCount { get { return animCount; } }

    private void Awake()
    {
        ftpUI = GetComponent<FactionTotemPageUI>();
    }

    /// <summary>
    /// 每次设置为激活状态时，都重置动画
    /// </summary>
    private void OnEnable()
    {
        Reset();
    }

    /// <summary>
    /// 重置页面下的所有动画
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < AnimCount; i++)
        {
            Stop(i);
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="type">动画类型</param>
    public void Play(int type)
    {
        // The click blocker is switched on for any type and stays on until OnDouDongFinish turns
        // it off.
        SmallUI.Instance.cannotClick.SetActive(true);

        if (type == 0)
        {
            PlayFuLingAnim();
        }
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    /// <param name="type">动画类型</param>
    public void Stop(int type)
    {
        if (type == 0)
        {
            StopFuLingAnim();
        }
    }

    /// <summary>
    /// 播放人物法光动画
    /// </summary>
    private void PlayFuLingAnim()
    {
        // Only the first BeFuLingHeroCount slots glow, because selected heroes fill heroTransArr
        // in order from index 0.
        for (int i = 0; i < ftpUI.BeFuLingHeroCount; i++)
        {
            // 获取当前人物
            Transform hero = ftpUI.heroTransArr[i];

            // 播放法光动画GameObject
            GameObject faGuang = hero.Find("tutengjuese").gameObject;

            faGuang.SetActive(true);
        }
    }

    /// <summary>
    /// 播放拖尾动画
    /// </summary>
    /// <param name="tuoweiObj">拖尾动画对象</param>
    public void FlyTuoWei(GameObject tuoweiObj)
    {
        if (tuoweiObj != null)
        {
            // Old particles are cleared so the trail starts empty each time the object is reused.
            tuoweiObj.transform.Find("ball 11").GetComponent<ParticleEmitter>().ClearParticles();
            tuoweiObj.SetActive(true);

            // Target x moves 160 per totem index, shifted into the parent's space by subtracting
            // the parent's x; e.g. index 2 with parent x 100 gives -23 + 320 - 100 = 197, at y
            // 430.
            Vector3 toPos = new Vector3(-23f + ftpUI.FuLingTotemIndex * 160f - tuoweiObj.transform.parent.localPosition.x, 430f, 0);
            TweenPosition tp = TweenPosition.Begin(tuoweiObj, 0.6f, toPos);
            EventDelegate.Add(tp.onFinished, OnFlyTuoWeiFinished);
        }
    }

    private void OnFlyTuoWeiFinished()
    {
        // UITweener.current is the tween whose onFinished is firing, i.e. the trail that just
        // arrived; it goes back to zero and is hidden for the next run.
        UITweener current = UITweener.current;
        current.transform.localPosition = Vector3.zero;
        current.gameObject.SetActive(false);

        // 播放对应图腾的四耸动画
        Transform buildTrans = ftpUI.totemTransArr[ftpUI.FuLingTotemIndex].Find("build");
        Animator anim = buildTrans.GetComponent<Animator>();
        anim.enabled = true;

        GameObject sishou = buildTrans.Find("sishou_effect").gameObject;
        sishou.GetComponent<UISkillAnimation>().Reset();
        sishou.SetActive(true);

        // Unhooked so this handler does not stay attached to the reused tween's onFinished list.
        EventDelegate.Remove(current.onFinished, OnFlyTuoWeiFinished);
    }

    /// <summary>
    /// 停止人物法光动画和对应图腾的动画
    /// </summary>
    private void StopFuLingAnim()
    {
        // Every slot and totem is reset, not only the selected ones, so effects left from an
        // earlier run disappear.
        foreach (Transform heroTrans in ftpUI.heroTransArr)
        {
            GameObject faGuang = heroTrans.Find("tutengjuese").gameObject;
            GameObject fanguangLoop = heroTrans.Find("tutengtuowei").gameObject;

            faGuang.SetActive(false);
            fanguangLoop.transform.localPosition = Vector3.zero;
            fanguangLoop.SetActive(false);
        }

        foreach (Transform totemTrans in ftpUI.totemTransArr)
        {
            Transform buildTrans = totemTrans.Find("build");
            Animator anim = buildTrans.GetComponent<Animator>();
            anim.enabled = false;

            GameObject sishou = buildTrans.Find("sishou_effect").gameObject;
            sishou.SetActive(false);
        }
    }

    /// <summary>
    /// Called from the shake-end callback: rebuilds the page with a cleared selection, then shows
    /// the result text HandleFuLing stored, if there is any.
    /// </summary>
    public void RefreshUI()
    {
        ftpUI.SelfInitialize();

        if (!string.IsNullOrEmpty(ftpUI.fuLingResultStr))
        {
            UIToast.Create(ftpUI.fuLingResultStr);
        }
    }
}
