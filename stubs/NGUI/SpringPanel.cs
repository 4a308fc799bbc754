// Stand-in for NGUI's SpringPanel (UI library not rebuilt): only its finish callback type is used, by UICenterOnChild.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}
