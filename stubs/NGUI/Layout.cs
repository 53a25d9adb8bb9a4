// Stand-in for NGUI: grids and tables that lay their children out in order, scroll views as holders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;
    public Comparison<Transform> onCustomSort;

    void Start() { Reposition(); }

    // The children in layout order: inactive ones left out when hideInactive, sorted as sorting says.
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    // Cells go right (Horizontal) or down (Vertical) from the grid's origin, maxPerLine to a line (0: one line).
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;

    void Start() { Reposition(); }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    // Rows of `columns` cells (0: a single row), each cell as wide and high as the child's UIWidget.
    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        foreach (Transform t in GetChildList())
        {
            // NGUI's table measures a child by the bounds of all its widgets and lines cells up by
            // each column's widest and each row's tallest cell; here a cell is one widget's size,
            // and x follows the previous cell's own width.
            UIWidget w = t.GetComponent<UIWidget>();
            if (w == null) w = t.GetComponentInChildren<UIWidget>();
            float width = w != null ? w.width : 0f, height = w != null ? w.height : 0f;
            t.localPosition = new Vector3(x + padding.x, direction == Direction.Down ? -(y + padding.y) : y + padding.y, t.localPosition.z);
            x += width + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, height + padding.y * 2f);
            if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y += rowHeight; rowHeight = 0f; }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public bool canMoveHorizontally => movement != Movement.Vertical;
    public bool canMoveVertically => movement != Movement.Horizontal;
    public bool shouldMoveHorizontally => canMoveHorizontally;
    public bool shouldMoveVertically => canMoveVertically;

    // Moves the content by a world-space offset.
    public void MoveAbsolute(Vector3 absolute) { transform.position += absolute; }
    /// <summary>
    /// These do nothing in this stub, and RestrictWithinBounds always reports false.
    /// </summary>
    public void ResetPosition() { }
    public void UpdatePosition() { }
    public void UpdateScrollbars() { }
    public void DisableSpring() { }
    public void Press(bool pressed) { }
    public void Scroll(float delta) { }
    public bool RestrictWithinBounds(bool instant) => false;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
