using FormulaBase;
using UnityEngine;

/// <summary>
/// The old main menu's top bar: gold, diamonds and stamina of the account host, redrawn on the
/// Messenger events that the account components broadcast, and the exit button that other panels
/// show while they are open. Found by name ("MainMenuPanel").
/// </summary>
public class MainMenuPanel : MonoBehaviour
{
    public const string BroadcastChangeMoney = "BroadcastChangeMoney";
    public const string BroadcastChangeDiamond = "BroadcastChangeDiamond";
    public const string BroadcastChangePhysical = "BroadcastChangePhysical";

    public UILabel m_Money;
    public UILabel m_Diamond;
    public UILabel m_Physical;
    public GameObject m_ExitButton;

    void OnEnable()
    {
        Messenger.AddListener(BroadcastChangeMoney, ShowMoney);
        Messenger.AddListener(BroadcastChangeDiamond, ShowDiamond);
        Messenger.AddListener(BroadcastChangePhysical, ShowPhysical);
        ShowMoney();
        ShowDiamond();
        ShowPhysical();
    }

    void OnDisable()
    {
        Messenger.RemoveListener(BroadcastChangeMoney, ShowMoney);
        Messenger.RemoveListener(BroadcastChangeDiamond, ShowDiamond);
        Messenger.RemoveListener(BroadcastChangePhysical, ShowPhysical);
    }

    public void SetExitButtonShow(bool show)
    {
        if (m_ExitButton != null)
        {
            m_ExitButton.SetActive(show);
        }
    }

    private void ShowMoney()
    {
        if (m_Money != null)
        {
            m_Money.text = AccountGoldManagerComponent.Instance.GetMoney().ToString();
        }
    }

    private void ShowDiamond()
    {
        if (m_Diamond != null)
        {
            m_Diamond.text = AccountManagerComponent.Instance.GetDiamond().ToString();
        }
    }

    private void ShowPhysical()
    {
        if (m_Physical != null)
        {
            m_Physical.text = AccountManagerComponent.Instance.GetPhysical() + "/" + AccountManagerComponent.Instance.GetMaxPhysical();
        }
    }
}
