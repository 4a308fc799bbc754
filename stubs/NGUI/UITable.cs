// Stand-in for NGUI's UITable (UI library not rebuilt): lays its children out in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
    }

    // Cells per row; 0 means one row.
    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

    void Start()
    {
        Reposition();
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = UIGrid.ChildrenOf(transform, hideInactive);
        if (sorting == Sorting.Alphabetic)
        {
            UIGrid.Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
        }
        return list;
    }

    // Each column is as wide as its widest child and each row as tall as its tallest (the size of a
    // child is that of the widget on it, 0 without one); children sit at the top left of their cell.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        if (list.Count == 0)
        {
            return;
        }
        int cols = columns > 0 ? Mathf.Min(columns, list.Count) : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            UIWidget w = list[i].GetComponent<UIWidget>();
            float cw = w != null ? w.width : 0f;
            float ch = w != null ? w.height : 0f;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], cw);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], ch);
        }
        float sign = direction == Direction.Down ? -1f : 1f;
        for (int i = 0; i < list.Count; i++)
        {
            int col = i % cols;
            int row = i / cols;
            float x = padding.x;
            for (int c = 0; c < col; c++)
            {
                x += colWidth[c] + padding.x * 2f;
            }
            float y = padding.y;
            for (int r = 0; r < row; r++)
            {
                y += rowHeight[r] + padding.y * 2f;
            }
            Vector3 p = list[i].localPosition;
            list[i].localPosition = new Vector3(x, sign * y, p.z);
        }
    }
}
