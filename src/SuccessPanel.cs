/*
 * Runs the results screen at the end of a song: it reads the final tallies from GameKernel, puts
 * them on labels, settles rewards and records progress for the current stage mode (Free, Occupy or
 * Pass). ShowSuccessInfo is the entry point: it fills the data through SetInfoData and starts a
 * chain of tweens whose finish callbacks show the rank, an optional channel gift pop-up, and then
 * the earned stars one by one. Start must run before that chain, because it picks which info panel
 * is visible and computes BattleID, which InitStarInfoPanel later uses as the config row for the
 * Free-mode star conditions. Free and Pass drops are weighted draws built from percentage weights
 * in config tables, and each item won is written to the backpack or box list at once. ContuniteBtn
 * and AgainBtn reset GameKernel and then either leave for the main scene or re-enter the stage
 * after a physical cost is paid.
 */
using UnityEngine;
using System.Collections;
using cn.bmob.io;
using GameLogic;
using FormulaBase;
using AlvadexTool;
using System.Collections.Generic;
using System;

public class SuccessPanel : UIBaseMono
{

    /// <summary>
    /// Set to the last panel that ran Awake; the static Instance getter returns it so other scene
    /// code can reach the panel without holding a reference.
    /// </summary>
    private static SuccessPanel instance;

    public UISprite mRank;  //评级
    public UILabel mScore;  //总得分
    public UILabel mPerfect;    //完美个数
    public UILabel mMaxperfectCombo;    //最大完美连击数
    public UILabel mCombo;  //最大连击数
    public UILabel mMiss;   //错过次数
    public UILabel mBad;
    public UILabel mGreat;  //优秀个数
    public UILabel mExp;    //玩家经验
    public UILabel mMoney;    //玩家金币
    public UILabel mPlayerName; //玩家姓名

    public GameObject SuccessPanelObj;
    public GameObject ContuniteBtn;
    public GameObject AgainBtn;

    public GameObject normalInfoGo;
    public GameObject occupyInfoGo;
    public GameObject passInfoGo;

    public GameObject StarSprite1Object;
    public GameObject StarSprite2Object;
    public GameObject StarSprite3Object;
    public UILabel StarLevel1Label;
    public UILabel StarLevel2Label;
    public UILabel StarLevel3Label;

    /// <summary>
    /// Condition type and threshold for each of the three stars, loaded by InitStarInfoPanel from
    /// the Free-mode table and read back by CheckStarMissionState; they hold meaningful values only
    /// after InitStarInfoPanel has run.
    /// </summary>
    private int StarLevel1Type;
    private int StarLevel2Type;
    private int StarLevel3Type;
    private int StarLevel1Value;
    private int StarLevel2Value;
    private int StarLevel3Value;


    /// <summary>
    /// Row key into the Free-mode star table, computed in Start from GameGlobal.CurBattleId and the
    /// difficulty; every ConfigPool lookup in this class passes its row key as a string.
    /// </summary>
    private string BattleID;
    /// <summary>
    /// Song id read from the ID column of the star table row, then passed to
    /// SongManager.UpdateSongUser along with the score and the three star flags.
    /// </summary>
    private int SongID;
    /// <summary>
    /// Stars earned this run, from 0 to 3, recounted by SetInfoData in Free mode only.
    /// </summary>
    private int StarNumber;
    public int curRoundCoin;

    /// <summary>
    /// Per-star results written by SetInfoData and read by the ShowStarLevel coroutine;
    /// ShowSuccessInfo calls SetInfoData before any tween plays, so they are set before the level
    /// tween finishes.
    /// </summary>
    private bool Star1State;
    private bool Star2State;
    private bool Star3State;

    public UITable RewardTable;


    public UISprite PlayerIcon;
    public UISprite title;

    public GameObject passTitle;
    public GameObject occupyTitle;


    public TweenAlpha tweenInfo;
    public TweenScale tweenLevel;
    public TweenRotation tweenLevelBg;
    public Animator anim;

    /// <summary>
    /// Finish callbacks for the info and rank tweens. NGUI's EventDelegate binds them by method
    /// name, so renaming OnShowInfoDelFinish or OnShowLevelDelDelFinish breaks the chain without a
    /// compile error.
    /// </summary>
    private EventDelegate showInfoDel;
    private EventDelegate showLevelDel;

    private int giftGoldNum = 5;
    private int giftSilverNum = 10;
    private int giftCopperNum = 20;

    /// <summary>
    /// One GameObject per rank. SetRank matches each entry to the rank string by object name, so
    /// every name must equal a rank string such as "S" or "SSS".
    /// </summary>
    public List<GameObject> LevelGoList = new List<GameObject>();

    /// <summary>
    /// Root of the optional channel gift pop-up; ShowBlack fills the private button and label
    /// fields below from its children only when it decides to show it.
    /// </summary>
    public GameObject blackApkGo;
    private UIButton blackCloseBtn;
    private UIButton blackMaskBtn;
    private UILabel blackFeeLabel;
    private UILabel blackFeeLabel1;
    private UILabel blackFeeLabel2;
    private GameObject blackGiftPop;
    private UIButton blackGiftCloseBtn;
    private UIButton blackGiftGetBtn;

    public static SuccessPanel Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Registers the singleton and builds both tween callbacks so they are ready before Start or
    /// any ShowSuccessInfo call needs them.
    /// </summary>
    void Awake()
    {

        instance = this;

        anim = gameObject.GetComponent<Animator>();

        showInfoDel = new EventDelegate(this, "OnShowInfoDelFinish");
        showLevelDel = new EventDelegate(this, "OnShowLevelDelDelFinish");
    }

