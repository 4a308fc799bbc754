using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The stage being played: its id and mode, entering the battle scene and leaving it.
    /// </summary>
    public class StageBattleComponent
    {
        private static StageBattleComponent instance = null;

        public static StageBattleComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StageBattleComponent();
                }
                return instance;
            }
        }

        private uint stageId;

        private int changeId;

        private bool isGameEnd;

        public StageMode stageMode { get; private set; }

        public void SetStageId(uint id)
        {
            stageId = id;
        }

        public int GetCurrentStageId()
        {
            return (int)stageId;
        }

        public void SetStageMode(StageMode mode, int changeId)
        {
            stageMode = mode;
            this.changeId = changeId;
        }

        public bool IsGameEnd()
        {
            return isGameEnd;
        }

        public void Enter(uint id)
        {
            stageId = id;
            isGameEnd = false;
            Time.timeScale = 1f;
            UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
        }

        public void Exit(string sceneName)
        {
            isGameEnd = true;
            Time.timeScale = 1f;
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }
    }
}
