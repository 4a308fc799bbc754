/*
 * Runs the slow-down, fail panel and revive sequence at the end of a life. ShowUi, guarded by
 * hasShowUI, caches the scene's Animators and starts the slow-down. After two seconds it starts a
 * scene translation whose finish event pauses the timer, music and Time.timeScale and opens the
 * FailPanel. While slowing, Update eases every cached animator toward a stop and lowers the music
 * volume. Revive closes the panel and, only when time is paused, undoes all of this and restarts
 * play with a short invincibility.
 */
using GameLogic;
using System.Collections;
using DYUnityLib;
using UnityEngine;

public class ReviveUI : MonoBehaviour
{
    private static ReviveUI instance = null;

    private GameObject returnButton;
    private GameObject reviveButton;
    private GameObject mainLayer;

  
    private Animator[] allSenceObjAnimator;
    private bool isSlowDownScene = false;
    /// <summary>
    /// Seconds for an animator at speed 1 to slow to 0.
    /// </summary>
    private float slowDownWholeTime = 2.0f;

    private bool hasShowUI = false;

    public static ReviveUI Instance
    {
        get
        {
            return instance;
        }
    }

    public ReviveUI()
    {
        instance = this;
    }
	
	public void Update()
	{
		if(isSlowDownScene)
		{
			if(allSenceObjAnimator!=null)
			{
				foreach(Animator anim in allSenceObjAnimator)
				{
			     	if(anim.speed>0)
					{
			          	// The decrement is proportional to frame time: at 60 fps it is 0.0167 / 2
			          	// ≈ 0.0083 per frame, so a speed of 1 falls to about 0 in two seconds.
			          	// With Time.timeScale at 0, deltaTime is 0 and the speeds stay put.
			          	float speedDesPerX= Time.deltaTime/slowDownWholeTime*1.0f;
			          	anim.speed-=speedDesPerX;
			        }
		      	}
			}

			// The volume drops by a fixed 0.005 each frame, not by time, and keeps dropping while
			// paused until Revive resets it to 1.
			float currBgmVolume=AudioManager.Instance.GetBgmVolume()-0.005f;
			AudioManager.Instance.SetBgmVolume(currBgmVolume);
		}
	}

	//场景的动画开始执行
	public void ActivateSceneAnimation()
	{
		if(allSenceObjAnimator!=null)
		{
			foreach(Animator anim in allSenceObjAnimator)
			{
		    	anim.speed=1;
		    }
		}
	}
    
     public GameObject GetUiLayer()
    {
        return this.mainLayer;
    }
    
    IEnumerator WaitToShowReviveUI()
    {
        yield return new WaitForSeconds(2.0f);
        SceneObjectController.Instance.StartTranslation();
        SceneObjectController.Instance.AddFinishEvent(ShowReviveUI);
    }

    void pauseTime()
    {
        FixUpdateTimer.PauseTimer(); //定时器暂停
        AudioManager.Instance.PauseBackGroundMusic();
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
        }
    }

    void ShowReviveUI()
    {
        pauseTime();
        UIManagers.Instance.OpenUI(UIType.FailPanel);
    }
    
    public void ShowUi()
    {
        if(!hasShowUI)
        {
            UserUI.Instance.SetGUIActive(true);
             StartCoroutine(WaitToShowReviveUI());
            // Animators are collected once here; ones added to the scene later are neither slowed
            // nor restarted.
            allSenceObjAnimator=GameSceneManager.Instance.SecneObject.GetComponentsInChildren<Animator>();
            Debug.Log(" == == == = == = = allSenceObjAnimator is "+allSenceObjAnimator.Length);
            hasShowUI=true;

            isSlowDownScene=true;
        }
    }

    public void Revive()
    {
        UIManagers.Instance.CloseUI(UIType.FailPanel);

        // Revive only acts after ShowReviveUI has paused time; before that, it just closes the
        // panel.
        if (Time.timeScale <= 0)
        {
            Time.timeScale = 1f;
            AudioManager.Instance.ResumeBackGroundMusic();
            FixUpdateTimer.ResumeTimer();
            AudioManager.Instance.SetBackGroundMusicTimeScale(1);
            DYUnityLib.TouchControlCenter.Instance.FocusOnTouch();
            UserUI.Instance.SetGUIActive(false);
            AudioManager.Instance.SetBgmVolume(1);

            FormulaBase.BattleRoleAttributeComponent.Instance.Revive(false);
            GameGlobal.gGameMusic.AfterRevived();
            GirlManager.Instance.PlayGirlReviveAnimation();
            foreach (GameObject girl in GirlManager.Instance.Girls)
            {
                if (girl != null)
                {
                    SpineMountController mount = girl.GetComponent<SpineMountController>();
                    if (mount != null)
                    {
                        foreach (GameObject go in mount.GetMountObjects())
                        {
                            if (go != null)
                            {
                                GirlCollisionDetectNodeController controller = go.GetComponent<GirlCollisionDetectNodeController>();
                                if (controller != null)
                                {
                                    controller.EnableDetect();
                                }
                            }
                        }
                    }
                }
            }
            GirlManager.Instance.StartAutoReduceEnergy();

			ActivateSceneAnimation();
            hasShowUI = false;
			isSlowDownScene=false;
            TimingBuffDelegateManager.Instance.AddInvincibleTimingBuffEvent();
            // Invincibility time of 3 after revival.
            GameGlobal.gGameMissPlay.SetInvincibleTime(decimal.Parse("3"));
        }
    }
    // Use this for initialization
    void Start()
    {
    }
}
