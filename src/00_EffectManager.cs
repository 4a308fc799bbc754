/*
 * Chooses, loads and spawns hit effects for the player's attack results. On Awake, the logged-in
 * user's instrument id selects attribute set 0 to 3, and that set's great, perfect and crit
 * prefabs are loaded into a list indexed 0, 1 and 2. A result code maps to an index by subtracting
 * 3, unless a pending counter-attack flag forces index 2. ShowAttackEffect always spawns a new
 * copy, while ShowPlayResult reuses idle pooled EffectItem objects. Each EffectItem hides itself
 * through a timer once its particles should be done.
 */
using UnityEngine;
using System.Collections.Generic;
using FormulaBase;
using System;

public class EffectManager : MonoBehaviour
{
    static EffectManager instance = null;

    public static EffectManager Instance
    {
        get { return instance; }
    }

    GameObject[] playResult = null;
    GameObject comboAnimation = null;
    Transform atkEffectParent = null;

    private Dictionary<int, List<string>> hitEffectDict = new Dictionary<int, List<string>>();
    private List<GameObject> curHitEffectPrefabList = new List<GameObject>();
    /// <summary>
    /// Awake overwrites this initial value through SetAtkAttribute before any prefabs are loaded.
    /// </summary>
    private int roleAttribute = 3;//人物专属特效
 
    private string effectPath = "Prefabs/Effect/";
    private Dictionary<string, EffectItem> curShowEffectDict = new Dictionary<string, EffectItem>();
    /// <summary>
    /// Pool of spawned effect items per prefab index, filled and reused by PlayAttackEffect.
    /// </summary>
    private Dictionary<int,List<EffectItem>> effectDict = new Dictionary<int, List<EffectItem>>();
    public List<GameObject> greateEffectList = new List<GameObject>();
    private List<GameObject> perfectEffectList = new List<GameObject>();
    private List<GameObject> criticalEffectList = new List<GameObject>();

    /// <summary>
    /// One-shot flag: the next ShowAttackEffect or PlayAttackEffect uses index 2 and clears it.
    /// </summary>
    [HideInInspector]
    public bool isCtrAtk;

    /// <summary>
    /// The static instance is set in the constructor, so the most recently created component is the
    /// one Instance returns.
    /// </summary>
    public EffectManager()
    {
        instance = this;
    }

    void Awake()
    {
        // Must run before InitAttackEffects, which picks its prefab list by roleAttribute; it also
        // needs LoginManager's user info to be set already.
        SetAtkAttribute(LoginManager.Instance.userInfo.instrumentId);
        InitAttackEffects();
    }

    void Start()
    {
        playResult = new GameObject[5];
    }

  

