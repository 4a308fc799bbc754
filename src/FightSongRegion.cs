/*
 * One region of the fight-song board: it creates its slot items and refreshes them on a timer.
 * Region 1 holds slots 1–12, with slots 1–3 taken from a rank object. Every other region holds 15
 * slots. Every two minutes it requests fresh data from the cloud, and two seconds later it redraws
 * its items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightSongRegion : MonoBehaviour
{
    public GameObject rankPrefab;
    public GameObject itemPerfab;
    private Transform itemParent;

    public int myID;
	private bool isUpdate = false;

    private Dictionary<int, FightSongItem> myFSItemDic = new Dictionary<int, FightSongItem>();

    /// <summary>
    /// timers starts 2 s below timer and both reset to 120, so each cloud fetch runs about 2 s
    /// before the matching item redraw. For example, fetches fire at 118 s and 238 s, and redraws
    /// at 120 s and 240 s.
    /// </summary>
    private float timer = 120;
    private float timers = 118;

    private void Awake()
    {
        itemParent = transform.Find("RegionGrid");
    }

    /// <summary>
    /// Each region instance keeps its own timers, so every region issues these cloud requests.
    /// </summary>
    void Update()
    {
        timer -= Time.deltaTime;
        timers -= Time.deltaTime;
        if (timer < 0)
        {
            Debug.Log("----------------------------------------------------------2分钟刷新：" + DateTime.Now);
            UpadteDate();
            timer = 120;
        }
        if (timers < 0)
        {
            Debug.Log("----------------------------------------------------------在2分钟之前刷新：" + DateTime.Now);
            FightSongManager.Instance.GetAllFightSongInfoByCloud(null);
            FightSongManager.Instance.GetAllFightSongUserInfoByCloud(null);
            timers = 120;
        }
    }

    /// <summary>
    /// Call once per region: Dictionary.Add throws on duplicate keys, so a second call with the
    /// same id fails.
    /// </summary>
    public void RegionInit(int _id)
    {
        myID = _id;
        if (_id == 1)
        {
            itemParent.GetComponent<UIGrid>().pivot = UIWidget.Pivot.TopRightToLeft1;
            GameObject rankObj = Instantiate(rankPrefab);
            rankObj.transform.parent = transform;
            rankObj.transform.localPosition = new Vector3(260,0,0);
            rankObj.transform.localScale = itemPerfab.transform.localScale;

            // Slots 1–3 come from the rank object. If that object has no RankStageInfo, these
            // slots fall through to ordinary prefab items.
            for (int i = 1; i <= 12; i++)
            {
                FightSongItem fsItem = null;
                if (i < 4 && rankObj.GetComponent<RankStageInfo>() != null)
                {
                    fsItem = rankObj.GetComponent<RankStageInfo>().UserRankInfo(i);
                    myFSItemDic.Add(i, fsItem);
                }
                else
                {
                    var itemObj = Instantiate(itemPerfab);
                    itemParent.GetComponent<UIGrid>().AddChild(itemObj.transform);
                    itemObj.transform.parent = itemParent;
                    itemObj.transform.localScale = itemPerfab.transform.localScale;
                    if (itemObj.GetComponent<FightSongItem>() != null)
                    {
                        myFSItemDic.Add(i, itemObj.GetComponent<FightSongItem>());
                        itemObj.GetComponent<FightSongItem>().ItemInit(i);
                        Debug.Log("DDDDDDDDDDDDDDDDDDDDDDDDDDDDD添加斗歌Item的信息到列表里，所有信息显示>>>>>>>>i:" + i);
                    }
                }
            }
        }
        else
        {
            itemParent.GetComponent<UIGrid>().pivot = UIWidget.Pivot.TopRightToLeft2;
            // Region n covers slots 13 + 15(n−2) up to 12 + 15(n−1). For example, region 3 builds
            // slots 28–42.
            for (int i = 13 + 15 * (_id - 2); i < (13 + 15 * (_id - 1)); i++)
            {
                var itemObj = Instantiate(itemPerfab);
                itemParent.GetComponent<UIGrid>().AddChild(itemObj.transform);
                itemObj.transform.parent = itemParent;
                itemObj.transform.localScale = itemPerfab.transform.localScale;

                if (itemObj.GetComponent<FightSongItem>() != null)
                {
                    itemObj.GetComponent<FightSongItem>().ItemInit(i);
                }
                // Added even when the component is missing. UpadteDate's Unity null test skips
                // such entries.
                myFSItemDic.Add(i, itemObj.GetComponent<FightSongItem>());
            }
        }
    }

    /// <summary>
    /// Redraws every slot of this region from the data FightSongManager already holds.
    /// </summary>
    private void UpadteDate()
    {
        FightSongItem fsitem;
        foreach (int key in myFSItemDic.Keys)
        {
            myFSItemDic.TryGetValue(key, out fsitem);
            if (fsitem)
            {
                fsitem.UpdateItem(key);
            }
        }
    }
}
