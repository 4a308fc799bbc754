/*
 * Loads the scene named through the static SetLoadInfo asynchronously, while a progress bar fills.
 * SetLoadInfo must be called before Start runs; with no name set, Start returns without loading.
 * Update eases the bar toward the load progress, then steps it to 1, and only then lets the scene
 * activate. After activation the coroutine unloads unused assets, forces a collection and clears
 * the stored name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DYUnityLib;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载场景
/// </summary>
public class LoadingSceneController: MonoBehaviour
{
    private AsyncOperation asyncOper;
    Hashtable loadedMap = new Hashtable();
    private const float LOAD_FIN = 0.9f;
    private const float LOAD_TIME_MAX = 10f;
    private static string SCENE_NAME = null;
    private UpdateTimer loadTimer;

    public UISprite m_sprite;
    private UISlider progressbar;
    // Use this for initialization
    void Start()
    {
        progressbar = GameObject.Find("ScrollBar").GetComponent<UISlider>();
        if (progressbar == null)
        {
            Debug.LogError(" progress bar can not be found! ");
        }

        if (SCENE_NAME == null)
        {
            return;
        }
        progressbar.value = (0);
        Debug.Log("SCENE_NAME is " + SCENE_NAME);

        StartCoroutine(LoadSceneAsync());
    }

    // Update is called once per frame
    void Update()
    {
        if (progressbar != null && asyncOper != null)
        {
            if (progressbar.value < 0.9)
            {
                // Each frame the bar moves 0.01 plus a tenth of the gap to the load progress. With
                // the bar at 0.2 and progress 0.9, pp = 0.07 and f = 0.08, so the bar goes to
                // 0.28.
                float pp = (asyncOper.progress - progressbar.value) / LOAD_TIME_MAX;
                float f = 0.01f + pp;

                progressbar.value += f;
            }
            else if (progressbar.value < 1f)
            {
                progressbar.value += 0.09f;
            }
            else
            {
                // Activation waits until the bar reads 1, so the new scene never appears before
                // the bar is full.
                asyncOper.allowSceneActivation = true;

            }
        }
    }


    public static void SetLoadInfo(ref string sceneName)
    {
        SCENE_NAME = sceneName;
    }

    /// <summary>
    ///  预加载资源
    /// </summary>
    /// <param name="arrayList"></param>
    public static void SetLoadResources(ArrayList arrayList)
    {

    }

    void OnEnable()
    {
        Time.timeScale = 1;
    }
    void OnDisable()
    {
        // Disabling this controller sets timeScale to 0, which pauses scaled time until some other
        // code sets it back.
        Time.timeScale = 0;
    }

    IEnumerator LoadSceneAsync()
    {
        asyncOper = SceneManager.LoadSceneAsync(SCENE_NAME);
        // With activation held back, Unity stops progress at 0.9, and the yield below does not
        // finish until Update allows activation.
        asyncOper.allowSceneActivation = false;
        yield return asyncOper;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        SCENE_NAME = null;
    }


}
