/*
 * Adds to, subtracts from and reads the CRYSTAL value stored on a FormulaHost through a lazily
 * created shared instance. GetCrystal reads from the account host that AccountManagerComponent
 * holds, or from a new host for index 1 when none is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FormulaBase
{
	public	class	AccountCrystalManagerComponent:CustomComponentBase
	{
		const int HOST_IDX = 1;
		/// <summary>
		/// The account host that AccountManagerComponent loaded, as GetCrystal last read it; a new
		/// host for the same index while none is loaded.
		/// </summary>
		private FormulaHost Crystal;

		public AccountCrystalManagerComponent ()
		{
		}

		private static AccountCrystalManagerComponent instance = null;
		public static AccountCrystalManagerComponent Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new AccountCrystalManagerComponent();
				}
				return instance;
			}
		}

		public bool	GainCrystal(FormulaHost host,int number)
		{
			// Read, adjust and write back with no bounds check. The result is true only when the
			// value read back after the write equals the computed sum.
			int backup =(int)host.GetDynamicDataByKey("CRYSTAL")+number;
			Debug.Log ("adfter gain crystal : " + backup);
			host.SetDynamicData ("CRYSTAL",backup);
			if((int)host.GetDynamicDataByKey("CRYSTAL") == backup)
			{
				return true;
			}
			else
			{
				return false;
			}  
		}

		public bool	ConsumeCrystal(FormulaHost host,int number)
		{
			int backup =(int)host.GetDynamicDataByKey("CRYSTAL")-number;
			Debug.Log ("adfter consume crystal : " + backup);
			host.SetDynamicData ("CRYSTAL",backup);
			if((int)host.GetDynamicDataByKey("CRYSTAL") == backup)
			{
				return true;
			}
			else
			{
				return false;
			}   
		}

		public int	GetCrystal()
		{
			FormulaHost host = AccountManagerComponent.Instance.GetAccount ();
			if (host != null)
				Crystal = host;
			// Once a host is cached, later calls keep using it even if GetAccount then returns
			// null.
			if (Crystal == null)
				Crystal = new FormulaHost (HOST_IDX);
			return (int)Crystal.GetDynamicDataByKey ("CRYSTAL");
		}

	}
}
