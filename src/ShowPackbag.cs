/*
 * Opens the "UIScene_Backpack" scene when this object receives an NGUI OnClick message.
 */
using UnityEngine;
using DevelopEngine;

public class ShowPackbag : MonoBehaviour
{
    void OnClick()
    {
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Backpack", true);
    }
}
