using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// Moves the stage's objects aside before the revive screen; nothing is drawn, so the move ends
    /// at once and its finish events run when added.
    /// </summary>
    public class SceneObjectController
    {
        private static SceneObjectController instance = null;

        public static SceneObjectController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SceneObjectController();
                }
                return instance;
            }
        }

        private bool translated;

        public void StartTranslation()
        {
            translated = true;
        }

        public void AddFinishEvent(Callback onFinish)
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
