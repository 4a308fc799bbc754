using UnityEngine;

public class BuyGridItem : MonoBehaviour
{
		private UISprite goodsIcon;
		private UISprite moneyIcon;
		private UILabel moneyNum;
		private UIButton buyBtn;

		private UISprite priceIcon;
		private UILabel priceNum;

		private int buyID;
		private string buyName;

		private int num;

		private System.DateTime nowTime;

		private GameObject receivePackage;

		private bool isBuyed_1 = false;

		// 获得金钻数量
		private int coinCnt = 0;

		private int curId;
	
		void Awake ()
		{
				goodsIcon = transform.Find ("GoodsIcon").GetComponent<UISprite> ();
				moneyIcon = transform.Find ("MoneyIcon").GetComponent<UISprite> ();
				moneyNum = transform.Find ("MoneyNum").GetComponent<UILabel> ();
				priceIcon = transform.Find ("BuyBtn/PriceIcon").GetComponent<UISprite> ();
				priceNum = transform.Find ("BuyBtn/PriceNum").GetComponent<UILabel> ();
				buyBtn = transform.Find ("SpriteBtn").GetComponent<UIButton> ();

				EventDelegate buyBtnEvent = new EventDelegate (this, "OnBuyBtnClick");
				buyBtn.onClick.Add (buyBtnEvent);
		}

		public void UpdataBuyItemInfo (string _name, int _id)
		{
				buyName = _name;
				buyID = _id;
				goodsIcon.spriteName = ConfigPool.Instance.GetConfigValue (_name, _id.ToString (), "IconImg").ToString ();
				moneyIcon.spriteName = ConfigPool.Instance.GetConfigValue (_name, _id.ToString (), "TitleIcon").ToString ();
				moneyNum.text = ConfigPool.Instance.GetConfigValue (_name, _id.ToString (), "TitleText").ToString ();
				priceNum.text = ConfigPool.Instance.GetConfigValue (_name, _id.ToString (), "Cost").ToString ();
				priceIcon.spriteName = ConfigPool.Instance.GetConfigValue (_name, _id.ToString (), "ButtonIcon").ToString ();
		}

		private void OnBuyBtnClick ()
		{
				if (buyName == "BuyCoin_Base") {
						LoginManager.Instance.ShowMask (true);
						num = (int)ConfigPool.Instance.GetConfigValue (buyName, buyID.ToString (), "Cost");
						if (LoginManager.Instance.userInfo.diamond < num) {
								Debug.Log ("钻石不足，无法购买");
								PopupInfo.Instance.PopupInfoShow (5, "1", " ", " ");
								LoginManager.Instance.HideMask ();
						} else {
								// 获得金币数量
								coinCnt = (int)ConfigPool.Instance.GetConfigValue (
								                                   buyName, 
								                                   buyID.ToString (), 
								                                   "Get");
								UserModel user = new UserModel ();
								user.diamond = LoginManager.Instance.userInfo.diamond - num;
								user.coin = LoginManager.Instance.userInfo.coin + coinCnt;
								
								Debug.Log ("购买金币>>> diamond:" + user.diamond + ", coin:" + user.coin);
								LoginManager.Instance.userInfo.UpdateUserInfo (user, OnUpdateUserInfoComplete);
						}

				} else if (buyName == "BuyDiamond_Base") {
						int diaId = (int)ConfigPool.Instance.GetConfigValue (buyName, buyID.ToString (), "Id");
						curId = diaId;
						string index = string.Empty;
						switch (diaId) {
						case 1:
								index = "001";
								break;
						case 2:
								index = "002";
								break;
						case 3:
								index = "003";
								break;
						case 4:
								index = "008";
								break;
						case 5:
								index = "009";
								break;
						}

#if UNITY_ANDROID
						BillManager.Instance.BillingWithIndex (index,Billing, null);
#endif
				}
		}

		private void OnUpdateUserInfoComplete (UserInfoType type)
		{
				ZenleRex.Singleton<RefreshController>.Instance.ExeEvent ();

				int num = (int)ConfigPool.Instance.GetConfigValue (buyName, buyID.ToString (), "Get");
				string kk = ConfigPool.Instance.GetConfigValue ("LanguageConfig", 3.ToString (), "value").ToString ();
				kk = kk.Replace ("$1", num.ToString ());
				PopupText._instance.InstanceText (kk);
				MissionManager.Instance.MissionCheck ("2010", 1);
				MissionManager.Instance.MissionCheck ("2024", 1);
				//消费钻石购买金币
				Engin_TalkingDataGA.Instance.OnUseInventedBi (UseInventedBi_Type.BuyGold, 1, this.num);
				LoginManager.Instance.HideMask ();
		}

		private void Billing ()
		{
				if (curId == 4) {
						Transform spriteBtn = this.transform.Find ("SpriteBtn");
						if (spriteBtn != null) {
								spriteBtn.GetComponent<BoxCollider> ().enabled = false;
						}
				}

				int num = (int)ConfigPool.Instance.GetConfigValue (buyName, buyID.ToString (), "Get");
				InventoryTransfer.Instance.AddIdWithCount (InventoryTransfer.DiaId, num);
				InventoryTransfer.Instance.Execute ();
											
				string kk = ConfigPool.Instance.GetConfigValue ("LanguageConfig", 4.ToString (), "value").ToString ();
				kk = kk.Replace ("$1", num.ToString ());
				PopupText._instance.InstanceText (kk);
		}
}
