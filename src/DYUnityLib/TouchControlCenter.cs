using GameLogic;
using UnityEngine;

namespace DYUnityLib
{
    /// <summary>
    /// The battle's presses: while focused, a key press (Space, F or J) or a mouse click goes to the
    /// touch play as a press of this frame. Lives in the scene that asked for it.
    /// </summary>
    public class TouchControlCenter : MonoBehaviour
    {
        private static readonly KeyCode[] KEYS = { KeyCode.Space, KeyCode.F, KeyCode.J };

        private static TouchControlCenter instance = null;

        public static TouchControlCenter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("TouchControlCenter").AddComponent<TouchControlCenter>();
                }
                return instance;
            }
        }

        private bool focused;

        void Awake()
        {
            instance = this;
        }

        public bool IsFocused()
        {
            return focused;
        }

        public void FocusOnTouch()
        {
            focused = true;
        }

        public void UnFocusOnTouch()
        {
            focused = false;
        }

        void Update()
        {
            if (!focused || Time.timeScale <= 0f || FixUpdateTimer.IsPausing())
            {
                return;
            }
            bool down = Input.GetMouseButtonDown(0);
            bool held = Input.GetMouseButton(0);
            for (int i = 0; i < KEYS.Length; i++)
            {
                down = down || Input.GetKeyDown(KEYS[i]);
                held = held || Input.GetKey(KEYS[i]);
            }
            GameGlobal.gGameTouchPlay.SetTouchState(down, held);
        }
    }
}
