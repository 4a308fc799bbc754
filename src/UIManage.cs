using UnityEngine;

/// <summary>
/// Holds the state that the adventure UI returns to after a battle (cleared, failed, left).
/// </summary>
public class UIManage : MonoBehaviour
{
    private UIState uiState;

    public UIState GetUIState
    {
        get { return uiState; }
    }

    public void SetUIState(UIState state)
    {
        uiState = state;
    }
}
