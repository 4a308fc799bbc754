/*
 * Runs the tag list of the instrument screen: one item per tag the player holds, the chosen tag,
 * and an equip button set to equip, replace or disabled for the chosen instrument slot. Choosing
 * an item moves the highlight sprite onto it and re-evaluates the button. Pressing the button
 * opens a popup whose confirm callback writes the tag into the slot and uploads the server info
 * through InventoryTransfer. It then refreshes the instrument and panels through
 * InstrumentManager. Refresh has to run after inventory changes, since item creation, removal and
 * the selection reset all depend on current counts.
 */
using UnityEngine;
using System.Collections.Generic;
public class TagController : MonoBehaviour {
    /// <summary>
    /// Label texts shown on the equip button in its replace and equip states.
    /// </summary>
    private const string Replace = "替换";
    private const string Equ = "装备";
    private static TagController _instance;
    public static TagController Instance { get { return _instance; } }
    private void Awake() {
        _instance = this;
    }


    private UIGrid _uiGrid;
    private UIButton _eqpButton;
    private UISprite _choseSprite;
    private void FindGameObjects() {
        _uiGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        _eqpButton = transform.Find("_eqpButton").GetComponent<UIButton>();
        _go = Resources.Load<GameObject>("Prefabs/InventoryRole/Inventory");
        _choseSprite = transform.Find("Scroll View/_choseSprite").GetComponent<UISprite>();
    }

    private void RegisterEvent() {
        _eqpButton.onClick.Add(new EventDelegate(OnEqpButton));
    }

    /// <summary>
    /// A value of 0 means no tag is chosen; RefreshChoseStatus and CreateTagData reset it to 0 when
    /// the chosen tag runs out.
    /// </summary>
    public int CurChoseTagId { get; set; }
    //装备按钮的状态，装备，替换，取消
    public EqpRepStatus _EqpRepStatus;