    // Use this for initialization
    void Start()
    {
        //播放anim Clip1
        anim.Stop();
        // Rebind after Stop returns the Animator to its default state, so "anm1" plays from its
        // first frame.
        anim.Rebind();
        anim.Play("anm1");

        //武斗场模式
        if (StageBattleComponent.Instance.stageMode == StageMode.Occupy)
        {
            // Occupy shows only its own info panel, and it is the only mode that turns on
            // occupyTitle.
            normalInfoGo.SetActive(false);
            occupyInfoGo.SetActive(true);
            passInfoGo.SetActive(false);

            occupyTitle.SetActive(true);
            passTitle.SetActive(false);
        }//创道场模式
        else if (StageBattleComponent.Instance.stageMode == StageMode.Pass)
        {
            normalInfoGo.SetActive(false);
            occupyInfoGo.SetActive(false);
            passInfoGo.SetActive(true);

            occupyTitle.SetActive(false);
            passTitle.SetActive(true);
        }
        else //自由模式下
        {
            // Every mode other than Occupy and Pass lands here. It shows the normal info panel but
            // reuses passTitle, the same title Pass uses.
            normalInfoGo.SetActive(true);
            occupyInfoGo.SetActive(false);
            passInfoGo.SetActive(false);

            occupyTitle.SetActive(false);
            passTitle.SetActive(true);
        }

        // onClick is assigned rather than added, so these handlers replace any earlier one.
        UIEventListener.Get(ContuniteBtn).onClick = OnContuniteBtn;
        UIEventListener.Get(AgainBtn).onClick = OnAgainBtn;

        if (SongManager.difficultyType == DifficultyType.Easy)
        {
            // Two consecutive CurBattleId values share one star-table row. Easy: id 5 gives
            // (int)(6 * 0.5) = 3. Other difficulties: id 6 gives (int)(6 * 0.5) = 3. The cast
            // truncates, so on the non-Easy path id 7 also gives 3.
            BattleID = ((int)((GameGlobal.CurBattleId + 1) * 0.5f)).ToString();
        }
        else
        {
            BattleID = ((int)(GameGlobal.CurBattleId * 0.5f)).ToString();
        }

        // The player portrait comes from the rolein table, keyed by the logged-in user's role
        // type; the ToString of the looked-up value becomes the sprite name.
        PlayerIcon.spriteName = ConfigPool.Instance.GetConfigValue("rolein", LoginManager.Instance.userInfo.roleType.ToString(), "AllIcon").ToString();

        //不管怎么样都要隐藏
        blackApkGo.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Ticks OperationTools every frame; the Set* methods below pass their labels and numbers
        // to it through AddNumber and SetBeginTime.
        OperationTools.g_Instan.UpdateTools();
    }

    protected override UIType GetUIType()
    {
        // Identifies this panel to the UIBaseMono base class.
        return UIType.SuccessPanel;
    }

    public override void UIShow()
    {
        // The base show logic runs first, then Acitve makes the result root visible and hides the
        // fight menu.
        base.UIShow();
        Acitve();
    }

    public void Acitve()
    {

        Debug.Log("SucessPanel>> Acitve");

        SuccessPanelObj.SetActive(true);
        // Reaches the fight menu through its static Instance, so FightMenuPanel must still exist
        // when this panel opens.
        FightMenuPanel.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gathers all final results. It fills the labels, applies the rank coin bonus in Free mode,
    /// hands mode-specific work to SetFreeInfo, SetOccupyInfo or SetPassInfo, scores the three
    /// stars in Free mode, and reports tallies to MissionManager. It writes to the backpack, box
    /// list and server, so a second call would run those draws and writes again.
    /// </summary>
    private void SetInfoData()
    {

        //游戏模式
        StageMode nowStageMode = StageBattleComponent.Instance.stageMode;
        Debug.Log("SetInfoData>>> 当前模式：" + nowStageMode);

        //评级适用所有模式
        SetRank(GameKernel.Instance.GetFinalRank());
        // The score, combo and count labels all go through the same OperationTools steps; see
        // SetScore.
        SetScore(GameKernel.Instance.GetWholeScore());
        SetMaxPerfectCombo(GameKernel.Instance.GetWholeJumpOver());
        SetMaxCombo(GameKernel.Instance.GetMaxCombo());
        SetPerfect(GameKernel.Instance.GetWholePerfect());
        SetGreat(GameKernel.Instance.GetWholeGreat());
        // The miss label shows half the kernel's miss count using integer division, so 7 displays
        // as 3; the mission checks further down receive the undivided count.
        SetMiss(GameKernel.Instance.GetWholeMiss() / 2);


        // The rank bonus comes from the Evaluate_Addition row named by the rank string.
        // float.Parse throws if the Addition cell is not a number, which stops the rest of
        // SetInfoData, including the reward draws and mission checks.
        string rankAdditionStr = ConfigPool.Instance.GetConfigValue("Evaluate_Addition", GameKernel.Instance.GetFinalRank(), "Addition").ToString();

        float addition = float.Parse(rankAdditionStr);

        if (nowStageMode == StageMode.Free)
        {
            //奖励计算结果
            int preAddCoin = GameKernel.Instance.GetWholeGold();

            // The stage's coinAddition plus the rank addition is multiplied into the raw gold and
            // the result truncated. Example: 100 gold with a combined factor of 1.5 gives
            // finalCoin 150.
            int finalCoin = (int)(preAddCoin * (StageBattleComponent.Instance.coinAddition + addition));

            GameKernel.Instance.AddWholeGold(finalCoin);

            // The figure logged and shown is whatever GetWholeGold returns after AddWholeGold, not
            // finalCoin itself.
            int realAddCoin = GameKernel.Instance.GetWholeGold();

            SetGold(GameKernel.Instance.GetWholeGold());

            Debug.Log("SetInfoData>>> 游戏获得金币:" + preAddCoin + ",加成:" + addition + ",最后获得:" + realAddCoin);
        }

        // Looked up before the switch so that both non-Free branches can hide the star panel; if
        // the path is missing, Find returns null and the hide is skipped.
        Transform trans = transform.Find("Info/StarInfoPanel");

        switch (nowStageMode)
        {
            case StageMode.Free:

                // InitStarInfoPanel must run before the star checks below, because it loads SongID
                // and the StarLevel type and value fields those checks read.
                InitStarInfoPanel();
                SetFreeInfo();
                break;
            case StageMode.Occupy:

                //隐藏多余
                if (trans != null)
                    trans.gameObject.SetActive(false);
                SetOccupyInfo();
                break;
            case StageMode.Pass:

                //隐藏多余
                if (trans != null)
                    trans.gameObject.SetActive(false);
                SetPassInfo();
                break;
        }

        if (nowStageMode == StageMode.Free)
        {

            // Star state is cleared on every call so that a result from an earlier run cannot
            // carry over.
            StarNumber = 0;
            Star1State = false;
            Star2State = false;
            Star3State = false;

            // Each star is scored on its own. A star with condition type 0 always counts, so a row
            // whose three types are all 0 gives three stars.
            if (CheckStarMissionState(StarLevel1Type, StarLevel1Value, 1))
            {
                StarNumber++;
                Star1State = true;
            }

            if (CheckStarMissionState(StarLevel2Type, StarLevel2Value, 2))
            {
                StarNumber++;
                Star2State = true;
            }

            if (CheckStarMissionState(StarLevel3Type, StarLevel3Value, 3))
            {
                StarNumber++;
                Star3State = true;
            }

            // Saves the score and star flags for SongID; OnUpdateSongUserComplete only logs.
            SongManager.Instance.UpdateSongUser(SongID, GameKernel.Instance.GetWholeScore(), Star1State, Star2State, Star3State, OnUpdateSongUserComplete);
        }

        //通用检测
        string finalrank = GameKernel.Instance.GetFinalRank();
        // GetRankLevel puts the rank on a 0–7 scale before the rank missions see it (C is 2, SSS
        // is 7). Each mission id is passed as a string and paired with its matching GameKernel
        // tally, and these checks run in every mode.
        int ranklevel = GetRankLevel(finalrank);
        MissionManager.Instance.MissionCheck("2012", ranklevel);
        MissionManager.Instance.MissionCheck("2022", ranklevel);
        MissionManager.Instance.MissionCheck("2037", ranklevel);
        MissionManager.Instance.MissionCheck("2006", GameKernel.Instance.GetWholeScore());
        MissionManager.Instance.MissionCheck("2008", GameKernel.Instance.GetWholeScore());
        MissionManager.Instance.MissionCheck("2002", GameKernel.Instance.GetWholeHit());
        MissionManager.Instance.MissionCheck("2020", GameKernel.Instance.GetWholeHit());
        MissionManager.Instance.MissionCheck("2013", GameKernel.Instance.GetWholeMiss());
        MissionManager.Instance.MissionCheck("2023", GameKernel.Instance.GetWholeMiss());
        MissionManager.Instance.MissionCheck("2038", GameKernel.Instance.GetWholeMiss());
        MissionManager.Instance.MissionCheck("2050", GameKernel.Instance.GetWholePerfect());
        MissionManager.Instance.MissionCheck("2016", GameKernel.Instance.GetWholePerfect());
        MissionManager.Instance.MissionCheck("2039", GameKernel.Instance.GetWholePerfect());
        MissionManager.Instance.MissionCheck("2027", GameKernel.Instance.GetWholePerfect());
        MissionManager.Instance.MissionCheck("2018", GameKernel.Instance.GetWholeCombo());
        MissionManager.Instance.MissionCheck("2029", GameKernel.Instance.GetWholeCombo());
        MissionManager.Instance.MissionCheck("2041", GameKernel.Instance.GetWholeCombo());
        MissionManager.Instance.MissionCheck("2017", GameKernel.Instance.GetWholeJumpOver());
        MissionManager.Instance.MissionCheck("2028", GameKernel.Instance.GetWholeJumpOver());
        MissionManager.Instance.MissionCheck("2040", GameKernel.Instance.GetWholeJumpOver());
    }

    private void OnUpdateSongUserComplete()
    {
        Debug.Log("OnUpdateSongUserComplete>>> 更新玩家个人关卡歌曲信息完成");
    }

    /// <summary>
    /// Clears GameKernel before StageBattleComponent.Exit loads MainUIScene, so the next stage
    /// starts from empty tallies.
    /// </summary>
    public void OnContuniteBtn(GameObject go)
    {
        Debug.Log("has activate OnContuniteBtn");
        GameKernel.Instance.InitGameKernel();
        StageBattleComponent.Instance.Exit("MainUIScene");
    }

    /// <summary>
    /// OnUpdateUserInfo is called with the negative GamePhysicalCount and returns whether the
    /// update went through. The stage re-enters only on true; otherwise popup 1 is shown.
    /// GameKernel is reset on both paths, after ReEnter on the success path.
    /// </summary>
    public void OnAgainBtn(GameObject go)
    {
        //扣除体力
        if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, -GameGlobal.GamePhysicalCount))
        {

            //重新进入游戏
            StageBattleComponent.Instance.ReEnter();
        }
        else
        {

            PopupInfo.Instance.PopupInfoShow(1, "1", string.Empty, string.Empty);
        }

