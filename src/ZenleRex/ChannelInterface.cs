/*
 * Base component that every payment channel derives from. On Awake a valid channel records its
 * GameObject name and the names of its result methods. It then binds its Init, Billing,
 * ShowMoreGame and Exit methods to the IAPManager singleton's actions, so calls on IAPManager
 * drive the subclass. Subclasses answer through the protected InitSuccess, InitFail,
 * BillingSuccess, BillingFail and BillingCancel helpers. These hand each outcome back to
 * IAPManager, which runs the caller's handlers.
 */
using UnityEngine;
using ZenleRex;

/// <summary>
/// 渠道接口.
/// 实现该接口，数据即可交互成功
/// </summary>
namespace ZenleRex 
{
    public abstract class ChannelInterface : MonoBehaviour
    {
        public bool ChannelValid = true;

        protected string _gameObjectName;                //类名，主要用户在安卓平台消息识别
        protected string _InitResultScriptMethod;            //初始化结果方法名
        protected string _BillingResultScriptMethod;      //付费结果方法

        //--------------------------------渠道初始化过程------------------------------------ 
        /// <summary>
        /// 初始化渠道
        /// </summary>
        protected abstract void Init();
        //---------------------------------------------------------------------

        //--------------------------------计费过程------------------------------------
        /// <summary>
        /// 计费
        /// </summary>
        protected abstract void Billing(string index);
        //---------------------------------------------------------------------

        #region 渠道初始化过程
        private void Awake()
        {
            // When ChannelValid is false the component destroys itself at once and skips
            // registration, leaving IAPManager's actions as they were.
            if (!ChannelValid)
            {
                DestroyImmediate(this);
                return;
            }

            InitAndroidPlatform();
            RegisterAction();
        }

        private void Start()
        {

        }

        //初始化平台参数
        void InitAndroidPlatform()
        {
            // The stored method names match the InitResult and BillingResult methods defined
            // below.
            _gameObjectName = gameObject.name;
            _InitResultScriptMethod = "InitResult";      //初始化结果方法名
            _BillingResultScriptMethod = "BillingResult";  //付费结果方法
        }

        private void RegisterAction()
        {
            Debug.LogError("RegisterAction");
            // These are plain assignments, not +=, so the last valid channel to run Awake owns all
            // four actions. Reading Instance here may also create the IAPManager object.
            MonoSingleton<IAPManager>.Instance.InitAction = Init;
            MonoSingleton<IAPManager>.Instance.BillingAction = Billing;
            MonoSingleton<IAPManager>.Instance.ShowMoreGameAction = ShowMoreGame;
            MonoSingleton<IAPManager>.Instance.ExitAction = Exit;
        }

        protected virtual void InitResult(string result)
        {
            LoginManager.Instance.ShowLog(" [ChannelInterface] InitResult....");
            if (!ChannelValid)
            {
                return;
            }
        }

        /// <summary>
        /// Subclasses call this from their Init override, and IAPManager then runs and clears the
        /// handlers that were passed to its Init.
        /// </summary>
        protected void InitSuccess()
        {
            LoginManager.Instance.ShowLog(" [ChannelInterface] InitSuccess....");
            MonoSingleton<IAPManager>.Instance.InitSuccess();
        }

        protected void InitFail()
        {
            LoginManager.Instance.ShowLog(" [ChannelInterface] InitFail....");
            MonoSingleton<IAPManager>.Instance.InitFail();
        }
        #endregion

        #region 计费过程
        protected virtual void BillingResult(string result)
        {
            if (ChannelValid)
            {
                return;
            }
        }

        /// <summary>
        /// The billing helpers do not check ChannelValid. Each forwards straight to IAPManager,
        /// which runs the matching handler and clears all three.
        /// </summary>
        protected void BillingSuccess()
        {
            MonoSingleton<IAPManager>.Instance.BillingSuccess();
        }

        protected void BillingFail()
        {
            MonoSingleton<IAPManager>.Instance.BillingFail();
        }

        protected void BillingCancel()
        {
            MonoSingleton<IAPManager>.Instance.BillingCancel();
        }
        #endregion

        #region 游戏的其它方法(更多游戏，退出游戏)
        protected virtual void ShowMoreGame()
        {

        }

        protected virtual void Exit()
        {

        }
        #endregion

    }

}
