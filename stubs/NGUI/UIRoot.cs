// Stand-in for NGUI's UIRoot (UI library not rebuilt): marks the top of the UI; only looked up.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
