/*
 * Shows one craftable item's recipe: its icon, grade, name, effect and held count, plus ingredient
 * slots under Grid with held/needed counts. The blend button is enabled only when every ingredient
 * is covered. InitWithBlendInvnetory must run first. It finds the widgets and hooks the button on
 * its first call, fills the parts that do not change, then calls Refresh. Refresh can be called
 * again later to update the counts and the button state.
 */
using UnityEngine;
using System.Collections.Generic;
using DevelopEngine;

/// <summary>
/// 道具合成管理
/// </summary>
public class BlendItemManager : MonoBehaviour
{
  //图标
  UISprite _portraitSprite;
  //等级
  UISprite _gradeSprite;
  //所持数量
  UILabel _countValue;
  //物品名
  UILabel _nameValue;
  //物品等级
  UILabel _gradeValue;
  //物品功能
  UILabel _effectValue;
  //生成按钮
  UIButton _blendButton;
  //物品父级节点
  Transform _itemsParent;
  //是否初始化
  bool isInit;

  BlendInvnetory _blendInvnetory;

  //Id-Count
  //合成需求 key道具Id value所需数量
  SortedDictionary<int, int> _blendIdCount = new SortedDictionary<int, int>();

  //当前是否可以合成
  bool _canBlend = true;

  void FindGameObject()
  {
    _portraitSprite = transform.Find("ItemBlend/_portraitSprite").GetComponent<UISprite>();
    _gradeSprite = transform.Find("ItemBlend/_gradeSprite").GetComponent<UISprite>();
    _countValue = transform.Find("ItemBlend/_countValue").GetComponent<UILabel>();
    _nameValue = transform.Find("_nameValue").GetComponent<UILabel>();
    _gradeValue = transform.Find("_gradeValue").GetComponent<UILabel>();
    _effectValue = transform.Find("_effectValue").GetComponent<UILabel>();
    _blendButton = transform.Find("_blendButton").GetComponent<UIButton>();
    _itemsParent = transform.Find("Grid").transform;
  }

  void RegisterEvent()
  {
    _blendButton.onClick.Add(new EventDelegate(OnBlend));
  }

  void OnBlend()
  {
    if (_canBlend)
    {
      // Queues one blend of the current recipe, registers PropBlendManager's Refresh as a
      // callback, and only then calls Execute on the transfer.
      PropBlendManager.BlendInventoryWithId(_blendInvnetory.id, 1);

      InventoryTransfer.Instance.AddCallback(PropBlendManager.Instance.Refresh);

      InventoryTransfer.Instance.Execute(false);
    }
    else
    {
      print("不能合成");
    }
  }

  void Init()
  {
    isInit = true;

    FindGameObject();

    RegisterEvent();
  }

  public void InitWithBlendInvnetory(BlendInvnetory blendInvnetory)
  {
    // Init runs only once, so the click handler is added a single time even when the panel is
    // reused for other recipes.
    if (!isInit)
    {
      Init();
    }

    //传入的道具
    _blendInvnetory = blendInvnetory;

    InitUnchaned();

    Refresh();
  }

  void InitUnchaned()
  {
    InventoryItem item = InventoryManager.InventoryItems[_blendInvnetory.id];

    _portraitSprite.spriteName = item.IconImg;

    _gradeSprite.spriteName = ConstUtilities.Grades[item.Grade];

    _nameValue.text = _blendInvnetory.Name;

    _gradeValue.text = ConstUtilities.GradesNames[item.Grade];

    _effectValue.text = _blendInvnetory.EffectText;

    InitBlendItems();
  }

  void InitBlendItems()
  {
    _blendIdCount.Clear();

    _blendIdCount = PropBlendManager.GetNeedCountWithId(_blendInvnetory.id);

    //将剩余的占位栏设为不可见
    int childCount = 4 - _blendIdCount.Count;

    for (int i = 0; i < childCount; i++)
    {
      _itemsParent.GetChild(3 - i).gameObject.SetActive(false);
    }

    //设置占位栏的图标
    int j = 0;
    foreach (var item in _blendIdCount)
    {
      int id = item.Key;

      InventoryItem iItem = InventoryManager.InventoryItems[id];

      Transform child = _itemsParent.GetChild(j);

      child.gameObject.SetActive(true);

      child.Find("_portraitSprite").GetComponent<UISprite>().spriteName = iItem.IconImg;

      child.Find("_gradeSprite").GetComponent<UISprite>().spriteName = ConstUtilities.Grades[iItem.Grade];

      j++;
    }
  }

  //刷新数据
  public void Refresh()
  {
    RefeshBlendItems();

    RefeshCount();

    RefreshBlendStatus();
  }

  void RefeshBlendItems()
  {
    int j = 0;
    // SortedDictionary enumerates by ascending id, so slot j here holds the same ingredient that
    // InitBlendItems put in slot j.
    foreach (var item in _blendIdCount)
    {
      int id = item.Key;

      int needCount = item.Value;

      int hasCount = InventoryTransfer.GetCountWithId(id);

      Transform child = _itemsParent.GetChild(j);

      UILabel countValue = child.Find("_needCountValue").GetComponent<UILabel>();

      countValue.text = hasCount + "/" + needCount;

      // Holding 3 of a needed 5 shows "3/5" in red, while 5/5 or more shows white.
      if (hasCount < needCount)
      {
        countValue.color = Color.red;
      }
      else
      {
        countValue.color = Color.white;
      }

      j++;
    }
  }

  public void RefeshCount()
  {
    _countValue.text = "X " + InventoryTransfer.GetCountWithId(_blendInvnetory.id).ToString();
  }

  void RefreshBlendStatus()
  {
    // The flag starts true and drops to false at the first ingredient that is short. An empty
    // requirement list leaves blending allowed, and OnBlend reads this flag.
    _canBlend = true;

    foreach (var item in _blendIdCount)
    {
      int id = item.Key;

      int needCount = item.Value;

      if (InventoryTransfer.GetCountWithId(id) < needCount)
      {
        _canBlend = false;
        break;
      }
    }

    if (_canBlend)
    {
      ConstUtilities.SetButtonEnable(_blendButton);
    }
    else
    {
      ConstUtilities.SetButtonDisable(_blendButton);
    }
  }
}
