/*
 * Holds the three top-rank slot items found under the rank prefab and hands them to
 * FightSongRegion for slots 1–3.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankStageInfo : MonoBehaviour
{

    private List<FightSongItem> userRankInfoList = new List<FightSongItem>(); 

    private void Awake()
    {
        foreach (Transform item in transform)
        {
            if (item.GetComponent<FightSongItem>() != null)
            {
                Debug.Log("前三名玩家>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>item.name:" + item.name);
                userRankInfoList.Add(item.GetComponent<FightSongItem>());
            }
        }
    }

    /// <summary>
    /// 1 and 2 map to the first two items, and any other id maps to the third, initialised as slot
    /// 3. At least three FightSongItem children are required.
    /// </summary>
    public FightSongItem UserRankInfo(int _id)
    {
        if (_id == 1)
        {
            userRankInfoList[0].ItemInit(1);
            return userRankInfoList[0];
        }
        else if (_id == 2)
        {
            userRankInfoList[1].ItemInit(2);
            return userRankInfoList[1];
        }
        else
            userRankInfoList[2].ItemInit(3);
            return userRankInfoList[2];
    }
}
