/*
 * Runs start-up hooks before the first scene loads. The static constructor queues InitLoginHelper
 * on a private event, and Unity's BeforeSceneLoad callback fires that event once and then clears
 * it. InitLoginHelper routes Unity log messages to DebugHelper.AppendContents. It also reads
 * DebugHelper.Instance, which creates the on-screen log panel if none exists.
 */
using System;
using UnityEngine;

namespace ZenleRex
{
    /// <summary>
    /// 加载时初始化相关脚本
    /// </summary>
    public class InitializeOnLoad
    {
        #region 回调定义

        private static event Action CallbackBeforeSceneLoad;
        
        private static Action _pendingAction;

        private static Application.LogCallback _logCallback;

        #endregion

        #region 静态构造

        static InitializeOnLoad()
        {
            CallbackBeforeSceneLoad += InitLoginHelper;
        }

        #endregion

        #region 接口实现

        /// <summary>
        /// 初始化调试助手
        /// </summary>
        private static void InitLoginHelper()
        {
            Application.logMessageReceived += DebugHelper.AppendContents;
            // 调试助手
            if (DebugHelper.Instance == null) 
            {
                Debug.LogError("DebugHelper Initialize Error!");
            }
        }

        #endregion

        #region 系统回调

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnBeforeSceneLoadRuntimeMethod()
        {
            if (CallbackBeforeSceneLoad != null)
            {
                CallbackBeforeSceneLoad();
            }

            // Clearing the event drops its handlers, so any later call would run nothing.
            CallbackBeforeSceneLoad = null;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void OnAfterSceneLoadRuntimeMethod()
        {

        }

        #endregion
    }
}