        GameKernel.Instance.InitGameKernel();
    }

    private void ActiveRank()
    {
        if (mRank != null)
        {
            mRank.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Every Set* number method takes the same three steps on the shared OperationTools instance:
    /// clear its list, add the value as a string with the target label passed by ref, then mark the
    /// begin time.
    /// </summary>
    public void SetScore(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mScore);
        OperationTools.g_Instan.SetBeginTime();
    }

    /// <summary>
    /// Hides every entry in LevelGoList, then shows the one whose name equals the rank string. If
    /// no name matches, all stay hidden; a null rank throws on the first Equals.
    /// </summary>
    public void SetRank(string _value)
    {

        foreach (GameObject go in LevelGoList)
        {

            go.SetActive(false);

            if (_value.Equals(go.name))
            {

                go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Gold label, called from SetInfoData in Free mode only.
    /// </summary>
    public void SetGold(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mMoney);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetMaxCombo(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mCombo);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetMaxPerfectCombo(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mMaxperfectCombo);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetPerfect(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mPerfect);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetGreat(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mGreat);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetBad(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mBad);
        OperationTools.g_Instan.SetBeginTime();
    }

    public void SetMiss(int _value)
    {
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_value.ToString(), null, ref mMiss);
        OperationTools.g_Instan.SetBeginTime();
    }

    /// <summary>
    /// In Free mode the only extra work is the reward draw and its display.
    /// </summary>
    private void SetFreeInfo()
    {

        //随机产生奖励物品
        GetAwardItemByFree();
    }

    /// <summary>
    /// Submits this run's score for the current fight slot through
    /// FightSongManager.OccupyFightSong, whose result arrives later in OnOccupyComplete; the panel
    /// is filled at once and does not wait for that result.
    /// </summary>
    private void SetOccupyInfo()
    {

        if (StageBattleComponent.Instance.stageMode != StageMode.Occupy)
            return;

        // The child paths are fixed. A renamed child makes Find return null, and GetComponent then
        // throws.
        UILabel fightid = occupyInfoGo.transform.Find("dance/danceId").GetComponent<UILabel>();
        UILabel score = occupyInfoGo.transform.Find("occupyScore").GetComponent<UILabel>();
        UILabel goodsCount = occupyInfoGo.transform.Find("awardCount").GetComponent<UILabel>();
        UISprite goodsIcon = occupyInfoGo.transform.Find("awardIcon/Icon").GetComponent<UISprite>();

        int currentId = StageBattleComponent.Instance.currentFightId;
        FightSongInfoLocal chooseLocal = FightSongManager.Instance.GetFightSongLocal(currentId);
        FightSongInfo chooseFightSong = FightSongManager.Instance.GetFightSong(currentId);

        int finalScore = GameKernel.Instance.GetWholeScore();

        FightSongManager.Instance.OccupyFightSong(currentId, finalScore, OnOccupyComplete);

        // The current fight id must have a local entry, because chooseLocal is read directly for
        // the award count and icon.
        int countAward = chooseLocal.goodsCountByTime;
        int occupyScore = 0;
        string iconName = chooseLocal.goodsIcon;

        // The displayed score is the current record from chooseFightSong when one exists,
        // otherwise the local passScore; it is not this run's score.
        if (chooseFightSong != null)
        {
            occupyScore = chooseFightSong.score;
        }
        else
        {
            occupyScore = chooseLocal.passScore;
        }

        Debug.Log("SetOccupyInfo>>id:" + currentId + ",occupyScore:" + occupyScore + ",icon:" + iconName);

        fightid.text = currentId.ToString();
        score.text = occupyScore.ToString();
        goodsCount.text = countAward.ToString();
        goodsIcon.spriteName = iconName;
    }

    /// <summary>
    /// Callback from OccupyFightSong; it only logs whether the slot was taken and changes no UI.
    /// </summary>
    private void OnOccupyComplete(bool isSuccess)
    {
        Debug.Log("OnOccupyComplete>>后端判断抢占是否成功回调：" + isSuccess);
        if (isSuccess)
        {
            Debug.Log("斗歌位置抢占成功:" + StageBattleComponent.Instance.currentFightId);
        }
        else
        {
            Debug.Log("斗歌位置抢占失败:" + StageBattleComponent.Instance.currentFightId);
        }
    }

    /// <summary>
    /// Grants the stage's prestige, calls PassFightSong, fills the pass panel and rolls for one
    /// possible item. The prestige and PassFightSong calls run before any child lookup, so they
    /// stay applied even if a path below fails.
    /// </summary>
    private void SetPassInfo()
    {

        if (StageBattleComponent.Instance.stageMode != StageMode.Pass)
            return;

        Debug.Log("SetPassInfo 1 >>>通过成功 start");

        int currentId = StageBattleComponent.Instance.currentFightId;
        FightSongInfoLocal chooseLocal = FightSongManager.Instance.GetFightSongLocal(currentId);

        //增加声望
        int prestige = chooseLocal.getPrestige;
        LoginManager.Instance.OnUpdateUserInfo(UserInfoType.prestige, prestige);

        //解锁下一首
        FightSongManager.Instance.PassFightSong(StageBattleComponent.Instance.currentFightId);

        //显示声望信息
        UILabel pretigeLabel = passInfoGo.transform.Find("Award/prestigeLabel").GetComponent<UILabel>();
        UILabel scoreLabel = passInfoGo.transform.Find("targetScore").GetComponent<UILabel>();
        Transform awardGoods = passInfoGo.transform.Find("Award/awardGoods/awardItem");
        UILabel goodsCountLabel = passInfoGo.transform.Find("Award/awardGoods/awardItem/count").GetComponent<UILabel>();
        UISprite goodsIconSprite = passInfoGo.transform.Find("Award/awardGoods/awardItem/icon").GetComponent<UISprite>();

        pretigeLabel.text = chooseLocal.getPrestige.ToString();
        scoreLabel.text = chooseLocal.passScore.ToString();

        Debug.Log("SetPassInfo 2>>> 随机产生奖励物品");
        //随机产生奖励物品
        int goodsId = GetAwardItemByPass(chooseLocal);
        // 0 is the "no item" result from GetAwardItemByPass. Any other id must exist in
        // InventoryManager.InventoryItems, and its Grade must be a valid index into
        // ConstUtilities.GradesLittle. The item is added to the backpack with a count of 1.
        if (goodsId != 0)
        {

            awardGoods.gameObject.SetActive(true);

            //更新物品icon
            InventoryItem inventoryModel = InventoryManager.InventoryItems[goodsId];
            goodsIconSprite.spriteName = inventoryModel.IconImg;
            UISprite goodsBgSprite = passInfoGo.transform.Find("Award/awardGoods/awardItem/bg").GetComponent<UISprite>();

            string bgpref = ConstUtilities.GradesLittle[inventoryModel.Grade];
            goodsBgSprite.spriteName = bgpref;

            Debug.Log("SetPassInfo 3>>> 添加随机产生奖励物品到背包中：" + goodsId + "," + inventoryModel.Name);

            //奖品添加到玩家背包 
            BackpackInfoMangager.Instance.UpdateBackpack(goodsId, 1);
        }
        else
        {
            awardGoods.gameObject.SetActive(false);
        }

        Debug.Log("SetPassInfo 5 >>>通过成功 end");
    }

    /// <summary>
    /// Runs three separate weighted draws for the final rank (a key, a box and a song drop item),
    /// then instantiates an award icon for each one won. Each draw is a list of (id, probability)
    /// pairs ending with id 0 for "nothing", and every win is stored immediately, before anything
    /// is displayed.
    /// </summary>
    private void GetAwardItemByFree()
    {
        //奖品列表
        List<InventoryItem> itemGradeList = new List<InventoryItem>();

        string rank = GameKernel.Instance.GetFinalRank();//评级结果

        Debug.Log("GetAwardItemByFree 1>>>获取自由模式产出奖励 result:" + rank);

        //根据评级概率计算钥匙是否产出
        Debug.Log("GetAwardItemByFree 2>>>钥匙产出计算");

        // Key weights are percentages from the Loot_Base row named by the rank, one column per key
        // id; int.Parse throws on a non-numeric cell.
        int keyId = 0;

        //从C表中获取钥匙，宝箱配置概率
        int copperKeyWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "301001").ToString());
        int silverKeyWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "301002").ToString());
        int goldKeyWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "301003").ToString());

        //概率计算
        double copperKeyRate = copperKeyWeight / 100.0;
        double silverKeyRate = silverKeyWeight / 100.0;
        double goldKeyRate = goldKeyWeight / 100.0;
        // Whatever the three keys leave becomes the chance of no key. Example: weights 10, 5 and 1
        // give 0.10, 0.05 and 0.01, leaving 0.84 for none. Weights totalling more than 100 make
        // this negative.
        double noKeyItemRate = 1.0 - copperKeyRate - silverKeyRate - goldKeyRate;

        Debug.Log("GetAwardItemByFree 3>>>钥匙概率 copperKeyRate:" + copperKeyRate + ",silverKeyRate:" + silverKeyRate + ",goldKeyRate:" + goldKeyRate);

        List<KeyValuePair<int, double>> lootKeyList = new List<KeyValuePair<int, double>>();
        lootKeyList.Add(new KeyValuePair<int, double>(301001, copperKeyRate));
        lootKeyList.Add(new KeyValuePair<int, double>(301002, silverKeyRate));
        lootKeyList.Add(new KeyValuePair<int, double>(301003, goldKeyRate));
        lootKeyList.Add(new KeyValuePair<int, double>(0, noKeyItemRate));

        long rawBaseNumbkey = 0;
        double[] rawProbArraykey = new double[lootKeyList.Count];
        int indexLootkey = 0;
        foreach (KeyValuePair<int, double> pair in lootKeyList)
        {
            rawProbArraykey[indexLootkey] = pair.Value;
            indexLootkey++;
        }

        // Util.GetBaseNumber turns the probabilities into an integer range, so the draw can
        // compare against a whole random number.
        rawBaseNumbkey = Util.GetBaseNumber(rawProbArraykey);//计算基数

        double lootKeyrates = 0.0;
        foreach (KeyValuePair<int, double> pair in lootKeyList)
        {
            lootKeyrates = lootKeyrates + pair.Value;
        }

        // A low total only logs; the draw still runs.
        if (lootKeyrates < 0.99999)
        {
            Debug.Log("GetAwardItemByFree 4>>>奖品概率设置错误！" + lootKeyrates);
        }

        System.Random randomkey = new System.Random();

        // Roulette pick: walk the list adding probability × base, and stop at the first cumulative
        // value the random number does not exceed. Example: with a base of 100, the weights above
        // give thresholds 10, 15, 16 and 100, so a draw of 12 picks 301002. A draw above every
        // threshold leaves keyId at 0.
        long randomNumkey = Util.GetRandomNumber(randomkey, 1L, rawBaseNumbkey);

        double awardRateskey = 0.0;
        for (int i = 0; i < lootKeyList.Count; i++)
        {
            awardRateskey += lootKeyList[i].Value * rawBaseNumbkey;
            if (randomNumkey <= awardRateskey)
            {
                keyId = lootKeyList[i].Key;
                break;
            }
        }

        if (keyId != 0)
        {
            // The key is written to the backpack even if InventoryItems returns null for it; only
            // the display list skips nulls.
            InventoryItem itemKey = InventoryManager.InventoryItems[keyId];
            if (itemKey != null) { itemGradeList.Add(itemKey); }
            //添加奖励物品到背包
            BackpackInfoMangager.Instance.UpdateBackpack(keyId, 1);
            Debug.Log("GetAwardItemByFree 5>>获得钥匙:" + keyId);
        }
        else
        {
            Debug.Log("没有获得钥匙");
        }

        Debug.Log("GetAwardItemByFree 6>>>宝箱产出计算");
        //根据评级概率计算宝箱是否产出

        int boxId = 0;

        // The box draw mirrors the key draw using columns 303001–303003, and a won box goes to
        // BoxInfoManager rather than the backpack.
        int copperBoxWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "303001").ToString());
        int silverBoxWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "303002").ToString());
        int goldBoxWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "303003").ToString());

        //概率计算
        double copperBoxRate = copperBoxWeight / 100.0;
        double silverBoxRate = silverBoxWeight / 100.0;
        double goldBoxRate = goldBoxWeight / 100.0;
        double noBoxItemRate = 1.0 - copperBoxRate - silverBoxRate - goldBoxRate;

        Debug.Log("GetAwardItemByFree 7>>宝箱概率 copperBoxRate:" + copperBoxRate + ",silverBoxRate:" + silverBoxRate + ",goldBoxRate:" + goldBoxRate);

        List<KeyValuePair<int, double>> lootBoxList = new List<KeyValuePair<int, double>>();
        lootBoxList.Add(new KeyValuePair<int, double>(303001, copperBoxRate));
        lootBoxList.Add(new KeyValuePair<int, double>(303002, silverBoxRate));
        lootBoxList.Add(new KeyValuePair<int, double>(303003, goldBoxRate));
        lootBoxList.Add(new KeyValuePair<int, double>(0, noBoxItemRate));

        long rawBaseNumbbox = 0;
        double[] rawProbArraybox = new double[lootBoxList.Count];
        int indexLootbox = 0;
        foreach (KeyValuePair<int, double> pair in lootBoxList)
        {
            rawProbArraybox[indexLootbox] = pair.Value;
            indexLootbox++;
        }

        rawBaseNumbbox = Util.GetBaseNumber(rawProbArraybox);//计算基数

        double lootBoxrates = 0.0;
        foreach (KeyValuePair<int, double> pair in lootBoxList)
        {
            lootBoxrates = lootBoxrates + pair.Value;
        }

        if (lootBoxrates < 0.99999)
        {
            Debug.Log("GetAwardItemByFree 8>>>奖品概率设置错误！" + lootBoxrates);
        }

        System.Random randombox = new System.Random();

        long randomNumbox = Util.GetRandomNumber(randombox, 1L, rawBaseNumbbox);

        double awardRatesbox = 0.0;

        foreach (KeyValuePair<int, double> pair in lootBoxList)
        {

            awardRatesbox += pair.Value * rawBaseNumbbox;

            if (randomNumbox <= awardRatesbox)
            {
                boxId = pair.Key;
                break;
            }
        }

        if (boxId != 0)
        {
            InventoryItem itemBox = InventoryManager.InventoryItems[boxId];
            if (itemBox != null) { itemGradeList.Add(itemBox); }

            //添加宝箱到玩家的宝箱列表
            BoxInfoManager.Instance.AddBoxById(boxId, 1);
            Debug.Log("GetAwardItemByFree 9>>>获得宝箱:" + boxId);
        }
        else
        {
            Debug.Log("没有获得宝箱");
        }

        Debug.Log("GetAwardItemByFree 10>>>道具产出");

        //从歌曲玩家信息表获取道具，宝箱配置概率
        int prop = 0;
        //道具产出

        SongUserInfo sonUser = SongManager.Instance.GetSongUserInfo(SongManager.levelId);


        // The two drop ids come from the player's saved record for SongManager.levelId, while
        // their chances come from the DropItem1 and DropItem2 columns of the rank row. A drop id
        // of 0 acts as "nothing", because a prop of 0 is skipped below.
        int prop1 = sonUser.dropItem1;
        int prop2 = sonUser.dropItem2;


        int prop1Weight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "DropItem1").ToString());
        int propwWeight = int.Parse(ConfigPool.Instance.GetConfigValue("Loot_Base", rank, "DropItem2").ToString());

        //概率计算
        double prop1Rate = prop1Weight / 100.0;
        double prop2Rate = propwWeight / 100.0;
        double noProp = 1.0 - prop1Rate - prop2Rate;

        List<KeyValuePair<int, double>> lootPropList = new List<KeyValuePair<int, double>>();
        lootPropList.Add(new KeyValuePair<int, double>(prop1, prop1Rate));
        lootPropList.Add(new KeyValuePair<int, double>(prop2, prop2Rate));
        lootPropList.Add(new KeyValuePair<int, double>(0, noProp));

        Debug.Log("GetAwardItemByFree >>>道具概率 prop1Rate:" + prop1Rate + ",prop2Rate:" + prop2Rate);

        long rawBaseNumbprop = 0;
        double[] rawProbArrayprop = new double[lootPropList.Count];
        int indexprop = 0;
        foreach (KeyValuePair<int, double> pair in lootPropList)
        {
            rawProbArrayprop[indexprop] = pair.Value;
            indexprop++;
        }

        rawBaseNumbprop = Util.GetBaseNumber(rawProbArrayprop);//计算基数

        double lootProprates = 0.0;
        foreach (KeyValuePair<int, double> pair in lootPropList)
        {
            lootProprates = lootProprates + pair.Value;
        }

        if (lootProprates < 0.99999)
        {
            Debug.Log("GetAwardItemByFree 11>>>奖品概率设置错误！" + lootProprates);
        }

        System.Random randomprop = new System.Random();

        long randomNumprop = Util.GetRandomNumber(randomprop, 1L, rawBaseNumbprop);

        double awardRatesprop = 0.0;

        foreach (KeyValuePair<int, double> pair in lootPropList)
        {

            // Here the cumulative threshold stays a double, unlike the int sum in
            // GetAwardItemByPass.
            awardRatesprop += pair.Value * rawBaseNumbprop;

            if (randomNumprop <= awardRatesprop)
            {
                prop = pair.Key;
                break;
            }
        }


        if (prop != 0)
        {
            InventoryItem itemProp = InventoryManager.InventoryItems[prop];
            if (itemProp != null) { itemGradeList.Add(itemProp); }
            BackpackInfoMangager.Instance.UpdateBackpack(prop, 1);
            Debug.Log("GetAwardItemByFree 12>>获得道具:" + prop);
        }
        else
        {
            Debug.Log("GetAwardItemByFree >>没有获得道具");
        }

        //////////道具产出 end

        Debug.Log("GetAwardItemByFree 13>>实例化奖励物品:");
        //显示奖励物品
        GameObject go = Resources.Load("Prefabs/ui/award") as GameObject;
        //容器
        Transform awardSlot = transform.Find("Info/NormalInfo/AwardList/awardGrid");
        // awardSlot sits under Info/NormalInfo. If it is missing, the rewards stay granted but
        // nothing is shown; otherwise the award prefab loaded just above is cloned once per won
        // item.
        if (awardSlot != null)
        {
            UIGrid awardGrid = awardSlot.GetComponent<UIGrid>();
            foreach (InventoryItem item in itemGradeList)
            {
                GameObject itemGO = GameObject.Instantiate(go);
                if (itemGO != null)
                {
                    // The clone is parented first, and its local position and scale are then
                    // reset, so it matches the grid's space before Reposition lays it out.
                    itemGO.transform.SetParent(awardSlot);
                    itemGO.transform.localPosition = Vector3.zero;
                    itemGO.transform.localScale = Vector3.one;
                    // Clones are named after their icon, so two items with the same icon share a
                    // name.
                    itemGO.name = item.IconImg;
                    UISprite iconSprite = itemGO.transform.Find("icon").GetComponent<UISprite>();
                    iconSprite.spriteName = item.IconImg;

                    UISprite bgSprite = itemGO.transform.Find("bg").GetComponent<UISprite>();
                    string bgpref = ConstUtilities.GradesLittle[item.Grade];
                    bgSprite.spriteName = bgpref;

                    // The grid is laid out again after every added clone.
                    awardGrid.repositionNow = true;

                    awardGrid.Reposition();

                    Debug.Log("GetAwardItemByFree 14>>获得物品：" + item.Id + "," + item.IconImg);
                }
            }
        }

    }

    /// <summary>
    /// Rolls at most one item from a Pass entry's three item ids and percentage weights, returning
    /// the id, or 0 for no item; a null entry returns 0 at once. The starting ids and 5/5/5 weights
    /// are replaced by the entry's values before use.
    /// </summary>
    private int GetAwardItemByPass(FightSongInfoLocal infolocal = null)
    {

        if (infolocal == null)
            return 0;

        Debug.Log("GetAwardItemByPass 1>>>通关概率产出奖品");

        int N1 = 502011;
        int N2 = 502012;
        int N3 = 502013;

        int W1 = 5;
        int W2 = 5;
        int W3 = 5;

        if (infolocal != null)
        {
            N1 = infolocal.itemId1;
            N2 = infolocal.itemId2;
            N3 = infolocal.itemId3;

            W1 = infolocal.weight1;
            W2 = infolocal.weight2;
            W3 = infolocal.weight3;
        }

        //概率计算
        double rate1 = W1 / 100.0;
        double rate2 = W2 / 100.0;
        double rate3 = W3 / 100.0;
        // Example: weights 5, 5 and 5 give 0.05 each, leaving 0.85 for nothing.
        double rate0 = 1.0 - rate1 - rate2 - rate3;

        List<KeyValuePair<int, double>> lootList = new List<KeyValuePair<int, double>>();
        lootList.Add(new KeyValuePair<int, double>(N1, rate1));
        lootList.Add(new KeyValuePair<int, double>(N2, rate2));
        lootList.Add(new KeyValuePair<int, double>(N3, rate3));
        lootList.Add(new KeyValuePair<int, double>(0, rate0));

        // 生成概率数组  
        long rawBaseNumb = 0;
        double[] rawProbArray = new double[lootList.Count];
        int index = 0;
        foreach (KeyValuePair<int, double> pair in lootList)
        {
            rawProbArray[index] = pair.Value;
            index++;
        }

        rawBaseNumb = Util.GetBaseNumber(rawProbArray);//计算基数

        double rates = 0.0;
        foreach (KeyValuePair<int, double> pair in lootList)
        {
            rates = rates + pair.Value;
        }

        // Logs only when the total is 0.999 or less; the draw still proceeds.
        if (rates <= 0.999)
        {
            Debug.Log("奖品概率设置错误！" + rates);
        }

        System.Random randomp = new System.Random();

        int getitem = 0;
        long randomNump = Util.GetRandomNumber(randomp, 1L, rawBaseNumb);

        // Unlike the Free-mode draws, this sum is an int and each product is truncated before it
        // is added, so the last threshold can land just under the base, and a draw above it
        // returns 0. Example: with a base of 100 the thresholds are 5, 10, 15 and about 100, and a
        // draw of 7 returns itemId2.
        int awardRates = 0;
        for (int i = 0; i < lootList.Count; i++)
        {
            awardRates += (int)(lootList[i].Value * rawBaseNumb);
            if (randomNump <= awardRates)
            {
                getitem = lootList[i].Key;
                break;
            }
        }

        Debug.Log("GetAwardItemByPass 2>>>通关概率产出奖品:" + getitem);

        return getitem;
    }

    /// <summary>
    /// Loads the three star conditions from FreemodeEasy_Base (or FreemodeHard_Base for any other
    /// difficulty) at row BattleID and writes their texts into the star labels. Condition_Base
    /// gives one text per type: type 0 uses it unchanged, other types replace "$1" with the
    /// threshold, and type 1 first turns the threshold into a rank letter. Example: type 1 with
    /// value 4 shows "S".
    /// </summary>
    private void InitStarInfoPanel()
    {

        Debug.Log("InitStarInfoPanel >>> 歌曲评级");

        string TableName = (SongManager.difficultyType == DifficultyType.Easy) ? "FreemodeEasy_Base" : "FreemodeHard_Base";

        SongID = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "ID").ToString());
        StarLevel1Type = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Condition1").ToString());
        StarLevel2Type = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Condition2").ToString());
        StarLevel3Type = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Condition3").ToString());
        StarLevel1Value = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Value1").ToString());
        StarLevel2Value = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Value2").ToString());
        StarLevel3Value = int.Parse(ConfigPool.Instance.GetConfigValue(TableName, BattleID, "Value3").ToString());

        TableName = "Condition_Base";
        string temp = string.Empty;

        temp = (StarLevel1Type == 1) ? GetLevelByNumber(StarLevel1Value) : StarLevel1Value.ToString();
        string conditionText = ConfigPool.Instance.GetConfigValue("Condition_Base", StarLevel1Type.ToString(), "Text").ToString();
        StarLevel1Label.text = (StarLevel1Type == 0) ? conditionText : conditionText.Replace("$1", temp);

        temp = (StarLevel2Type == 1) ? GetLevelByNumber(StarLevel2Value) : StarLevel2Value.ToString();
        conditionText = ConfigPool.Instance.GetConfigValue("Condition_Base", StarLevel2Type.ToString(), "Text").ToString();
        StarLevel2Label.text = (StarLevel2Type == 0) ? conditionText : conditionText.Replace("$1", temp);

        temp = (StarLevel3Type == 1) ? GetLevelByNumber(StarLevel3Value) : StarLevel3Value.ToString();
        conditionText = ConfigPool.Instance.GetConfigValue("Condition_Base", StarLevel3Type.ToString(), "Text").ToString();
        StarLevel3Label.text = (StarLevel3Type == 0) ? conditionText : conditionText.Replace("$1", temp);
    }

    /// <summary>
    /// Maps thresholds 1–6 to C through SSS for display, and anything else to "C". This scale sits
    /// one step below GetRankLevel's, which CheckStarMissionState makes up for with +1.
    /// </summary>
    private string GetLevelByNumber(int num)
    {

        switch (num)
        {
            case 1:
                return "C";
            case 2:
                return "B";
            case 3:
                return "A";
            case 4:
                return "S";
            case 5:
                return "SS";
            case 6:
                return "SSS";
            default:
                return "C";
        }
    }

    private void SetStarLevel()
    {

        Debug.Log("SetStarLevel >>> 设置星星数动画");
        StartCoroutine(ShowStarLevel());
    }

    /// <summary>
    /// Reveals earned stars 0.5 seconds apart; a star that is already active is left alone, and
    /// unearned stars stay hidden.
    /// </summary>
    IEnumerator ShowStarLevel()
    {
        Debug.Log("ShowStarLevel 1>>> 协程显示动画");

        // The stars earned as SetInfoData recorded them: the tally (RechargePanel2) clears the
        // score and the max combo once it starts.
        yield return new WaitForSeconds(0.5f);
        if (Star1State && StarSprite1Object.activeSelf == false)
        {
            StarSprite1Object.SetActive(true);
            Debug.Log("ShowStarLevel 2>>> 显示星星 1");
        }

        yield return new WaitForSeconds(0.5f);
        if (Star2State && StarSprite2Object.activeSelf == false)
        {
            StarSprite2Object.SetActive(true);
            Debug.Log("ShowStarLevel 3>>> 显示星星 2");
        }

        yield return new WaitForSeconds(0.5f);
        if (Star3State && StarSprite3Object.activeSelf == false)
        {
            StarSprite3Object.SetActive(true);
            Debug.Log("ShowStarLevel 4>>> 显示星星 3");
        }
    }

    /// <summary>
    /// Decides one star by comparing its condition type and threshold with GameKernel's totals.
    /// Type 1 compares rank levels: threshold 4 (shown as "S") needs a level of at least 5, so S,
    /// SS or SSS pass and A (level 4) fails. Types 2–5 are minimums on score, max combo, max
    /// perfect combo and perfect count; type 6 sums the great, perfect and jump-over counts.
    /// Unknown types fail.
    /// </summary>
    private bool CheckStarMissionState(int missionType, int missionValue, int starid)
    {

        switch (missionType)
        {

            case 0:
                return true;
            case 1:
                return GetRankLevel(GameKernel.Instance.GetFinalRank()) >= missionValue + 1;
            case 2:
                return GameKernel.Instance.GetWholeScore() >= missionValue;
            case 3:
                return GameKernel.Instance.GetMaxCombo() >= missionValue;
            case 4:
                return GameKernel.Instance.GetMaxPerfectCombo() >= missionValue;
            case 5:
                return GameKernel.Instance.GetWholePerfect() >= missionValue;
            case 6:
                return (GameKernel.Instance.GetWholeGreat() + GameKernel.Instance.GetWholePerfect() + GameKernel.Instance.GetWholeJumpOver()) >= missionValue;
            default:
                return false;
        }
    }

    /// <summary>
    /// Orders the rank strings from "-1" at 1 up to "SSS" at 7; any other string gives 0.
    /// </summary>
    private int GetRankLevel(string str)
    {

        switch (str)
        {

            case "-1":
                return 1;
            case "C":
                return 2;
            case "B":
                return 3;
            case "A":
                return 4;
            case "S":
                return 5;
            case "SS":
                return 6;
            case "SSS":
                return 7;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Entry point for the result sequence. The finish callback is attached before PlayForward so
    /// it cannot be missed, and SetInfoData runs in between so the star states are ready before the
    /// chain reaches ShowStarLevel. The order is info tween, then OnShowInfoDelFinish (rank tween
    /// and ShowBlack), then OnShowLevelDelDelFinish, then SetStarLevel.
    /// </summary>
    public void ShowSuccessInfo()
    {

        tweenInfo.gameObject.SetActive(true);
        tweenInfo.AddOnFinished(showInfoDel);
        SetInfoData();
        tweenInfo.PlayForward();
    }

    private void OnShowInfoDelFinish()
    {

        Debug.LogError("OnShowInfoDelFinish 1>>>显示基本Info动画完成");
        // Removing the callback keeps it from firing again if tweenInfo is replayed.
        tweenInfo.RemoveOnFinished(showInfoDel);

        tweenLevelBg.gameObject.SetActive(true);
        tweenLevel.gameObject.SetActive(true);
        tweenLevel.AddOnFinished(showLevelDel);

        Debug.Log("OnShowInfoDelFinish 2>>>播放评级sss显示动画");
        tweenLevel.PlayForward();

        // The gift pop-up decision is made while the rank tween is still playing, not after it.
        ShowBlack();
    }

    private void OnShowLevelDelDelFinish()
    {

        Debug.Log("OnShowLevelDelDelFinish>>> 显示评级sss动画完成");
        // The level callback is removed for the same reason before the stars start.
        tweenLevel.RemoveOnFinished(showLevelDel);
        SetStarLevel();
    }

    /// <summary>
    /// Shows the channel gift pop-up only when the channel allows it and a weighted roll on
    /// payPoint3 succeeds. When shown, it wires the buttons, picks fee label 1 or 2 by showPos,
    /// applies the channel color, and starts with GiftPop hidden so the mask button has to open it.
    /// </summary>
    private void ShowBlack()
    {
        Debug.LogError("ShowBlack ");

        int showRatio = ChannelManager.Instance.currentChannelInfo.payPoint3;
        // Util.GetResultByWeight turns the channel's weight into a yes/no roll, so the pop-up
        // appears only on some runs.
        bool bShow = AlvadexTool.Util.GetResultByWeight(showRatio);

        if (ChannelManager.Instance.IsEnableBlackApk() && bShow)
        {
            Debug.LogError("ShowBlack 111");
            if (blackApkGo != null)
            {
                blackApkGo.SetActive(true);
                blackMaskBtn = blackApkGo.transform.Find("maskBtn").GetComponent<UIButton>();
                blackGiftPop = blackApkGo.transform.Find("GiftPop").gameObject;

                //如果礼包弹出框应经存在
                if (blackGiftPop != null)
                {
                    blackCloseBtn = blackGiftPop.transform.Find("closeBtn").GetComponent<UIButton>();
                    blackFeeLabel1 = blackGiftPop.transform.Find("feeLabel1").GetComponent<UILabel>();
                    blackFeeLabel2 = blackGiftPop.transform.Find("feeLabel2").GetComponent<UILabel>();
                    blackGiftGetBtn = blackGiftPop.transform.Find("giftGetBtn").GetComponent<UIButton>();

                    // EventDelegate.Add appends to the button's onClick list.
                    EventDelegate.Add(blackGiftGetBtn.onClick, OnBlackGiftGetBtnClick);

                    // showPos 1 uses feeLabel1; any other value uses feeLabel2, and the label not
                    // chosen is hidden.
                    if (ChannelManager.Instance.currentChannelInfo.showPos == 1)
                    {
                        blackFeeLabel = blackFeeLabel1;
                        blackFeeLabel2.gameObject.SetActive(false);
                    }
                    else
                    {
                        blackFeeLabel = blackFeeLabel2;
                        blackFeeLabel1.gameObject.SetActive(false);
                    }

                    //资费说明颜色
                    if (blackFeeLabel != null)
                    {
                        blackFeeLabel.color = ChannelManager.Instance.GetBlackApkColor();
                    }

                    if (blackCloseBtn != null)
                    {
                        UILabel btnTx = blackCloseBtn.transform.Find("Label").GetComponent<UILabel>();
                        Color tempColor = new Color(btnTx.color.r, btnTx.color.g, btnTx.color.b, 1.0f);
                    }


                    //隐藏黑包礼包面板
                    blackGiftPop.SetActive(false);

                    Debug.LogError("set gift pop");
                }

                EventDelegate.Add(blackCloseBtn.onClick, OnBlackCloseBtnClick);
                EventDelegate.Add(blackMaskBtn.onClick, OnBlackMaskBtnClick);

                // The close button's label takes the channel color in full, alpha included.
                if (blackCloseBtn != null)
                {
                    UILabel btnTx = blackCloseBtn.transform.Find("Label").GetComponent<UILabel>();
                    Color tempColor = ChannelManager.Instance.GetBlackApkColor();
                    Color finalColor = new Color(btnTx.color.r, btnTx.color.g, btnTx.color.b, tempColor.a);
                    btnTx.color = tempColor;
                }
            }
        }
        else
        {
            Debug.LogError("ShowBlack 222");
            blackApkGo.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the whole pop-up root, gift panel included; both pay callbacks also finish here.
    /// </summary>
    public void OnBlackCloseBtnClick()
    {
        //隐藏黑包礼包面板
        if (blackApkGo != null)
        {
            blackApkGo.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the gift panel that ShowBlack hid.
    /// </summary>
    public void OnBlackMaskBtnClick()
    {
        Debug.LogError("OnBlackMaskBtnClick");
        if (blackGiftPop != null)
        {
            blackGiftPop.SetActive(true);
        }
    }

    /// <summary>
    /// Starts billing at index "010"; the outcome arrives through one of the two callbacks.
    /// </summary>
    public void OnBlackGiftGetBtnClick()
    {
        BillManager.Instance.BillingWithIndex("010", PayBlackApkSuccessCallback, OnPayBlackApkFailCallback);
    }

    /// <summary>
    /// Closes the whole pop-up, as the close button does.
    /// </summary>
    public void OnBlackGiftCloseBtnClick()
    {
        if (blackGiftPop != null)
        {
            blackApkGo.SetActive(false);
        }

        OnBlackCloseBtnClick();
    }

    /// <summary>
    /// Credits 60 diamonds through OnUpdateUserInfo, shows a confirmation and closes the pop-up.
    /// </summary>
    public void PayBlackApkSuccessCallback()
    {

        UserModel userModel = new UserModel();
        userModel.diamond = new BmobInt(LoginManager.Instance.userInfo.diamond + 60);
        LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, 60);
        PopupText._instance.InstanceText("成功购买60颗钻石");
        OnBlackCloseBtnClick();
    }

    /// <summary>
    /// On failure only a message is shown before the pop-up closes; no currency changes.
    /// </summary>
    public void OnPayBlackApkFailCallback()
    {
        PopupText._instance.InstanceText("购买失败");
        OnBlackCloseBtnClick();
    }
}
