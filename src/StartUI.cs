/*
 * Shows the stage intro layer and starts the battle. ShowUi fills in the stage number and name and
 * plays the StartLayer2 animation. StartLayerController calls GameStart when that state exits, and
 * GameStart is also subscribed to the game-start trigger in Start.
 */
using GameLogic;
using DYUnityLib;
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    private static StartUI instance = null;

    private GameObject mainLayer;

    /// <summary>
    /// The last StartUI constructed becomes Instance.
    /// </summary>
    public StartUI()
    {
        instance = this;
    }

    public static StartUI Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject GetUiLayer()
    {
        return this.mainLayer;
    }

    public void ShowUi(uint id, string name)
    {
        if (mainLayer == null)
        {
            return;
        }
        // A layer that is already showing is not replayed or refilled.
        if (mainLayer.activeSelf)
        {
            return;
        }
        Text num = transform.Find("StartLayer/Back/TextNum").GetComponent<Text>();
		Text nam = transform.Find("StartLayer/Back/TextName").GetComponent<Text>();
        num.text = id.ToString();
        // A null name shows as empty text.
        nam.text = name == null ? string.Empty : name.ToString();
        mainLayer.SetActive(true);

        Animator animator = mainLayer.GetComponent<Animator>();
        animator.Rebind();
        animator.Play("StartLayer2");
    }

    //游戏开始
    public void GameStart(object sender, uint triggerId, params object[] args)
    {
        if (GameGlobal.gGameMusic == null)
        {
            return;
        }
        // While the music is running this is a no-op, so a second start request does not restart
        // the battle.
        if (GameGlobal.gGameMusic.IsRunning())
        {
            return;
        }
        EventProtocol.dispatcher.dispatchEvent(new UEvent(EventName.FIGHT_START, null), this);
        GirlManager.Instance.StartAutoReduceEnergy();
        GameGlobal.gGameMusic.Run();
        GameSceneManager.Instance.Run();
        // Hides the debug overlay object during play.
        UserUI.Instance.SetGUIActive(false);
    }

    void Awake()
    {
        Transform layer = transform.Find("StartLayer");
        if (layer != null)
        {
            mainLayer = layer.gameObject;
        }
    }

    // Use this for initialization
    void Start()
    {
        EventTrigger e = EventTriggerManager.RegEvent((uint)TRIGGER_TYPE.TRIGGER_TYPE_GAME_START);
        e.Trigger += GameStart;
    }
}
