/*
 * Admin login form. Either the button or the Return key runs OnAdminLoginBtnClick, which asks
 * AdminInfoManager for the typed account's record. The callback compares the password and calls
 * LoginManager.OnAdmLoginSuccess on a match.
 */
using UnityEngine;
/// <summary>
///  管理员登录界面脚本
/// </summary>
public class AdminLoginPanel : MonoBehaviour {
    UIButton adminLoginBtn;
    UIInput adminAccount;
    UIInput adminPassword;
    // Use this for initialization
    /// <summary>
    /// 初始化
    /// </summary>
    void Awake () 
    {
        adminLoginBtn = transform.Find("LoginBtn").GetComponent<UIButton>();
        adminAccount = transform.Find("AccountInput").GetComponent<UIInput>();
        adminPassword = transform.Find("PswInput").GetComponent<UIInput>();
        // This EventDelegate binds the handler by name string, so renaming the method breaks the
        // button without a compile error.
        EventDelegate eDe = new EventDelegate(this, "OnAdminLoginBtnClick");
        adminLoginBtn.onClick.Add(eDe);
    }

    void Start()
    {

    }
    /// <summary>
    /// 检测是否按下回车键
    /// </summary>
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so each press triggers one login
        // attempt.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Debug.Log("管理员登录...");
            OnAdminLoginBtnClick();
        }
    }
    //按钮点击事件
    void OnAdminLoginBtnClick()
    {
        Debug.LogError("OnAdminLoginBtnClick");
        // An empty account sends no request. The password is not checked until the callback.
        if (string.IsNullOrEmpty(adminAccount.value))
        {
            return;
        }

        if(LoginManager.Instance)
        {
        }
        //获取管理者登录信息
        if(AdminInfoManager.Instance != null)
        {
            AdminInfoManager.Instance.GetAdminInfoCloud(adminAccount.value, OnGetAdminInfoCallback);
        }
    }

    //获取管理者账号回调函数
    void OnGetAdminInfoCallback(AdminInfo info)
    {
        if(info != null)
        {
            // Case-sensitive, culture-aware comparison, where only a result of zero counts as a
            // match.
            if(string.Compare(adminPassword.value,info.password) == 0)
            {
                //登录成功
                 Debug.LogError("登录成功");
                 LoginManager.Instance.OnAdmLoginSuccess();
            }else
            {
                Debug.LogError("密码错误");
            }
        }else
        {
            Debug.LogError("用户不存在");
        }
    }
}
