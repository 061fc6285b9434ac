// Replaces NGUI's layout parts: UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild, UICenterOnClick, UIWrapContent.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public System.Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	// Places the active children cell by cell, in name order or in onCustomSort's order.
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
		}
	}

	internal List<Transform> GetChildList()
	{
		List<Transform> list = NGUITools.ActiveChildren(transform);
		if (onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;

	void Start() { Reposition(); }

	// Places the active children in name order, each column as wide and each row as high as its
	// largest child; no columns set means one row.
	public void Reposition()
	{
		List<Transform> list = NGUITools.ActiveChildren(transform);
		if (list.Count == 0) return;
		int cols = columns > 0 ? columns : list.Count;
		float[] colW = new float[cols];
		float[] rowH = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; ++i)
		{
			foreach (UIWidget w in list[i].GetComponentsInChildren<UIWidget>())
			{
				colW[i % cols] = Mathf.Max(colW[i % cols], w.width);
				rowH[i / cols] = Mathf.Max(rowH[i / cols], w.height);
			}
		}
		float y = padding.y;
		for (int r = 0; r < rowH.Length; ++r)
		{
			float x = padding.x;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				Transform t = list[r * cols + c];
				t.localPosition = new Vector3(x, -y, t.localPosition.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;

	UIPanel mPanel;
	Vector3 mStartPos;
	bool mInit;

	void Awake() { Init(); }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mPanel = GetComponent<UIPanel>();
		mStartPos = transform.localPosition;
	}

	// Moves the content; the panel's clip region stays where it is.
	public void MoveRelative(Vector3 relative)
	{
		Init();
		transform.localPosition += relative;
		if (mPanel != null) mPanel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Back to the start, where the first item shows.
	public void ResetPosition()
	{
		Init();
		MoveRelative(mStartPos - transform.localPosition);
	}

	// The game's own addition: scrolls so the grid's item at index sits where the first one does
	// at the start (at once; the strength of the spring is not modelled).
	public void ScrollToItem(UIGrid grid, int index, float strength)
	{
		List<Transform> list = grid.GetChildList();
		if (index < 0 || index >= list.Count) return;
		Init();
		Vector3 item = NGUITools.PositionIn(list[index], transform);
		Vector3 first = NGUITools.PositionIn(list[0], transform);
		MoveRelative(Restrict(mStartPos - (item - first) - transform.localPosition));
	}

	// The game's own addition: scrolls to the end of the content (the bottom, or the right end).
	public void LastPosition()
	{
		Init();
		bool any = false;
		Vector2 min = Vector2.zero, max = Vector2.zero;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			Vector3 p = NGUITools.PositionIn(w.transform, transform);
			int px = (int)w.pivot % 3, py = (int)w.pivot / 3;
			float left = p.x - w.width * px * 0.5f, top = p.y + w.height * py * 0.5f;
			Vector2 lo = new Vector2(left, top - w.height), hi = new Vector2(left + w.width, top);
			min = any ? new Vector2(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y)) : lo;
			max = any ? new Vector2(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y)) : hi;
			any = true;
		}
		if (!any) return;
		Vector2 size = mPanel != null ? new Vector2(mPanel.baseClipRegion.z, mPanel.baseClipRegion.w) : Vector2.zero;
		Vector2 centre = ViewCentre();
		Vector2 vMin = centre - size * 0.5f, vMax = centre + size * 0.5f;
		float dx = max.x - min.x > size.x ? vMax.x - max.x : vMin.x - min.x;
		float dy = max.y - min.y > size.y ? vMin.y - min.y : vMax.y - max.y;
		MoveRelative(Restrict(new Vector3(dx, dy, 0f)));
	}

	// The centre of the visible region, in the scroll view's own space.
	internal Vector2 ViewCentre()
	{
		Init();
		return mPanel == null ? Vector2.zero : new Vector2(mPanel.baseClipRegion.x, mPanel.baseClipRegion.y) + mPanel.clipOffset;
	}

	internal Vector3 Restrict(Vector3 v)
	{
		if (movement == Movement.Horizontal) v.y = 0f;
		else if (movement == Movement.Vertical) v.x = 0f;
		v.z = 0f;
		return v;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView == null && transform.parent != null) scrollView = NGUITools.FindInParents<UIScrollView>(transform.parent.gameObject);
		if (scrollView != null && scrollView.enabled) scrollView.MoveRelative(scrollView.Restrict(delta));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;

	public GameObject centeredObject { get; private set; }

	void OnEnable() { Recenter(); }
	void Start() { Recenter(); }

	// Centres the active child nearest to the middle of the view.
	public void Recenter()
	{
		UIScrollView sv = ScrollView();
		if (sv == null) return;
		Vector2 centre = sv.ViewCentre();
		Transform best = null;
		float min = float.MaxValue;
		foreach (Transform t in NGUITools.ActiveChildren(transform))
		{
			Vector3 p = NGUITools.PositionIn(t, sv.transform);
			float d = (new Vector3(p.x, p.y, 0f) - (Vector3)centre).sqrMagnitude;
			if (d < min)
			{
				min = d;
				best = t;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = ScrollView();
		if (sv == null || target == null) return;
		Vector3 p = NGUITools.PositionIn(target, sv.transform);
		Vector2 centre = sv.ViewCentre();
		sv.MoveRelative(sv.Restrict(new Vector3(centre.x - p.x, centre.y - p.y, 0f)));
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
		if (onFinished != null) onFinished();
	}

	UIScrollView ScrollView()
	{
		return transform.parent == null ? null : NGUITools.FindInParents<UIScrollView>(transform.parent.gameObject);
	}
}

public class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		if (UIButton.Reachable(gameObject)) manualClick();
	}

	// The game's own addition: centres this item as a click on it does.
	public void manualClick()
	{
		if (transform.parent == null) return;
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(transform.parent.gameObject);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public OnInitializeItem onInitializeItem;

	protected List<Transform> mChildren = new List<Transform>();
	protected UIScrollView mScroll;
	Vector3 mLast;

	// The game's own addition: lays the items out one item size apart from the start and fills each.
	public void init()
	{
		mScroll = transform.parent == null ? null : NGUITools.FindInParents<UIScrollView>(transform.parent.gameObject);
		mChildren.Clear();
		foreach (Transform t in transform) mChildren.Add(t);
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			mChildren[i].localPosition = Horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(mChildren[i], i);
		}
		Wrap();
	}

	bool Horizontal { get { return mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical; } }

	// As the scroll view moves, an item that leaves the view on one side moves to the other and is refilled.
	void Update()
	{
		if (mScroll != null && mScroll.transform.localPosition != mLast) Wrap();
	}

	void Wrap()
	{
		if (mScroll == null || mChildren.Count == 0) return;
		mLast = mScroll.transform.localPosition;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3 centre = (Vector3)mScroll.ViewCentre() - NGUITools.PositionIn(transform, mScroll.transform);
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 p = t.localPosition;
			float d = Horizontal ? p.x - centre.x : p.y - centre.y;
			float shift = d < -extents ? extents * 2f : d > extents ? -extents * 2f : 0f;
			if (shift == 0f) continue;
			t.localPosition = Horizontal ? new Vector3(p.x + shift, p.y, p.z) : new Vector3(p.x, p.y + shift, p.z);
			UpdateItem(t, i);
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 p = item.localPosition;
		onInitializeItem(item.gameObject, index, Mathf.RoundToInt((Horizontal ? p.x : p.y) / itemSize));
	}
}
