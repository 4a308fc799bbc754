// Stand-in for the China Unicom billing SDK's Java class com.unicom.billing.api.UnipayBillingForUnity (no payment is taken): always answers unpaid, "index|2".
using UnityEngine;

public class UnipayBillingJavaSide : JavaSide
{
    public override string ClassName
    {
        get { return "com.unicom.billing.api.UnipayBillingForUnity"; }
    }

    /// <summary>
    /// init(activity, objectName, method): "init|1" (online) to method on the object in a later
    /// frame. pay(activity, index, objectName, method): "index|2" (failed) later, "index|1" only
    /// when a test set BillingStandIn.AnswerPaid.
    /// </summary>
    public override bool CallStatic(string methodName, object[] args, out object result)
    {
        result = null;
        switch (methodName)
        {
            case "init":
                if (args.Length < 3)
                {
                    return false;
                }
                Debug.Log("[Unipay] init");
                BillingStandIn.Reply(args[1] as string, args[2] as string, "init|1");
                return true;
            case "pay":
                if (args.Length < 4)
                {
                    return false;
                }
                string index = args[1] as string;
                Debug.Log("[Unipay] pay " + index);
                BillingStandIn.Reply(args[2] as string, args[3] as string, index + (BillingStandIn.AnswerPaid ? "|1" : "|2"));
                return true;
        }
        return false;
    }
}
