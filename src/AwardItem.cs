using UnityEngine;

public class AwardItem
{
    public string name;//标识奖励类型
    public string icon;//标识奖励icon的key
    public int count;//数量
}
