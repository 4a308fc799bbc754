/*
 * Gives a MonoBehaviour type one globally reachable instance that survives scene loads. Instance
 * first looks for an existing component in the scene. If none is found it creates a GameObject
 * named with an underscore plus the type name and adds the component, whose Awake registers it and
 * calls OnCreate. A later copy logs an error in Awake and is disabled rather than destroyed.
 */
using UnityEngine;

namespace ZenleRex 
{
	/// <summary>
	/// MonoSingleton
	/// <para>MonoBehaviour的单例模式抽象类</para>
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> 
	{
		private static T _instance = null;

		protected MonoSingleton(){}

        /// <summary>
        /// 实例
        /// </summary>
		public static T Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					// 先在场景中查找已有的实例
                    _instance = GameObject.FindObjectOfType<T>();
                                
					// 如果没有脚本依赖上去就在这儿添加
					if (_instance == null)
                    {
                        // 默认创建一个新物体上添加当前的脚本
                        new GameObject("_" + typeof(T).Name).AddComponent<T>();
                    } 
                    else 
                    {
                        Debug.LogWarning("MonoBehavior Isn't Initialized With Awake! Careful!", _instance);
                    }
					// 防止创建失败，再给个保障
					if (_instance != null)
					{
						// Marking the root keeps the whole hierarchy that contains the instance
						// alive across scene loads.
						DontDestroyOnLoad(_instance.transform.root);
					}
					else 
					{
						Debug.LogError("Failed To Create Instance Of "+ typeof(T).FullName +".");
					}
                }
				
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Debug.LogError(typeof(T).Name + " Should Be Single!", this);
				enabled = false;
			}
			else
			{		
				_instance = this as T;
				DontDestroyOnLoad(_instance.transform.root);
				OnCreate();
			}
		}
		
		protected void OnDisable()
		{
			if (_instance != null && _instance != this) 
			{
				return;
			}
		}

		protected virtual void OnCreate(){}
		
		protected void OnApplicationQuit()
		{
			_instance = null;
	
		}
	}
}
