/*
 * One tab of the bag's filter bar, driven by an NGUI UIToggle. When the toggle turns on, the tab
 * swaps to its chosen sprites and shows only the InventoryManager rows whose ShowTag matches its
 * SortMode. When it turns off, the tab only swaps to its unchosen sprites. InitStatus forces this
 * tab on and the sibling tabs off, and InventoryManager.Refresh uses it to reset the filter after
 * rebuilding the rows.
 */
using UnityEngine;

public class InventoryShowButton : MonoBehaviour
{
    public Color choseColor;
    public SortMode mode;
    UIToggle uiToggle;
    
    GameObject choseSprite;
    GameObject unchoseSprite;
    GameObject choseTag_Sprite;
    GameObject unchoseTag_Sprite;

    void Awake()
    {
        uiToggle = GetComponent<UIToggle>();
        // The child objects below must exist under these exact names, or Find returns null and
        // .gameObject throws.
        uiToggle.onChange.Add(new EventDelegate(OnValueChange));
        choseSprite = transform.Find("Chose_Sprite").gameObject;
        unchoseSprite = transform.Find("Unchose_Sprite").gameObject;
        choseTag_Sprite = transform.Find("ChoseTag_Sprite").gameObject;
        unchoseTag_Sprite = transform.Find("UnchoseTag_Sprite").gameObject;
    }

    /// <summary>
    /// Sets the toggle, then calls OnValueTrue or OnValueFalse directly on each active
    /// InventoryShowButton under the same parent. Only this tab runs the filter; the others just
    /// swap their sprites.
    /// </summary>
    public void InitStatus()
    {
        uiToggle.value = true;
        InventoryShowButton[] buttons = transform.parent.GetComponentsInChildren<InventoryShowButton>();
        foreach (InventoryShowButton b in buttons)
        {
            if (b == this)
            {
                b.OnValueTrue();
                continue;
            }
            b.OnValueFalse();
        }
    }

    void OnValueTrue()
    {
        // The filter runs only on the turn-on path; turning a tab off leaves the rows as they are
        // until another tab applies its mode.
        ResetSortMode(mode);
        choseSprite.SetActive(true);
        unchoseSprite.SetActive(false);
        choseTag_Sprite.SetActive(true);
        unchoseTag_Sprite.SetActive(false);
    }

    void OnValueFalse()
    {
        choseSprite.SetActive(false);
        unchoseSprite.SetActive(true);
        choseTag_Sprite.SetActive(false);
        unchoseTag_Sprite.SetActive(true);
    }

    private void OnValueChange()
    {
        if (uiToggle.value)
        {
            OnValueTrue();
        }
        else
        {
            OnValueFalse();
        }
    }

    /// <summary>
    /// Checks every row. All shows each row; Role, Pet, Instrument and Others show only rows with
    /// ShowTag 1, 2, 3 or 4. Example: Pet over rows tagged 1, 2, 2 hides the first row and shows
    /// the other two. Any other mode leaves visibility unchanged, and the grid is laid out again
    /// afterwards.
    /// </summary>
    public void ResetSortMode(SortMode mode)
    {
        foreach (System.Collections.Generic.KeyValuePair<int,ItemManager> pair in InventoryManager.Instance._itemManagers)
        {
            InventoryItem item = pair.Value.InventoryItem;
            GameObject itemGO = pair.Value.gameObject;
            switch (mode)
            {
                case SortMode.All:
                    itemGO.SetActive(true);
                    break;
                case SortMode.Role:
                    if (item.ShowTag == 1)
                    {
                        itemGO.SetActive(true);
                    }
                    else
                    {
                        itemGO.SetActive(false);
                    }
                    break;
                case SortMode.Pet:
                    if (item.ShowTag == 2)
                    {
                        itemGO.SetActive(true);
                    }
                    else
                    {
                        itemGO.SetActive(false);
                    }
                    break;
                case SortMode.Instrument:
                    if (item.ShowTag == 3)
                    {
                        itemGO.SetActive(true);
                    }
                    else
                    {
                        itemGO.SetActive(false);
                    }
                    break;
                case SortMode.Others:
                    if (item.ShowTag == 4)
                    {
                        itemGO.SetActive(true);
                    }
                    else
                    {
                        itemGO.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
        InventoryManager.Instance.Grid.Reposition();
    }
}
