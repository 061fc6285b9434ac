using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The PVE chapter list (page PveUI), and the chapter, section and stage tree (GetPveList) built
/// from the prisalio_pve tables with the player's stage records.
/// </summary>
public class PveMainPage : BaseUI
{
    private static List<PveData> mPveList;
    // Locked stages have no record from the server; each keeps one local record, by stage key.
    private static Dictionary<string, UserPve> mLockedPve = new Dictionary<string, UserPve>();

    /// <summary>
    /// The key the server knows a stage by (pve_uid): chapter, section and stage ids, e.g. "1_2_3".
    /// </summary>
    public static string GetPveKey(Pve p)
    {
        return p.pve_principal_id + "_" + p.pve_section_id + "_" + p.pve_item_id;
    }

    /// <summary>
    /// Chapter id - 1 indexes the list; each chapter holds its sections in section order, each
    /// section its stages in stage order. Each read links every stage to the player's record for it
    /// in GlobalData.userPveList, or to a locked local one when there is none.
    /// </summary>
    public static List<PveData> GetPveList
    {
        get
        {
            // Built once the tables are loaded; the rows stay the same objects after that.
            if (mPveList == null || mPveList.Count == 0)
            {
                mPveList = new List<PveData>();
                List<PvePlot> plots = new List<PvePlot>(GlobalData.PvePlotTable);
                plots.Sort((x, y) => x.pve_principal_id != y.pve_principal_id ? x.pve_principal_id.CompareTo(y.pve_principal_id) : x.pve_section_id.CompareTo(y.pve_section_id));
                foreach (PvePlot plot in plots)
                {
                    while (mPveList.Count < plot.pve_principal_id)
                    {
                        mPveList.Add(new PveData());
                    }
                    plot.List = GlobalData.PveTable.FindAll(p => p.pve_principal_id == plot.pve_principal_id && p.pve_section_id == plot.pve_section_id);
                    plot.List.Sort((x, y) => x.pve_item_id.CompareTo(y.pve_item_id));
                    mPveList[plot.pve_principal_id - 1].mPvePlot.Add(plot);
                }
            }

            Dictionary<string, UserPve> records = new Dictionary<string, UserPve>();
            foreach (UserPve up in GlobalData.userPveList)
            {
                records[up.pve_principal_id + "_" + up.pve_section_id + "_" + up.pve_item_id] = up;
            }
            foreach (PveData data in mPveList)
            {
                foreach (PvePlot plot in data.mPvePlot)
                {
                    foreach (Pve p in plot.List)
                    {
                        string key = GetPveKey(p);
                        UserPve up;
                        if (!records.TryGetValue(key, out up) && !mLockedPve.TryGetValue(key, out up))
                        {
                            up = new UserPve();
                            up.pve_principal_id = p.pve_principal_id;
                            up.pve_section_id = p.pve_section_id;
                            up.pve_item_id = p.pve_item_id;
                            mLockedPve[key] = up;
                        }
                        p.user_pve = up;
                    }
                }
            }
            return mPveList;
        }
    }

    /// <summary>
    /// Fills the section head at index from plots[index] and shows it open or locked; a locked head
    /// takes no clicks unless lockedOpens (a locked chapter opens on its locked stages).
    /// </summary>
    public static void SetHeadState(List<PvePlot> plots, Transform grid, GameObject head, int index, bool isOpen, bool lockedOpens = false)
    {
        ControlFight.mControlFight.UpdateIcon(grid, head, index, plots);
        head.transform.Find("lock").gameObject.SetActive(!isOpen);
        BoxCollider box = head.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = isOpen || lockedOpens;
        }
    }

    private static bool IsOpen(PvePlot plot)
    {
        return plot.pve_principal_id < GlobalData.userInfo.max_pve_principal_id ||
            (plot.pve_principal_id == GlobalData.userInfo.max_pve_principal_id && plot.pve_section_id <= GlobalData.userInfo.max_pve_section_id);
    }

    /// <summary>
    /// One entry per chapter under Heros/heros/scrollview/uigrid, named by its place from 0 (chapter
    /// id - 1, as the tutorials' paths name them) and showing the chapter's first section; chapters
    /// past the player's furthest show locked, and still open, as the tutorials point at the next one.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        Transform grid = thisTrans.Find("Heros/heros/scrollview/uigrid");
        List<PveData> list = GetPveList;
        List<PvePlot> heads = new List<PvePlot>();
        foreach (PveData data in list)
        {
            if (data.mPvePlot.Count > 0)
            {
                heads.Add(data.mPvePlot[0]);
            }
        }
        for (int i = 0; i < heads.Count; i++)
        {
            int id = heads[i].pve_principal_id;
            Transform itemTrans = grid.Find(i.ToString());
            GameObject item = itemTrans != null ? itemTrans.gameObject : Instantiate(Resources.Load("Prefabs/UI/item/pve_chapter_item")) as GameObject;
            SetHeadState(heads, grid, item, i, id <= GlobalData.userInfo.max_pve_principal_id, true);
            item.name = i.ToString();
            item.transform.localPosition = new Vector3(0, -150 * i, 0);
            UIEventListener.Get(item).onClick = OnChapterAction;
        }
    }

    /// <summary>
    /// Opens the chapter on its furthest open section; this page stays on the stack for going back.
    /// </summary>
    private void OnChapterAction(GameObject sender)
    {
        int id = int.Parse(sender.name) + 1;
        List<PvePlot> plots = GetPveList[id - 1].mPvePlot;
        int index = 0;
        for (int i = 0; i < plots.Count; i++)
        {
            if (IsOpen(plots[i]))
            {
                index = i;
            }
        }
        CloseCurrentPage(false, Config.IsDestroy);
        PveItemUI page = (PveItemUI)OpenPage(Tags.pveItemUI, true);
        page.Initialize(id, index, plots);
    }
}
