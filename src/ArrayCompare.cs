/*
 * Builds the after-battle comparison panel. It has two tabs, each drawn into its own grid: one
 * shows both sides' heroes and one shows both sides' cottage buildings, side by side. Init hides
 * the win display, picks the win or loss icon from ControlFight.mBattleData.Result, empties both
 * grids and opens the hero tab. The buttons wired by RegisterDel all call OnEnd, which switches
 * tab or closes the panel depending on the button's name. A tab fills its grid only when the grid
 * is empty, so the clearing in Init is what forces a rebuild for a new battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrayCompare : BaseUI
{
	/// <summary>
	/// Index 0 holds the hero rows and index 1 the cottage rows; mBack and mDraggablePanel use the
	/// same 0/1 indexing and are toggled with the matching grid.
	/// </summary>
	public Transform[] uigrid;
	public GameObject[] mIcon;
	public UIButton[] mBtn;
	public GameObject[] mBack;
    /// <summary>
    /// Index 0 is the side's name, index 1 its level text and index 2 its summed fc; mDefendLabel
    /// uses the same layout.
    /// </summary>
    public UILabel[] mAttackLabel;
    public UILabel[] mDefendLabel;
	public UIScrollView[] mDraggablePanel;

	/// <summary>
	/// Every button gets the same handler, so the action depends only on the button GameObject's
	/// name, which OnEnd parses as an integer; int.Parse throws on a name that is not an integer.
	/// </summary>
	public void RegisterDel()
	{
		for(int i = 0 ; i < this.mBtn.Length ; i++)
		{
			UIEventListener.Get(this.mBtn[i].gameObject).onClick = OnEnd;
		}
	}

	public void Init()
	{
        // The win display stays hidden while the comparison is open; OnEnd turns it back on when
        // the panel closes with Result equal to 1.
        ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(false);
		// A Result of 1 shows icon 0; any other value shows icon 1.
		if(ControlFight.mBattleData.Result == 1)
		{
			this.mIcon[0].gameObject.SetActive(true);
			this.mIcon[1].gameObject.SetActive(false);
		}
		else{
			this.mIcon[0].gameObject.SetActive(false);
			this.mIcon[1].gameObject.SetActive(true);
		}
		ControlFight.Log(this.uigrid[0].transform.childCount);
        // Only buttons 0 and 1 (the two tabs) are toggled here; in Pve both are hidden, leaving
        // just the hero tab that Init opens.
        if (ControlFight.mControlFight.mType == ControlFight.BattleType.Pve)
        {
            mBtn[1].gameObject.SetActive(false);
            mBtn[0].gameObject.SetActive(false);
        }
        else
        {
            mBtn[0].gameObject.SetActive(true);
            mBtn[1].gameObject.SetActive(true);
        }
		// DestroyImmediate detaches the child at once, so childCount drops on each pass; a
		// deferred Destroy would leave childCount unchanged within this loop.
		while(this.uigrid[0].transform.childCount > 0)
		{
			GameObject.DestroyImmediate(this.uigrid[0].transform.GetChild(0).gameObject);
		}
		while(this.uigrid[1].transform.childCount > 0)
		{
			GameObject.DestroyImmediate(this.uigrid[1].transform.GetChild(0).gameObject);
		}
        // The grids are now empty, so UpdateHeroInfo passes its early return and builds fresh
        // rows.
        this.UpdateHeroInfo();
	}

	/// <summary>
	/// 更新对比页
	/// </summary>
	public void UpdateHeroInfo()
	{
        // The tab visibility is switched before the early return, so switching back to a tab that
        // is already built only shows the existing rows.
        this.uigrid[0].gameObject.SetActive(true);
        this.mBack[0].gameObject.SetActive(true);
        this.uigrid[1].gameObject.SetActive(false);
        this.mBack[1].gameObject.SetActive(false);
        if(this.uigrid[0].transform.childCount > 0)
        {
            return;
        }
		List<HeroData> attackList = null;
		List<HeroData> defendList = null;
        bool isAtt = false;
        bool isDef = false;
		// When is_def is set, the columns are swapped: IntDefendList fills the attack column.
		// isAtt or isDef marks the column that holds IntAttackList.
		if(ControlFight.mControlFight.is_def)
		{
            attackList = ControlFight.mBattleData.IntDefendList;
            defendList = ControlFight.mBattleData.IntAttackList;
            isAtt = false;
            isDef = true;
        }
        else
        {
            attackList = ControlFight.mBattleData.IntAttackList;
            defendList = ControlFight.mBattleData.IntDefendList;
            isDef = false;
            isAtt = true;
        }
        // One row is made per index up to the longer list. For example, 3 attackers and 5
        // defenders give 5 rows, and the attack half is hidden in rows 3 and 4.
        int max = attackList.Count;
        if (defendList.Count > max)
        {
            max = defendList.Count;
        }
        int totalAttAp = 0;
        int totalDefAp = 0;
		for(int i = 0 ; i < max ; i++)
		{
            // Each row is named by its index and placed 205 units below the previous one, so row 2
            // sits at y = -410.
            GameObject hero = (GameObject)GameObject.Instantiate(Resources.Load("Battle/Prefabs/UI/ArrayCompare/HERO")) as GameObject;
			hero.name = i+"";
			hero.transform.parent = this.uigrid[0];
			hero.transform.localPosition = new Vector3(0,-205 * i,0);
			hero.transform.localScale = Vector3.one;
			hero.SetActive(true);
            Transform attackvTs = hero.transform.Find("attack");
            if (i < attackList.Count)
            {
                Victory_HERO item = attackvTs.transform.Find("card").GetComponent<Victory_HERO>();
                CsvData herodt = attackList[i].hero;
                // Outside Pve, WgPve and Ycls, both columns show real levels. In those three
                // modes, the column whose flag is false gets level 0. That column always comes
                // from IntDefendList, whichever way is_def swapped the lists.
                if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pve
                    && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve
                    && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
                {
                    item.UpdateHero(herodt, attackList[i].level, true);
                }
                else
                {
                    if (!isAtt)
                    {
                        item.UpdateHero(herodt, 0, true);
                    }
                    else
                    {
                        item.UpdateHero(herodt, attackList[i].level, true);
                    }
                }
                // The running total feeds mAttackLabel[2] after the loop.
                totalAttAp += attackList[i].fc;
                Transform attackTs = hero.transform.Find("attack/info");
                UILabel ap = attackTs.Find("ap/Label_ap").GetComponent<UILabel>();
                ap.text = attackList[i].fc + "";
                UILabel title = attackTs.Find("Label_name").GetComponent<UILabel>();
                title.text = herodt.name;
            }
            else
            {
                attackvTs.gameObject.SetActive(false);
            }
            Transform defendvTs = hero.transform.Find("defend");
            if (i < defendList.Count)
            {
                Victory_HERO item = defendvTs.transform.Find("card").GetComponent<Victory_HERO>();
                CsvData herodt = defendList[i].hero;
                if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pve
                    && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve
                     && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
                {
                    item.UpdateHero(herodt, defendList[i].level, true);
                }
                else
                {
                    if (!isDef)
                    {
                        item.UpdateHero(herodt, 0, true);
                    }
                    else
                    {
                        item.UpdateHero(herodt, defendList[i].level, true);
                    }
                }
                Transform defendTs = hero.transform.Find("defend/info");
                UILabel ap = defendTs.Find("ap/Label_ap").GetComponent<UILabel>();
                // With is_show_hp off, each defender's fc is masked with question marks. The value
                // is still added to totalDefAp, but that total is masked at the end as well.
                if (ControlFight.mControlFight.is_show_hp)
                {
                    ap.text = defendList[i].fc + "";
                }
                else
                {
                    ap.text = "??????";
                }
                totalDefAp += defendList[i].fc;
                UILabel title = defendTs.Find("Label_name").GetComponent<UILabel>();
                title.text = herodt.name;
            }
            else
            {
                defendvTs.gameObject.SetActive(false);
            }
		}
        // ResetPosition runs after all rows exist, so the scroll view measures the new content.
        mDraggablePanel[0].ResetPosition();
        // Index 0 is the name, 1 the level and 2 the total. The player's name and level go on the
        // defend side when is_def is set and on the attack side otherwise. The other side gets
        // item_name, and item_level only when is_show_Level is true (blank otherwise).
        string[] AttLabel = new string[3] { "", "", "" };
        string[] DefLabel = new string[3] { "", "", "" };
        Debug.Log(ControlFight.mControlFight.mType);
        if (ControlFight.mControlFight.is_def)
        {
            DefLabel[0] = GlobalData.userInfo.user_name;
            DefLabel[1] = "LV" + GlobalData.userInfo.level;
			DefLabel[2] = totalDefAp + "";
            AttLabel[0] = ControlFight.mControlFight.item_name ;
            if (ControlFight.mControlFight.is_show_Level)
            {
                AttLabel[1] = "LV" + ControlFight.mControlFight.item_level;
            }
            else
            {
                AttLabel[1] = "";
            }
            AttLabel[2] = totalAttAp + "";
        }
        else
        {
            AttLabel[0] = GlobalData.userInfo.user_name;
            AttLabel[1] = "LV" + GlobalData.userInfo.level;
            AttLabel[2] = totalAttAp + "";
            DefLabel[0] = ControlFight.mControlFight.item_name;
            if (ControlFight.mControlFight.is_show_Level)
            {
                DefLabel[1] = "LV" + ControlFight.mControlFight.item_level;
            }
            else
            {
                DefLabel[1] = "";
            }
			DefLabel[2] = totalDefAp + "";
        }
        mAttackLabel[0].text = AttLabel[0];
        mAttackLabel[1].text = AttLabel[1];
        mAttackLabel[2].text = AttLabel[2];
        mDefendLabel[0].text = DefLabel[0];
        // When is_show_Level is false, mDefendLabel[1] is not written here and keeps whatever text
        // it already had.
        if (ControlFight.mControlFight.is_show_Level)
        {
            mDefendLabel[1].text = DefLabel[1];
        }
        // The defend total is shown only when is_show_hp is true, matching the per-row masking
        // above.
        if (ControlFight.mControlFight.is_show_hp)
        {
            mDefendLabel[2].text = DefLabel[2];
        }
        else
        {
            mDefendLabel[2].text = "??????";
        }
	}

    /// <summary>
    /// Same pattern as the hero tab, using the UserCottage lists and grid 1. When the player
    /// attacks, their own cottages (mUserCottageList) fill the attack column; with is_def they fill
    /// the defend column.
    /// </summary>
    public void UpdateSZInfo()
    {
        this.uigrid[0].gameObject.SetActive(false);
        this.mBack[0].gameObject.SetActive(false);
        this.uigrid[1].gameObject.SetActive(true);
        this.mBack[1].gameObject.SetActive(true);
        if (this.uigrid[1].transform.childCount > 0)
        {
            return;
        }
        List<UserCottage> attackList = null;
        List<UserCottage> defendList = null;
		if(ControlFight.mControlFight.is_def)
		{
            attackList = ControlFight.mBattleData.mEnemyCottageList;
            defendList = ControlFight.mBattleData.mUserCottageList;
        }
        else
        {
            attackList = ControlFight.mBattleData.mUserCottageList;
            defendList = ControlFight.mBattleData.mEnemyCottageList;
        }
        // As with heroes, the longer list sets the row count and the missing half of each shorter
        // row is hidden.
        int max = attackList.Count;
        if(defendList.Count > max){ 
			max = defendList.Count;
		}
		for(int i = 0 ; i < max ; i++)
		{
            // Rows use the Shanzai prefab, with the same naming and the same 205-unit vertical
            // spacing as the hero rows.
            GameObject hero = (GameObject)GameObject.Instantiate(Resources.Load("Battle/Prefabs/UI/ArrayCompare/Shanzai")) as GameObject;
			hero.name = i+"";
			hero.transform.parent = this.uigrid[1];
			hero.transform.localPosition = new Vector3(0,-205 * i,0);
			hero.transform.localScale = Vector3.one;
			hero.SetActive(true);
            Transform attackvTs = hero.transform.Find("attack");
            if (i < attackList.Count)
            {
                Transform item = attackvTs.transform.Find("card");
                Building cottageData = attackList[i].building;
                Debug.Log("icon" + cottageData.icon);
                UISprite icon = item.transform.Find("portrait").GetComponent<UISprite>();
                // The portrait sprite is chosen from the building's type, not from its icon field.
                icon.spriteName = Helper.GetShanzhaiById(cottageData.type);

                Transform attackTs = hero.transform.Find("attack/info");
                UILabel lv = attackTs.Find("lv").GetComponent<UILabel>();
                lv.text = "Lv" + attackList[i].level + "";
                UILabel title = attackTs.Find("name").GetComponent<UILabel>();
                title.text = cottageData.name;
                UISprite data = attackTs.transform.Find("nature/icon").GetComponent<UISprite>();
                // The attack column takes its element sprite name from Helper.GetHeroFiveElement,
                // while the defend column builds it from a prefix plus RestrainUI.RestrainType.
                data.spriteName = Helper.GetHeroFiveElement(cottageData.plus_five_element);
                UILabel ap = attackTs.transform.Find("nature/Label_ap").GetComponent<UILabel>();
                int[] skills = new int[] { attackList[i].cottage_skill_1,
				attackList[i].cottage_skill_2,attackList[i].cottage_skill_3,attackList[i].cottage_skill_4,attackList[i].cottage_skill_5,};
                // The building's element value and the bonus GetAttrSkill derives from the five
                // cottage skills are added and shown as a percentage; a combined value of 0.25
                // displays as 25%.
                ap.text = (cottageData.plus_five_element_value + BuildPage.GetAttrSkill(skills)) * 100 + "%";
            }
            else
            {
                attackvTs.gameObject.SetActive(false);
            }
            Transform defendvTs = hero.transform.Find("defend");
            if (i < defendList.Count)
            {
                Transform item = defendvTs.transform.Find("card");
                Building cottageData = defendList[i].building;
                UISprite icon = item.transform.Find("portrait").GetComponent<UISprite>();
                icon.spriteName = Helper.GetShanzhaiById(cottageData.type);

                Transform defendTs = hero.transform.Find("defend/info");
                UILabel lv = defendTs.Find("lv").GetComponent<UILabel>();
                lv.text = "Lv" + defendList[i].level + "";
                UILabel title = defendTs.Find("name").GetComponent<UILabel>();
                title.text = cottageData.name;
                UISprite data = defendTs.transform.Find("nature/icon").GetComponent<UISprite>();
                data.spriteName = "BJT_propertyball_" + RestrainUI.RestrainType(cottageData.plus_five_element);
                UILabel ap = defendTs.transform.Find("nature/Label_ap").GetComponent<UILabel>();
                int[] skills = new int[] { defendList[i].cottage_skill_1,
				defendList[i].cottage_skill_2,defendList[i].cottage_skill_3,defendList[i].cottage_skill_4,defendList[i].cottage_skill_5,};
                ap.text = (cottageData.plus_five_element_value + BuildPage.GetAttrSkill(skills)) * 100 + "%";
            }
            else
            {
                defendvTs.gameObject.SetActive(false);
            }
        }
        mDraggablePanel[1].ResetPosition();
    }

	/// <summary>
	/// The clicked button's name is parsed as c: 0 shows the hero tab, 1 shows the cottage tab, and
	/// any other integer closes the panel.
	/// </summary>
	public void OnEnd(GameObject obj)
	{
        int c = int.Parse(obj.name);
        if (c == 0)
        {
            this.UpdateHeroInfo();
        }
        else if (c == 1)
        {
            UpdateSZInfo();
        }
        else
        {
            // Closing hides this panel, then shows the win display (and calls SetVictoryNew(true,
            // false)) when Result is 1, or the mission-fail panel for any other result.
            base.gameObject.SetActive(false);
            if (ControlFight.mBattleData.Result == 1)
            {
                ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(true);
                ControlFight.mControlFight.SetVictoryNew(true, false);
            }
            else
            {
                ControlFight.mControlFight.mMissionFailNew.gameObject.SetActive(true);
            }
        }
	}

}
