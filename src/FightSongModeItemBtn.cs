/*
 * Drives the home-screen entry button for the arena mode and its output widget. Start, and then a
 * 120-second timer in Update, ask FightSongManager for the current user. UpdateInfo is the
 * callback: it caches that user, its local config and the counts behind the progress bar and
 * label. Clicking the output icon sends a claim for occupyID and swaps the "full" effect for a
 * short receive effect; AwardClear, as the claim callback, resets the bar and shows the amount.
 * Clicking the button itself switches to the mode popup and picks the map region from the cached
 * user's id.
 */
using UnityEngine;
using System.Collections;

public class FightSongModeItemBtn : MonoBehaviour {
    #region Variabks

    /// <summary>
    /// Seconds left until the next refresh. Update counts it down and resets it to 120 after each
    /// request, so user info reloads every two minutes after the request made in Start.
    /// </summary>
    private float timer = 120f;
    private UIButton thisBtn;

    /// <summary>
    /// 物品状态
    /// </summary>
    private GameObject fsState;

    private GameObject outGoodsInfo;
    private UISprite slideImage;
    private UILabel outGoodsNum;
    private UILabel outGoodsCount;
    private UIButton outGoodsBtn;
    private UISprite  outGoodsIcon;

    public GameObject jbCall;
    public GameObject jbReceive;
    public GameObject zsCall;
    public GameObject zsReceive;
    public GameObject swCall;
    public GameObject swReceive;
    private Transform effectPos;
    private GameObject nowEffect;

    private FightSongUserInfo myFsUserInfo;
    private FightSongInfoLocal myFSIl;
    private string goodsName;
    private int countAll;
    private float countFill;
    private int occupyID;

    #endregion

    #region Unity function

    private void Awake () {
        thisBtn = GetComponent<UIButton> ();
        fsState = transform.Find ("OutGoodsInfo/FightSongState").gameObject;
        outGoodsInfo = transform.Find ("OutGoodsInfo").gameObject;  
        slideImage = transform.Find ("OutGoodsInfo/SlideImageBg/SlideImage").GetComponent<UISprite> ();
        outGoodsNum = transform.Find ("OutGoodsInfo/OutGoodsNum").GetComponent<UILabel> ();
        outGoodsCount = transform.Find ("OutGoodsInfo/OutGoodsCount").GetComponent<UILabel> ();
        outGoodsBtn = transform.Find ("OutGoodsInfo/OutGoodsBtn").GetComponent<UIButton> ();
        outGoodsIcon = transform.Find ("OutGoodsInfo/OutGoodsBtn/OutGoodsIcon").GetComponent<UISprite> ();

        effectPos = transform.Find ("OutGoodsInfo/EffectPos");

        // NGUI resolves these delegates by method name, so renaming OnFightSongModeItemBtnClick or
        // OnOutGoodsIconBtnClick breaks the wiring without any compile error.
        EventDelegate ed1 = new EventDelegate (this, "OnFightSongModeItemBtnClick");
        thisBtn.onClick.Add (ed1);

        EventDelegate ed2 = new EventDelegate (this, "OnOutGoodsIconBtnClick");
        outGoodsBtn.onClick.Add (ed2);
    }

    private void Start () {
        FightSongManager.Instance.GetCurrentFightSongUser (UpdateInfo);

        outGoodsInfo.SetActive (false);
    }

    /// <summary>
    /// 守擂赛定时检测
    /// </summary>
    private void Update () {
        timer -= Time.deltaTime;
        if (timer <= 0) {
            Debug.Log(".......................................................有没有执行这里！...：");
            FightSongManager.Instance.GetCurrentFightSongUser (UpdateInfo);
            timer = 120f;
        }
    }

    #endregion

    #region EventFunction
    /// <summary>
    /// 守擂赛按钮,前往界面
    /// </summary>
    private void OnFightSongModeItemBtnClick () {
        UIManagers.Instance.CloseUI(UIType.ManiInterfaceUI);
        UIManagers.Instance.OpenUI(UIType.FightSongModePopup);
        MissionNoticePanel.Instance.UnActiveMissionNoticePanelObj();
        //释放谱面
        PlayerManager.isShow = false;
        JumpScenes.Bg.mainTexture = Resources.Load<Texture>("myNewAtlas/BackImage/RankDouGeBg");

        if(myFsUserInfo == null)
            return;

        //计算地图区域
        if(myFsUserInfo.isOccupy || myFsUserInfo.isRobbed){
            // Reached only when the user occupies or has been robbed. The id maps to a region in
            // fixed bands: 1–12 ChaoXian, 13–27 Hesiwornide, 28–42 HJX, and anything else, such as
            // 0 or 43, Rokot. For example, id 20 falls in the second band. Otherwise nowRegion is
            // left unchanged.
            int cardid = myFsUserInfo.id;
            if(cardid>0 && cardid<13){
                FightSongManager.nowRegion = (int) NowRegionType.ChaoXian;
            }else if(cardid>12 && cardid< 28)
            {
                FightSongManager.nowRegion = (int) NowRegionType.Hesiwornide;
            }else if(cardid>27 && cardid< 43)
            {
                FightSongManager.nowRegion = (int) NowRegionType.HJX;
            }else
                FightSongManager.nowRegion = (int) NowRegionType.Rokot;
        }
    }

