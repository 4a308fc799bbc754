/*
 * Shows timed, random speech for the current role in a bubble label. Update counts unscaled time
 * and, every SpeakQSpan seconds, calls Speak. Speak plays the show tweens, picks a line pair and
 * shows its first line. Coroutines then show the reply after SpeakASpan, and after another
 * SpeakASpan they clear the text and play the tweens back. Lines come lazily from the Talk_Base
 * config, grouped by role id plus a shared group, and the same talk id is not picked twice in a
 * row when another exists.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Collections;

public class RoleTalkingController : MonoBehaviour
{
    private UILabel _speakValue;
    public UISprite BgSprite;
    private bool _isInit = false;
    /// <summary>
    /// Seconds of unscaled time between speech cycles.
    /// </summary>
    public float SpeakQSpan = 10;
    /// <summary>
    /// Seconds the first line shows before the reply, and again the reply shows before clearing.
    /// </summary>
    public float SpeakASpan = 3;
    private System.Random _random = new System.Random();
    /// <summary>
    /// RoleId whose lines are offered alongside every role's own lines.
    /// </summary>
    private const int PublicTalkId = 0; //仁吗菲特的公共话
    private const string TalkConName = "Talk_Base";

    /// <summary>
    /// Outer key is the role id and inner key the talk id; each pair holds the first line and the
    /// reply.
    /// </summary>
    private Dictionary<int, Dictionary<int, MKeyValuePair<string, string>>> _talkContents; //玩家-角色对白 Dictionary

    /// <summary>
    /// Starts at 0, so the first Speak comes on the second frame, once the timer has gone below
    /// zero.
    /// </summary>
    private float _timer1; //-间隔计时器

    //临时变量
    private int _beforeRoleId;
    /// <summary>
    /// Talk id shown last; each pick compares against it to avoid an immediate repeat.
    /// </summary>
    private int _beforeTalkId;

    public TweenPosition _tweenP;
    public TweenScale _tweenS;

    private void FindVariables()
    {
        _speakValue = GetComponent<UILabel>();
        // Replaces any inspector value with the first UISprite found on the parent or its
        // children.
        BgSprite = transform.parent.GetComponentInChildren<UISprite>();
    }

    private void Init()
    {
        _isInit = true;
        FindVariables();
    }
    // Use this for initialization
    void Start () {
        Init();
    }

    public Dictionary<int, Dictionary<int, MKeyValuePair<string, string>>> TalkContents
    {
        get
        {
            // Built on first access and then kept for the life of this component.
            if (_talkContents == null)
            {
                CreateData();
            }
            return _talkContents;
        }
    }

    private void CreateData()
    {
        _talkContents = new Dictionary<int, Dictionary<int, MKeyValuePair<string, string>>>();
        JsonData jsonData = ConfigPool.Instance.GetConfigByName(TalkConName);
        foreach (string key in jsonData.Keys)
        {
            // Each top-level config key is a talk id; a non-numeric key makes int.Parse throw.
            var talkId = int.Parse(key);

            int roleId = int.Parse(ConfigPool.Instance.GetConfigValue(TalkConName, key, "RoleId").ToString());
            var content = new MKeyValuePair<string, string>();
            content.Key = ConfigPool.Instance.GetConfigValue(TalkConName, key, "talk1").ToString();
            content.Value = ConfigPool.Instance.GetConfigValue(TalkConName, key, "talk2").ToString();

            // A talk id already present for a role keeps its first pair.
            if (_talkContents.ContainsKey(roleId))
            {
                if (!_talkContents[roleId].ContainsKey(talkId))
                {
                    _talkContents[roleId].Add(talkId, content);
                }
            }
            else
            {
                _talkContents.Add(roleId, new Dictionary<int, MKeyValuePair<string, string>>());
                _talkContents[roleId].Add(talkId, content);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        if (_timer1 < 0)
        {
            Speak();
            _timer1 = SpeakQSpan;
        }
        else
        {
            // Unscaled time keeps the speech cycle running while timeScale is 0.
            _timer1 -= Time.unscaledDeltaTime;
        }
	}

    void OnDisable()
    {
        // Stops any pending reply or clear coroutine.
        StopAllCoroutines();
    }

    private void Speak()
    {
        ShowAni();
        BgSprite.gameObject.SetActive(true);
        MKeyValuePair<string,string> content = GetTalkCotent();
        ShowSpeak(content.Key);
        // The reply goes to a coroutine that chains SpeakNothing, so one cycle spans two
        // SpeakASpan waits.
        StartCoroutine(SpeakNext(content.Value));
    }

    private void ShowAni()
    {
        _tweenP.PlayForward();
        _tweenS.PlayForward();
    }

    private void HideAni()
    {
        _tweenP.PlayReverse();
        _tweenS.PlayReverse();
    }

    private IEnumerator SpeakNext(string contents)
    {
        float timer2 = SpeakASpan;
        // Counts down by unscaled frame time, one frame per yield.
        while (timer2 > 0)
        {
            timer2 -= Time.unscaledDeltaTime;
            yield return null;
        }
        ShowSpeak(contents);
        StartCoroutine(SpeakNothing());
    }

    private IEnumerator SpeakNothing()
    {
        float timer2 = SpeakASpan;
        while (timer2 > 0)
        {
            timer2 -= Time.unscaledDeltaTime;
            yield return null;
        }
        ShowSpeak(string.Empty);
        HideAni();
    }

    private void ShowSpeak(string content)
    {
        _speakValue.text = content;
    }

    private Dictionary<int, MKeyValuePair<string, string>> privateTalkContent = null;
    private Dictionary<int, MKeyValuePair<string, string>> publicTalkContent = null;
    //返回玩家和当前角色首次对话,第二次对话
    private MKeyValuePair<string, string> GetTalkCotent()
    {
        // Both groups are cleared and fetched again, so a change of the current role since the
        // last pick takes effect.
        privateTalkContent = null;
        publicTalkContent = null;
        var contents = new MKeyValuePair<string, string>();
        int roleId = LoginManager.Instance.userInfo.roleType;
        _beforeRoleId = roleId;
        if (TalkContents.ContainsKey(roleId))
        {
            privateTalkContent = TalkContents[roleId]; //当前角色的对白
        }
        if (TalkContents.ContainsKey(PublicTalkId))
        {
            publicTalkContent = TalkContents[PublicTalkId]; //角色的公共台词
        }
        int totalCount = 0;
        if (privateTalkContent != null)
        {
            totalCount += privateTalkContent.Count;
        }
        if (publicTalkContent != null)
        {
            totalCount += publicTalkContent.Count;
        }

        // Draws a position over the private lines followed by the shared lines. With 3 private and
        // 5 shared, 0 to 2 pick a private line and 3 to 7 a shared one.
        int ranNum = _random.Next(totalCount);

        if (privateTalkContent != null)
        {
            if (privateTalkContent.Count > ranNum)
            {
                int index = 0;
                foreach (var talk in privateTalkContent)
                {
                    if (index == ranNum)
                    {
                        // A repeat of the last talk id redraws recursively when more than one line
                        // exists.
                        if (talk.Key == _beforeTalkId && totalCount > 1)
                        {
                            return GetTalkCotent();
                        }
                        _beforeTalkId = talk.Key;
                        contents.Key = talk.Value.Key;
                        contents.Value = talk.Value.Value;
                        break;
                    }
                    index++;
                }
            }
            else
            {
                // The index starts after the private lines so positions in the shared group line
                // up with ranNum.
                int index = privateTalkContent.Count;
                foreach (var talk in publicTalkContent)
                {
                    if (index == ranNum)
                    {
                        if (talk.Key == _beforeTalkId && totalCount > 1)
                        {
                            return GetTalkCotent();
                        }
                        _beforeTalkId = talk.Key;
                        contents.Key = talk.Value.Key;                      
                        contents.Value = talk.Value.Value;
                        break;
                    }
                    index++;
                }
            }
        }
        else if (publicTalkContent != null)
        {
            int index = 0;
            foreach (var talk in publicTalkContent)
            {
                if (index == ranNum)
                {
                    if (talk.Key == _beforeTalkId && totalCount > 1)
                    {
                        return GetTalkCotent();
                    }
                    _beforeTalkId = talk.Key;
                    contents.Key = talk.Value.Key;
                    contents.Value = talk.Value.Value;
                    break;
                }
                index++;
            }
        }
        else
        {
            // With neither a role group nor a shared group, this logs and returns a pair with
            // default fields.
            Debug.LogError("角色没有合适的话说");
        }
        return contents;
    }
}
public struct MKeyValuePair<TKey, TValue>//结构体不能声明无参构造函数
{
    private TKey _key;
    private TValue _value;
    public MKeyValuePair(TKey key, TValue value)
    {
        _key = key;
        _value = value;
    }

    public TKey Key
    {
        get { return _key; }
        set { _key = value; }
    }

    public TValue Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// Calls ToString on Key and Value, so a null reference in either throws.
    /// </summary>
    public override string ToString()
    {
        return Key.ToString() + " " + Value.ToString();
    }
}
