using UnityEngine;

/// <summary>
/// Keeps a character or instrument shown over the UI: its renderers' queue follows the UI panel's.
/// </summary>
public class RenderQueueManage : MonoBehaviour
{
}
