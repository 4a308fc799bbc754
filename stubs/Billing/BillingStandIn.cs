// Stand-in support for the billing SDKs (no payment is ever taken): they always answer unpaid unless a test sets AnswerPaid.
using UnityEngine;

// The YiJie channel's native library "sfunityoffline" (the [DllImport] functions in
// YiJieAndroidChannel) has no stand-in: off Android those calls throw DllNotFoundException, so
// that channel is never initialised or billed here.
public static class BillingStandIn
{
    /// <summary>
    /// False (the default): every billing call answers unpaid (failed). Only a test sets this, for
    /// its own run; no stand-in code does.
    /// </summary>
    public static bool AnswerPaid { get; set; }

    /// <summary>
    /// Answers the way the SDKs do: the result string goes to method on the active GameObject
    /// named objectName, in a later frame. Nothing happens if no such object is active then.
    /// </summary>
    internal static void Reply(string objectName, string method, string result)
    {
        FrameLoop.Post(delegate
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Debug.Log("[Billing] no active object \"" + objectName + "\" for " + method + "(" + result + ")");
                return;
            }
            target.SendMessage(method, result, SendMessageOptions.DontRequireReceiver);
        });
    }

    /// <summary>The player confirms the SDK's exit dialog: the game quits in a later frame.</summary>
    internal static void QuitLater()
    {
        FrameLoop.Post(delegate { Application.Quit(); });
    }
}
