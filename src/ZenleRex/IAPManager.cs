/*
 * Central purchase manager that callers use for initialization and billing, while the active
 * channel does the platform work. Init and Billing store the caller's handlers and then invoke
 * InitAction or BillingAction, which a channel component binds. The channel later calls
 * InitSuccess, InitFail, BillingSuccess, BillingFail or BillingCancel, and each runs its stored
 * handler once and clears all pending handlers. Billing also reports a charge request to analytics
 * with a random order id. A successful billing reports the charge success and, for currency
 * products, the currency gained.
 */
using Fu;
using System;
using UnityEngine;

namespace ZenleRex 
{
	
    public class IAPManager : MonoSingleton<IAPManager>
	{
		#region VAR
		///////////////////////////////////////////////////////////////////
		// VAR ////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////

		public Action InitAction;
		//计费
		public Action<string> BillingAction;

		public Action ShowMoreGameAction;  //展示更多游戏
		public Action ExitAction;          //退出游戏
			
		private Action _initSuccessHandler = null;
		private Action _initFailHandler = null;
        private Product product = null;
		private string _index;
		private Action _billingSuccessHandler = null;
		private Action _billingFailHandler = null;
		private Action _billingCancelHandler = null;
		private System.Random _random = new System.Random();
		private string _orderId = string.Empty;
		
		#endregion VAR
		
		
		#region 初始化过程

		public void Init(Action initSuccessHandler, Action initFailHandler)
		{
            LoginManager.Instance.ShowLog("[IAP] Init ");
            if (initFailHandler == null)
            {
                LoginManager.Instance.ShowLog("[IAP] initFailHandler null ");
            }
            if (initSuccessHandler == null)
            {
                LoginManager.Instance.ShowLog("[IAP] initSuccessHandler null ");
            }

		    // Only one initialization is pending at a time, so a second Init replaces the earlier
		    // handlers. If no channel has bound InitAction, the handlers stay stored until a later
		    // result arrives.
		    ClearInitCallback();
			_initSuccessHandler = initSuccessHandler;
			_initFailHandler = initFailHandler;
				
			if (InitAction != null) 
			{
                LoginManager.Instance.ShowLog("[IAP] InitAction ");
				InitAction();
			}
		}

		public void InitSuccess() 
		{
			if (_initSuccessHandler != null)
			{
				_initSuccessHandler();
			}
			
			ClearInitCallback();
		}

		public void InitFail() 
		{
			if (_initFailHandler != null) 
			{
				_initFailHandler();
			}
			
			ClearInitCallback();
		}

		private void ClearInitCallback() 
		{
			_initSuccessHandler = null;
			_initFailHandler = null;
		}
		#endregion


		#region 计费过程

		private void OnChargeRequest(string index)
		{
            // Each billing request gets a new random non-negative integer as its order id.
            _orderId = _random.Next().ToString();
            product = Fu.ProductManager.Instance.GetProductWithIndex(index);
			
			Engin_TalkingDataGA.Instance.OnChargeRequest(_orderId, product.AndroidName, product.AndroidPrice, "CNY", product.AndroidAmount, ENGIN_PAYMENT_TYPE.Android);
		}

		private void OnChargeSuccess(string index)
		{
			Engin_TalkingDataGA.Instance.OnChargeSuccess(index);

            Fu.Product product = Fu.ProductManager.Instance.GetProductWithIndex(index);
			if (product.Type == ProductType.Currency)
			{
				Engin_TalkingDataGA.Instance.OnGetInventedBi(product.AndroidAmount, GetInventedBi_Type.BuyGet);
			}
		}

		public void Billing(string index, Action billingSuccessHandler, Action billingFailHandler = null, Action BillingCancelHandler = null) 
		{
			_index = index;
			// Handlers left from any earlier unfinished billing are discarded, so only the latest
			// request's callbacks can fire.
			ClearBillingCallback();
			
			_billingSuccessHandler = billingSuccessHandler;
			_billingFailHandler = billingFailHandler;
			_billingCancelHandler = BillingCancelHandler;
				
			// The charge request is reported before the channel is asked to bill, so a request
			// that no channel handles is still recorded.
			OnChargeRequest(_index);
			if (BillingAction != null) 
			{
				BillingAction(index);
			}
		}
		
		public void BillingSuccess() 
		{
			if (_billingSuccessHandler != null) 
			{
				_billingSuccessHandler();
			}
				
			// Handlers are cleared before the analytics report. The report uses _index, the index
			// from the most recent Billing call.
			ClearBillingCallback();
			
			OnChargeSuccess(_index);
		}

		public void BillingFail() 
		{
			if (_billingFailHandler != null) 
			{
				_billingFailHandler();
			}

			ClearBillingCallback();
		}

		public void BillingCancel() 
		{
			if (_billingCancelHandler != null) 
			{
				_billingCancelHandler();
			}

			ClearBillingCallback();
		}

		private void ClearBillingCallback() 
		{
			_billingSuccessHandler = null;
			_billingFailHandler = null;
			_billingCancelHandler = null;
		}
		#endregion
		
		
		#region App Store

		/// <summary>
		/// Hands the purchase to the App Store, which answers onComplete(productId, bought) later.
		/// </summary>
		public void BuyProductByID(string productId, Action<string, bool> onComplete)
		{
			AppStore.BuyProduct(productId, onComplete);
		}
		#endregion


		#region 游戏的其它方法
		
		/// <summary>
		/// ShowMoreGame and Exit do nothing unless a channel has bound the matching action.
		/// </summary>
		public void ShowMoreGame()
		{
			if (ShowMoreGameAction != null)
			{
				ShowMoreGameAction();
			}		
		}
		
		public void Exit()
		{
			if (ExitAction != null)
			{
				ExitAction();
			}	
		}
		#endregion

	}
}