    /// <summary>
    /// The status set by the last RefreshEqpButton picks the popup, and only the replace and equip
    /// popups get OnEqp as their confirm callback.
    /// </summary>
    private void OnEqpButton() {
        switch (_EqpRepStatus) {
            case EqpRepStatus.None:
                BrareLix.PopupManager.Instance.PopupWithId(1, transform);
                break;
            case EqpRepStatus.Replace:
                BrareLix.PopupManager.Instance.PopupWithId(2, transform, OnEqp);
                break;
            case EqpRepStatus.Eqp:
                BrareLix.PopupManager.Instance.PopupWithId(3, transform, OnEqp);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Takes one of the chosen tag out of inventory and writes its id into the hole slot at the
    /// selected component sibling index, with 0 to 5 mapping to HoleForm1 to HoleForm6.
    /// RefreshEqpButton only enables the button for a valid index. The changed server info is
    /// uploaded, and EqpCallback is added to the same InventoryTransfer batch before it executes.
    /// </summary>
    private void OnEqp() {
        InventoryTransfer.Instance.AddIdWithCount(CurChoseTagId, -1);
        InventoryTransfer.Instance.AdditionCallBack();
        var serverInfo = InstrumentInfoManager.Instance.GetInstrumentServerInfo(InstrumentManager.Instance.CurChoseInsId);
        switch (InsComponentController.Instance.CurChoseComponentSiblingIndex) {
            case 0:
                serverInfo.HoleForm1 = CurChoseTagId;
                break;
            case 1:
                serverInfo.HoleForm2 = CurChoseTagId;
                break;
            case 2:
                serverInfo.HoleForm3 = CurChoseTagId;
                break;
            case 3:
                serverInfo.HoleForm4 = CurChoseTagId;
                break;
            case 4:
                serverInfo.HoleForm5 = CurChoseTagId;
                break;
            case 5:
                serverInfo.HoleForm6 = CurChoseTagId;
                break;
        }
        InstrumentInfoManager.Instance.UpdateInstrumentServerInfoCloud(serverInfo, InventoryTransfer.Instance.ExeCallback);
        InventoryTransfer.Instance.AddCallback(EqpCallback);
        InventoryTransfer.Instance.Execute(false);
    }

    /// <summary>
    /// The instrument's Refresh runs before RefreshWhenEqpComponent so the panels and bonus checks
    /// read the new HoleIds.
    /// </summary>
    private void EqpCallback() {
        InstrumentManager.Instance.InstrumentInfos[InstrumentManager.Instance.CurChoseInsId].Refresh();
        InstrumentManager.Instance.RefreshWhenEqpComponent();
    }

    /// <summary>
    /// The highlight sprite is reparented onto the item at local zero, so it moves with the item
    /// inside the grid.
    /// </summary>
    public void OnItemChose(TagItemController tagItemController) {
        CurChoseTagId = tagItemController.Id;
        if (_choseSprite.gameObject.activeSelf == false) {
            _choseSprite.gameObject.SetActive(true);
        }
        _choseSprite.transform.SetParent(tagItemController.transform);
        _choseSprite.transform.localPosition = Vector3.zero;
        RefreshEqpButton();
    }


    private bool _isInit;

    private void Init() {
        _isInit = true;
        FindGameObjects();
        RegisterEvent();
    }


    public void InitWithId(int id) {
        if (_isInit == false) {
            Init();
        }
        Refresh();
    }

    /// <summary>
    /// CreateTagData runs before RefreshChoseStatus and RefreshEqpButton because it may already
    /// clear the selection when the chosen tag's item is removed.
    /// </summary>
    public void Refresh() {
        CreateTagData();
        RefreshChoseStatus();
        RefreshEqpButton();
    }

    private void RefreshChoseStatus() {
        if (CurChoseTagId == 0) {
            if (_choseSprite.gameObject.activeSelf) {
                _choseSprite.gameObject.SetActive(false);
            }
            return;
        }
        if (InventoryTransfer.GetCountWithId(CurChoseTagId) == 0) {
            _choseSprite.gameObject.SetActive(false);
            CurChoseTagId = 0;
        }
    }

    private GameObject _go;
    private Dictionary<int, TagItemController> _tagItemControllers;

    /// <summary>
    /// The grid's existing children are destroyed only on the first call. After that, items live in
    /// _tagItemControllers and are created, refreshed or removed per tag according to current
    /// inventory count.
    /// </summary>
    private void CreateTagData() {
        if (_tagItemControllers == null) {
            _tagItemControllers = new Dictionary<int, TagItemController>();
            NGUITools.DestroyChildren(_uiGrid.transform);
        }
        foreach (var pair in TagDataControlller.Instance.TagInfos) {
            var id = pair.Key;
            if (InventoryTransfer.GetCountWithId(id) > 0) {
                if (_tagItemControllers.ContainsKey(id)) {
                    _tagItemControllers[id].Refresh();
                }
                else {
                    var insItemGo = Object.Instantiate(_go, Vector3.zero, Quaternion.identity);
                    var insItemController = insItemGo.AddComponent<TagItemController>();
                    insItemController.InitWithId(id);
                    _tagItemControllers.Add(id, insItemController);
                    _uiGrid.AddChild(insItemGo.transform);
                    insItemGo.transform.localScale = Vector3.one * 0.65f;
                }
            }
            else {
                // Before a selected item is destroyed, the highlight is moved back under this
                // controller; otherwise it would be destroyed along with the item's children.
                if (_tagItemControllers.ContainsKey(id)) {
                    if (id == CurChoseTagId) {
                        CurChoseTagId = 0;
                        _choseSprite.transform.SetParent(transform);
                    }
                    NGUITools.Destroy(_tagItemControllers[id].transform);
                    // The item is detached from the grid so the Reposition in this same call does
                    // not lay it out.
                    _tagItemControllers[id].transform.SetParent(null);
                    _tagItemControllers.Remove(id);
                }
            }
        }
        _uiGrid.Reposition();
    }

    /// <summary>
    /// Checks run in order: instrument owned, a component slot chosen (sibling index not -1), a tag
    /// chosen, and the tag type equal to the slot's HoleTypes entry. After that, an empty slot
    /// gives Eqp, a slot holding another tag gives Replace, and a slot already holding this tag
    /// leaves the button disabled. Example: slot 2 empty with a matching tag chosen gives Eqp; slot
    /// 2 holding tag 7 with tag 9 chosen gives Replace.
    /// </summary>
    private void RefreshEqpButton() {
        var insInfo = InstrumentManager.Instance.InstrumentInfos[InsComponentController.Instance.CurId];
        if (!insInfo.IsHave) {
            SetButtonDisable();
            _EqpRepStatus = EqpRepStatus.None;
            return;
        }
        var curSiblingIndex = InsComponentController.Instance.CurChoseComponentSiblingIndex;
        if (curSiblingIndex == -1) {
            SetButtonDisable();
            _EqpRepStatus = EqpRepStatus.None;
            return;
        }
        if (CurChoseTagId == 0) {
            SetButtonDisable();
            _EqpRepStatus = EqpRepStatus.None;
            return;
        }
        var tagType = insInfo.HoleTypes[curSiblingIndex];
        if (TagDataControlller.Instance.TagInfos[CurChoseTagId].TagType != tagType) {
            SetButtonDisable();
            _EqpRepStatus = EqpRepStatus.None;
            return;
        }
        if (insInfo.HoleIds[curSiblingIndex] == 0) {
            SetButtonEqp();
            _EqpRepStatus = EqpRepStatus.Eqp;
            return;
        }
        if (insInfo.HoleIds[curSiblingIndex] != 0) {
            if (insInfo.HoleIds[curSiblingIndex] != CurChoseTagId) {
                SetButtonReplace();
                _EqpRepStatus = EqpRepStatus.Replace;
                return;
            }
        }
        SetButtonDisable();
        _EqpRepStatus = EqpRepStatus.None;
    }

    private void SetButtonReplace() {
        ConstUtilities.SetButtonEnable(_eqpButton);
        var labelDes = _eqpButton.transform.Find("_labelDes").GetComponent<UILabel>();
        labelDes.text = Replace;
    }

    private void SetButtonEqp() {
        ConstUtilities.SetButtonEnable(_eqpButton);
        var labelDes = _eqpButton.transform.Find("_labelDes").GetComponent<UILabel>();
        labelDes.text = Equ;
    }

    private void SetButtonDisable() {
        ConstUtilities.SetButtonDisable(_eqpButton);
    }

}
