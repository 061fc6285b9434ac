using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local battle that ControlFight plays in test mode: five random heroes a side from the hero
/// table, fighting front hero against front hero until one side is gone or the round cap is hit.
/// </summary>
public class TestData
{
    public BattleData mBattleData;
    public List<HeroData> mAttackList;
    public List<HeroData> mDefendList;

    private const int HeroCount = 5;

    public void Init()
    {
        mBattleData = new BattleData();
        mBattleData.Init();

        List<CsvData> heros = new List<CsvData>();
        foreach (DictionaryEntry de in GlobalData.csvTable)
        {
            heros.Add((CsvData)de.Value);
        }
        heros.Sort((x, y) => x.id.CompareTo(y.id));

        mAttackList = GetHeroList(heros, 1);
        mDefendList = GetHeroList(heros, HeroCount + 1);

        // HP left to each hero; fc keeps the starting value for ControlFight.
        int[] attackHp = new int[mAttackList.Count];
        int[] defendHp = new int[mDefendList.Count];
        for (int i = 0; i < attackHp.Length; i++)
        {
            attackHp[i] = mAttackList[i].fc;
        }
        for (int i = 0; i < defendHp.Length; i++)
        {
            defendHp[i] = mDefendList[i].fc;
        }

        int a = 0;
        int d = 0;
        int maxRound = new BattleIngConfig().Max_Round;
        while (a < mAttackList.Count && d < mDefendList.Count && mBattleData.BattleList.Count < maxRound)
        {
            BattleDps round = new BattleDps();
            round.attack_potency = attackHp[a];
            round.defend_potency = defendHp[d];
            // Hits are negative: each front hero loses the other's attack.
            round.attack_hit_dps = -GetAttack(mDefendList[d]);
            round.defend_hit_dps = -GetAttack(mAttackList[a]);
            attackHp[a] += round.attack_hit_dps;
            defendHp[d] += round.defend_hit_dps;
            mBattleData.BattleList.Add(round);
            if (attackHp[a] <= 0)
            {
                a++;
            }
            if (defendHp[d] <= 0)
            {
                d++;
            }
        }
        // 1 is a win for the attacking side; anything else is a loss.
        mBattleData.Result = d >= mDefendList.Count ? 1 : 2;
    }

    /// <summary>
    /// HeroCount heroes picked at random from the table, with ids counting from firstId and a random
    /// level; fc holds the starting HP.
    /// </summary>
    private List<HeroData> GetHeroList(List<CsvData> heros, int firstId)
    {
        List<HeroData> list = new List<HeroData>();
        for (int i = 0; i < HeroCount && heros.Count > 0; i++)
        {
            HeroData hd = new HeroData();
            hd.hero = heros[Random.Range(0, heros.Count)];
            hd.hero_id = hd.hero.id;
            hd.id = firstId + i;
            hd.level = Random.Range(1, hd.hero.max_level + 1);
            hd.fc = Mathf.Max(1, (int)(hd.hero.base_dp + (hd.level - 1) * hd.hero.upgrade_plus_dp));
            list.Add(hd);
        }
        return list;
    }

    private int GetAttack(HeroData hd)
    {
        return Mathf.Max(1, (int)(hd.hero.base_ap + (hd.level - 1) * hd.hero.upgrade_plus_ap));
    }
}
