using UnityEngine;

/// <summary>
/// A block mounted on a note that the girl runs into; starts with its note.
/// </summary>
public class PhysicsMountBlockController : MonoBehaviour
{
    public virtual void OnControllerStart()
    {
    }
}
