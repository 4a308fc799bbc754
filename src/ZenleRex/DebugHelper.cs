/*
 * Keeps an on-screen log panel. The static AppendContents receives log messages, keeps only errors
 * wrapped in rich-text color tags in a shared StringBuilder, and trims that buffer when it grows
 * large. OnGUI draws either a ShowLog button or the scrolling log with ClearLog and HideLog
 * buttons. It draws only while LoginManager exists and its isShowLog flag is set. Layout sizes are
 * computed once in OnCreate from the screen size at that moment.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

namespace ZenleRex
{
    public class DebugHelper : MonoSingleton<DebugHelper> 
    {
        private float _contentsWidth;
        private Rect _clearPos;
        private GUIStyle _richTextStyle;
        /// <summary>
        /// Static so that AppendContents can write without an instance, and messages logged before
        /// the panel exists are kept.
        /// </summary>
        private static StringBuilder _LogContents = new StringBuilder();
        private Vector2 _scrollPosition;
        private bool _isShow;
        private Texture2D whiteBackgroundTexture;
        private GUIStyle uiStyle = new GUIStyle();
        private static Dictionary<LogType, string> _logTypeColors = new Dictionary<LogType, string>{
            {LogType.Log, "white"},{LogType.Error,"red"},
            {LogType.Exception,"red"},{LogType.Warning,"yellow"},
            {LogType.Assert,"green"}
        };

        protected override void OnCreate()
        {
            _richTextStyle = new GUIStyle();
            _richTextStyle.richText = true;
            _richTextStyle.wordWrap = true;
            // Panel width is 30% of the screen width, clamped to 300–400. For example, a screen
            // 1920 wide gives 576, which clamps to 400.
            _contentsWidth = Screen.width * 0.3f;
            _contentsWidth = Mathf.Clamp(_contentsWidth, 300, 400);

            var width = _contentsWidth * 0.6f;
            var height = width * 0.3f;

            // The button area is 60% of the panel width and 30% of that as its height, centred
            // horizontally and placed 1.2 heights above the bottom. With a panel width of 400 this
            // gives a 240×72 area at x 80, y Screen.height−86.4.
            _clearPos = new Rect((_contentsWidth - width)/2, Screen.height - height * 1.2f, width, height);

            whiteBackgroundTexture = SingleColorTex(Screen.width, Screen.height, Color.white);
            uiStyle.normal.background = whiteBackgroundTexture;
        }

        void OnGUI() 
        {
            if (LoginManager.Instance == null) 
            {
                return;
            }

            if (!LoginManager.Instance.isShowLog) 
            {
                return;
            }

            if (_isShow) 
            {
                GUILayout.BeginArea(new Rect(0,0,400,Screen.height),uiStyle);
                GUILayout.EndArea();


                GUILayout.Label("<size=30>Some <color=yellow>RICH</color> text</size>", _richTextStyle);

                _scrollPosition = GUILayout.BeginScrollView(_scrollPosition, false, false,
                    GUIStyle.none, GUI.skin.verticalScrollbar, GUILayout.Width(_contentsWidth));
                // If drawing the label throws, the buffer is emptied so the next frame starts with
                // an empty log.
                try 
                {
                    GUILayout.Label(_LogContents.ToString(), _richTextStyle, GUILayout.ExpandHeight(true), GUILayout.Width(_contentsWidth));
                }
                catch (Exception) 
                {
                    ClearBuffer();
                }
                GUILayout.EndScrollView();
                GUILayout.BeginArea(_clearPos);
                GUILayout.Space(_clearPos.height / 4);
                GUILayout.BeginHorizontal();

                if (GUILayout.Button("ClearLog", GUILayout.Height(_clearPos.height / 2))) 
                {
                    ClearBuffer();
                }
                if (GUILayout.Button("HideLog", GUILayout.Height(_clearPos.height / 2))) 
                {
                    _isShow = !_isShow;
                }

                 GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
            else 
            {
                GUILayout.BeginArea(_clearPos);
                if (GUILayout.Button("ShowLog", GUILayout.Height(_clearPos.height), GUILayout.Width(_clearPos.width))) 
                {
                    _isShow = !_isShow;
                }
                GUILayout.EndArea();
            }

           
        }

        private Texture2D SingleColorTex(int width, int height, Color col)
        {
            var pix = new Color[width * height];

            for (var i = 0; i < pix.Length; i++)
                pix[i] = col;

            var texture2D = new Texture2D(width, height);

            texture2D.SetPixels(pix);
            texture2D.Apply();
            return texture2D;
        }

        public static void AppendContents(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Error gets through; logs, warnings, asserts and exceptions are dropped,
            // so only the Error color entry is ever looked up.
            if (type != LogType.Error) {
                return;
            }

            var color = _logTypeColors[type];

            _LogContents.Append("<color=");
            _LogContents.Append(color);
            _LogContents.Append(">");
            _LogContents.Append(condition + "\n");
            _LogContents.Append(stackTrace + "\n");
            _LogContents.Append("</color>");

            // Once the buffer passes 10000 characters its oldest half is removed. For example,
            // 10200 characters drop the first 5100.
            if (_LogContents.Length > 10000)
            {
                _LogContents.Remove(0, _LogContents.Length / 2);
            }
        }

        private static void ClearBuffer ()
        {
            _LogContents.Remove(0, _LogContents.Length);
        }
    }
}
