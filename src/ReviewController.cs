/*
 * Singleton review entry point: Awake stores the latest instance in Instance, and Review calls the
 * success handler and then the fail handler, skipping any that is null.
 */
using UnityEngine;
using System;

public class ReviewController : MonoBehaviour
{
    public static ReviewController Instance = null;

    public string AppId = "YOUR_APP_STORE_ID";

    void Awake()
    {
        Instance = this;
    }
    #region 公共方法

    public void Review(System.Action shareSuccessHandler, System.Action shareFailHandler)
    {
        if (shareSuccessHandler != null)
            shareSuccessHandler();
        if (shareFailHandler != null)
            shareFailHandler();
    }
    #endregion
}
