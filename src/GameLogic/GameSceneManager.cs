using System.Collections;
using FormulaBase;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The battle scene: readies the battle when the scene starts (the girl, the notes, the fight
    /// menu), runs the music's frame once the game starts, makes each note's object when it comes in
    /// and passes missed notes to their controllers.
    /// </summary>
    public class GameSceneManager : MonoBehaviour
    {
        public static GameSceneManager Instance { get; private set; }

        /// <summary>
        /// The scene's stage objects (background, girl, notes); their animators slow down on a fail.
        /// </summary>
        public GameObject SecneObject;

        /// <summary>
        /// Parent of the notes' objects.
        /// </summary>
        public Transform nodeRoot;

        /// <summary>
        /// Darkens the stage while a long press is held.
        /// </summary>
        public GameObject longPressMask;

        private bool isRunning;

        void Awake()
        {
            Instance = this;
            if (SecneObject == null)
            {
                SecneObject = gameObject;
            }
            if (nodeRoot == null)
            {
                nodeRoot = transform;
            }
        }

        void Start()
        {
            GirlManager.Instance.Init();
            EnemyManager.Instance.Clear();
            GameGlobal.gGameMusic.Reset();
            GameGlobal.gGameTouchPlay.Reset();
            GameGlobal.gGameMissPlay.Reset();
            UIManagers.Instance.OpenUI(UIType.FightMenuPanel);
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void Run()
        {
            isRunning = true;
        }

        void Update()
        {
            if (!isRunning)
            {
                return;
            }
            GameGlobal.gGameMusic.Step();
        }

        public void OnObjRun(int idx)
        {
            Debug.Log("GameSceneManager>> note " + idx + " runs");
        }

        public void ShowLongPressMask(bool show)
        {
            if (longPressMask != null)
            {
                longPressMask.SetActive(show);
            }
        }

        /// <summary>
        /// Makes the object of note idx from its kind's view (the press-run view that the reader set
        /// as its mask animation, if any), with its controller readied.
        /// </summary>
        public GameObject CreateNode(int idx)
        {
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            MusicData md = (MusicData)data[idx];
            string prefab = md.maskAnimation;
            if (string.IsNullOrEmpty(prefab))
            {
                prefab = md.nodeData == null ? null : md.nodeData.prefab_name;
            }
            if (string.IsNullOrEmpty(prefab))
            {
                Debug.LogError("GameSceneManager>> note " + idx + " has no view");
                return null;
            }
            GameObject obj = StageBattleComponent.Instance.AddObjWithControllerInit(ref prefab, idx);
            if (obj == null)
            {
                return null;
            }
            obj.name = "Node" + idx;
            EnemyManager.Instance.AddObj(idx, obj);
            if (md.isHide)
            {
                MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
                if (renderer != null)
                {
                    renderer.enabled = false;
                }
            }
            NodeInitController init = obj.GetComponent<NodeInitController>();
            if (init != null)
            {
                init.Init(idx);
            }
            return obj;
        }

        /// <summary>
        /// Note idx passed unhit: its controller handles the miss (a note without one is a plain miss).
        /// </summary>
        public void MissNode(int idx)
        {
            GameObject obj = EnemyManager.Instance.GetObj(idx);
            BaseEnemyObjectController controller = obj == null ? null : obj.GetComponent<BaseEnemyObjectController>();
            if (controller != null)
            {
                controller.OnControllerMiss(idx);
                return;
            }
            if (GameGlobal.gGameMissPlay.MissResult(idx) && CharBehaviour.GirlInstance != null)
            {
                CharBehaviour.GirlInstance.ShowLabel(GameTouchPlay.RESULT_MISS);
            }
        }
    }
}
