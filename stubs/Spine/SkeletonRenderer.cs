// Stand-in for the Spine runtime's SkeletonRenderer (nothing is drawn): the component that BoneFollower points at.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
    }
}
