/*
 * Routes popup requests to one of five window components kept as children of a single manager
 * object, using popup definitions read lazily from the PopupConf config. A caller passes an id, an
 * optional source transform, confirm and cancel actions, and an optional item id and count.
 * PopupWithId stores these in public fields, makes the PopupManager UI visible, finds the child
 * windows on first use, and hands the id to the window whose PopupType equals the definition's
 * Type. The windows read the stored fields back through Instance. They end the exchange with
 * OnConfirm, OnCancel or Reset, which clear the stored actions.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using DevelopEngine;

namespace BrareLix
{
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; every window subclass reaches the manager through Instance, so the manager
        /// object must have woken before any popup is requested.
        /// </summary>
        private static PopupManager _instance;
        public static PopupManager Instance { get { return _instance; } }
        #region Config 配置

        //配置
        const string PopupConf = "PopupConf";

        #endregion

        /// <summary>
        /// Popup definitions keyed by id; null until PopupInfos is first read.
        /// </summary>
        private Dictionary<int, PopupInfo> _popupInfos;

        //临时传入的数据
        [HideInInspector]
        public Transform From;
        [HideInInspector]
        public PopupInfo PopupInfo;
        [HideInInspector]
        public Action ConfirmCallback;
        [HideInInspector]
        public Action CancelCallback;
        [HideInInspector]
        public int PropId;
        [HideInInspector]
        public int Count;

        //自带属性
        Transform PopupPromptTrans;
        Transform FlashPromptTrans;
        Transform OptionalPopupTrans;
        UIButton _optionalConfirmButton;
        UIButton _optionalCancelButton;

        TweenScale _tweenScale;
        TweenPosition _tweenPosition;

        /// <summary>
        /// Filled once by FindGameObjects with one window per PopupType it names; PopupWithId picks
        /// the target window from here.
        /// </summary>
        private Dictionary<PopupType, PopupWindow> _popupWindows;

        private bool _isInit = false;

        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Builds the table on first read, so callers never get null, but reading it needs
        /// ConfigPool to hold the PopupConf config.
        /// </summary>
        public Dictionary<int, PopupInfo> PopupInfos
        {
            get
            {
                if (_popupInfos == null)
                {
                    RefreshPopupInfos();
                }
                return _popupInfos;
            }
        }

        /// <summary>
        /// 临时用
        /// </summary>
        private void RefreshPopupInfos()
        {
            // Builds only when the table is absent; an existing table is never reloaded, so config
            // changes after the first read are not seen here.
            if (_popupInfos == null)
            {
                _popupInfos = new Dictionary<int, PopupInfo>();
                JsonData conf = ConfigPool.Instance.GetConfigByName(PopupManager.PopupConf);
                foreach (var key in conf.Keys)
                {
                    PopupInfo popupInfo = new PopupInfo();
                    // Each config key is parsed as the integer id, so a non-numeric key throws
                    // FormatException, and two keys that parse to the same number (such as "7" and
                    // "07") make Add throw.
                    popupInfo.Id = int.Parse(key);
                    // Type is stored as an int and later cast to PopupType, so it has to match one
                    // of the windows registered in FindGameObjects.
                    popupInfo.Type = int.Parse(ConfigPool.Instance.GetConfigValue(PopupConf, key, "Type").ToString());
                    popupInfo.Contents = ConfigPool.Instance.GetConfigValue(PopupConf, key, "Contents").ToString();
                    _popupInfos.Add(popupInfo.Id, popupInfo);
                }
            }
        }

        /// <summary>
        /// 弹出窗口
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callBackConfirm"></param>
        /// <param name="callBackCancel"></param>
        public void PopupWithId(int id, Transform from = null, Action callBackConfirm = null, Action callBackCancel = null, int _additionItemId = 0, int _additionItemCount = 0)
        {
            // Shows the manager UI; the chosen window's CloseWindow hides it again when its
            // popdown tween ends.
            MonoSingleton<UIManager>.Instance.SetVisible("PopupManager", true);
            // These fields are read back by the window subclasses, for example PropId and Count by
            // the ArgOne windows, so they must be set before the window's PopupWithId runs.
            From = from;
            PropId = _additionItemId;
            Count = _additionItemCount;
            // Throws KeyNotFoundException for an id missing from the config, after the UI has
            // already been made visible.
            PopupInfo = PopupInfos[id];
            ConfirmCallback = callBackConfirm;
            CancelCallback = callBackCancel;
            // Init must run before the dispatch below because _popupWindows stays null until
            // FindGameObjects fills it.
            Init();
            // Example: a definition whose Type equals (int)PopupType.OptionalPopup goes to the
            // OptionalPopup child; a Type with no registered window throws KeyNotFoundException.
            _popupWindows[(PopupType)PopupInfo.Type].PopupWithId(id, from);
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        public void OnCancel()
        {
            // The stored action runs before Reset clears both actions, so each action fires at
            // most once. An action that itself calls PopupWithId has its new actions cleared by
            // the Reset that follows.
            if (CancelCallback != null)
            {
                CancelCallback();            
            }
            Reset();
        }

        /// <summary>
        /// 点击确认按钮
        /// </summary>
        public void OnConfirm()
        {
            if (ConfirmCallback != null)
            {
                ConfirmCallback();
            }
            Reset();
        }

        /// <summary>
        /// Clears only the two actions; From, PopupInfo, PropId and Count keep their last values
        /// until the next PopupWithId.
        /// </summary>
        public void Reset()
        {
            ConfirmCallback = null;
            CancelCallback = null;
        }

        void FindGameObjects()
        {
            // Each child is found by the PopupType member name as a string. The children must be
            // named exactly after the enum members and carry the matching component, or
            // GetComponent on the null result of Find throws.
            _popupWindows = new Dictionary<PopupType, PopupWindow>();
            PopupPrompt _popupPrompt = transform.Find(PopupType.PopupPrompt.ToString()).GetComponent<PopupPrompt>();
            _popupWindows.Add(PopupType.PopupPrompt, _popupPrompt);
            FlashPrompt _flashPrompt = transform.Find(PopupType.FlashPrompt.ToString()).GetComponent<FlashPrompt>();
            _popupWindows.Add(PopupType.FlashPrompt, _flashPrompt);
            OptionalPopup _optionalPopup = transform.Find(PopupType.OptionalPopup.ToString()).GetComponent<OptionalPopup>();
            _popupWindows.Add(PopupType.OptionalPopup, _optionalPopup);
            OptionalArgOnePopup _optionalArgOnePopup = transform.Find(PopupType.OptionalArgOnePopup.ToString()).GetComponent<OptionalArgOnePopup>();
            _popupWindows.Add(PopupType.OptionalArgOnePopup, _optionalArgOnePopup);
            PopupPromptArgOne _popupPromptArgOne = transform.Find(PopupType.PopupPromptArgOne.ToString()).GetComponent<PopupPromptArgOne>();
            _popupWindows.Add(PopupType.PopupPromptArgOne, _popupPromptArgOne);
        }

        /// <summary>
        /// The _isInit flag makes the child lookup run once, on the first popup request.
        /// </summary>
        private void Init()
        {
            if (_isInit)
                return;
            _isInit = true;
            FindGameObjects();
        }
    }

    /// <summary>
    /// One popup definition: the config id, the Type number that selects the window, and the text
    /// the window shows.
    /// </summary>
    public class PopupInfo
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Contents { get; set; }
    }
}
