// Stand-in for the Spine runtime's BoneFollower (bones are not posed, so it does not move): keeps the skeleton it follows.
using UnityEngine;

public class BoneFollower : MonoBehaviour
{
    public Spine.Unity.SkeletonRenderer skeletonRenderer;

    public string boneName;
}
