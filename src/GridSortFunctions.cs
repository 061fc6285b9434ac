/*
 * Provides a comparison that orders Transforms by the integer value of their names.
 */
using System;
using UnityEngine;
public class GridSortFunctions : MonoBehaviour
{
    /// <summary>
    /// 按name属性的整数值从小到大排列方法，如：88,100,101
    /// </summary>
    public static int NumComPareFunc(Transform a, Transform b)
    {
        int c = 0;

        // int.Parse throws on a non-numeric name.
        int aName = int.Parse(a.name);
        int bName = int.Parse(b.name);
        c = aName.CompareTo(bName);

        return c;
    }
}
