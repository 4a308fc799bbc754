/*
 * Holds the player account as the FormulaHost at index 1 behind a lazily created shared instance.
 * Until Init or DeletePlayerData loads it, GetAccount returns null, the getters return 0 and the
 * changers do nothing. Diamond and physical changes check bounds, save the host and broadcast the
 * matching MainMenuPanel message. ChangeExp adds experience to a role and levels it up while the
 * total exceeds a threshold read from the target host.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FormulaBase
{
	public	class	AccountManagerComponent:CustomComponentBase
	{
		const int HOST_IDX = 1;

		private FormulaHost host;


		public AccountManagerComponent ()
		{
		}


		private static AccountManagerComponent instance = null;
		public static AccountManagerComponent Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new AccountManagerComponent();
				}
				return instance;
			}
		}

		public void Init()
		{
			host = FomulaHostManager.Instance.LoadHost (HOST_IDX, null);

			Messenger.Broadcast (MainMenuPanel.BroadcastChangeMoney);
			Messenger.Broadcast (MainMenuPanel.BroadcastChangeDiamond);
			Messenger.Broadcast (MainMenuPanel.BroadcastChangePhysical);
		}

		/// <summary>
		/// Calls DeleteAllHost, then reloads index 1 so the cached field does not point at deleted
		/// data, and broadcasts all three changes.
		/// </summary>
		public void DeletePlayerData()
		{			
			Debug.LogWarning ("这地方对不对");
			//删除数据
			FomulaHostManager.Instance.DeleteAllHost ();

			//重新加载数据
			host = FomulaHostManager.Instance.LoadHost (HOST_IDX, null);
	  
			Messenger.Broadcast (MainMenuPanel.BroadcastChangeMoney);
			Messenger.Broadcast (MainMenuPanel.BroadcastChangeDiamond);
			Messenger.Broadcast (MainMenuPanel.BroadcastChangePhysical);
		}

		public FormulaHost GetAccount()
		{
			return host;
		}

		
		public void SetDiamond( int diamond)
		{
			FormulaHost host = GetAccount();
			if( host == null )
				return ;
			
			host.SetDynamicData("DIAMOND" , diamond);
		}

		public int GetDiamond()
		{
			FormulaHost host = GetAccount();
			if( host == null )
				return 0;
			
			return (int)host.GetDynamicDataByKey("DIAMOND");
		}

		public bool ChangeDiamond(int diamond)
		{
			FormulaHost host = GetAccount();
			
			if( host == null )
				return false;
			
			int val = GetDiamond();
			
			if( val + diamond < 0 )
				return false;
			
			val += diamond;
			
			SetDiamond(val);
			
			host.Save();
			
			Messenger.Broadcast(MainMenuPanel.BroadcastChangeDiamond);

			return true;
		}


		public int GetExp(ushort _index,int _exp, ref FormulaHost _des)
		{
			return 0; 
		}

		private int toExp;
		public void ChangeExp(ushort _index,int _exp, ref FormulaHost _des)
		{

			FormulaHost host = GetAccount();
			if( host == null )
				return;

			FormulaHost fh = RoleManageComponent.Instance.GetRole(_index);  
			// Current EXP comes from the role at _index, while the threshold is result 15 of _des,
			// read again after each LevelUp.
			toExp = (int)fh.GetDynamicDataByKey("EXP");
			int Exp = toExp;
			_exp = _exp + Exp;
			// Example: EXP 40 plus 100 with a threshold of 100 leaves 40 after one level-up. A
			// total exactly equal to the threshold does not level up.
			while(_exp >_des.Result(15,true))    
			{
				_exp = _exp - (int)_des.Result(15,true);
				RoleLevelComponent.Instance.LevelUp(_des);
				Debug.LogWarning ("EXP:" + _exp.ToString());
				Debug.LogWarning ("升级经验:" + ((int)_des.Result(15,true)).ToString());
			}
			toExp = _exp;
			fh.SetDynamicData("EXP" , toExp);
			fh.Save();
		}


		public int	GetMaxPhysical()
		{
			Debug.LogWarning ("设置体力最大值");
			return 180;
		}
		
		public int GetPhysical()
		{
			FormulaHost host = GetAccount();
			if( host == null )
				return 0;
			
			return (int)host.GetDynamicDataByKey("PHYSICAL ");
		}

		public ushort ChangePhysical(int _value , bool _crash = false)
		{
			FormulaHost host = GetAccount();
			if( host == null )
				return 0;

			int value = (int)host.GetDynamicDataByKey("PHYSICAL ");
			// The _crash path adds the amount with no range check, so the value can pass
			// GetMaxPhysical or go below zero.
			if( _crash  )
			{
				value += _value ;

				host.SetDynamicData("PHYSICAL " , value );
				
				Messenger.Broadcast(MainMenuPanel.BroadcastChangePhysical);

				host.Save();
				Debug.Log("TL"+host.GetDynamicDataByKey("PHYSICAL "));
				return 1 ;
			}
			else
			{
				// A change that would exceed the max of 180 is refused unless it is a decrease,
				// which is applied even when still above the max. Results below zero are refused.
				// The method returns 1 when applied and 0 otherwise.
				if( value + _value  > GetMaxPhysical() )
				{
					if( _value < 0 )
					{
						value += _value ;
						
						host.SetDynamicData("PHYSICAL " , value );
						Messenger.Broadcast(MainMenuPanel.BroadcastChangePhysical);
						
						host.Save();
						
						return 1 ;
					}
					return 0 ;
				}
				
				if( value + _value < 0 )
				{
					return 0 ;
				}
				
				value += _value ;	
				
				host.SetDynamicData("PHYSICAL " , value );
				
				Messenger.Broadcast(MainMenuPanel.BroadcastChangePhysical);
				
				host.Save();
				
				return 1 ;
			}
		}
	}
}
