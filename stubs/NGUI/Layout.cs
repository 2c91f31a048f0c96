// Working replacement for NGUI's grid, table and scroll view: lays children out at real positions and moves the view.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }
	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;

	public List<Transform> GetChildList()
	{
		return UIGrid.ChildList(transform, hideInactive, sorting == Sorting.Alphabetic);
	}
	// The children laid out by a grid or table: the active ones (or all), by name when sorted.
	internal static List<Transform> ChildList(Transform parent, bool hideInactive, bool alphabetic)
	{
		var list = new List<Transform>();
		foreach (Transform t in parent) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
	public Transform GetChild(int index) { List<Transform> list = GetChildList(); return index >= 0 && index < list.Count ? list[index] : null; }

	void Start() { Reposition(); }

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
			float x = arrangement == Arrangement.Horizontal ? cell * cellWidth : line * cellWidth;
			float y = arrangement == Arrangement.Horizontal ? -line * cellHeight : -cell * cellHeight;
			list[i].localPosition = new Vector3(x, y, list[i].localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Sorting { None, Alphabetic }
	public int columns;
	public Sorting sorting = Sorting.None;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	public List<Transform> GetChildList()
	{
		return UIGrid.ChildList(transform, hideInactive, sorting == Sorting.Alphabetic);
	}

	void Start() { Reposition(); }

	/// <summary>Places each child (top to bottom, left to right) in its cell, cells sized by the widgets inside the children (column widths, row heights, plus padding).</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(n, 1);
		var rects = new Rect[n];
		var colW = new float[cols];
		var rowH = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			rects[i] = Extent(list[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], rects[i].width + padding.x * 2f);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], rects[i].height + padding.y * 2f);
		}
		float y = 0f;
		for (int r = 0; r < rowH.Length; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; c++)
			{
				int i = r * cols + c;
				Rect b = rects[i];
				list[i].localPosition = new Vector3(x + padding.x - b.xMin, -(y + padding.y) - b.yMax, list[i].localPosition.z);
				x += colW[c];
			}
			y += rowH[r];
		}
	}

	// The area the child's widgets cover, in this table's space, relative to the child's position.
	Rect Extent(Transform child)
	{
		bool any = false;
		float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
			for (int k = 0; k < 4; k++)
			{
				var corner = new Vector3((k & 1) == 0 ? -w.width * 0.5f : w.width * 0.5f, (k & 2) == 0 ? -w.height * 0.5f : w.height * 0.5f, 0f);
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner)) - child.localPosition;
				if (!any) { x0 = x1 = p.x; y0 = y1 = p.y; any = true; }
				x0 = Mathf.Min(x0, p.x); x1 = Mathf.Max(x1, p.x); y0 = Mathf.Min(y0, p.y); y1 = Mathf.Max(y1, p.y);
			}
		return new Rect(x0, y0, x1 - x0, y1 - y0);
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public Movement movement = Movement.Horizontal;
	bool mRemembered;
	Vector3 mStartPosition;
	Vector2 mStartClip;

	void Start() { Remember(); }
	// The start of the scroll: where the panel stood when the view started.
	void Remember()
	{
		if (mRemembered) return;
		mRemembered = true;
		mStartPosition = transform.localPosition;
		UIPanel p = GetComponent<UIPanel>();
		mStartClip = p != null ? p.clipOffset : Vector2.zero;
	}

	/// <summary>Scrolls back to the start.</summary>
	public void ResetPosition()
	{
		Remember();
		MoveRelative(mStartPosition - transform.localPosition);
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = mStartClip;
	}

	/// <summary>Moves the content by the offset: the panel's transform moves and its clip offset moves the other way.</summary>
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}
}

// A list row: the pointer dragged on it moves its scroll view along the view's movement, as far as it moves.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	Vector3 last;

	void OnMouseDown() { last = Input.mousePosition; }

	void OnMouseDrag()
	{
		Vector3 moved = Input.mousePosition - last;
		last = Input.mousePosition;
		if (scrollView == null) return;
		if (scrollView.movement == UIScrollView.Movement.Horizontal) moved.y = 0f;
		else if (scrollView.movement == UIScrollView.Movement.Vertical) moved.x = 0f;
		scrollView.MoveRelative(new Vector3(moved.x, moved.y, 0f));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Scrolls the view above this object so that the target sits at the centre of the panel's clip region.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view == null || target == null) return;
		UIPanel p = view.GetComponent<UIPanel>();
		Vector2 center = p != null ? p.clipOffset + new Vector2(p.baseClipRegion.x, p.baseClipRegion.y) : Vector2.zero;
		Vector3 offset = view.transform.InverseTransformPoint(target.position) - (Vector3)center;
		offset.z = 0f;
		if (view.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (view.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		view.MoveRelative(-offset);
	}
}
