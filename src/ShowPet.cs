/*
 * Opens the pet panel on click and calls its InitWithId with the default id.
 */
using UnityEngine;

public class ShowPet : MonoBehaviour
{
    void OnClick()
    {
        DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Pet", true);
        PetManager pm = DevelopEngine.MonoSingleton<UIManager>.Instance.GetUI<UIScene>("UIScene_Pet").GetComponent<PetManager>();
        pm.InitWithId();
    }
}
