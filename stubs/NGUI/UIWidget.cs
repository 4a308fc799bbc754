// Stand-in for NGUI's UIWidget (UI library not rebuilt): a drawn element's size, depth, colour and pivot, kept as values.
using UnityEngine;

public class UIWidget : UIRect
{
    // NGUI's nine pivots, plus two layouts of the game's own grids (right to left from the top right).
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
        TopRightToLeft1,
        TopRightToLeft2,
    }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // Sizes come from the art, which is not loaded here: the size stays as it is.
    public virtual void MakePixelPerfect()
    {
    }
}
