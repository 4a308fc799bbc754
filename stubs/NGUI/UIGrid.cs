// Stand-in for NGUI's UIGrid (UI library not rebuilt): lays its children out in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    // Cells per row (or per column when vertical); 0 means one line.
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Inactive children take no cell.
    public bool hideInactive = true;

    bool mReposition;

    // Asks for a Reposition in the next frame.
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
            }
        }
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition)
        {
            mReposition = false;
            Reposition();
        }
    }

    // Makes the object a child of the grid and lays the grid out again.
    public void AddChild(Transform trans)
    {
        AddChild(trans, true);
    }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans == null)
        {
            return;
        }
        trans.parent = transform;
        if (sort)
        {
            Reposition();
        }
    }

    // The children that take a cell, in layout order.
    public List<Transform> GetChildList()
    {
        List<Transform> list = ChildrenOf(transform, hideInactive);
        if (sorting == Sorting.Alphabetic)
        {
            Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
        }
        else if (sorting == Sorting.Horizontal)
        {
            Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        }
        else if (sorting == Sorting.Vertical)
        {
            Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        return list;
    }

    // The children of t in sibling order, the inactive ones left out when hideInactive.
    internal static List<Transform> ChildrenOf(Transform t, bool hideInactive)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c == null || (hideInactive && !c.gameObject.activeSelf))
            {
                continue;
            }
            list.Add(c);
        }
        return list;
    }

    // A stable sort, so equal keys keep their sibling order.
    internal static void Sort(List<Transform> list, System.Comparison<Transform> compare)
    {
        for (int i = 1; i < list.Count; i++)
        {
            Transform item = list[i];
            int j = i - 1;
            while (j >= 0 && compare(list[j], item) > 0)
            {
                list[j + 1] = list[j];
                j--;
            }
            list[j + 1] = item;
        }
    }

    // Puts the children into cells, row by row (column by column when vertical), starting at the
    // grid's origin; the pivot says which corner or side of the whole block sits at the origin.
    // The game's own pivots TopRightToLeft1/2 fill rows from right to left, starting at the origin.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        if (list.Count == 0)
        {
            return;
        }
        bool rightToLeft = pivot == UIWidget.Pivot.TopRightToLeft1 || pivot == UIWidget.Pivot.TopRightToLeft2;
        int lastCol = 0;
        int lastRow = 0;
        Vector3[] cells = new Vector3[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i;
            int b = maxPerLine > 0 ? i / maxPerLine : 0;
            int col = arrangement == Arrangement.Horizontal ? a : b;
            int row = arrangement == Arrangement.Horizontal ? b : a;
            lastCol = Mathf.Max(lastCol, col);
            lastRow = Mathf.Max(lastRow, row);
            float x = rightToLeft ? -col * cellWidth : col * cellWidth;
            cells[i] = new Vector3(x, -row * cellHeight, list[i].localPosition.z);
        }
        float shiftX = 0f;
        float shiftY = 0f;
        if (!rightToLeft)
        {
            float blockWidth = lastCol * cellWidth;
            float blockHeight = lastRow * cellHeight;
            shiftX = -PivotX(pivot) * blockWidth;
            shiftY = (1f - PivotY(pivot)) * blockHeight;
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].localPosition = new Vector3(cells[i].x + shiftX, cells[i].y + shiftY, cells[i].z);
        }
    }

    // 0 left, 0.5 centre, 1 right.
    static float PivotX(UIWidget.Pivot p)
    {
        switch (p)
        {
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Bottom:
                return 0.5f;
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                return 1f;
            default:
                return 0f;
        }
    }

    // 1 top, 0.5 centre, 0 bottom.
    static float PivotY(UIWidget.Pivot p)
    {
        switch (p)
        {
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Right:
                return 0.5f;
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                return 0f;
            default:
                return 1f;
        }
    }
}
