/*
 * Main-screen button that shows the instrument scene, then calls InitWithId with no id so the
 * saved or first owned instrument is selected.
 */
using UnityEngine;
using DevelopEngine;

/// <summary>
/// 仅用于主界面的按钮
/// </summary>
public class ShowInstrument : MonoBehaviour {

    /// <summary>
    /// 点击非逻辑按钮
    /// </summary>
    private void OnClick() {
        UIManager.Instance.SetVisible("UIScene_Instrument", true);
        var instrumentManager = UIManager.Instance.GetUI<UIScene>("UIScene_Instrument").GetComponent<InstrumentManager>();
        instrumentManager.InitWithId();
    }
}
