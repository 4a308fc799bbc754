/*
 * Shows active timed buffs in a pool of child rows under an NGUI UITable, plus a separate
 * forever-buff item toggled on and off. Awake registers the singleton and hides the forever item.
 * Start fills the row pool and hides every row. addBuffItem and removeBuffItem edit a
 * duplicate-free list of types, then redraw the rows from it. Calls that add a type before Start
 * has filled the pool would index an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏中2种Buff状态 -- 时限Buff 和永久Buff
/// 时限Buff只有源Item加成结束了 ,该Buff才结束
/// 永久Buff只要获得过一次加成 ,只要游戏没有重新开始 ,该Buff就会一直加成
/// </summary>

public class BattleBuffTabelManager : MonoBehaviour
{
    public enum mBuffType
    {
        AddScoreBuff,
        InvincibleBuff,
        AttackUpgradeBuff,
    }
    /// <summary>
    /// Awake sets this, so Instance is null until some instance has woken.
    /// </summary>
    private static BattleBuffTabelManager msinstance;
    public static BattleBuffTabelManager Instance
    {
        get
        {
            return msinstance;
        }
    }
    [HideInInspector]
    public GameObject TimingBuffTabel;
    public GameObject ForeverBuffItem;
    private UITable BuffTable;
    /// <summary>
    /// Order of types here decides which pooled row shows which type; the list never holds
    /// duplicates.
    /// </summary>
    private List<mBuffType> BuffTypeList = new List<mBuffType>();
    private List<GameObject> BuffObjectList = new List<GameObject>();

    void Awake()
    {
        msinstance = this;
        TimingBuffTabel = this.gameObject;
        ForeverBuffItem.SetActive(false);
    }

    void Start()
    {
        BuffTable = this.GetComponent<UITable>();
        // Pool order follows child order in the transform; only the child named ForeverBuffTabel
        // is left out.
        foreach (Transform child in BuffTable.transform)
        {
            GameObject mysubChild = child.gameObject;
            if (mysubChild.name != "ForeverBuffTabel")
            {
                BuffObjectList.Add(mysubChild);
                mysubChild.SetActive(false);
            }

        }
    }

    public void addBuffItem(mBuffType type)
    {
        // Adding a type already present keeps its place in the order but still redraws the rows.
        if (!BuffTypeList.Contains(type))
        {
            BuffTypeList.Add(type);
        }
        refreshBuffTable();
    }

    public void removeBuffItem(mBuffType type)
    {
        if (BuffTypeList.Contains(type))
        {
            BuffTypeList.Remove(type);
        }
        refreshBuffTable();
    }

    /// <summary>
    /// 刷新一遍表格状态
    /// </summary>
    private void refreshBuffTable()
    {
        // The first N pooled rows show the N active types and all later pooled rows are hidden. N
        // must not exceed the pool size, or the index runs past BuffObjectList.
        int index = 0;
        BattleBuffItemController buffitem;
        foreach (mBuffType Bufftype in BuffTypeList)
        {
            buffitem = BuffObjectList[index].GetComponent<BattleBuffItemController>();
            buffitem.Init(Bufftype);
            buffitem.ActiveBuffItem();
            index++;
        }
        if (index == BuffObjectList.Count)
            return;
        for (; index < BuffObjectList.Count; index++)
        {
            BuffObjectList[index].GetComponent<BattleBuffItemController>().UnActiveBuffItem();
        }

    }

    /// <summary>
    /// 显示永久BUFF
    /// </summary>
    public void ActiveForeverBuffItem()
    {
        ForeverBuffItem.SetActive(true);
    }

    public void UnActiveForeverBuffItem()
    {
        ForeverBuffItem.SetActive(false);
    }

    void OnDestory()
    {
        msinstance = null;
    }

    /// <summary>
    /// 外部调用设置显示位置  index -- 2,1,0
    /// </summary>
    public void AdjustTimingBuffTabelPos( int  index )
    {
        if (this!=null && this.gameObject)
        {
              // Index 2 gives 1 and a 55 shift left; index 0 gives 3 and a 165 shift left. The
              // shift is subtracted from the current position, so repeated calls add up.
              index = 3-index;
              Vector3 pos = this.gameObject.transform.localPosition;
              pos.x -= 55*index;
              this.gameObject.transform.localPosition = pos;
        }
    }

}
