/*
 * One shared purchase-confirmation dialog with two views: a single item with its price, or a fixed
 * package. Callers fill it through BuyGoodsInit or BuyPackageInit, both of which slide it in with
 * the one TweenPosition on this object. The buy buttons report back only through the static
 * delegates, which the caller must assign before the player clicks buy. For items, the charge
 * check depends on the stored type and price. BuyObjectIsOkDe is cleared after every item buy or
 * cancel, so a subscription lasts for one showing only.
 */
using UnityEngine;

public class BuyGoodsPopup : MonoBehaviour
{
		/// <summary>
		/// Set in Awake; if several instances wake, the last one wins.
		/// </summary>
		public static BuyGoodsPopup Instance{ get; set; }

		private UILabel masonryNum;

		private UILabel goodsNum;
		private UILabel goodsDes;
		private UISprite goodsName;
		private UISprite iconSprite;
		private GameObject buyNum;

		private UIButton buyGoodsCancelBtn;
		private UIButton buyGoodsBuyBtn;

		private TweenPosition buyGoodsTwe;

		private GameObject buyGoodsInfo;

		private GameObject buyPackageInfo;
		private UILabel packageDes;
		private UILabel packageNum;
		private GameObject gmcs;

		private UIButton buyPackageCancelBtn;
		private UIButton buyPackageBuyBtn;

		/// <summary>
		/// Written by BuyPackageInit and read by OnBuyPackageBuyClick.
		/// </summary>
		private int packageID;

		private UserInfoType myType;
		private int masonryCount;
		/// <summary>
		/// Assigned only for key purchases and read only in that branch, so values left from other
		/// types have no effect.
		/// </summary>
		private bool isCoin;
	
		private void Awake ()
		{
				Instance = this;
				
				masonryNum = transform.Find ("BuyGoods/BuyGoodsInfo/MasonryNum").GetComponent<UILabel> ();
				goodsNum = transform.Find ("BuyGoods/BuyGoodsInfo/GoodsNum").GetComponent<UILabel> ();
				goodsDes = transform.Find ("BuyGoods/BuyGoodsInfo/GoodsDes").GetComponent<UILabel> ();
				goodsName = transform.Find ("BuyGoods/BuyGoodsName").GetComponent<UISprite> ();
				iconSprite = transform.Find ("BuyGoods/BuyGoodsInfo/IconSprite").GetComponent<UISprite> ();
				buyNum = transform.Find ("BuyGoods/BuyGoodsInfo/BuyNum").gameObject;

				buyGoodsTwe = gameObject.GetComponent<TweenPosition> ();

				buyGoodsCancelBtn = transform.Find ("BuyGoods/BuyGoodsInfo/BuyGoodsCancelBtn").GetComponent<UIButton> ();
				buyGoodsBuyBtn = transform.Find ("BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn").GetComponent<UIButton> ();

				buyGoodsInfo = transform.Find ("BuyGoods/BuyGoodsInfo").gameObject;

				buyPackageInfo = transform.Find ("BuyGoods/BuyPackageInfo").gameObject;
				packageDes = transform.Find ("BuyGoods/BuyPackageInfo/PackageDes").GetComponent<UILabel> ();
				packageNum = transform.Find ("BuyGoods/BuyPackageInfo/PackageNum").GetComponent<UILabel> ();
				gmcs = transform.Find ("BuyGoods/BuyPackageInfo/Gmcs").gameObject;
		
				buyPackageCancelBtn = transform.Find ("BuyGoods/BuyPackageInfo/BuyPackageCancelBtn").GetComponent<UIButton> ();
				buyPackageBuyBtn = transform.Find ("BuyGoods/BuyPackageInfo/BuyPackageBuyBtn").GetComponent<UIButton> ();

				EventDelegate buyGoodsCloseEvent = new EventDelegate (this, "OnBuyGoodsCloseClick");
				buyGoodsCancelBtn.onClick.Add (buyGoodsCloseEvent);
				
				EventDelegate buyGoodsBuyEvent = new EventDelegate (this, "OnBuyGoodsBuyClick");
				buyGoodsBuyBtn.onClick.Add (buyGoodsBuyEvent);

				// Package cancel reuses the item cancel handler, so either cancel clears
				// BuyObjectIsOkDe and slides the dialog out.
				buyPackageCancelBtn.onClick.Add (buyGoodsCloseEvent);

				EventDelegate buyPackageBuyEvent = new EventDelegate (this, "OnBuyPackageBuyClick");
				buyPackageBuyBtn.onClick.Add (buyPackageBuyEvent);
		}

		/// <summary>
		/// Static event raised when a role or key purchase passes its currency check. It is set to
		/// null after each buy or cancel, so callers subscribe again every time.
		/// </summary>
		public static event BuyObjectIsOkDelegate BuyObjectIsOkDe;
		/// <summary>
		/// Plain static field that is never cleared here. It is invoked with true only after a
		/// successful reward purchase.
		/// </summary>
		public static BuyrewardNumOk OnBuyrewardNumOkDelegate;
		public static BuyPackageIsOkDelegate BuyPackageIsOkDe;

