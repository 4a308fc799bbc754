using UnityEngine;

/// <summary>
/// The panel behind the role display (BodiPanel requires it on its object).
/// </summary>
public class FightScenePanelNew : MonoBehaviour
{
}
