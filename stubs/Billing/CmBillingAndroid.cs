// Stand-in for the China Mobile (Migu) billing plugin CmBillingAndroid (no payment is taken): always answers unpaid, "index|2|failed".
using UnityEngine;

public class CmBillingAndroid
{
    private static CmBillingAndroid instance;

    public static CmBillingAndroid Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CmBillingAndroid();
            }
            return instance;
        }
    }

    public void InitializeApp()
    {
        Debug.Log("[CmBilling] InitializeApp");
    }

    /// <summary>Init always succeeds; "1" goes to method on the named object in a later frame.</summary>
    public void InitializeApp(string appName, string companyName, string telephoneNumber, string email, string gameObjectName, string method)
    {
        Debug.Log("[CmBilling] InitializeApp " + appName);
        BillingStandIn.Reply(gameObjectName, method, "1");
    }

    /// <summary>
    /// Answers "index|2|failed" (unpaid) to method on the named object in a later frame;
    /// "index|1|success" only when a test set BillingStandIn.AnswerPaid.
    /// </summary>
    public void DoBilling(bool useSms, bool isRepeated, string index, string cpParam, string gameObjectName, string method)
    {
        Debug.Log("[CmBilling] DoBilling " + index);
        string result = BillingStandIn.AnswerPaid ? index + "|1|success" : index + "|2|failed";
        BillingStandIn.Reply(gameObjectName, method, result);
    }

    /// <summary>No item is ever activated (bought for good).</summary>
    public bool GetActivateFlag(string index)
    {
        return false;
    }

    public bool IsMusicEnabled()
    {
        return true;
    }

    public void ShowMoreGames()
    {
        Debug.Log("[CmBilling] ShowMoreGames");
    }

    /// <summary>The SDK's exit dialog, confirmed: the game quits in a later frame.</summary>
    public void ExitWithUI()
    {
        Debug.Log("[CmBilling] ExitWithUI");
        BillingStandIn.QuitLater();
    }
}
