/*
 * Shows the player's chosen role and pet as Spine models in a UI panel and rebuilds them when
 * LoginManager raises role, pet or instrument change events. Role and pet prefabs are loaded from
 * Resources by names built from userInfo, instantiated under the RoleParent or PetParent child,
 * and play an entry animation. A separate path loads a scene asynchronously. SetLoadInfo stores
 * the scene name in a static field, and LoadSceneAsync starts the load. A timer tick then polls
 * progress and allows activation once loading reaches LOAD_FIN.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using System.Security.Policy;
using DYUnityLib;
using DYConfigLib;
using Spine.Unity;

[RequireComponent(typeof(FightScenePanelNew))]
public class BodiPanel : MonoBehaviour {
    /// <summary>
    /// Static, so a name set through SetLoadInfo is visible to whichever panel instance calls
    /// LoadSceneAsync; it is cleared there after use.
    /// </summary>
    private static string __sceneName = null;

    public static void SetLoadInfo(ref string sceneName)
    {
        __sceneName = sceneName;
    }
    private AsyncOperation asyncOper;

    /// <summary>
    /// Unity's AsyncOperation progress stops at 0.9 while allowSceneActivation is false, so
    /// reaching this value means the data is loaded and only activation is pending.
    /// </summary>
    private const float LOAD_FIN = 0.9f;
    private const float LOAD_TIME_MAX = 10f;

    private DYUnityLib.UpdateTimer loadTimer = null;
    /// <summary>
    /// Keys are scene names already loaded once; the value 1 is only a marker. A name found here
    /// makes later loads of that scene activate at once.
    /// </summary>
    private Hashtable loadedMap = new Hashtable();

    /// <summary>
    /// 场景跳转用到的字符
    /// </summary>
    string[] _str = {
         "interlude_01","interlude_02","interlude_03","interlude_04","interlude_05","start","interlude_06"
    };


    /// <summary>
    /// Runs on each tick of event 138. It returns until progress reaches LOAD_FIN: at 0.5 it
    /// returns, and at 0.9 it activates the scene, cancels the timer and frees unused assets.
    /// </summary>
    private void TimerStepTrigger(object sender, uint triggerId, params object[] args)
    {
        if (null == loadTimer)
        {
            return;
        }
        if (null == asyncOper) { return; }
        Debug.Log("Load progress " + asyncOper.progress);
        if (asyncOper.progress < LOAD_FIN)
        {
            return;
        }

        asyncOper.allowSceneActivation = true;
        loadTimer.Cancle();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Adds a new UpdateTimer component on every call and ties its tick event id 138 to
    /// TimerStepTrigger through the EventTriggerManager registration below. The two ids must match.
    /// </summary>
    private void InitTimer()
    {
        loadTimer = null;
        loadTimer = gameObject.AddComponent<DYUnityLib.UpdateTimer>();
        loadTimer.ClearTickEvent();
        loadTimer.Init(0f, LOAD_TIME_MAX, 1);

        loadTimer.AddTickEvent(0, 138);

        DYUnityLib.EventTrigger timerTrigger = DYUnityLib.EventTriggerManager.RegEvent(138);
        timerTrigger.Trigger += new DYUnityLib.EventTrigger.TriggerHandler(TimerStepTrigger);
    }

    /// <summary>
    /// Does nothing unless SetLoadInfo supplied a name. A scene seen for the first time starts with
    /// activation off and is recorded in loadedMap, so the timer must switch it on. Clearing the
    /// name at the end means a repeat call without SetLoadInfo is ignored.
    /// </summary>
    private void LoadSceneAsync()
    {
        if (null == __sceneName)
        {
            return;
        }
        InitTimer();

        asyncOper = Application.LoadLevelAsync(__sceneName);
        asyncOper.allowSceneActivation = !loadedMap.ContainsKey(__sceneName);    // 加载过的场景切换立即允许
        if (!asyncOper.allowSceneActivation)
        {
            // Stores a copy of the name as the key before the static field is nulled below.
            loadedMap.Add(String.Copy(__sceneName), 1);        // 增加加载记录
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        loadTimer.Run();

        __sceneName = null;
    }



    private string roleModelPath= "Prefabs/girls/girls_animation/";
    private string petModelPath= "Prefabs/Pets/";
    /// <summary>
    /// The role is built at once, while the pet waits for ShowPetDelay. The handlers subscribed
    /// here are removed again in OnDestroy.
    /// </summary>
    void Start ()
    {
        ShowCurrentRole(LoginManager.Instance.userInfo.roleType);

        LoginManager.Instance.OnChangeRoleEvent += ShowCurrentRole;
        LoginManager.Instance.OnChangePetEvent += ShowCurrentPet;

        LoginManager.Instance.OnChangeInstrumentEvent += ShowCurrentInstrument;

        StartCoroutine(ShowPetDelay());
    }
   
    private void OnEnable()
    {
        Time.timeScale = 1.0f;
    }
    /// <summary>
    /// Unsubscribes the same three handlers so that LoginManager no longer calls into this panel
    /// after it is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        LoginManager.Instance.OnChangeRoleEvent -= ShowCurrentRole;
        LoginManager.Instance.OnChangePetEvent -= ShowCurrentPet;
        LoginManager.Instance.OnChangeInstrumentEvent -= ShowCurrentInstrument;

    }

    /// <summary>
    /// Waits 0.3 s, then shows the pet only when the stored petId is positive.
    /// </summary>
    private IEnumerator ShowPetDelay()
    {
        yield return new WaitForSeconds(0.3f);
        int petId = LoginManager.Instance.userInfo.petId;
        if (petId > 0)
        {
            ShowCurrentPet(petId);
        }
    }

    private GameObject currentRole = null;
    private GameObject currentPet = null;
    /// <summary>
    /// The id argument is only logged; the prefab is chosen from userInfo through
    /// GetCurrentRolePrefabName. The old model is destroyed only after the new prefab loads, so a
    /// missing prefab leaves the current model in place.
    /// </summary>
    public void ShowCurrentRole(int id)
    {
        string name = GetCurrentRolePrefabName();
        Transform roleParent = transform.Find("RoleParent");
        string path = roleModelPath + name;
        GameObject go = Resources.Load(path) as GameObject;
        if (go != null )
        {
            if(currentRole != null)
            {
                Destroy(currentRole);
            }
            currentRole = GameObject.Instantiate(go);
            currentRole.AddComponent<RenderQueueManage>();
            currentRole.name = name;
            currentRole.transform.SetParent(roleParent);
            currentRole.transform.localPosition = Vector3.zero;
            currentRole.transform.localScale = Vector3.one;

            Layers.SetLayer(currentRole, Layers.UI);

            Debug.Log("成功创建角色>>id:" + id);
            SkeletonAnimation spine = currentRole.GetComponent<SkeletonAnimation>();
            if (spine != null)
            {
                spine.timeScale = 0.7f;    
            }
            SpineActionController.Play("comein", currentRole);
        }
    }

    /// <summary>
    /// Builds "role_{roleType}_{instrumentId}" and clamps a negative instrument to 0. For example,
    /// roleType 2 with instrumentId -1 gives "role_2_0".
    /// </summary>
    private string GetCurrentRolePrefabName()
    {
        string name = "role_";
        int id = LoginManager.Instance.userInfo.roleType;
        int instrumentId = LoginManager.Instance.userInfo.instrumentId;
        if (instrumentId < 0) instrumentId = 0;
        name =  name + id.ToString() + "_" + instrumentId.ToString();
        return name;
    }

    /// <summary>
    /// Ignores ids of zero or less. Id 3 loads "Prefabs/Pets/pet_3", which replaces any current pet
    /// at 0.4 scale. A missing prefab is only logged.
    /// </summary>
    public void ShowCurrentPet(int id)
    {
        if (id <= 0) {
            return;
        }
        Debug.Log("ShowCurrentPet>>id: " + id);
        string name = "pet_"+id;
        string path = petModelPath + name;
        GameObject go = Resources.Load(path) as GameObject;
        if (go != null)
        {
            if (currentPet != null)
            {
                Destroy(currentPet);
            }
            Transform petParent = transform.Find("PetParent");
            currentPet = GameObject.Instantiate(go);
            currentPet.AddComponent<RenderQueueManage>();
            currentPet.name = name;
            currentPet.transform.SetParent(petParent);
            currentPet.transform.localPosition = Vector3.zero;
            currentPet.transform.localScale = new Vector3(0.4f,0.4f,0.4f);

            Layers.SetLayer(currentPet, Layers.UI);

            Debug.Log("成功创建宠物>>id:" + id);
            SkeletonAnimation spine = currentPet.GetComponent<SkeletonAnimation>();
            if (spine != null)
            {
                spine.timeScale = 0.7f;
            }

            SpineActionController.Play("Pet_comein", currentPet);
        }
        else
        {
            Debug.Log("没有找到宠物的预制："+id);
        }
    }

    /// <summary>
    /// The role prefab name includes instrumentId, so an instrument change rebuilds the role model.
    /// The id itself is only checked for being positive and logged.
    /// </summary>
    public void ShowCurrentInstrument(int id)
    {
        if (id <= 0)
        {
            return;
        }

        Debug.Log("ShowCurrentInstrument>> "+ id);
        int roleId = LoginManager.Instance.userInfo.roleType;
        ShowCurrentRole(roleId);
    }

    /// <summary>
    /// Gives "role_pet_{petId}" with a negative id clamped to 0; petId 5 gives "role_pet_5".
    /// </summary>
    private string GetCurrentPetPrefabName()
    {
        string name = "role_";
        int id = LoginManager.Instance.userInfo.petId;
        if (id < 0) id = 0;
        name = name + "pet_" + id.ToString() ;
        return name;
    }
}
