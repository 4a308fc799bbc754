// Stand-in for the game's Android activity (UnityPlayer.currentActivity) and its billing entry points (no payment is taken): always answers unpaid, "product|2|failed".
using UnityEngine;

public class ActivityJavaSide : JavaSide
{
    public override string ClassName
    {
        get { return AndroidJavaObject.ActivityClassName; }
    }

    /// <summary>
    /// u3dCallBilling(objectName, method, product): "product|2|failed" to method on the object in a
    /// later frame, "product|1|success" only when a test set BillingStandIn.AnswerPaid.
    /// u3dCallExitGame / u3dCallExit: the game quits later. u3dCallMoreGame: logged.
    /// (runOnUiThread is the activity's own, in AndroidJavaObject.)
    /// </summary>
    public override bool Call(string methodName, object[] args, out object result)
    {
        result = null;
        switch (methodName)
        {
            case "u3dCallBilling":
                if (args.Length < 3)
                {
                    return false;
                }
                string product = args[2] as string;
                Debug.Log("[Activity] u3dCallBilling " + product);
                BillingStandIn.Reply(args[0] as string, args[1] as string, product + (BillingStandIn.AnswerPaid ? "|1|success" : "|2|failed"));
                return true;
            case "u3dCallExitGame":
            case "u3dCallExit":
                Debug.Log("[Activity] " + methodName);
                BillingStandIn.QuitLater();
                return true;
            case "u3dCallMoreGame":
                Debug.Log("[Activity] u3dCallMoreGame");
                return true;
        }
        return false;
    }
}
