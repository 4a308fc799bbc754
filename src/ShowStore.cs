/*
 * Makes UIScene_Market visible through UIManager when this object is clicked.
 */
using UnityEngine;
using DevelopEngine;

public class ShowStore : MonoBehaviour {

    void OnClick()
    {
        MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Market",true);
    }

}
