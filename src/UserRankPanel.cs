/*
 * Shows the global player leaderboard: UIShow or ShowPanel masks the screen and chains two
 * RankManager requests, first for the player's own rank and then for the top list, whose
 * completion hands RankManager.Instance.userRankList to InitRankPanel. The first six rows are
 * authored children of the grid named rankItem1 to rankItem6; rows from the seventh on are
 * instantiated from a Resources prefab on the first show and refilled by child index on later
 * ones. A player ranked outside the list gets three extra rows appended below: an ellipsis, their
 * own row and another ellipsis. Their row is then found by the name rankItem plus rank, its
 * background is swapped for a highlight, and FindMyPosition sets the scroll bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家全球排行榜
/// </summary>
public class UserRankPanel : UIBaseMono
{
    public int rankCount = 100;

    /// <summary>
    /// Names the player's rows in InitRank; InitRankPanel names rows from myRankInfo.rank instead.
    /// </summary>
    public int myRank;

    //自己的排行信息
    private UserRankInfo myRankInfo;
    private UserRankInfo frontRankInfo;
    /// <summary>
    /// Supplies the labels of the row after the player's in InitRank.
    /// </summary>
    private UserRankInfo nextRankInfo;

    //排行榜列表父物体
    private GameObject userRank;
    private Transform userRankItemGrid;
    private Transform rank1, rank2, rank3, rank4, rank5, rank6;
    private GameObject rankItemPreb;
    private UIScrollBar scrollBar;

    private UISprite myPosTagSprite;
    private UIButton myPositionBtn;
    private UIButton showRankBtn;
    private UIButton closeBtn;

    private TweenPosition tweenPos;

    /// <summary>
    /// Replaced on each load by the manager's userRankList; indexes follow leaderboard order, so
    /// entry i is shown in row i + 1.
    /// </summary>
    private List<UserRankInfo> topRankInfoList = new List<UserRankInfo>();
    /// <summary>
    /// Holds all six authored rows, rank1 to rank6, in order; InitFirstFiveRank fills them by
    /// index.
    /// </summary>
    private List<Transform> firstFiveList = new List<Transform>();
    /// <summary>
    /// Rows instantiated for entries from the seventh on; when this list is non-empty, later loads
    /// reuse grid children instead of instantiating again.
    /// </summary>
    private List<GameObject> rankItemList = new List<GameObject>();
    /// <summary>
    /// Extra rows for a player outside the list: indexes 0 and 2 are ellipsis rows, and index 1 is
    /// the player's own row.
    /// </summary>
    private List<GameObject> outRankItemList = new List<GameObject>();

    /// <summary>
    /// 列表项被选中颜色
    /// </summary>
    public Color selectedColor = Color.yellow;
    public Color normalColor = Color.yellow;
    public Color normalColor2 = Color.yellow;
    public Color numOneColor;
    public Color numTwoColor;
    public Color numThreeColor;
    private bool isFirstInit;

    private void Awake()
    {
        userRankItemGrid = transform.Find("UserRank/ScrollView/Grid");
        rank1 = userRankItemGrid.Find("rankItem1");
        rank2 = userRankItemGrid.Find("rankItem2");
        rank3 = userRankItemGrid.Find("rankItem3");
        rank4 = userRankItemGrid.Find("rankItem4");
        rank5 = userRankItemGrid.Find("rankItem5");
        rank6 = userRankItemGrid.Find("rankItem6");
        // Blanks the placeholder names and scores of the top three rows, so a list with fewer
        // entries leaves them empty.
        rank1.Find("name").GetComponent<UILabel>().text = string.Empty;
        rank2.Find("name").GetComponent<UILabel>().text = string.Empty;
        rank3.Find("name").GetComponent<UILabel>().text = string.Empty;
        rank1.Find("totalScore").GetComponent<UILabel>().text = string.Empty;
        rank2.Find("totalScore").GetComponent<UILabel>().text = string.Empty;
        rank3.Find("totalScore").GetComponent<UILabel>().text = string.Empty;
        firstFiveList.Add(rank1);
        firstFiveList.Add(rank2);
        firstFiveList.Add(rank3);
        firstFiveList.Add(rank4);
        firstFiveList.Add(rank5);
        firstFiveList.Add(rank6);

        // The prefab for every row beyond the six authored ones and for the out-of-list rows.
        rankItemPreb = Resources.Load("Prefabs/MainUI/RankItem") as GameObject;

        //排行榜滚动条
        scrollBar = transform.Find("UserRank/ScrollBar").GetComponent<UIScrollBar>();
        tweenPos = transform.GetComponent<TweenPosition>();

        //排行榜我的位置按钮
        myPositionBtn = transform.Find("UserRank/myPositionBtn").GetComponent<UIButton>();
        //关闭按钮
        closeBtn = transform.Find("UserRank/closeBtn").GetComponent<UIButton>();
        EventDelegate.Add(myPositionBtn.onClick, OnMyPositionBtn);
        EventDelegate.Add(closeBtn.onClick, OnCloseBtnBtnBtn);

        userRank = transform.Find("UserRank").gameObject;

        // Takes both row colours from the authored backgrounds, overriding whatever the inspector
        // held; normalColor2 is reapplied to the top three rows on each fill.
        UISprite bgSprite = rank1.Find("bg").GetComponent<UISprite>();
        normalColor2 = bgSprite.color;

        UISprite bgSprite2 = rank4.Find("bg").GetComponent<UISprite>();
        normalColor = bgSprite2.color;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    protected override UIType GetUIType()
    {
        return UIType.UserRankPanel;
    }

    public override void UIShow()
    {
        base.UIShow();
        ShowUserRank();
    }

    public override void UIHide()
    {
        HideUserRankPanel();
    }

    public override void OnLoadDate()
    {

    }

    /// <summary>
    /// 显示面板
    /// </summary>
    public void ShowPanel()
    {
        Debug.Log("UserRankPanel>> ShowPanel");
        // Activates the object before loading, because InitRankPanel later starts a coroutine, and
        // StartCoroutine fails on an inactive object.
        this.gameObject.SetActive(true);
        ShowUserRank();
    }

    /// <summary>
    /// 隐藏排行榜面板
    /// </summary>
    public void HideUserRankPanel()
    {
        Debug.Log("HideUserRankPanel");
        tweenPos.PlayReverse();
        this.gameObject.SetActive(false);
    }

    //关闭排行榜面板
    void OnCloseBtnBtnBtn()
    {
        Debug.Log("OnCloseBtnBtnBtn...");
        UIManagers.Instance.CloseUI(UIType.UserRankPanel);
    }

    //显示用户排行榜
    void ShowUserRank()
    {
        Debug.Log("ShowUserRank...");
        // Shows the mask, then chains the requests with the own rank first and the top list
        // second, so myRankInfo is already set when the list arrives.
        LoginManager.Instance.ShowMask(true);
        RankManager.Instance.GetMyRank(new RankManager.QueryGetMyRankComplete(OnGetMyRankComplete));
    }

    /// <summary>
    /// 获取我的排行完成！
    /// </summary>
    /// <param name="info"></param>
    void OnGetMyRankComplete(UserRankInfo info)
    {
        //获得自己的排行信息
        this.myRankInfo = info;
        RankManager.Instance.GetRank(new RankManager.QueryGetRankComplete(OnInitRankDataComplete));
    }

    /// <summary>
    /// 初始化排行面板！
    /// </summary>
    /// <param name="list"></param>
    void OnInitRankDataComplete(List<UserRankInfo> list)
    {
        // Reads the manager's stored list rather than the list argument, and keeps a reference to
        // that list, not a copy.
        topRankInfoList = RankManager.Instance.userRankList;

        InitRankPanel(topRankInfoList);
    }

    void InitFirstFiveRank()
    {
        int count = topRankInfoList.Count;
        if (count <= 0)
        {
            return;
        }
        // Walks the six authored rows and stops at the list's end; for example, with 4 entries
        // rows 1 to 4 are filled, and rows 5 and 6 keep whatever they showed before.
        for (int i = 0; i < firstFiveList.Count; i++)
        {
            if (i >= count)
            {
                return;
            }
            Transform rankTransform = firstFiveList[i];
            UserRankInfo userInfo = topRankInfoList[i];
            if (rankTransform == null)
            {
                continue;
            }
            UISprite bg = rankTransform.Find("bg").GetComponent<UISprite>();
            // Rows 1 to 3 show a rank icon instead of a number and get the captured normalColor2
            // background; rows 4 to 6 print the rank and reset their sprite to the plain
            // background, which clears an earlier highlight.
            if (i < 3)
            {
                rankTransform.Find("rankIcon").gameObject.SetActive(true);
                bg.color = normalColor2;
            }
            else
            {
                UILabel rankBg = rankTransform.Find("rank").GetComponent<UILabel>();
                rankBg.text = userInfo.rank.ToString();
                bg.spriteName = "paihangbangdi";
            }
            //昵称显示
            UILabel nameLbl = rankTransform.Find("name").GetComponent<UILabel>();
            //总分显示
            UILabel totalscorreLbl = rankTransform.Find("totalScore").GetComponent<UILabel>();
            nameLbl.text = userInfo.userNick;
            totalscorreLbl.text = userInfo.totalScore.ToString();
        }
    }

    //显示排行榜
    void InitRankPanel(List<UserRankInfo> list)
    {
        // An empty list lifts the mask and leaves every row as it is.
        if (list.Count <= 0)
        {
            LoginManager.Instance.HideMask();
            return;
        }
        int count = topRankInfoList.Count;
        if (count <= 0)
        {
            return;
        }
        InitFirstFiveRank();

        // Only entries past the sixth need rows beyond the authored ones; with six or fewer
        // entries, nothing is built or refreshed in the block below.
        UIGrid userRankItemUIGrid = userRankItemGrid.GetComponent<UIGrid>();
        //安装排名顺序添加前6个角色已存在game对象
        if (count > 6)
        {
            //防止重复使用时生成重复GM
            if (rankItemList.Count > 0)
            {
                //更新7名开始得排行榜信息
                for (int i = 6; i < topRankInfoList.Count; i++)
                {
                    UserRankInfo info = topRankInfoList[i];
                    // Assumes grid child i still holds row i + 1, meaning the authored six come
                    // first and the instantiated rows follow, and that there are at least as many
                    // children as entries.
                    Transform rankTransform = userRankItemGrid.GetChild(i);

                    UILabel rankLbl = rankTransform.transform.Find("rank").GetComponent<UILabel>();
                    UILabel nameLbl = rankTransform.transform.Find("name").GetComponent<UILabel>();
                    UILabel totalScorreLbl = rankTransform.transform.Find("totalScore").GetComponent<UILabel>();
                    rankLbl.text = info.rank.ToString();
                    nameLbl.text = info.userNick;
                    totalScorreLbl.text = info.totalScore.ToString();
                    UISprite bg = rankTransform.Find("bg").GetComponent<UISprite>();
                    // Resets the background so that a highlight from an earlier load is cleared
                    // before the player's row is marked again.
                    bg.spriteName = "paihangbangdi";
                }
            }
            else
            {
                for (int record = 6; record < topRankInfoList.Count; record++)
                {
                    /// <summary>
                    /// First load: one prefab per entry from the seventh on; for example, 100
                    /// entries give 94 rows, named rankItem7 to rankItem100 when ranks run
                    /// consecutively.
                    /// </summary>
                    GameObject itemObj = GameObject.Instantiate(rankItemPreb);
                    itemObj.name = "rankItem" + topRankInfoList[record].rank;
                    userRankItemUIGrid.AddChild(itemObj.transform);
                    itemObj.transform.localScale = Vector3.one;
                    /// <summary>
                    /// Repositions the grid after every row is added, laying the rows out in order.
                    /// </summary>
                    userRankItemUIGrid.repositionNow = true;
                    userRankItemUIGrid.Reposition();
                    rankItemList.Add(itemObj);
                    UILabel rankLbl = itemObj.transform.Find("rank").GetComponent<UILabel>();
                    UILabel nameLbl = itemObj.transform.Find("name").GetComponent<UILabel>();
                    UILabel totalScorreLbl = itemObj.transform.Find("totalScore").GetComponent<UILabel>();
                    UserRankInfo record1 = topRankInfoList[record];
                    rankLbl.text = record1.rank.ToString();
                    nameLbl.text = record1.userNick;
                    totalScorreLbl.text = record1.totalScore.ToString();
                }

                Debug.Log("ShowUserRankPanel 2");
            }
        }


        //开始滚动排行榜
        StartCoroutine(OnPlayForward());

        // Without the player's own rank, the list is still shown, but no row is highlighted and
        // the scroll bar is not moved.
        if (myRankInfo == null)
        {
            LoginManager.Instance.HideMask();
            return;
        }

        //0.玩家排名在前100之外  
        if (myRankInfo.rank > topRankInfoList.Count)  //自己 还不在列表内
        {
            // The three out-of-list rows are built once; later loads only rewrite the middle one
            // with the player's current rank, name and score.
            if (outRankItemList.Count > 0)
            {
                //更新中间两排行榜项
                GameObject itemObj = outRankItemList[1];
                itemObj.name = "rankItem" + myRankInfo.rank;
                UILabel rankLbl = itemObj.transform.Find("rank").GetComponent<UILabel>();
                UILabel nameLbl = itemObj.transform.Find("name").GetComponent<UILabel>();
                UILabel totalScorreLbl = itemObj.transform.Find("totalScore").GetComponent<UILabel>();
                rankLbl.text = myRankInfo.rank.ToString();
                nameLbl.text = myRankInfo.userNick;
                totalScorreLbl.text = myRankInfo.totalScore.ToString();
            }
            else
            {
                //创建中间一个headItem
                GameObject headItemObj = GameObject.Instantiate(rankItemPreb);
                // Example: with 100 entries and rank 250, rows named rankItem249, rankItem250 and
                // rankItem251 are added, and the outer two read "......".
                headItemObj.name = "rankItem" + (myRankInfo.rank - 1);
                userRankItemUIGrid.AddChild(headItemObj.transform);
                headItemObj.transform.localScale = Vector3.one;
                outRankItemList.Add(headItemObj);
                UILabel rankLbl1 = headItemObj.transform.Find("rank").GetComponent<UILabel>();
                UILabel nameLbl1 = headItemObj.transform.Find("name").GetComponent<UILabel>();
                UILabel totalScorreLbl1 = headItemObj.transform.Find("totalScore").GetComponent<UILabel>();
                rankLbl1.text = string.Empty;
                nameLbl1.text = "......";
                totalScorreLbl1.text = string.Empty;

                //创建我所在排行的那个item
                GameObject itemObj2 = GameObject.Instantiate(rankItemPreb);
                itemObj2.name = "rankItem" + myRankInfo.rank;
                userRankItemUIGrid.AddChild(itemObj2.transform);
                itemObj2.transform.localScale = Vector3.one;
                outRankItemList.Add(itemObj2);
                UILabel rankLbl2 = itemObj2.transform.Find("rank").GetComponent<UILabel>();
                UILabel nameLbl2 = itemObj2.transform.Find("name").GetComponent<UILabel>();
                UILabel totalScorreLbl2 = itemObj2.transform.Find("totalScore").GetComponent<UILabel>();
                rankLbl2.text = myRankInfo.rank.ToString();
                nameLbl2.text = myRankInfo.userNick;
                totalScorreLbl2.text = myRankInfo.totalScore.ToString();
                //创建我所在排行的下一排行的那个item
                GameObject itemObj3 = GameObject.Instantiate(rankItemPreb);
                itemObj3.name = "rankItem" + (myRankInfo.rank + 1);
                userRankItemUIGrid.AddChild(itemObj3.transform);
                itemObj3.transform.localScale = Vector3.one;
                outRankItemList.Add(itemObj3);
                UILabel rankLbl3 = itemObj3.transform.Find("rank").GetComponent<UILabel>();
                UILabel nameLbl3 = itemObj3.transform.Find("name").GetComponent<UILabel>();
                UILabel totalScorreLbl3 = itemObj3.transform.Find("totalScore").GetComponent<UILabel>();
                rankLbl3.text = string.Empty;
                nameLbl3.text = "......";
                totalScorreLbl3.text = string.Empty;

                userRankItemUIGrid.repositionNow = true;
                userRankItemUIGrid.Reposition();
            }
        }
        else             //自己的排行在列表内			
        {
            // Once the player is inside the list, the extra rows are destroyed and forgotten, so a
            // later fall out of the list rebuilds all three.
            foreach (GameObject item in outRankItemList)
            {
                GameObject.Destroy(item);
            }
            outRankItemList.Clear();
        }


        // Transform.Find on the grid matches its direct children by name, so the highlight relies
        // on row names following ranks; for example, rank 3 finds the authored rankItem3.
        string findGMName = "rankItem" + myRankInfo.rank;
        Transform myRankItemTransform = userRankItemGrid.Find(findGMName);
        if (myRankItemTransform != null)
        {
            UILabel rankLabel = myRankItemTransform.Find("rank").GetComponent<UILabel>();
            Debug.Log("FindMyPosition>>排名: " + rankLabel.text);
            UISprite bg = myRankItemTransform.transform.Find("bg").GetComponent<UISprite>();
            bg.spriteName = "paihangbangdi2";
        }
        else
        {
            Debug.Log("没有找到自己的排名位置>>" + myRankInfo.rank);
        }

        // Rank 1 gives a scroll value of 0, so every load returns the list to its top whenever the
        // content is long enough to scroll.
        FindMyPosition(1);

        Debug.Log("InitRankPanel>>>面板初始化完成！");
        LoginManager.Instance.HideMask();
    }

    IEnumerator OnPlayForward()
    {
        // Slides the panel in half a second after the rows are built.
        yield return new WaitForSeconds(0.5f);
        tweenPos.PlayForward();
        Debug.Log("OnPlayForward>>显示排行榜面板2");
    }

    /// <summary>
    /// Builds one prefab row per list entry, named rankItem1 to rankItemN, and appends rows for a
    /// player just past or far past the list. It then highlights the row named from myRank and
    /// fills the first N grid children with each entry's userName.
    /// </summary>
    void InitRank()
    {
        UIGrid userRankItemUIGrid = userRankItemGrid.GetComponent<UIGrid>();

        //显示排行榜信息
        for (int record = 0; record < topRankInfoList.Count; record++)
        {
            GameObject itemObj = GameObject.Instantiate(rankItemPreb);
            itemObj.name = "rankItem" + (record + 1);
            userRankItemUIGrid.AddChild(itemObj.transform);
            itemObj.transform.localScale = Vector3.one;
            userRankItemUIGrid.repositionNow = true;
            userRankItemUIGrid.Reposition();
            rankItemList.Add(itemObj);
        }

        //0.玩家排名紧接列表之后
        if (myRankInfo.rank == topRankInfoList.Count + 1)
        {
            //创建我所在排行的那个item
            GameObject itemObj2 = GameObject.Instantiate(rankItemPreb);
            // A rank exactly one past the list, such as 101 for 100 entries, needs no ellipsis, so
            // the player's row sits right under the list, followed by the next player's row.
            itemObj2.name = "rankItem" + myRank;
            userRankItemUIGrid.AddChild(itemObj2.transform);
            itemObj2.transform.localScale = Vector3.one;
            rankItemList.Add(itemObj2);
            UILabel rankLbl2 = itemObj2.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl2 = itemObj2.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl2 = itemObj2.transform.Find("totalScore").GetComponent<UILabel>();
            rankLbl2.text = myRankInfo.rank.ToString();
            nameLbl2.text = myRankInfo.userName;
            totalScorreLbl2.text = myRankInfo.totalScore.ToString();
            //创建我所在排行的下一排行的那个item
            GameObject itemObj3 = GameObject.Instantiate(rankItemPreb);
            itemObj3.name = "rankItem" + (myRank + 1);
            userRankItemUIGrid.AddChild(itemObj3.transform);
            itemObj3.transform.localScale = Vector3.one;
            rankItemList.Add(itemObj3);
            UILabel rankLbl3 = itemObj3.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl3 = itemObj3.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl3 = itemObj3.transform.Find("totalScore").GetComponent<UILabel>();
            rankLbl3.text = nextRankInfo.rank.ToString();
            nameLbl3.text = nextRankInfo.userName;
            totalScorreLbl3.text = nextRankInfo.totalScore.ToString();

            userRankItemUIGrid.repositionNow = true;
            userRankItemUIGrid.Reposition();
        }
        else if (myRankInfo.rank > topRankInfoList.Count + 1)
        {
            //创建中间一个headItem
            GameObject headItemObj = GameObject.Instantiate(rankItemPreb);
            // Further past the list, such as rank 250 for 100 entries, the player's row is framed
            // by two ellipsis rows.
            headItemObj.name = "rankItem" + (myRank - 1);
            userRankItemUIGrid.AddChild(headItemObj.transform);
            headItemObj.transform.localScale = Vector3.one;
            rankItemList.Add(headItemObj);
            UILabel rankLbl1 = headItemObj.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl1 = headItemObj.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl1 = headItemObj.transform.Find("totalScore").GetComponent<UILabel>();
            rankLbl1.text = string.Empty;
            nameLbl1.text = "......";
            totalScorreLbl1.text = string.Empty;

            //创建我所在排行的那个item
            GameObject itemObj2 = GameObject.Instantiate(rankItemPreb);
            itemObj2.name = "rankItem" + myRank;
            userRankItemUIGrid.AddChild(itemObj2.transform);
            itemObj2.transform.localScale = Vector3.one;
            rankItemList.Add(itemObj2);
            UILabel rankLbl2 = itemObj2.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl2 = itemObj2.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl2 = itemObj2.transform.Find("totalScore").GetComponent<UILabel>();
            rankLbl2.text = myRankInfo.rank.ToString();
            nameLbl2.text = myRankInfo.userName;
            totalScorreLbl2.text = myRankInfo.totalScore.ToString();

            //创建我所在排行的下一排行的那个item
            GameObject itemObj3 = GameObject.Instantiate(rankItemPreb);
            itemObj3.name = "rankItem" + (myRank + 1);
            userRankItemUIGrid.AddChild(itemObj3.transform);
            itemObj3.transform.localScale = Vector3.one;
            rankItemList.Add(itemObj3);
            UILabel rankLbl3 = itemObj3.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl3 = itemObj3.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl3 = itemObj3.transform.Find("totalScore").GetComponent<UILabel>();
            rankLbl3.text = string.Empty;
            nameLbl3.text = "......";
            totalScorreLbl3.text = string.Empty;

            userRankItemUIGrid.repositionNow = true;
            userRankItemUIGrid.Reposition();
        }

        //4.找到自己的位置显示坐标标志
        string findGMName = "rankItem" + myRank;
        GameObject myRankItemTransform = null;
        // Searches rankItemList rather than the grid, so only rows instantiated into that list can
        // be highlighted.
        foreach (GameObject item in rankItemList)
        {
            if (item.name.Equals(findGMName))
            {
                myRankItemTransform = item;
                break;
            }
        }
        if (myRankItemTransform != null)
        {
            Debug.Log("设置标志：" + myRankItemTransform.name);
            UILabel rankLabel = myRankItemTransform.transform.Find("rank").GetComponent<UILabel>();
            Debug.Log("FindMyPosition>>排名: " + rankLabel.text);
            UISprite bg = myRankItemTransform.transform.Find("bg").GetComponent<UISprite>();
            bg.spriteName = "paihangbangdi2";
        }
        else
        {
            Debug.Log("没有找到自己的排名位置！");
        }

        //5.刷新所有item显示
        for (int record = 0; record < topRankInfoList.Count; record++)
        {
            UserRankInfo info = topRankInfoList[record];
            /// <summary>
            /// Relies on grid child order matching list order for the first N children.
            /// </summary>
            Transform rankTransform = userRankItemGrid.GetChild(record);

            UILabel rankLbl = rankTransform.transform.Find("rank").GetComponent<UILabel>();
            UILabel nameLbl = rankTransform.transform.Find("name").GetComponent<UILabel>();
            UILabel totalScorreLbl = rankTransform.transform.Find("totalScore").GetComponent<UILabel>();

            rankLbl.text = info.rank.ToString();
            nameLbl.text = info.userName;
            totalScorreLbl.text = info.totalScore.ToString();
        }
    }

    /// <summary>
    /// 点击我的位置按钮！查看自己的排名位置！
    /// </summary>
    void OnMyPositionBtn()
    {
        // Scrolls to the player's own row: inside the list by the row's share of the list, and
        // outside it to the bottom, where the extra rows sit.
        Debug.Log("OnMyPositionBtn>>> rank:" + myRankInfo.rank);
        FindMyPosition(myRankInfo.rank);
    }

    /// <summary>
    /// 寻找我的位置！
    /// </summary>
    void FindMyPosition(int rank)
    {
        Debug.Log("FindMyPosition>> rank:" + rank);
        // Ranks of 0 or below leave the scroll bar alone.
        if (rank <= 0)
        {
            return;
        }
        if (rank <= topRankInfoList.Count)
        {
            // Maps the rank to a fraction of the list: rank 51 of 100 gives 0.5, and ranks past
            // the sixth add 0.02, giving 0.52, clamped to 0..1.
            float srollValue = (float)(rank - 1) / topRankInfoList.Count;
            Debug.Log("FindMyPosition:" + srollValue);
            if (scrollBar != null)
            {
                // A bar size of 0.9 or more means the content barely overflows the view, so the
                // scroll position is left as it is.
                if (scrollBar.barSize < 0.9)
                {
                    if (rank > 6)
                    {
                        srollValue += 0.02f;
                    }
                    scrollBar.value = Mathf.Clamp01(srollValue);
                }
                else
                {
                    Debug.Log("value 111111");
                }
            }
        }
        else
        {
            if (scrollBar != null)
            {
                if (scrollBar.barSize < 0.9)
                {
                    // Outside the list, the view jumps to the end, where the out-of-list rows are
                    // appended.
                    scrollBar.value = 1;
                }
                else
                {
                    Debug.Log("value 2222");
                }
            }
        }
    }
}
