using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The girl's current action, counted in her attacks (it orders her drawing).
    /// </summary>
    public class GirlActionController : MonoBehaviour
    {
        public int actionIndex;

        public int GetActionIndex()
        {
            return actionIndex;
        }
    }
}
