using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal carousel: the cards under it stand itemSize apart, a card that leaves the panel on
/// one side comes back on the other, and mOnMoveDel gets the card nearest the panel's centre each
/// time the panel moves.
/// </summary>
public class CGWrapContent : MonoBehaviour
{
    public delegate void OnMoveDel(GameObject obj);

    public int itemSize = 200;
    public UIPanel mPanel;
    public OnMoveDel mOnMoveDel;

    private List<Transform> mChildren = new List<Transform>();
    private Vector2 mLastOffset;

    /// <summary>
    /// Collects the active cards again; call after cards are added, removed or turned on or off.
    /// </summary>
    public void init()
    {
        mChildren.Clear();
        foreach (Transform t in transform)
        {
            if (t.gameObject.activeSelf)
            {
                mChildren.Add(t);
            }
        }
    }

    void Update()
    {
        if (mPanel != null && mPanel.clipOffset != mLastOffset)
        {
            OnMove(mPanel);
        }
    }

    public void OnMove(UIPanel panel)
    {
        if (mChildren.Count == 0)
        {
            return;
        }
        float centre = 0;
        if (panel != null)
        {
            mLastOffset = panel.clipOffset;
            centre = panel.clipOffset.x + panel.baseClipRegion.x - transform.localPosition.x;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        Transform nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Transform t in mChildren)
        {
            Vector3 p = t.localPosition;
            float d = p.x - centre;
            if (d < -extents)
            {
                p.x += extents * 2f;
            }
            else if (d > extents)
            {
                p.x -= extents * 2f;
            }
            t.localPosition = p;
            d = Mathf.Abs(p.x - centre);
            if (d < nearestDistance)
            {
                nearestDistance = d;
                nearest = t;
            }
        }
        if (mOnMoveDel != null)
        {
            mOnMoveDel(nearest.gameObject);
        }
    }
}
