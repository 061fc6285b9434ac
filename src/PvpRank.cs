/*
 * Shows a leaderboard for the current battle type inside the attack page's ranking tab. Initialize
 * empties the stored rows, hides the grid, sets the title and reward hint from the player's rank
 * and sends a load_top request; HandleAttackItem takes the reply, updates the player's rank in
 * GlobalData and fills up to fifty rows through showItemList. Rows are built from the prefab at
 * path, so Initialize has to run before any reply is drawn.
 */
using UnityEngine;

public class PvpRank : BaseUI {
    public int max_num;
    string path;

    public UILabel user_Title;

    public UILabel user_num;
    public UILabel hint;

    public Transform uigrid;
    /// <summary>
    /// Raw rows from the last load_top reply, read by index in showItemList.
    /// </summary>
    Sfs2X.Entities.Data.ISFSArray ItemList = Sfs2X.Entities.Data.SFSArray.NewInstance();
    public ControlFight.BattleType mType;

    private UIItemAnimation mAnimation;

    void Awake()
    {
        mAnimation = uigrid.gameObject.GetComponent<UIItemAnimation>();
        if (mAnimation == null)
        {
            mAnimation = uigrid.gameObject.AddComponent<UIItemAnimation>();
            mAnimation.interval = 0.1f;
            mAnimation.duration = 0.2f;
        }
    }

    public void Initialize(ControlFight.BattleType Type)
    {
        mType = Type;
        base.Initialize();
        // Removes rows one at a time from the front, so the check below always sees an empty list
        // and the request branch always runs.
        while (ItemList.Size() > 0)
        {
            ItemList.RemoveElementAt(0);
        }
        if (ItemList.Size() <= 0)
        {
            uigrid.gameObject.SetActive(false);
            // Pvp asks for load_top type 0 and shows the reward for attack_top from type 1 rows;
            // other types ask for type 1 and use plunder_top with type 2 rows. Both use the same
            // row prefab.
            if (mType == ControlFight.BattleType.Pvp)
            {
                path = "Prefabs/UI/item/pvp_rank_a";
                user_Title.text = Helper.GetLocalizationValue("exploits_num");
                PvpReward attack_top = GlobalData.pvpRewardList.Find(p => p.type == 1 && GlobalData.userInfo.attack_top >= p.ranking_top && GlobalData.userInfo.attack_top <= p.ranking_bottom);
                if (attack_top != null)
                {
                    hint.text = attack_top.reward_value + "";
                }
                else
                {
                    hint.text = "10";
                }
                Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject();
                sfsObject.PutInt("type", 0);
                NetworkManager.Instance.SendRequest(sfsObject, "load_top", true, HandleAttackItem, Helper.GetCacheTime("load_top"), true);
            }
            else
            {
                path = "Prefabs/UI/item/pvp_rank_a";
                user_Title.text = Helper.GetLocalizationValue("rob_1");
                PvpReward plunder_top = GlobalData.pvpRewardList.Find(p => p.type == 2 && GlobalData.userInfo.plunder_top >= p.ranking_top && GlobalData.userInfo.plunder_top <= p.ranking_bottom);
                if (plunder_top != null)
                {
                    hint.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"), plunder_top.reward_value);
                }
                else
                {
                    hint.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"), 10);
                }
                Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject();
                sfsObject.PutInt("type", 1);
                NetworkManager.Instance.SendRequest(sfsObject, "load_top", true, HandleAttackItem, Helper.GetCacheTime("load_top"), true);
            }
        }
        isRefresh = true;
    }

    /// <summary>
    /// On success the grid is shown again, but a reply carrying is_cache_del leaves the rank label
    /// and rows as they were. Any other sync_error keeps the grid hidden.
    /// </summary>
    private void HandleAttackItem(Sfs2X.Entities.Data.ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log(dt.GetDump());
        if (sync_error == 0)
        {
            if (!dt.ContainsKey("is_cache_del"))
            {
                Debug.Log("attack_top" + GlobalData.userInfo.attack_top);
                Debug.Log("plunder_top" + GlobalData.userInfo.plunder_top);
                // Ranks are overwritten only when the reply includes them, so a missing key keeps
                // the previous value.
                if (dt.ContainsKey("plunder_top"))
                {
                    GlobalData.userInfo.plunder_top = dt.GetInt("plunder_top");
                }
                if (dt.ContainsKey("attack_top"))
                {
                    GlobalData.userInfo.attack_top = dt.GetInt("attack_top");
                }
				
				if (mType == ControlFight.BattleType.Pvp) {
					
					user_num.text = GlobalData.userInfo.attack_top + "";
				} else {
					user_num.text  = GlobalData.userInfo.plunder_top + "";
				}
				ItemList = dt.GetSFSArray("item_list");
                showItemList();
            }
            uigrid.gameObject.SetActive(true);
        }
    }
    //展示数据
    private void showItemList()
    {
        Debug.Log(ItemList.Size());
        // Fifty slots are kept; a missing one is created from the prefab at path and named by its
        // index so later calls find it again. Rows past fifty are not shown.
        for (int i = 0; i < 50; i++)
        {
            Transform uitem = null;
            uitem = uigrid.Find(i + "");
            if (uitem == null)
            {
                uitem = (Instantiate(Resources.Load(path)) as GameObject).transform;
                uitem.name = i + "";
                uitem.parent = uigrid;
            }
            if (i < ItemList.Size())
            {
                Sfs2X.Entities.Data.ISFSObject v1 = ItemList.GetSFSObject(i);
                uitem.name = i + "";
                uitem.transform.parent = uigrid;
                // Rows are stacked 64 units apart, e.g. row 3 sits at y -192.
                uitem.transform.localPosition = new Vector3(0, -64 * i, 0);
                uitem.transform.localScale = Vector3.one;
                uitem.gameObject.SetActive(true);
                UISprite rankIcon = uitem.transform.Find("rank_icon").GetComponent<UISprite>();
                UILabel rank = uitem.transform.Find("rank").GetComponent<UILabel>();
                // The first three rows show a rank icon instead of the number, whose text is still
                // set below.
                if (i < 3)
                {
                    rankIcon.gameObject.SetActive(true);
                    rank.gameObject.SetActive(false);
                }
                else
                {
                    rankIcon.gameObject.SetActive(false);
                    rank.gameObject.SetActive(true);
                }
                UILabel title = uitem.transform.Find("rank").GetComponent<UILabel>();
                // The count column shows exploits for Pvp and plunder_silver otherwise.
                if (mType == ControlFight.BattleType.Pvp)
                {
                    title.text = (i + 1) + "";
                    UISprite icon = uitem.transform.Find("icon").GetComponent<UISprite>();
                    UILabel count = uitem.transform.Find("count").GetComponent<UILabel>();
                    count.text = v1.GetInt("exploits").ToString();
                }
                else
                {
                    title.text = (i + 1) + "";
                    UISprite icon = uitem.transform.Find("icon").GetComponent<UISprite>();
                    UILabel count = uitem.transform.Find("count").GetComponent<UILabel>();
                    count.text = v1.GetInt("plunder_silver").ToString();
                }
                UILabel user_name = uitem.transform.Find("name").GetComponent<UILabel>();
                user_name.text = v1.GetUtfString("user_name");
            }
            else
            {
                // Unused slots stay in the grid but are deactivated.
                uitem.gameObject.SetActive(false);
            }
        }
    }
}
