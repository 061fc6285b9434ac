using UnityEngine;

/// <summary>
/// Defeat panel of a fight: the silver picked up and the experience of the fight, with the replay,
/// line-up comparison and close buttons that ControlFight.OnEnd tells apart by name.
/// </summary>
public class MissionFailNew : BaseUI
{
    public UIButton[] m_Btn;
    public UILabel mSilver;
    public UILabel mExp;
    public BattleEndData mBattleEndData;

    public void RegisterDel()
    {
        for (int i = 0; i < m_Btn.Length; i++)
        {
            UIEventListener.Get(m_Btn[i].gameObject).onClick = ControlFight.mControlFight.OnEnd;
        }
    }

    public void UpdateInfo(BattleEndData Data)
    {
        mBattleEndData = Data;
        mSilver.text = Data.drop_silver.ToString();
        mExp.text = Data.reward_exp.ToString();
    }
}
