/*
 * Shows how many bronze, silver and gold boxes the player holds, and opens the box-opening result
 * screen for the box that is clicked. The static instance is set in Awake. Refresh builds the
 * labels, buttons and KeyId on its first call, then updates the counts, so it must run before any
 * of those are used.
 */
using UnityEngine;
using DevelopEngine;
using System.Collections.Generic;

/// <summary>
/// 宝箱物品管理
/// </summary>
public class BoxManager : MonoBehaviour
{
  static BoxManager _instance;

  //宝箱和Key的id对应字典
  public Dictionary<int, int> KeyId;

  UILabel _copperNumber;
  UILabel _silverNumber;
  UILabel _godenNumber;

  bool _isInit;

  public static BoxManager Instance
  {
    get { return _instance; }
  }

  void Awake()
  {
    _instance = this;
  }

  void Init()
  {
    _isInit = true;

    // KeyId is built only here, so it stays null until the first Refresh.
    KeyId = new Dictionary<int, int>();
    KeyId.Add(303001, 301001);
    KeyId.Add(303002, 301002);
    KeyId.Add(303003, 301003);

    //bronze
    Transform t = transform.GetChild(0);
    _copperNumber = t.GetComponentInChildren<UILabel>();

    // Buttons are added at runtime to children 0, 1 and 2, which must exist in that order. The
    // _isInit guard stops them from being added twice.
    UIButton button = t.gameObject.AddComponent<UIButton>();
    button.onClick.Add(new EventDelegate(() =>
    {
      OpenBoxEvent(303001);
    }));

    //silver
    t = transform.GetChild(1);
    _silverNumber = t.GetComponentInChildren<UILabel>();

    button = t.gameObject.AddComponent<UIButton>();
    button.onClick.Add(new EventDelegate(() =>
    {
      OpenBoxEvent(303002);
    }));

    //gold
    t = transform.GetChild(2);
    _godenNumber = t.GetComponentInChildren<UILabel>();

    button = t.gameObject.AddComponent<UIButton>();
    button.onClick.Add(new EventDelegate(() =>
    {
      OpenBoxEvent(303003);
    }));
  }

  public void Refresh()
  {
    if (!_isInit)
    {
      Init();
    }

    SetNumbers();
  }

  //开箱事件
  void OpenBoxEvent(int id)
  {
    BoxOpeningResult boxOpeningResult = MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_BoxOpeningResult").GetComponent<BoxOpeningResult>();

    // The result screen receives the box id before it is made visible.
    boxOpeningResult.InitWithBoxId(id);

    MonoSingleton<UIManager>.Instance.SetVisible("UIScene_BoxOpeningResult", true);
  }

  //设置数量
  void SetNumbers()
  {
    _copperNumber.text = "X " + InventoryTransfer.GetCountWithId(303001).ToString();

    _silverNumber.text = "X " + InventoryTransfer.GetCountWithId(303002).ToString();

    _godenNumber.text = "X " + InventoryTransfer.GetCountWithId(303003).ToString();
  }
}
