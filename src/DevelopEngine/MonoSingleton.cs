/*
 * Generic base for MonoBehaviour singletons. Instance first looks for an existing T in the scene;
 * otherwise it creates a GameObject named with an underscore and the type name, adds T to it and
 * keeps it across scene loads. OnApplicationQuit clears the cached reference. CreateInstance
 * fetches Instance and then runs the OnCreate hook.
 */
using UnityEngine;

namespace DevelopEngine
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {


                // Unity's overloaded null check also treats a destroyed object as null, so a
                // destroyed singleton is looked up again or recreated.
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    if (instance == null)
                    {
                        instance = new GameObject("_" + typeof(T).Name).AddComponent<T>();
                        // Only a newly created object is kept across scene loads. An instance
                        // found in the scene is not marked this way.
                        DontDestroyOnLoad(instance);
                    }
                    if (instance == null)
                    {
                        Console.LogError("Failed to create instance of " + typeof(T).FullName + ".");
                    }
                }
                return instance;
            }
        }

        void OnApplicationQuit()
        {
            if (instance != null)
            {
                instance = null;
            }
        }

        /// <summary>
        /// 显式创建
        /// </summary>
        public static T CreateInstance()
        {
            // OnCreate runs on every CreateInstance call, not only the first one, so repeated
            // calls repeat the hook.
            if(Instance!= null)
            Instance.OnCreate();
            return Instance;
        }

        /// <summary>
        /// 创建时回调
        /// </summary>
        protected virtual void OnCreate()
        {
            
        }
    }
}