    /// <summary>
    /// Keys T and R spawn the ice crit and ice perfect effects directly.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            OnTestAtkEffect(1);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            OnTestAtkEffect(2);
        }
    }

    /// <summary>
    /// Loads the prefab by path on each call instead of using the preloaded list, and never hides
    /// or destroys the spawned copy.
    /// </summary>
    private void OnTestAtkEffect(int type = 1)
    {
        string path = effectPath + "hit_ice_crt";
        if (type == 2)
        {
            path = effectPath + "hit_ice_perfect";
        }

        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject effect = GameObject.Instantiate(prefab);
        Debug.LogWarning(" ShowAttackEffect >>effect: " + effect.name);
        effect.transform.SetParent(atkEffectParent);
        effect.transform.localPosition = Vector3.zero;
    }

    //根据乐器属性，设置攻击特效的类型
    public void SetAtkAttribute(int id)
    {
        InstrumentInfo info = null;
        // The instruments' data is kept by the instrument screen; before it has been opened, and
        // for an unknown instrument, set 0 (general) is used.
        if (InstrumentManager.Instance != null)
        {
            InstrumentManager.Instance.InstrumentInfos.TryGetValue(id, out info);
        }
        if (info == null)
        {
            roleAttribute = 0;
        }
        else
        {
            roleAttribute = (int)info.NatureType;
        }
        // Clamps to 0..3, the keys filled by InitAttackEffectDict: a NatureType of 5 becomes 3,
        // and -1 becomes 0.
        if (roleAttribute < 0)
        {
            roleAttribute = 0;
        }
        if (roleAttribute > 3)
        {
            roleAttribute = 3;
        }
    }

    /// <summary>
    /// 显示连击数
    /// </summary>
    public void ShowCombo(int number,bool isPlayComboEffect=true)
    {
        CharPanel.Instance.ShowCombo(number,isPlayComboEffect);
    }



    public void StopCombo()
    {

    }
    /// <summary>
    /// 显示评价
    /// </summary>
    public void ShowPlayResult(uint resultCode)
    {
        // The uint code is cast to int, so the usual 3 to 5 map to pooled prefab indices 0 to 2.
        PlayAttackEffect((int)resultCode);
    }

    private void AddHitEffectList(int index, List<string> list)
    {
        List<string> v = null;
        hitEffectDict.TryGetValue(index,out v);
        // Only the first list added for an index is kept; a second list for the same index is
        // ignored.
        if (v == null)
        {
            hitEffectDict.Add(index, list);
        }
    }

    private List<string> GetHitEffectList(int index)
    {
        List<string> list = null;
        hitEffectDict.TryGetValue(index, out list);
        return list;
    }

    private void InitAttackEffects()
    {
        if (roleAttribute < 0)
        {
            return;
        }
        // Transform.Find looks only at direct children by name; if none matches, the null parent
        // leaves spawned effects at the scene root.
        atkEffectParent = transform.Find("atkEffectParent");
        InitAttackEffectDict();
        List<string> list = GetHitEffectList(roleAttribute);
        if (list == null)
        {
            Debug.LogError("没有找到攻击特效的预制路径！");
            return;
        }
        // Cleared so that a second call does not add the prefabs again after the old ones.
        curHitEffectPrefabList.Clear();
        //预加载特效
        foreach (string eff in list)
        {
            string path = effectPath + eff;
            GameObject prefab = Resources.Load(path) as GameObject;
            // A prefab that fails to load is skipped, so every later one in the set moves down one
            // index.
            if (prefab != null)
            {
                curHitEffectPrefabList.Add(prefab);
            }
        }
    }

    private void InitAttackEffectDict()
    {
        hitEffectDict.Clear();
        // Each set is listed as great, perfect and crit, which become prefab indices 0, 1 and 2;
        // for example, attribute 2 loads the three hit_ice prefabs.
        List<string> normalList = new List<string>();//克制效果-一般，火，冰，雷
        normalList.Add("hit_general_great");
        normalList.Add("hit_general_prefect");
        normalList.Add("hit_general_crt");
        List<string> fireList = new List<string>();
        fireList.Add("hit_fire_great");
        fireList.Add("hit_fire_prefect");
        fireList.Add("hit_fire_crt");
        List<string> iceList = new List<string>();
        iceList.Add("hit_ice_great");
        iceList.Add("hit_ice_perfect");
        iceList.Add("hit_ice_crt");
        List<string> thunderList = new List<string>();
        thunderList.Add("hit_thunder_great");
        thunderList.Add("hit_thunder_perfect");
        thunderList.Add("hit_thunder_crt");
        AddHitEffectList(0, normalList);
        AddHitEffectList(1, fireList);
        AddHitEffectList(2, iceList);
        AddHitEffectList(3, thunderList);
    }

    public void ShowAttackEffect(int resultCode)
    {
        Debug.Log("ShowHitEffect>> resultCode:"+resultCode+",TimeScale:"+Time.timeScale);
        // Result code 4 gives index 1, the perfect prefab; codes below 3 or past the loaded count
        // only log a warning.
        int index= resultCode - 3;
        if (isCtrAtk)
        {
            index = 2;
            isCtrAtk = false;
        }
        if (index >= curHitEffectPrefabList.Count || index < 0)
        {
            Debug.LogWarning("没有找到这个攻击特效:" + resultCode+",Count:"+ curHitEffectPrefabList.Count);
            return;
        }

        GameObject prefab = curHitEffectPrefabList[index];
        // A fresh instance every call, not pooled and not hidden afterwards by this method.
        GameObject effect = GameObject.Instantiate(prefab);
        Debug.LogWarning(" ShowAttackEffect >>effect: " + effect.name);
        effect.transform.SetParent(atkEffectParent);
        effect.transform.localPosition = Vector3.zero;
    }

    void OnTimerCallback(object param)
    {
        IxbeviaTimerManager.UnRegister(param);
    }

    void PlayAttackEffect(int type)
    {
        // For example, type 5 gives curType 2 and the crit prefab; the pool is searched for the
        // first item that is not playing.
        int curType = type - 3;
        if (isCtrAtk)
        {
            curType = 2;
            isCtrAtk = false;
        }

        if (curType >= curHitEffectPrefabList.Count || curType < 0)
        {
            Debug.LogWarning("没有找到这个攻击特效:" + type + ",Count:" + curHitEffectPrefabList.Count);
            return;
        }

        EffectItem effectItem = null;
        List<EffectItem> list= GetEffectListByType(curType);
        if (list!=null)
        {
            foreach (EffectItem item in list)
            {
                if (!item.isPlaying)
                {
                    //优先使用已经生成的特效
                    effectItem = item;               
                    break;
                }
            }
        }
        if (effectItem == null)
        {
            //生成新的特效
            GameObject prefab = curHitEffectPrefabList[curType];
            // The EffectItem constructor already starts playing, so only a reused item needs the
            // Play call below.
            effectItem = new EffectItem(prefab, atkEffectParent);
            if (list == null)
            {
                list = new List<EffectItem>();
                list.Add(effectItem);
                // The first item of a type creates that type's pool list; later items are appended
                // to the same list.
                AddEffectList(curType,list);
            }
            else
            {
                list.Add(effectItem);
            }
          
        }
        else
        {
            effectItem.Play();
        }
    }

    private void AddEffectList(int type, List<EffectItem> list)
    {
        if (list == null)
        {
            return;
        }
        // An existing list for the type is kept, so a second list is not stored.
        List<EffectItem> v = null;
        effectDict.TryGetValue(type, out v);
        if (v == null)
        {
            effectDict.Add(type, list);
        }
    }

    private List<EffectItem> GetEffectListByType(int type)
    {
        List<EffectItem> list = null;
        effectDict.TryGetValue(type, out list);
        return list;
    }

    /// <summary>
    /// GetParticleSystemLength
    /// </summary>
    public static float GetParticleSystemLength(Transform transform)
    {
        // Returns -1 if any emitting system loops; otherwise the longest end time among emitting
        // systems, 0 if none. A system with delay 0.2, duration 1 and lifetime 1.5 gives 0.2 +
        // max(1, 1.5) = 1.7.
        float timer = 0;
        ParticleSystem[] ps = transform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < ps.Length; i++)
        {
            if (ps[i].emission.enabled)
            {
                if (ps[i].loop)
                {                  
                    return -1;
                }
                float t = 0;
                if (ps[i].emission.rate.constantMax <= 0)
                {
                    t = ps[i].startDelay + ps[i].startLifetime;
                }
                else
                {
                    t = ps[i].startDelay + Mathf.Max(ps[i].duration, ps[i].startLifetime);
                }
                if (t > timer)
                {
                    timer = t;
                }
            }

        }

        return timer;
    }
}


