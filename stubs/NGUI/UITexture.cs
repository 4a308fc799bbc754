// Stand-in for NGUI's UITexture (UI library not rebuilt): keeps its texture and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
