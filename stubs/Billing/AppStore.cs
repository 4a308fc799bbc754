// Stand-in for the App Store's in-app purchase (no store, no payment is taken): answers not bought unless a test sets BillingStandIn.AnswerPaid.
using System;
using UnityEngine;

public static class AppStore
{
    /// <summary>
    /// Answers onComplete(productId, false) in a later frame; true only when a test set
    /// BillingStandIn.AnswerPaid.
    /// </summary>
    public static void BuyProduct(string productId, Action<string, bool> onComplete)
    {
        bool bought = BillingStandIn.AnswerPaid;
        Debug.Log("[AppStore] BuyProduct " + productId);
        FrameLoop.Post(delegate
        {
            if (onComplete != null)
            {
                onComplete(productId, bought);
            }
        });
    }
}
