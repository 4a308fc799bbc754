// Runs the game's [RuntimeInitializeOnLoadMethod] hooks around the first scene load, as the engine does.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class RuntimeHooks
    {
        /// <summary>
        /// Scans every type in the assembly holding LoginManager, public and non-public static
        /// methods alike, and calls with no arguments each method whose attribute names the given
        /// load type; calls follow reflection's type and method order.
        /// </summary>
        public static void Run(RuntimeInitializeLoadType when)
        {
            foreach (Type t in typeof(LoginManager).Assembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && a.loadType == when)
                    {
                        m.Invoke(null, null);
                    }
                }
            }
        }
    }
}
