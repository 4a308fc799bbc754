using System.Collections;
using DYUnityLib;
using GameLogic;
using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The stage being played: its id and mode, its notes (the chart named by config "stage"),
    /// entering the battle scene, the end of the music (result or fail screen) and leaving.
    /// </summary>
    public class StageBattleComponent
    {
        private const string STAGE_CONFIG = "stage";
        private const string GAME_SCENE = "GameScene";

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

        private bool isGameEnd;

        private uint playResultLock;

        private ArrayList musicData = new ArrayList();

        public StageMode stageMode { get; private set; }

        /// <summary>
        /// The fight-song slot played in Pass and Occupy modes.
        /// </summary>
        public int currentFightId;

        /// <summary>
        /// Coin addition of the permanent gold buff (added to the rank's addition).
        /// </summary>
        public float coinAddition { get; set; }

        /// <summary>
        /// Score addition of the permanent score buff.
        /// </summary>
        public float propAddition;

        /// <summary>
        /// The stage-clear banner of the fight menu; the result panel hides it.
        /// </summary>
        public GameObject endPanelObj;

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
            currentFightId = changeId;
        }

        public bool IsGameEnd()
        {
            return isGameEnd;
        }

        /// <summary>
        /// The stage's name: config "stage" column "name".
        /// </summary>
        public string GetStageName()
        {
            LitJson.JsonData name = GetStageConfig("name");
            return name == null ? stageId.ToString() : name.ToString();
        }

        public ArrayList GetMusicData()
        {
            return musicData;
        }

        public string GetNodeBossAnimationByIdx(int idx)
        {
            if (idx < 0 || idx >= musicData.Count)
            {
                return null;
            }
            MusicData md = (MusicData)musicData[idx];
            return md.nodeData == null ? null : md.nodeData.bossHitAnimation;
        }

        /// <summary>
        /// The result a held press scores with (0 when none is locked).
        /// </summary>
        public uint GetPlayResultLock()
        {
            return playResultLock;
        }

        public void SetPlayResultLock(uint result, int lockType)
        {
            playResultLock = result;
        }

        public void UnLockPlayResult()
        {
            playResultLock = 0;
        }

        /// <summary>
        /// Enters the stage: reads its notes, clears the battle's counts and sets its rank table,
        /// fills the girl's hit points and loads the battle scene.
        /// </summary>
        public void Enter(uint id)
        {
            stageId = id;
            isGameEnd = false;
            playResultLock = 0;
            GameGlobal.gGameMusic.Stop();
            LoadMusicData();
            GameKernel.Instance.ResetBattleData();
            GameKernel.Instance.InitGameKernel();
            GameKernel.Instance.InitRankTable();
            GameKernel.Instance.mTempMaxPerfectCombo = 0;
            GameKernel.IsLastComboPerfect = false;
            // Timed buffs and the teaching stage's locks of an earlier battle end with it.
            TimingBuffDelegateManager.Instance.ClearAllEvent();
            StageTeachComponent.Instance.SetIsTeachingStage(false);
            BattleRoleAttributeComponent.Instance.Revive(false);
            // Permanent buffs last one play: the buff shop adds them again before the start.
            ForeverBuffDelegateManager.Instance.ClearAllEvent();
            coinAddition = 0f;
            propAddition = 0f;
            Time.timeScale = 1f;
            FixUpdateTimer.ResumeTimer();
            Debug.Log("StageBattleComponent>> enter stage " + id + " (" + stageMode + "), notes " + musicData.Count);
            UnityEngine.SceneManagement.SceneManager.LoadScene(GAME_SCENE);
        }

        public void ReEnter()
        {
            Enter(stageId);
        }

        public void Exit(string sceneName)
        {
            isGameEnd = true;
            GameGlobal.gGameMusic.Stop();
            Time.timeScale = 1f;
            FixUpdateTimer.ResumeTimer();
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// The music is over with the girl standing: the stage-clear banner, then the result panel, or
        /// in Pass and Occupy modes the fail panel when the score falls short of the slot's target.
        /// </summary>
        public void OnMusicEnd()
        {
            if (isGameEnd)
            {
                return;
            }
            isGameEnd = true;
            Debug.Log("StageBattleComponent>> stage " + stageId + " cleared, rank " + GameKernel.Instance.GetFinalRank());
            if (TouchControlCenter.Instance != null)
            {
                TouchControlCenter.Instance.UnFocusOnTouch();
            }
            if (endPanelObj != null)
            {
                endPanelObj.SetActive(true);
            }
            UIManagers.Instance.OpenUI(IsFightSongFailed() ? UIType.OccupyFailPanel : UIType.SuccessPanel);
        }

        /// <summary>
        /// The target as OccupyFailPanel shows it: in Occupy mode the holder's score, which must be
        /// beaten; otherwise (Pass mode, or a slot nobody holds) the slot's pass score, which must be reached.
        /// </summary>
        private bool IsFightSongFailed()
        {
            if (stageMode != StageMode.Pass && stageMode != StageMode.Occupy)
            {
                return false;
            }
            int score = GameKernel.Instance.GetWholeScore();
            FightSongInfo holder = stageMode == StageMode.Occupy ? FightSongManager.Instance.GetFightSong(currentFightId) : null;
            if (holder != null)
            {
                return score <= holder.score;
            }
            FightSongInfoLocal local = FightSongManager.Instance.GetFightSongLocal(currentFightId);
            return local != null && score < local.passScore;
        }

        /// <summary>
        /// The girl is down: the music stops there, so its end cannot clear the stage, the scene slows
        /// down and the fail panel (with its revive offer) opens (ReviveUI; a revive resumes the
        /// music); without ReviveUI the music stops and the fail panel opens at once.
        /// </summary>
        public void OnRoleDead()
        {
            if (isGameEnd)
            {
                return;
            }
            if (ReviveUI.Instance != null)
            {
                AudioManager.Instance.PauseBackGroundMusic();
                FixUpdateTimer.PauseTimer();
                TouchControlCenter.Instance.UnFocusOnTouch();
                ReviveUI.Instance.ShowUi();
                return;
            }
            isGameEnd = true;
            GameGlobal.gGameMusic.Stop();
            TouchControlCenter.Instance.UnFocusOnTouch();
            Debug.Log("StageBattleComponent>> stage " + stageId + " failed");
            UIManagers.Instance.OpenUI(UIType.FailPanel);
        }

        /// <summary>
        /// The result panel has started: the gains of the stage are settled there.
        /// </summary>
        public void OnStartGainEndPanel()
        {
            Debug.Log("StageBattleComponent>> result of stage " + stageId + ": score " + GameKernel.Instance.GetWholeScore() + ", gold " + GameKernel.Instance.GetWholeGold());
        }

        /// <summary>
        /// Makes an object from the view at this resource path, under the scene's note root.
        /// </summary>
        public GameObject AddObj(ref string prefab)
        {
            Object res = Resources.Load(prefab);
            if (res == null)
            {
                Debug.LogError("StageBattleComponent>> no view " + prefab);
                return null;
            }
            GameObject obj = Object.Instantiate(res) as GameObject;
            if (obj != null && GameSceneManager.Instance != null)
            {
                obj.transform.SetParent(GameSceneManager.Instance.nodeRoot, false);
            }
            return obj;
        }

        /// <summary>
        /// Makes the object and readies its controller with this index.
        /// </summary>
        public GameObject AddObjWithControllerInit(ref string prefab, int resultId)
        {
            GameObject obj = AddObj(ref prefab);
            if (obj == null)
            {
                return null;
            }
            BaseSpineObjectController controller = obj.GetComponent<BaseSpineObjectController>();
            if (controller != null)
            {
                controller.SetIdx(resultId);
                controller.Init();
            }
            return obj;
        }

        private LitJson.JsonData GetStageConfig(string key)
        {
            LitJson.JsonData row = ConfigPool.Instance.GetConfigValueById(STAGE_CONFIG, stageId.ToString());
            if (row == null || !row.IsObject || !row.Keys.Contains(key))
            {
                return null;
            }
            return row[key];
        }

        /// <summary>
        /// Reads the stage's chart: config "stage" column "FileName" names the note file.
        /// </summary>
        private void LoadMusicData()
        {
            musicData = new ArrayList();
            LitJson.JsonData file = GetStageConfig("FileName");
            if (file == null)
            {
                Debug.LogError("StageBattleComponent>> stage " + stageId + " has no note file");
                return;
            }
            string fileName = file.ToString();
            ArrayList data = MusicConfigReader.Instance.GetData(ref fileName);
            if (data != null)
            {
                musicData = new ArrayList(data);
            }
        }
    }
}
