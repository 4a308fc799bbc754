// Stand-in for the China Telecom (egame) billing SDK's Java class cn.egame.billing.api.TelBillingForUnity (no payment is taken): always answers unpaid, "alias|1".
using UnityEngine;

public class TelBillingJavaSide : JavaSide
{
    public override string ClassName
    {
        get { return "cn.egame.billing.api.TelBillingForUnity"; }
    }

    /// <summary>
    /// init(activity): done, nothing is answered. billing(activity, alias, objectName, method):
    /// "alias|1" (failed) to method on the object in a later frame, "alias|0" only when a test set
    /// BillingStandIn.AnswerPaid. moreGame(activity): logged. exit(activity): the game quits later.
    /// </summary>
    public override bool CallStatic(string methodName, object[] args, out object result)
    {
        result = null;
        switch (methodName)
        {
            case "init":
                Debug.Log("[TelBilling] init");
                return true;
            case "billing":
                if (args.Length < 4)
                {
                    return false;
                }
                string alias = args[1] as string;
                Debug.Log("[TelBilling] billing " + alias);
                BillingStandIn.Reply(args[2] as string, args[3] as string, alias + (BillingStandIn.AnswerPaid ? "|0" : "|1"));
                return true;
            case "moreGame":
                Debug.Log("[TelBilling] moreGame");
                return true;
            case "exit":
                Debug.Log("[TelBilling] exit");
                BillingStandIn.QuitLater();
                return true;
        }
        return false;
    }
}