/// <summary>
/// One spawned effect instance plus its play state, used as a pool entry by EffectManager.
/// </summary>
public class EffectItem
{
    public GameObject effect;
    public float duration;
    public bool isLoop;
    public bool isPlaying;

    public EffectItem()
    {

    }

    public EffectItem(GameObject prefab,Transform parent)
    {       
        GameObject temp = GameObject.Instantiate(prefab);
        temp.transform.SetParent(parent);
        temp.transform.localPosition = Vector3.zero;
        this.effect = temp;
        this.isLoop = false;
        this.isPlaying = false;
        // Measured before Play because Play uses duration to set its hide timer.
        this.duration = EffectManager.GetParticleSystemLength(temp.transform);
        Play();
    }

    public void Play()
    {
        if (effect == null)
        {
            return;
        }
        effect.SetActive(true);
        isPlaying = true;
        if (!isLoop)
        { 
            // A new GUID per play keeps each timer registration unique when the same item is
            // replayed.
            string eventID = Guid.NewGuid().ToString();
            // The extra half second lets the last particles finish before the object is
            // deactivated.
            IxbeviaTimerManager.Register(eventID, duration+0.5f, OnPlayComplete);
          
        }
    }

    void OnPlayComplete(object param)
    {
        IxbeviaTimerManager.UnRegister(param);
        // Stopping clears isPlaying, which makes the item reusable in PlayAttackEffect.
        Stop();
    }

    public void Stop()
    {
        if (effect!=null)
        {
            effect.SetActive(false);  
        }
        
        isPlaying = false;
    }
}
