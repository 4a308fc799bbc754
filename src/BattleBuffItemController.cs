/*
 * Shows or hides one buff entry in the battle UI and sets its label from a buff type. Activation
 * switches the GameObject and the IsActive flag together.
 */
using UnityEngine;

public class BattleBuffItemController : MonoBehaviour
{
    public UILabel label;
    public UIWidget widget;
    bool IsActive;
    public TweenAlpha tweenAlpha;

    #region ActiveLogic

    public void ActiveBuffItem()
    {
        gameObject.SetActive(true);
        IsActive = true;

    }

    public void UnActiveBuffItem()
    {
        gameObject.SetActive(false);
        IsActive = false;

    }

    #endregion

    #region Text
    public void Init(BattleBuffTabelManager.mBuffType mType)
    {
            // Only three buff types have text here. Any other value leaves the label unchanged.
            switch (mType)
            {
                case BattleBuffTabelManager.mBuffType.AddScoreBuff:
                    label.text = "分数加成"; break;
                case BattleBuffTabelManager.mBuffType.AttackUpgradeBuff:
                    label.text = "攻击加成"; break;
                case BattleBuffTabelManager.mBuffType.InvincibleBuff:
                    label.text = "角色无敌"; break;
                 
            }
    }
    #endregion
}
