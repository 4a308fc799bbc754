using UnityEngine;

/// <summary>
/// The combo counter of the battle: the number of hits in a row on its label, with the pop of the
/// combo effect when a hit carries the combo on. Hidden while there is no combo.
/// </summary>
public class CharPanel : MonoBehaviour
{
    public static CharPanel Instance { get; private set; }

    public UILabel comboLabel;

    /// <summary>
    /// Played from its start on each counted hit.
    /// </summary>
    public UITweener comboEffect;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ShowCombo(int number, bool isPlayComboEffect)
    {
        if (comboLabel != null)
        {
            comboLabel.text = number > 0 ? number.ToString() : string.Empty;
        }
        if (isPlayComboEffect && number > 0 && comboEffect != null)
        {
            comboEffect.ResetToBeginning();
            comboEffect.PlayForward();
        }
    }
}
