using UnityEngine;

/// <summary>
/// Plays the named actions of a Spine character.
/// </summary>
public class SpineActionController : MonoBehaviour
{
    public static void Play(string action, GameObject go)
    {
        SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation>();
        if (skeleton != null)
        {
            skeleton.state.SetAnimation(0, action, false);
        }
    }
}
