/*
 * Changes and reads the GOLD value on a FormulaHost through a lazily created shared instance.
 * GainGold and ConsumeGold work on any given host and only verify the write. The money methods use
 * the account host from AccountManagerComponent. Of these, ChnageMoney is the checked path: it
 * refuses results below zero, caps the total, saves the host and broadcasts the money change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FormulaBase
{
	public	class	AccountGoldManagerComponent:CustomComponentBase
	{
		const int HOST_IDX = 1;

		public AccountGoldManagerComponent ()
		{
		}

		private static AccountGoldManagerComponent instance = null;
		public static AccountGoldManagerComponent Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new AccountGoldManagerComponent();
				}
				return instance;
			}
		}

		public bool	GainGold(FormulaHost host,int number)
		{
			int backup =(int)host.GetDynamicDataByKey("GOLD")+number;
			Debug.Log ("adfter gain GOLD : " + backup);
			host.SetDynamicData ("GOLD",backup);
			if((int)host.GetDynamicDataByKey("GOLD") == backup)
			{
				return true;
			}
			else
			{
				return false;
			}  
		}

		public bool	ConsumeGold(FormulaHost host,int number)
		{
			int backup =(int)host.GetDynamicDataByKey("GOLD")-number;
			Debug.Log ("adfter gain GOLD : " + backup);
			host.SetDynamicData ("GOLD",backup);
			if((int)host.GetDynamicDataByKey("GOLD") == backup)
			{
				return true;
			}
			else
			{
				return false;
			} 
		}

		public int GetMoney()
		{
			FormulaHost host = AccountManagerComponent.Instance.GetAccount ();
			if (host == null)
				return 0;
			
			return (int)host.GetDynamicDataByKey ("GOLD");
		}

		public void SetMoney(int money)
		{
			FormulaHost host = AccountManagerComponent.Instance.GetAccount ();
			if (host == null)
				return;
			
			host.SetDynamicData ("GOLD", money);
		}

		public bool ChnageMoney(int money)
		{
			FormulaHost host = AccountManagerComponent.Instance.GetAccount ();
			if (host == null)
				return false;

			int val = GetMoney ();

			// Example: holding 50 and passing -80 gives -30, so nothing changes and false is
			// returned.
			if (val + money < 0)
				return false;

			val += money;
			// Gains past the cap are dropped, for example 99999990 + 20 stores 99999999.
			if (val > 99999999) val = 99999999;

			SetMoney (val);
			host.Save ();

			Messenger.Broadcast (MainMenuPanel.BroadcastChangeMoney);

			return true;
		}
	}
}
