using UnityEngine;

/// <summary>
/// 战场歌曲
/// </summary>
public class FightSongInfoLocal
{
    /// <summary>
    /// 关卡id
    /// </summary>
    public int id{ get; set;}
    /// <summary>
    /// 歌曲id
    /// </summary>
    public int vocalId { get; set; }
    /// <summary>
    /// 通关分数
    /// </summary>
    public int passScore { get; set; }
    /// <summary>
    /// 战场声望
    /// </summary>
    public int getPrestige { get; set; }
    /// <summary>
    /// 抢夺分数
    /// </summary>
    public int seizeScore { get; set; }
    /// <summary>
    /// 自动收益礼包ID
    /// </summary>
    public int goodsId { get; set; }
    /// <summary>
    /// 图标Id
    /// </summary>
    public string goodsIcon { get; set; }
    /// <summary>
    /// 收益数量上限
    /// </summary>
    public int goodsMostCount { get; set; }
    /// <summary>
    /// 提前领取参考
    /// </summary>
    public int goodsCountByTime { get; set; }
    /// <summary>
    /// 收益间隔时间
    /// </summary>
    public int goodsNeedTime { get; set; }
    /// <summary>
    /// 奖励条目ID1
    /// </summary>
    public int itemId1 { get; set; }
    /// <summary>
    /// Each weightN pairs with the itemIdN of the same number, giving three reward entries.
    /// </summary>
    public int weight1 { get; set; }
    public int itemId2 { get; set; }
    public int weight2 { get; set; }
    public int itemId3 { get; set; }
    public int weight3 { get; set; }
}
