/*
 * Debug overlay for the battle. InitStandardBoard builds a board from the StandardBoard prefab
 * once. Its id, tick and music-offset fields show only when GameGlobal.IS_DEBUG is true, and their
 * handlers look up or rewrite a music entry's tick and store a music offset; its slider sets the
 * effect volume. The Set methods only store strings, which OnGUI draws as red labels each frame in
 * debug mode. SetGUIActive switches the whole object, so nothing is drawn while it is inactive.
 */
using System;
using System.Collections;
using GameLogic;
using DYUnityLib;
using UnityEngine;
using UnityEngine.UI;

public class UserUI : MonoBehaviour
{
    private static UserUI instance = null;

    private GameObject standardBoard;

    private Slider audioEffectProgressBar;

    private InputField inputFieldId;

    private InputField inputFieldTick;

    private InputField inputFieldMusicOffset;

    private string debugStr;

    private string debugStrCubeGen;

    private string debugStrTouch;

    private string debugStrMusicOffset;

    private string debugIdxArray;

    private string debugPlayerHp;
    private string debugBossHp;

    public static UserUI Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The last UserUI constructed becomes Instance.
    /// </summary>
    public UserUI()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        EventTrigger e = EventTriggerManager.RegEvent((uint)TRIGGER_TYPE.TRIGGER_TYPE_GAME_START);
        e.Trigger += GameStart;
    }
    
    private void InitStandardBoard()
    {
        // Guard so the prefab is instantiated and the listeners are added only once.
        if (standardBoard != null)
        {
            return;
        }

        UnityEngine.Object resBoard = Resources.Load("Prefabs/ui/StandardBoard");
        standardBoard = Instantiate(resBoard) as GameObject;
        // Passing false keeps the prefab's local layout under this object.
        standardBoard.transform.SetParent(this.transform, false);

        inputFieldId = standardBoard.transform.Find("InputFieldId").gameObject.GetComponent<InputField>();
        inputFieldTick = standardBoard.transform.Find("InputFieldTick").gameObject.GetComponent<InputField>();
        inputFieldMusicOffset = standardBoard.transform.Find("InputFieldMusicOffset").gameObject.GetComponent<InputField>();
        audioEffectProgressBar = standardBoard.transform.Find("AudioEffectProgressBar").gameObject.GetComponent<Slider>();

        inputFieldId.gameObject.SetActive(GameGlobal.IS_DEBUG);
        inputFieldTick.gameObject.SetActive(GameGlobal.IS_DEBUG);
        inputFieldMusicOffset.gameObject.SetActive(GameGlobal.IS_DEBUG);

        inputFieldId.onEndEdit.AddListener(OnInputIdEnd);
        inputFieldTick.onEndEdit.AddListener(OnInputTickEnd);
        inputFieldMusicOffset.onEndEdit.AddListener(OnInputMusicOffsetEnd);
        audioEffectProgressBar.onValueChanged.AddListener(delegate(float v)
        {
            // The value is written to a Text on the slider's own object and applied as the effect
            // volume.
            Text progressValue = audioEffectProgressBar.GetComponent<Text>();
            progressValue.text = audioEffectProgressBar.value.ToString();
            AudioManager.Instance.SetEffectVolume(audioEffectProgressBar.value);
        });

        this.SetDebugStr("Music ready");
        this.SetDebugStrCubeGen("0");
        this.SetDebugStrTouch("0");
        this.SetDebugPlayerHp(0);
        this.SetDebugBossHp(0);
        this.SetDebugIdxArray();
    }
    
    private void GameStart(object sender, uint triggerId, params object[] args)
    {
        if (GameGlobal.gGameMusic == null)
        {
            return;
        }
        // If another start handler has already set the music running, the debug string is not
        // updated.
        if (GameGlobal.gGameMusic.IsRunning())
        {
            return;
        }
        if (GameGlobal.IS_DEBUG)
        {
            this.SetDebugStr("Music start");
        }
    }

    public void BlackBoardAnim()
    {

    }

    public void SetDebugStr(string str)
    {
        this.debugStr = str;
    }

    public void SetDebugStrCubeGen(string str)
    {
        this.debugStrCubeGen = str;
    }

    public void SetDebugStrTouch(string str)
    {
        this.debugStrTouch = "T : " + str;
    }

    public void SetDebugIdxArray(int idx = 0)
    {
        // An idx of 0 resets the list to "-" and other values are appended: calls with 0, 4, 7
        // give "- 4 7".
        if (idx == 0)
        {
            debugIdxArray = "-";
        }
        else
        {
            debugIdxArray = debugIdxArray + " " + idx;
        }
        
    }

    public void SetDebugPlayerHp(int hp)
    {
        debugPlayerHp = "Player : " + hp;
    }

    public void SetDebugBossHp(int hp)
    {
        debugBossHp = "Boss : " + hp;
    }

    public float GetMusicOffset()
    {
        // With no offset entered this returns 0; otherwise the entered text goes through
        // float.Parse, which throws FormatException on non-numeric text.
        if (debugStrMusicOffset == null)
        {
            return 0;
        }
        return float.Parse(debugStrMusicOffset);
    }

    public void SetGUIActive(bool isActive)
    {
        // Deactivating the object also stops OnGUI, so the debug labels disappear.
        this.gameObject.SetActive(isActive);
    }

    void OnGUI()
    {
        if (GameGlobal.IS_DEBUG)
        {
            this.CreateDebugLabel();
        }
    }

    private void OnInputIdEnd(string strId)
    {
        Debug.Log("Set config id " + strId);

        // The id field is 1-based: id 1 selects element 0, and ids of 0 or less return here.
        // int.Parse throws on non-numeric input.
        int arrIdx = int.Parse(strId) - 1;

        if (arrIdx < 0)
        {
            return;
        }

        System.Collections.ArrayList arrMd = FormulaBase.StageBattleComponent.Instance.GetMusicData();
        if (arrMd == null)
        {
            Debug.Log("Set config music data is null.");
            return;
        }

        // Ids past the end of the music data are ignored.
        if (arrIdx >= arrMd.Count)
        {
            return;
        }

        MusicData md = (MusicData)arrMd[arrIdx];
        string mdTick = md.tick.ToString();
        inputFieldTick.text = mdTick;

        Debug.Log(inputFieldTick.text);
    }

    private void OnInputTickEnd(string strTick)
    {
        // Reuses the id field with the same 1-based conversion, but without the range checks done
        // in OnInputIdEnd.
        int arrIdx = int.Parse(inputFieldId.text) - 1;
        decimal tick = decimal.Parse(strTick);
        GameGlobal.gGameMusic.SetMusicTickOfData(arrIdx, tick);
    }

    private void OnInputMusicOffsetEnd(string strMo)
    {
        debugStrMusicOffset = strMo;
    }

    private void CreateDebugLabel()
    {
        // New GUIStyle objects are built on every OnGUI call, and each label is drawn in red at
        // fixed pixel coordinates.
        GUIStyle fontStyleStr = new GUIStyle();
        fontStyleStr.normal.textColor = new Color(1, 0, 0);
        fontStyleStr.fontSize = 40;
        GUI.Label(new Rect(300, 30, 100, 30), debugStr, fontStyleStr);

        GUIStyle fontStyleCubeGen = new GUIStyle();
        fontStyleCubeGen.normal.textColor = new Color(1, 0, 0);
        fontStyleCubeGen.fontSize = 28;
        GUI.Label(new Rect(300, 70, 100, 30), debugStrCubeGen, fontStyleCubeGen);

        GUIStyle fontStyleTouch = new GUIStyle();
        fontStyleTouch.normal.textColor = new Color(1, 0, 0);
        fontStyleTouch.fontSize = 28;
        GUI.Label(new Rect(300, 110, 100, 30), debugStrTouch, fontStyleTouch);

        GUIStyle fontStyleArray = new GUIStyle();
        fontStyleArray.normal.textColor = new Color(1, 0, 0);
        fontStyleArray.alignment = TextAnchor.UpperRight;
        fontStyleArray.fontSize = 28;
        GUI.Label(new Rect(300, 180, 100, 30), debugIdxArray, fontStyleArray);

        GUIStyle fontStyleHp = new GUIStyle();
        fontStyleHp.normal.textColor = new Color(1, 0, 0);
        fontStyleHp.alignment = TextAnchor.UpperRight;
        fontStyleHp.fontSize = 28;
        // Player HP sits at x 100 and boss HP at x 430, on the same row at y 150.
        GUI.Label(new Rect(100, 150, 100, 30), debugPlayerHp, fontStyleHp);

		GUIStyle fontStyleBossHp = new GUIStyle();
		fontStyleBossHp.normal.textColor = new Color (1, 0, 0);
		fontStyleBossHp.alignment = TextAnchor.UpperRight;
		fontStyleBossHp.fontSize = 28;
		GUI.Label(new Rect(430, 150, 100, 30), debugBossHp, fontStyleBossHp);
    }
}
