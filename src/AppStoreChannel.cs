/*
 * Routes billing requests to the App Store. A billing index becomes a store product alias, the
 * purchase goes through IAPManager, and the answer is reported as billing success or failure.
 */
using UnityEngine;
using ZenleRex;

public class AppStoreChannel : ZenleRex.ChannelInterface 
{
	
	protected override void Init()	
	{
		InitSuccess();
	}
	
	protected override void Billing(string index)
	{
		// An unknown index only logs an error and reports no outcome, so IAPManager keeps the
		// handlers stored by its Billing call.
		if (AppStoreIndexConverter.IndexToAlias.ContainsKey(index))
		{		
			var alias = AppStoreIndexConverter.IndexToAlias[index];
			IAPManager.Instance.BuyProductByID(alias, IAPCallback);
		}
        else 
		{
			Debug.LogError("No Such Billing Index!");
		}
	}
	
	private void IAPCallback(string productId, bool isSuccess)
	{
		if (isSuccess)
		{
			BillingSuccess();	
		}
		else 
		{
			BillingFail();	
		}
	}
}