    /// <summary>
    /// 更新主页UI
    /// </summary>
    /// <param name="info"></param>
    public void UpdateInfo (FightSongUserInfo info) {
        myFsUserInfo = info;

        if (info != null) {
            occupyID = info.id;
            myFSIl = FightSongManager.Instance.GetFightSongLocal (info.id);
            if (myFSIl == null) {
                Debug.LogError ("未找到对应信息，有误！！！");
            } else {
                countAll = myFSIl.goodsMostCount;
                //UIInfo
                outGoodsInfo.SetActive (true);
                // The "full" effect is spawned only when output equals the cap. Each refresh at
                // the cap replaces the previous one held in nowEffect.
                if(myFsUserInfo.awardCount == myFSIl.goodsMostCount){//最大
                    CallProduceEffect(myFSIl.goodsIcon);
                }
                countFill = myFsUserInfo.awardCount;
                // Example: awardCount 30 with goodsMostCount 60 gives fillAmount 0.5 and the label
                // "30/60".
                slideImage.fillAmount = countFill / countAll;
                outGoodsNum.text = info.id.ToString ();
                outGoodsCount.text = myFsUserInfo.awardCount + "/" + myFSIl.goodsMostCount;
                outGoodsIcon.spriteName = myFSIl.goodsIcon;
                // When both flags are true, the robbed check runs last and leaves the state marker
                // shown. When neither is true, the marker keeps its previous state.
                if(myFsUserInfo.isOccupy){//占领者图片
                    fsState.SetActive(false);
                }
                if(myFsUserInfo.isRobbed){
                    fsState.SetActive(true);
                }
            }
        } else {
            //隐藏
            if (outGoodsInfo != null) {
                outGoodsInfo.SetActive (false);
                Debug.Log ("没有找到当前的位置！");
            }
        }
    }

    /// <summary>
    /// 生产特效
    /// </summary>
    private void CallProduceEffect(string _goods){
        GameObject effectGo = null;
        int diff = 0;
        // The goods key picks the effect prefab and a vertical offset: 5 for "jinbi" and
        // "zuanshi", -10 for "shengwang". All of them spawn at x -255 under effectPos.
        switch(_goods){
            case "jinbi":
                effectGo = jbCall;
                diff = 5;
                break;
            case "zuanshi":
                effectGo = zsCall;
                diff = 5;
                break;
            case "shengwang":
                effectGo = swCall;
                diff = -10;
                break;
        }
        var effectItem =Instantiate(effectGo);
        effectItem.transform.parent = effectPos;
        effectItem.transform.localPosition = new Vector3(-255, diff, 0);
        effectItem.transform.localScale = Vector3.one;
        // The new effect is created before the old one is destroyed, and nowEffect then holds only
        // the latest, so repeated refreshes at the cap keep a single full effect.
        if(nowEffect!=null){
            Destroy(nowEffect);
        }
        nowEffect = effectItem;
    }
    /// <summary>
    /// 点击产出物
    /// </summary>
    private void OnOutGoodsIconBtnClick () {
        if(occupyID == 0)
            return;

        // The claim goes out with AwardClear as the callback. The receive effect below is started
        // right after, whatever the claim result, as long as myFSIl is set and countFill is
        // non-zero when it runs.
        FightSongManager.Instance.GetAwardById(occupyID,AwardClear);
        //销毁前一个产出特效
        if(nowEffect!=null){
            Destroy(nowEffect);
        }
        if(myFSIl!=null)
            ReceiveProduceEffect(myFSIl.goodsIcon);
    }

    /// <summary>
    /// 点击领取产出物
    /// </summary>
    private void ReceiveProduceEffect(string _goods){
        // With no output, no receive effect plays and goodsName is not updated; AwardClear also
        // skips its message in this case.
        if(countFill==0){
            return ;
        }
        goodsName = _goods;
        GameObject effectGo = null;
        switch(_goods){
            case "jinbi":
                effectGo = jbReceive;
                break;
            case "zuanshi":
                effectGo = zsReceive;
                break;
            case "shengwang":
                effectGo = swReceive;
                break;
        }
        // Unlike the full effect, this one is not tracked in nowEffect. It sits at (145, -5) under
        // effectPos, and DestoryEffect removes it after 1.5 seconds.
        var effectItem =Instantiate(effectGo);
        effectItem.transform.parent = effectPos;
        effectItem.transform.localPosition = new Vector3(145, -5, 0);
        effectItem.transform.localScale = Vector3.one;
        StartCoroutine(DestoryEffect(effectItem));
    }

    private IEnumerator DestoryEffect(GameObject _go){
        yield return new WaitForSeconds(1.5f);
        Destroy(_go);
    }

    private void AwardClear(){
        outGoodsCount.text = 0 +"/" + countAll;
        slideImage.fillAmount = 0;
        if(myFsUserInfo!=null && countFill!=0){
            // The amount shown is the awardCount cached at the last refresh, not a value taken
            // from the claim response.
            int _getAllCount = myFsUserInfo.awardCount;
            switch(goodsName){
                case "jinbi":
                    PopupText._instance.InstanceText("获得产出物：金币"+_getAllCount+"个");
                    break;
                case "zuanshi":
                    PopupText._instance.InstanceText("获得产出物：钻石"+_getAllCount+"个");
                    break;
                case "shengwang":
                    PopupText._instance.InstanceText("获得产出物：声望"+_getAllCount+"个");
                    break;
            }
            // Zeroing countFill stops later clicks from replaying the receive effect or the
            // message until UpdateInfo brings a new count.
            countFill = 0;
        }
    }

    #endregion
}
