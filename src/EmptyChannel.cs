/*
 * Channel stub that reports every initialization and every billing request as an immediate
 * success.
 */
using UnityEngine;
using ZenleRex;

public class EmptyChannel : ZenleRex.ChannelInterface 
{
	
	protected override void Init()	
	{
		InitSuccess();
	}
	
	protected override void Billing(string index)
	{
		BillingSuccess();
	}
}
