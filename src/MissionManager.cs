/*
 * Tracks one active mission at a time in static fields, loaded from the Task_Base config table and
 * saved through TaskUserManager. Start restores the saved mission index and progress, works out
 * whether the mission is already complete, and runs a first check. Game systems then report values
 * through MissionCheck, which updates progress according to the mission's ValueType. On success it
 * sets the complete flag, enables the reward button and refreshes the notice and info panels.
 * MissionMoveNext, run when the reward is claimed, moves to the next ID in MissionIDList, reloads
 * its config, resets progress and at once checks goals that existing player state may already
 * meet. The ID "2000" marks that no mission is active.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Values of the ValueType config column, chosen per mission; they decide how MissionCheck compares
/// a reported value with the target.
/// </summary>
public class MISSION_TYPE
{
    public const int ZERO = 0;      //进度条从零开始
    public const int GRAND_TOTAL = 1;//取玩家值
    public const int BY_ONCE = 2;   //检查玩家值
    /// <summary>
    /// Completes when a reported value is below the target; progress starts at -1 to mean nothing
    /// has been reported yet.
    /// </summary>
    public const int BY_ONCE_LESS = 3;
    /// <summary>
    /// Completes only when a reported value equals the target exactly.
    /// </summary>
    public const int SPECIAL = 4;
}
public class MissionManager : MonoBehaviour
{
    //任务ID
    [HideInInspector]
    public static string mCurMissionID;
  
    //当前任务进度
    [HideInInspector]
    public static int mCurMissionProgressRate;

    //当前任务类型
    [HideInInspector]
    public static int mCurMissionType;

    //任务达标
    [HideInInspector]
    public static int mMissionCompleteNeed;

    //任务剧情
    [HideInInspector]
    public static string mMissionJuqing;

    //任务描述
    [HideInInspector]
    public static string mMissionDesc;

    //当前任务完成状态
    [HideInInspector]
    public static bool mCurMissionState;

    //当前任务完成状态(当前任务是否全部完成，如果全部完成，领取按钮不显示
    [HideInInspector]
    public static bool mCurMissionStateAll;

    //类型描述
    [HideInInspector]
    public static int mMissionDescType;

    //获得金钱
    [HideInInspector]
    public static int mMissionGetGold;

    //获得钻石
    [HideInInspector]
    public static int mMissionGetDiamond;

    //获得体力
    [HideInInspector]
    public static int mMissionGetPhysics;

    //获得钥匙数量
    [HideInInspector]
    public static int mMissionGetKeyNumber;

    //获得钥匙类型
    [HideInInspector]
    public static int mMissionGetKeyType;

    //获得宠物数量
    [HideInInspector]
    public static int mMissionGetPetNumber;

    //获得宠物ID
    [HideInInspector]
    public static int mMissionGetPetId;

    /// <summary>
    /// Ordered mission IDs; the player's saved curTaskId is an index into this list, and
    /// MissionMoveNext steps through it one entry at a time.
    /// </summary>
    public List<string> MissionIDList = new List<string>();

    private static MissionManager minstance = null;

    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            return minstance;
        }
        set
        {
            minstance = value;
        }
    }

    void Awake()
    {
        MissionManager.Instance = this;
    }

    void Start()
    {
        if(TaskUserManager.Instance!=null)
        {
            // curTaskId must parse as an integer within the range of MissionIDList, or Parse or
            // the indexer throws.
            int tempOldTaskId = int.Parse(LoginManager.Instance.userInfo.curTaskId);
            mCurMissionID = MissionIDList[tempOldTaskId];
             mCurMissionProgressRate = TaskUserManager.Instance.GetCurrentProgress();
            Debug.Log("初始任务ID：" + mCurMissionID);
        }
        // For the "2000" sentinel the config is not read, so target, type and rewards keep
        // whatever static values they held before.
        if (mCurMissionID != "2000")
        {
            RefreshTable();
        }

        // Rebuilds the completion flag from saved progress with the same comparison each type uses
        // in MissionCheck; for BY_ONCE_LESS a stored -1 means unreported, so target 3 with
        // progress -1 stays incomplete while progress 2 counts as done.
        if (MissionManager.mCurMissionType == MISSION_TYPE.SPECIAL)//for config vaule 4,根据需要调整
        {
            mCurMissionState = (mCurMissionProgressRate == mMissionCompleteNeed);
        }
        else if (MissionManager.mCurMissionType == MISSION_TYPE.BY_ONCE_LESS)//for config vaule 3
        {
            mCurMissionState = (mCurMissionProgressRate != -1) && (mCurMissionProgressRate < mMissionCompleteNeed);
        }
        else
        {
            mCurMissionState = (mCurMissionProgressRate >= mMissionCompleteNeed);
        }

        if (MissionPanelManager.Instance.MissionInfoPanel != null)
        {
            MissionPanelManager.Instance.MissionInfoPanel.transform.localPosition = new Vector3(0, 0, -100);//字条自动飞出，所以一开始就要隐藏
            MissionPanelManager.Instance.MissionInfoPanel.SetActive(false);
        }

        // Reports one unit against the first mission in the list; MissionCheck ignores it unless
        // that is the current mission and it is not yet complete.
        string tempmFirstID = MissionIDList[0];
        MissionCheck(tempmFirstID, 1);
        MissionNoticePanel.Instance.CheckMissionState();

        //新游戏时没有任务
        if (mCurMissionID == "2000")
        {
            this.gameObject.SetActive(false);
        }
    }

    public void PanelHide()
    {
        this.gameObject.SetActive(false);
    }



    /// <summary>
    /// Called by gameplay code with a mission ID and a measured value; the three guards drop the
    /// report when the mission is already done, none is loaded, or the ID is not the current one.
    /// Each case either returns while the mission is incomplete or breaks into the shared
    /// completion block at the end.
    /// </summary>
    public void MissionCheck(string missionId, int missionComplete)
    {


        if (mCurMissionState)
        {
            return;
        }

        if (mCurMissionID == null)
        {
            return;
        }

        if (mCurMissionID != missionId)
        {
            return;
        }

        switch (mCurMissionType)
        {
            // Accumulates: with target 5 and progress 3, two calls with 1 give 4 (return) and then
            // 5 (falls through to completion).
            case MISSION_TYPE.ZERO:

                mCurMissionProgressRate += missionComplete;
                if (MissionPanelManager.Instance != null)
                {
                    MissionPanelManager.Instance.UpdateShow(mCurMissionProgressRate, mMissionCompleteNeed);
                }
                
				
				TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
				
                if (mCurMissionProgressRate >= mMissionCompleteNeed)
                {
                    break;
                }
                else
                {
                    
                    return;
                }

            // Replaces progress with the reported total instead of adding to it, so reporting 7
            // against target 10 stores 7 and refreshes the open panels without completing.
            case MISSION_TYPE.GRAND_TOTAL:

                if (MissionPanelManager.Instance != null)
                {
                    MissionPanelManager.Instance.UpdateShow(missionComplete, mMissionCompleteNeed);
                }
                mCurMissionProgressRate = missionComplete;
                TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
                if (mCurMissionProgressRate >= mMissionCompleteNeed)
                {
                    MissionPanelManager.Instance.SetRewardBtnState(true);
                }
                else
                {
                    if (MissionNoticePanel.Instance != null && MissionNoticePanel.Instance.MissionNoticePanelObj.activeSelf)
                    {
                        MissionNoticePanel.Instance.CheckMissionState();
                    }
                    if (MissionPanelManager.Instance != null && MissionPanelManager.Instance.MissionInfoPanel.activeSelf)
                    {
                        MissionPanelManager.Instance.MissionPanelInfoRefresh();
                    }
                    return;
                }
                break;
            // Progress stays unchanged until a value reaches the target, then is set to the target
            // so it never shows above it.
            case MISSION_TYPE.BY_ONCE:

                if (missionComplete < mMissionCompleteNeed)
                {
                    return;
                }

                mCurMissionProgressRate = mMissionCompleteNeed;
                TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
                break;
            case MISSION_TYPE.BY_ONCE_LESS:

                // Only a value below the target completes, for example 2 reported against target
                // 3; progress then records the reported value.
                if (missionComplete >= mMissionCompleteNeed)
                {
                    return;
                }
                else
                {
                    mCurMissionState = true;
                    MissionPanelManager.Instance.SetRewardBtnState(true);
                    mCurMissionProgressRate = missionComplete;
                    TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
                }
                break;
            case MISSION_TYPE.SPECIAL:
               // Any other value leaves progress unchanged.
               if (missionComplete != mMissionCompleteNeed)
               {
                  return;
               }

                mCurMissionProgressRate = missionComplete;
                TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
                break;

        }
        // Shared completion path; the flag is set before the refreshes so the notice and info
        // panels show the finished state.
        mCurMissionState = true;
        MissionPanelManager.Instance.SetRewardBtnState(true);
        if (MissionNoticePanel.Instance != null && MissionNoticePanel.Instance.MissionNoticePanelObj.activeSelf)
        {
            MissionNoticePanel.Instance.CheckMissionState();
        }
        if (MissionPanelManager.Instance != null && MissionPanelManager.Instance.MissionInfoPanel.activeSelf)
        {
            MissionPanelManager.Instance.MissionPanelInfoRefresh();
        }

    }

    //奖励按钮点击，跳转到下一个任务ID，数值判定重置
    public void MissionMoveNext()
    {
        //获取当前玩家的任务id 

        //判断id和任务总数量关系
        int tempOldTaskId = int.Parse(LoginManager.Instance.userInfo.curTaskId);
        // Advances only when a next entry exists; claiming the last entry goes to the else branch.
        if (tempOldTaskId + 1 < MissionIDList.Count)
        {


            // For index 0 the analytics calls run OnBegin("主线:1"), then OnCompleted("主线:1"), then
            // OnBegin("主线:2"); the labels are the 1-based old and new positions.
            if (tempOldTaskId == 0)//第一个任务开始
            {
                Debug.LogError("主线任务1开始");
                string strFirst = "主线:1";
                Engin_TalkingDataGA.Instance.OnBegin(strFirst);
            }

            //计时任务完成 for TalkingData 所需要的字眼 主线:1，只有主线才需要统计
            string str = "主线:" + (tempOldTaskId + 1);
            Engin_TalkingDataGA.Instance.OnCompleted(str);

            //计时任务开始 for TalkingData 所需要的字眼 主线:1，只有主线才需要统计
            string strBegin = "主线:" + (tempOldTaskId + 2);
            Engin_TalkingDataGA.Instance.OnBegin(strBegin);



            // The new ID is picked before the sentinel check, so reaching "2000" saves it with its
            // index and shows the finished panel without loading any config.
            mCurMissionID = MissionIDList[tempOldTaskId + 1];

            //判断已经到最后一个任务啦
            if (mCurMissionID == "2000")
            {
                TaskUserManager.Instance.SetCurrrentTask("2000", (tempOldTaskId + 1).ToString(), null);
                MissionPanelManager.Instance.MissionOver();
                return;
            }

            //从数据表中读取当前任务ID的一串目标信息，标志位类型mCurType
            RefreshTable();

            // Must follow RefreshTable, which loads the new type; BY_ONCE_LESS starts at -1 so
            // Start's restore check does not read 0 as an already met below-target value.
            if (mCurMissionType == MISSION_TYPE.BY_ONCE_LESS)
            {
               mCurMissionProgressRate = -1;
            }
            else
            {
                mCurMissionProgressRate = 0;
            }

            //设置新的当前任务

            string taskId = (tempOldTaskId + 1).ToString();
            // Saves the new mission ID with its list index as a string and hands over temp, which
            // writes mCurMissionProgressRate to TaskUserManager.
            TaskUserManager.Instance.SetCurrrentTask(mCurMissionID, taskId, temp);

            // Cleared before the switch, since MissionCheck returns at once while the flag is
            // true.
            mCurMissionState = false;

            // Missions whose goal may already be met by existing player state are checked right
            // away with the current count or level, so a player who already qualifies gets the
            // reward without acting again; other IDs wait for reports from gameplay.
            switch (mCurMissionID)
            {
                case "2001":
                case "2042":
                    this.MissionCheck(mCurMissionID, CharUpdateManager.Instance.GetRoleCount());
                    break;

                case "2003":
                case "2009":
                case "2021":
                case "2031":
                case "2036":
                case "2067":
                    this.MissionCheck(mCurMissionID, CharUpdateManager.Instance.GetTopLevel());
                    break;

                case "2045":
                case "2056":
                    this.MissionCheck(mCurMissionID, InstrumentManager.Instance.GetInsCount());
                    break;

                case "2046":
                case "2051":
                case "2055":
                case "2058":
                case "2060":
                case "2065":
                    this.MissionCheck(mCurMissionID, FightSongManager.Instance.TaskPassFightSong(mMissionCompleteNeed));
                    break;

                case "2047":
                case "2052":
                case "2054":
                case "2059":
                case "2062":
                case "2066":
                case "2069":
                case "2063":
                    this.MissionCheck(mCurMissionID, InstrumentManager.Instance.GetTopLevel());
                    break;

                case "2011":
                case "2035":
                    int tempSongCount = SongManager.Instance.DownloadSoundCount();
                    this.MissionCheck(mCurMissionID, tempSongCount);
                    break;
                case "2057":
                case "2061":
                case "2064":
                case "2068":

                    int tempTopPetLevel = PetManager.Instance.GetTopStar();
                    this.MissionCheck(mCurMissionID, tempTopPetLevel);
                    break;
                case "2034":
                    int tempSongCount1 = SongManager.Instance.DownloadSoundCount();
                    this.MissionCheck(mCurMissionID, tempSongCount1);
                    break;
                case "2053":
                    // The multiplier is scaled by 100 and truncated to compare against an integer
                    // target, so 0.25 becomes 25.
                    int tempEveryTotalScoAdd1 = (int)(CharUpdateManager.Instance.GetEveryTotalScoAdd() * 100);
                    this.MissionCheck(mCurMissionID, tempEveryTotalScoAdd1);
                    break;


            }

            // MissionInfoPanel is read here without a null check; only an open panel is refreshed.
            if (MissionPanelManager.Instance.MissionInfoPanel.activeSelf)
            {
                MissionPanelManager.Instance.MissionPanelInfoRefresh();
            }
        }
        else
        {
            // No entry follows the rewarded one, so only the finished state is shown.
            MissionPanelManager.Instance.MissionOver();

        }
        // Runs on both branches so the notice shows the new or the finished state.
        MissionNoticePanel.Instance.CheckMissionState();
    }


    /// <summary>
    /// Writes the current progress to TaskUserManager; passed as the third argument to
    /// SetCurrrentTask in MissionMoveNext.
    /// </summary>
    void temp(string id)
    {
        TaskUserManager.Instance.SetCurrentProgress(mCurMissionProgressRate);
    }

    /// <summary>
    /// Loads every field for mCurMissionID from Task_Base; each numeric column goes through
    /// int.Parse, so a missing or non-integer cell throws and leaves the fields after it unloaded.
    /// </summary>
    void RefreshTable()
    {
        ConfigPool configPool = ConfigPool.Instance;

        mMissionCompleteNeed = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "Target").ToString());
        mCurMissionType = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "ValueType").ToString());
        mMissionJuqing = configPool.GetConfigValue("Task_Base", mCurMissionID, "Performance").ToString();

        string mMissionNumber;
        // These three missions show a grade letter instead of the raw target, so target 4 appears
        // as "S".
        if (mCurMissionID == "2012" || mCurMissionID == "2022" || mCurMissionID == "2037")
        {
            mMissionNumber = GetLevelByNumber(mMissionCompleteNeed);
        }
        else
        {
            mMissionNumber = mMissionCompleteNeed.ToString();
        }

        mMissionDesc = configPool.GetConfigValue("Task_Base", mCurMissionID, "TargetDes").ToString();
        // Every "$1" in TargetDes is replaced by the number or grade worked out above.
        mMissionDesc = mMissionDesc.Replace("$1", mMissionNumber);

        mMissionGetGold = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "CoinGet").ToString());
        mMissionGetDiamond = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "DiamondGet").ToString());
        mMissionGetPhysics = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "EnergyGet").ToString());
        // KeyGet holds "type,count", so "3,2" gives key type 3 and 2 keys; fewer than two parts
        // throws at the index.
        string[] mMissionGetKey = configPool.GetConfigValue("Task_Base", mCurMissionID, "KeyGet").ToString().Split(',');
        mMissionGetKeyType = int.Parse(mMissionGetKey[0]);
        mMissionGetKeyNumber = int.Parse(mMissionGetKey[1]);
        mMissionDescType = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "DescType").ToString());

        mMissionGetPetId = int.Parse(configPool.GetConfigValue("Task_Base", mCurMissionID, "PetGet").ToString());
        // A nonzero pet ID grants exactly one pet; 0 means no pet.
        mMissionGetPetNumber = (mMissionGetPetId == 0) ? 0 : 1;

    }

    /// <summary>
    /// Maps targets 1 to 6 onto grades C, B, A, S, SS, SSS; any other number, including 0, falls
    /// back to C.
    /// </summary>
    string GetLevelByNumber(int num)
    {
        switch (num)
        {
            case 1:
                {
                    return "C";
                }

            case 2:
                {
                    return "B";
                }

            case 3:
                {
                    return "A";
                }

            case 4:
                {
                    return "S";
                }

            case 5:
                {
                    return "SS";
                }

            case 6:
                {
                    return "SSS";
                }

            default:
                return "C";
        }
    }
}
