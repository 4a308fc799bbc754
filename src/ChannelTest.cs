/*
 * Draws a debug GUI with two buttons: one initializes IAPManager and the other bills index "001".
 * Each callback appends its result name to a label string, so outcomes build up on screen.
 */
using UnityEngine;
using ZenleRex;

public class ChannelTest : MonoBehaviour
{
	private string s;
	void OnGUI() 
	{
		if (GUILayout.Button("Init", GUILayout.Height(100), GUILayout.Width(300))) 
		{
			ZenleRex.MonoSingleton<ZenleRex.IAPManager>.Instance.Init(P1,P2);			
		}	
		
		if (GUILayout.Button("Billing", GUILayout.Height(100), GUILayout.Width(300))) 
		{
			// P3, P4 and P5 fill the success, fail and cancel handlers, in that order.
			ZenleRex.MonoSingleton<ZenleRex.IAPManager>.Instance.Billing("001", P3, P4,P5);		
		}		
		
		GUILayout.Label(s);
	}
	
	void P1()
	{
		Debug.Log("InitSuccess");
		s+= "InitSuccess";
	}
	
	void P2()
	{
		Debug.Log("InitFail");
					s+= "InitFail";
	}
	
	void P3()
	{
		Debug.Log("BillingSuc");
					s+= "BillingSuc";
	}
	
	void P4()
	{
		Debug.Log("BillingFail");
					s+= "BillingFail";
	}
	void P5()
	{
		Debug.Log("BillingCan");
					s+= "BillingCan";
	}
}
