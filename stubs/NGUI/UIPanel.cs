// Stand-in for NGUI's UIPanel (UI library not rebuilt): keeps its alpha, depth, clip region and clip offset.
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth;
    // Centre x, centre y, width and height of the clipped area.
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    public Vector2 clipOffset;

    [SerializeField]
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public float width
    {
        get { return baseClipRegion.z; }
    }
}
