/*
 * Fills the world boss damage ranking from a server response: the player's own rank and damage,
 * plus a list of at least five rows. Missing rows are filled with GUEST placeholders. Grid rows
 * are reused by their index names, created when missing, and hidden when surplus.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class WorldBossRankPage : MonoBehaviour
{

    public Transform uigrid;
    public Transform mMyRank; //我的排名
    public Transform mDps; //我的伤害
    public UILabel mRank;  //自己排名
    public UILabel mDpsLabel; //自己伤害
    public GameObject myPrefab; //boss列表

    public List<BossRank> UserList = new List<BossRank>();//伤害列表

    public void Initialize(ISFSObject dt)
    {
        CallRank(dt);
    }

    public void CallRank(ISFSObject dt)
    {

        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error:" + sync_error);

        if (sync_error == 0)
        {

            int rank = dt.GetInt("rank");
            long be_dps = dt.GetLong("be_dps");
            Debug.Log("rank:" + rank);

            UserList.Clear();
            Helper.UpdateList<BossRank>(dt, "UserList", UserList);
            int division = dt.GetInt("division");
            // The list is padded to five entries; for example, 2 results add 3 GUEST rows.
            int num = 5 - UserList.Count;

            if (num>0)
            {
                for (int i = 0; i < num; i++)
                {
                    BossRank r = new BossRank();
                    r.user_name = "GUEST";          //GUEST
                    UserList.Add(r);
                }
            }

            mDpsLabel.text = be_dps + "";

            //排名
            if (rank == 0)
            {
                mDps.transform.localPosition = new Vector3(0, -40, 0);
                mMyRank.gameObject.SetActive(false);

            }
            else
            {
                mDps.transform.localPosition = Vector3.zero;
                mMyRank.gameObject.SetActive(true);


                mRank.text = rank + "";

            }

            // The loop covers the larger of the existing row count and the list size, so rows left
            // from a longer earlier list get hidden. For example, 7 children and 5 entries hide
            // rows 5 and 6.
            int maxcount = 0;
            if (uigrid.transform.childCount > UserList.Count)
            {
                maxcount = uigrid.transform.childCount;
            }
            else
            {
                maxcount = UserList.Count;
            }
            for (int i = 0; i < maxcount; i++)
            {
                Transform t = uigrid.Find(i + "");
                if (t == null)
                {

                    GameObject prefabs = GameObject.Instantiate(myPrefab) as GameObject;
                    Debug.Log(prefabs);

                    prefabs.name = i + "";
                    prefabs.transform.parent = uigrid.transform;
                    // New rows are stacked 44 units apart by index, because rows are looked up by
                    // their name, i.
                    prefabs.transform.localPosition = new Vector3(0,-44 * i,0);
                    prefabs.transform.localScale = Vector3.one;
                    t = prefabs.transform;

                }



                if (i < UserList.Count)
                {
                    UpdateItem(t, UserList[i], i);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }
            }


            
        }
    }

    private void UpdateItem(Transform t, BossRank item,  int index)
    {

        UILabel Rank = t.Find("rank").GetComponent<UILabel>();
        // The rank text comes from the list position, not from the data, so entries must arrive
        // sorted.
        Rank.text = "NO." + (index + 1);

        UILabel Name = t.Find("name").GetComponent<UILabel>();
        Name.text = item.user_name + string.Empty;

        UILabel Hurt = t.Find("hurt").GetComponent<UILabel>();
        // Placeholder entries show question marks instead of a damage value.
        if (item.user_name.Equals("GUEST"))
        {
            Hurt.text = "??????";
        }
        else
        {
            Hurt.text = item.be_dps + string.Empty;
        }

        t.gameObject.SetActive(true);
    }
}
