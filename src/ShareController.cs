/*
 * Singleton share entry point: Awake publishes the component as Instance, Share takes success and
 * failure callbacks, and Reset clears both stored handler fields.
 */
using UnityEngine;
using System;
public class ShareController : MonoBehaviour
{

    public static ShareController Instance = null;

    public GUISkin demoSkin;
	System.Action _shareSuccessHandler;
	System.Action _shareFailHandler ;

    void Awake ()
	{
		Instance = this;
	}

	#region 公共方法

    /// <summary>
    /// 分享入口
    /// </summary>
    /// <param name="shareSuccessHandler">分享成功回调</param>
    /// <param name="shareFailHandler">分享失败或取消回调</param>
    public void Share(System.Action shareSuccessHandler,System.Action shareFailHandler)
    {
        
    }
    /// <summary>
    /// Unity also calls a method named Reset on a component in the editor.
    /// </summary>
    private void Reset()
    {
        _shareSuccessHandler = null;
        _shareFailHandler = null;
    }

    #endregion
}
