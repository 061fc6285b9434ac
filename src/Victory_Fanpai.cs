using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card flip after a victory: the cards lie face down in shuffled order, and the one the player
/// picks turns over to show a drop of the fight. The buttons go to ControlFight.OnEnd.
/// </summary>
public class Victory_Fanpai : MonoBehaviour
{
    public static Victory_Fanpai Instance;

    public UILabel m_Cost;
    public UIButton[] mbtn;
    public Victory_Card[] m_Pai;
    public Transform mbg;
    // List[i] is the drop behind card i; mIndex is the card picked, -1 before a pick.
    public List<int> List = new List<int>();
    public int mIndex = -1;

    private List<EnBattleReward> mRewards = new List<EnBattleReward>();

    void Awake()
    {
        Instance = this;
    }

    public void RegisterDel()
    {
        Instance = this;
        for (int i = 0; i < mbtn.Length; i++)
        {
            UIEventListener.Get(mbtn[i].gameObject).onClick = ControlFight.mControlFight.OnEnd;
        }
        for (int i = 0; i < m_Pai.Length; i++)
        {
            UIEventListener.Get(m_Pai[i].gameObject).onClick = OnPai;
        }
    }

    public void OpenUi()
    {
        gameObject.SetActive(true);
        mRewards = ControlFight.mBattleData.ListItem;
        mIndex = -1;
        List.Clear();
        for (int i = 0; i < m_Pai.Length; i++)
        {
            List.Insert(Random.Range(0, List.Count + 1), i);
            m_Pai[i].gameObject.SetActive(true);
        }
    }

    private void OnPai(GameObject sender)
    {
        // One pick per victory.
        if (mIndex != -1)
        {
            return;
        }
        for (int i = 0; i < m_Pai.Length; i++)
        {
            if (m_Pai[i].gameObject == sender)
            {
                mIndex = i;
                PlayAni(List[i]);
            }
        }
    }

    /// <summary>
    /// Turns the picked card over to drop number index; a card with no drop behind it stays
    /// empty.
    /// </summary>
    public void PlayAni(int index)
    {
        if (index < mRewards.Count)
        {
            m_Pai[mIndex].UpdateCard(mIndex, mRewards[index], false);
        }
    }
}
