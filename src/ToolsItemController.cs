/*
 * Handles a click on a shop item for one of three buffs, chosen by the game object's name. With
 * none owned, it opens payPanel's purchase confirmation and stops. Otherwise it toggles the
 * highlight, moves payPanel's selection count, and shows the buff's description or a prompt.
 * ToolsDesc is static, so all items share the last description written.
 */
using UnityEngine;

public class ToolsItemController : MonoBehaviour
{
    public static string ToolsDesc = string.Empty;
    public UILabel mToolNumberLabel;
    public GameObject mSelectHighLight;
    public UILabel mToolPriceLabel;
    private string mThisBuffName = string.Empty;
	// Use this for initialization
	void Start ()
    {
        // The name is read once here, so renaming the object later does not change which buff it
        // handles.
        mThisBuffName = this.gameObject.name;
    }
	
    void OnClick()
    {
        // Any other name skips the purchase check and leaves ToolsDesc unchanged.
        switch (mThisBuffName)
        {
            
            case "AddScoreAdditionForeverBuff":
                ToolsDesc = "分数加成道具，当局获得得分增加10%";
                if (payPanel.Instance.ScoreAdditionBuffNumber == 0)
                {
                    payPanel.Instance.ActivePayConfirmPanel( 1,payPanel.Instance.ScoreAdditionBuffPrice);
                    return;
                }
                break;
            case "AddLiftAdditionForeverBuff":
                ToolsDesc = "生命上限增加，当局角色生命值上限增加20%";
                if (payPanel.Instance.LiftAdditionBuffNumber == 0)
                {
                    payPanel.Instance.ActivePayConfirmPanel(2,payPanel.Instance.LiftAdditionBuffPrice);
                    return;
                }
                break;
            case "AddGoldAdditionForeverBuff":
                ToolsDesc = "金钱增加，结算时游戏币获得增加100%";
                if (payPanel.Instance.GoldAdditionBuffNumber == 0)
                {
                    payPanel.Instance.ActivePayConfirmPanel(3,payPanel.Instance.GoldAdditionBuffPrice);
                    return;
                }
                break;
           
        }
      
        if (mSelectHighLight.activeSelf)
        {
            mSelectHighLight.SetActive(false);
            // The count stays within 0 to 3: deselecting at 0 stays 0, and selecting at 3 stays 3.
            payPanel.Instance.mToolsSelectIndex = payPanel.Instance.mToolsSelectIndex == 0 ? 0 : payPanel.Instance.mToolsSelectIndex - 1;
            payPanel.Instance.mToolDesLabel.text = "请选择道具！";
        }
        else
        {
            mSelectHighLight.SetActive(true);
            payPanel.Instance.mToolsSelectIndex = payPanel.Instance.mToolsSelectIndex == 3 ?3 : payPanel.Instance.mToolsSelectIndex + 1;
           
            payPanel.Instance.mToolDesLabel.text = ToolsDesc;
        }
    }
}
