/*
 * Gives each page a waiting overlay: every enable registers a timeout of limitTime seconds under a
 * fresh GUID, and when it fires, the warning panel replaces the wait icon. Disabling cancels the
 * timeout, and the warning's OK button destroys the whole mask.
 */
using UnityEngine;

/// <summary>
/// 每个页面UI的等待公共组件
/// 
/// </summary>
public class WaitMask : MonoBehaviour
{

    private string timerId;
    /// <summary>
    /// 警告面板
    /// </summary>
    public GameObject warmPanel;

    /// <summary>
    /// 等待图标
    /// </summary>
    public GameObject waitIcon;

    private UIButton okBtn;

    public float limitTime = 5f;

	void OnEnable () {
        // A new id on each enable keeps this registration apart from earlier ones.
        timerId = System.Guid.NewGuid().ToString();
           
	    IxbeviaTimerManager.Register(timerId, limitTime, OnPlayComplete);
	}

    void OnDisable()
    {
        IxbeviaTimerManager.UnRegister(timerId);
    }

    void Awake()
    {
        okBtn = warmPanel.transform.Find("okBtn").GetComponent<UIButton>();
        EventDelegate.Add(okBtn.onClick, OnOkBtnClick);
    }

    void OnOkBtnClick()
    {
        GameObject.Destroy(gameObject);
    }

    void OnPlayComplete(object param)
    {
        warmPanel.SetActive(true);
        waitIcon.SetActive(false);
        IxbeviaTimerManager.UnRegister(param);
    }

}
