/*
 * Lazily creates a single instance of a plain C# class through Instance. If new is used before
 * Instance has ever run, the constructor logs an error instead of calling OnCreate.
 */
using UnityEngine;

namespace ZenleRex
{
    public class Singleton<T> where T: Singleton<T>, new()
    {
        private static T _instance = null;

        private static bool _isNormalInit = false;

        protected Singleton()
        {
            if (!_isNormalInit)
            {
                Debug.LogError("You Shouldn't Initilize Singleton Through new, Use Instance Instead.");
            }
            else
            {
                OnCreate();
            }
        }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The flag is set before construction and is never reset.
                    _isNormalInit = true;
                    _instance = new T();
                }
                return _instance;
            }
        }

        protected virtual void OnCreate()
        {
        }
    }
}
