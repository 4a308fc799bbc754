using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// A detector mounted on the girl that notes run into; off while she is down.
    /// </summary>
    public class GirlCollisionDetectNodeController : MonoBehaviour
    {
        public bool detecting = true;

        public void EnableDetect()
        {
            detecting = true;
        }
    }
}
