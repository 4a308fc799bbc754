using UnityEngine;

namespace DevelopEngine
{
    /// <summary>
    /// The engine library's log front: writes through Unity's Debug.
    /// </summary>
    public static class Console
    {
        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
