using UnityEngine;

/// <summary>
/// Plays the named actions of a Spine character or note, and starts the note's controller when the
/// note comes in (after its start delay).
/// </summary>
public class SpineActionController : MonoBehaviour
{
    /// <summary>
    /// Seconds after it is made that the note starts.
    /// </summary>
    public float startDelay;

    /// <summary>
    /// The controller of this object (a note's enemy controller).
    /// </summary>
    public BaseSpineObjectController objController;

    private int protectLevel;

    private string currentActionName;

    void Awake()
    {
        if (objController == null)
        {
            objController = GetComponent<BaseSpineObjectController>();
        }
    }

    public static void Play(string action, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        SpineActionController controller = go.GetComponent<SpineActionController>();
        if (controller != null)
        {
            controller.SetCurrentActionName(action);
        }
        SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation>();
        if (skeleton != null)
        {
            skeleton.state.SetAnimation(0, action, false);
        }
    }

    public void OnControllerStart()
    {
        if (objController != null)
        {
            objController.OnControllerStart();
        }
    }

    public void SetProtectLevel(int level)
    {
        protectLevel = level;
    }

    public void SetCurrentActionName(string action)
    {
        currentActionName = action;
    }

    public string GetCurrentActionName()
    {
        return currentActionName;
    }
}
