/*
 * Opens the UIScene_RoleSystem scene when this object receives a click.
 */
using UnityEngine;
using DevelopEngine;
public class ShowRole : MonoBehaviour {

    private void OnClick()
    {
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_RoleSystem", true);
    }
}
