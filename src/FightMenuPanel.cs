using UnityEngine;

/// <summary>
/// The battle's menu bar: pausing opens the pause panel.
/// </summary>
public class FightMenuPanel : MonoBehaviour
{
    public static FightMenuPanel Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void ClickPauseButton()
    {
        Time.timeScale = 0f;
        AudioManager.Instance.PauseBackGroundMusic();
        DYUnityLib.FixUpdateTimer.PauseTimer();
        UIManagers.Instance.OpenUI(UIType.PausePanel);
    }

    /// <summary>
    /// Plays the current stage again from its start.
    /// </summary>
    public void ReStart()
    {
        FormulaBase.StageBattleComponent.Instance.Enter((uint)FormulaBase.StageBattleComponent.Instance.GetCurrentStageId());
    }
}
