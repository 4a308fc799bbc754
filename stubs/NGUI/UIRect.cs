// Stand-in for NGUI's UIRect (UI library not rebuilt): the common base of widgets and panels, with their alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