		public delegate void BuyObjectIsOkDelegate ();

		public delegate void BuyrewardNumOk (bool isOk);

		/// <summary>
		/// The masonry value is shown and also stored as the price charged later. num is display
		/// text only, and isShow toggles the BuyNum object.
		/// </summary>
		public void BuyGoodsInit (string title, UserInfoType _type, int masonry, string icon, string num, bool isShow)
		{
				buyGoodsInfo.SetActive (true);
				buyPackageInfo.SetActive (false);
				myType = _type;
				goodsName.spriteName = title;
				masonryNum.text = masonry.ToString ();
				iconSprite.spriteName = icon;
				goodsNum.text = num;
				masonryCount = masonry;
				// Types without a case leave goodsDes showing the previous call's text.
				switch (myType) {
				case UserInfoType.reward:
						goodsDes.text = "抽奖次数？";
						break;
				case UserInfoType.roleType:
						goodsDes.text = string.Empty;
						break;
				case UserInfoType.key:
						// The icon name picks the currency: exactly "jinbi" means coin, and any
						// other icon means diamond.
						if (icon == "jinbi") {
								isCoin = true;
						} else {
								isCoin = false;
						}
						goodsDes.text = string.Empty;
						break;
				default:
						break;
				}
				buyNum.SetActive (isShow);

				buyGoodsTwe.PlayForward ();
		}

		private void OnBuyGoodsCloseClick ()
		{
				BuyObjectIsOkDe = null;
				buyGoodsTwe.PlayReverse ();
		}
	
		private void OnBuyGoodsBuyClick ()
		{
				switch (myType) {
				case UserInfoType.reward:
						// The price is passed negated. LoginManager's returned bool decides
						// between the reward callback and the info popup.
						if (LoginManager.Instance.OnUpdateUserInfo (UserInfoType.diamond, -masonryCount, null)) {
								OnBuyrewardNumOkDelegate (true);
						} else {
								PopupInfo.Instance.PopupInfoShow (5, "1", string.Empty, string.Empty);
						}
						break;
				case UserInfoType.roleType:
						// Role and key purchases are checked through InventoryTransfer with the
						// negated price. Only a true result runs the subscribed callback.
						if (InventoryTransfer.IsEnoughWithId (InventoryTransfer.DiaId, -masonryCount)) {
								BuyObjectIsOkDe ();

						} else {
								PopupText._instance.InstanceText ("钻石不足");
						}
						break;
				case UserInfoType.key:
						if (isCoin) {
								if (InventoryTransfer.IsEnoughWithId (InventoryTransfer.CoinId, -masonryCount)) {
										PopupText._instance.InstanceText ("此钥匙购买成功");
										BuyObjectIsOkDe ();
								} else {
										PopupText._instance.InstanceText ("金币不足");
								}
						} else {
								if (InventoryTransfer.IsEnoughWithId (InventoryTransfer.DiaId, -masonryCount)) {
										PopupText._instance.InstanceText ("此钥匙购买成功");
										BuyObjectIsOkDe ();
								} else {
										PopupText._instance.InstanceText ("钻石不足");
								}
						}
						break;
				default:
						break;
				}

				// Runs whatever the outcome, so the subscription is dropped and the dialog slides
				// away after a failure as well.
				BuyObjectIsOkDe = null;
				
				buyGoodsTwe.PlayReverse ();
		}

		/// <summary>
		/// Only ids 5, 6 and 7 set content; any other id keeps the previous package's sprite and
		/// text. Gmcs is shown for 6 and 7 only.
		/// </summary>
		public void BuyPackageInit (int _id)
		{
				buyGoodsInfo.SetActive (false);
				buyPackageInfo.SetActive (true);

				buyGoodsTwe.PlayForward ();
		
				packageID = _id;

				switch (packageID) {
				case 5:
						goodsName.spriteName = "yaoshilibaoo";
						packageDes.text = "礼包内容:金钥匙×5，银钥匙×10，铜钥匙×20";
						packageNum.text = "10";
						gmcs.SetActive (false);
						break;
				case 6:
						goodsName.spriteName = "bodichengzhanglibaoo";
						packageDes.text = "礼包内容:金币×300000，波弟碎片×2";
						packageNum.text = "20";
						gmcs.SetActive (true);
						break;
				case 7:
						goodsName.spriteName = "jiachengjijinn";
						packageDes.text = "礼包内容:角色达到指定等级领取相应钻石，最多可得340个";
						packageNum.text = "18";
						gmcs.SetActive (true);
						break;
				default:
						break;
				}
		}

		public delegate void BuyPackageIsOkDelegate (int _id);

		private void OnBuyPackageBuyClick ()
		{
				// Nothing is charged here. The package id is handed to the subscriber, which
				// carries out the purchase, and this delegate is not cleared.
				BuyPackageIsOkDe (packageID);
				
				buyGoodsTwe.PlayReverse ();
		}
}
