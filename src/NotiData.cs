/*
 * Carries one message: its name and an untyped parameter object.
 */
using UnityEngine;

public class NotiData
{
    //构造方法中构建消息数据
    public NotiData(string name, object param)
    {
        evName = name; evParam = param;
    }
    public string evName;
    public object evParam;
}
