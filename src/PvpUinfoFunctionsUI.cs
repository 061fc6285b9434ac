/*
 * Shows the player's attack, defense, shiqi and wheat counters in a small panel. Awake caches the
 * labels under "shuxing" and turns refreshing off. Initialize fills the labels from GetAPandDP and
 * the caps of the player's current Level. RefreshUI rewrites them from the live counters and stops
 * refreshing once wheat reaches its cap. PvpUI shows this panel by snapping it to
 * mTweenPosition.to and calling Initialize.
 */
using UnityEngine;

public class PvpUinfoFunctionsUI : BaseUI
{
    protected UILabel ap;
    protected UILabel dp;
    protected UILabel shiqi;
    protected UILabel liangcao;
    protected UISprite icon;

    public TweenPosition mTweenPosition;
    protected override void Awake()
    {
        // When no tween is assigned, it falls back to the TweenPosition on this same object.
        if(mTweenPosition==null)
        {
            mTweenPosition=gameObject.GetComponent<TweenPosition> ();
        }
        base.Awake();

        Transform tUI=thisTrans.Find("shuxing");
        icon=tUI.Find("food/icon").GetComponent<UISprite>();
        icon.spriteName="money_4";
        ap=tUI.Find("ap/Label").GetComponent<UILabel>();
        dp=tUI.Find("dp/Label").GetComponent<UILabel>();
        shiqi=tUI.Find("food/Label").GetComponent<UILabel>();
        liangcao=tUI.Find("wheat/Label").GetComponent<UILabel>();
        this.isRefresh=false;
    }

    public override void Initialize()
    {
        // Element 0 is used as attack and element 1 as defense.
        int[] tInts = GlobalData.userInfo.GetAPandDP;
        ap.text = tInts[0].ToString();
        dp.text = tInts[1].ToString();
        // LevelList is keyed by the level number as a string, and the entry supplies the caps
        // shown after the slash.
        Level tLevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
        shiqi.text = GlobalData.userInfo.shiqi_count + "/" + tLevel.max_shiqi_count;
        liangcao.text = GlobalData.userInfo.wheat_count + "/" + tLevel.max_wheat_count;
    }
    protected override void RefreshUI()
    {
        base.RefreshUI();
        UserInfo tUserInfo = GlobalData.userInfo;
        Level tLevel = (Level)GlobalData.LevelList[tUserInfo.level.ToString()];
        // When grain is at its cap, refreshing stops after this last update of the labels from the
        // live counters.
        if (tUserInfo.wheat_count == tLevel.max_wheat_count)
        {
            this.isRefresh = false;
        }
        // RefreshUI reads attack_count and defense_count directly, while Initialize uses
        // GetAPandDP.
        ap.text = GlobalData.userInfo.attack_count.ToString();
        dp.text = GlobalData.userInfo.defense_count.ToString();
        shiqi.text = GlobalData.userInfo.shiqi_count + "/" + tLevel.max_shiqi_count;
        liangcao.text = GlobalData.userInfo.wheat_count + "/" + tLevel.max_wheat_count;
    }
   
}
