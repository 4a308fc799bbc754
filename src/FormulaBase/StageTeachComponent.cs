using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The teaching stage: its beat and jump buttons, which are locked or shown step by step.
    /// </summary>
    public class StageTeachComponent
    {
        private static StageTeachComponent instance = null;

        public static StageTeachComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StageTeachComponent();
                }
                return instance;
            }
        }

        private GameObject beatObj;

        private GameObject jumpObj;

        private bool isTeachingStage;

        private bool beatLock;

        private bool jumpLock;

        public void RegBeatObj(GameObject obj)
        {
            beatObj = obj;
        }

        public void RegJumpObj(GameObject obj)
        {
            jumpObj = obj;
        }

        public void SetIsTeachingStage(bool teaching)
        {
            isTeachingStage = teaching;
        }

        public void SetBeatLock(bool locked)
        {
            beatLock = locked;
        }

        public void SetJumpLock(bool locked)
        {
            jumpLock = locked;
        }

        /// <summary>
        /// On the teaching stage, whether a beat (a press on a note) is locked.
        /// </summary>
        public bool IsBeatLock()
        {
            return isTeachingStage && beatLock;
        }

        /// <summary>
        /// On the teaching stage, whether a jump (a press on no note) is locked.
        /// </summary>
        public bool IsJumpLock()
        {
            return isTeachingStage && jumpLock;
        }

        /// <summary>
        /// Shows the button of this teaching step (even steps the beat, odd the jump).
        /// </summary>
        public void ShowButton(int step)
        {
            GameObject button = step % 2 == 0 ? beatObj : jumpObj;
            if (button != null)
            {
                button.SetActive(true);
            }
        }
    }
}
