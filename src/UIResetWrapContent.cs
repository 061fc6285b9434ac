using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrap content whose rows are made again from a list. Row r from the top (0-based) of rowCount
/// rows is handed to onInitializeItem with realIndex rowCount - r, so the top row gets rowCount and
/// the bottom row 1, which is how every caller maps realIndex back to its data. Each row is named
/// after its realIndex (a single row is "1"), as the tutorials' paths name them.
/// </summary>
public class UIResetWrapContent : UIWrapContent
{
    /// <summary>
    /// Replaces the rows under parent with rowCount new rows from prefab, itemSize apart going
    /// down, and fills each through onInit. maxInstanceCount is how many rows the scroll view shows
    /// at once; every row is kept here. Returns whether any row was made.
    /// </summary>
    public static bool ReGenerateContents<T>(Transform parent, GameObject prefab, List<T> dataList, int maxInstanceCount, int rowCount, OnInitializeItem onInit)
    {
        UIResetWrapContent wrap = parent.GetComponent<UIResetWrapContent>();
        if (wrap == null)
        {
            wrap = parent.gameObject.AddComponent<UIResetWrapContent>();
        }
        wrap.onInitializeItem = onInit;

        // Destroyed at once so that callers counting the children afterwards see only the new rows.
        while (parent.childCount > 0)
        {
            Object.DestroyImmediate(parent.GetChild(0).gameObject);
        }
        if (dataList == null || dataList.Count == 0)
        {
            rowCount = 0;
        }

        for (int r = 0; r < rowCount; r++)
        {
            GameObject row = Object.Instantiate(prefab) as GameObject;
            row.name = (rowCount - r).ToString();
            row.transform.parent = parent;
            row.transform.localPosition = new Vector3(0, -r * wrap.itemSize, 0);
            row.transform.localScale = Vector3.one;
            row.SetActive(true);
            if (onInit != null)
            {
                onInit(row, r, rowCount - r);
            }
        }
        return rowCount > 0;
    }
}
