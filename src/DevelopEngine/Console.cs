using UnityEngine;

namespace DevelopEngine
{
    /// <summary>
    /// The engine's error log for DevelopEngine code.
    /// </summary>
    public static class Console
    {
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
