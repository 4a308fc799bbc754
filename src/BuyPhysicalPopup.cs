/*
 * Sells one fixed stamina bundle, 30 stamina for 20 diamonds, in an animated panel that behaves
 * differently inside "GameScene". Opening and closing use the same tween and one-shot delegate
 * pattern as the other buy popups. A buy click asks LoginManager to deduct 20 diamonds with
 * OnBuyPhysicalComplete as the callback, then runs the close path after one second. In GameScene
 * the help button is hidden at start, and closing exits the battle to "MainUIScene". A successful
 * purchase there also closes this popup and the pause panel and restarts the fight.
 */
using UnityEngine;
using System.Collections;

public class BuyPhysicalPopup : UIBaseMono
{
		private UILabel masonryNum;
		private UILabel physicalNum;
		private GameObject buyNum;	

		private UIButton buyPhysicalCancelBtn;
		private UIButton buyPhysicalBuyBtn;
		private UIButton buyPhysicalCloseBtn;

		private UIButton helpBtn;

		private TweenPosition BuyPhysicalTweenPosition;
		private TweenScale BuyPhysicalTweenScale;

		private EventDelegate whenFinished;
		private EventDelegate whenOpen;
		// 体力购买消费钻石是成功
		private bool isPhysicalSuccess = false;

		protected override UIType GetUIType ()
		{
				return UIType.BuyPhysicalPopup;
		}

		private void Awake ()
		{
				masonryNum = transform.Find ("BuyPhysical/BuyPhysicalInfo/MasonryNum").GetComponent<UILabel> ();
				physicalNum = transform.Find ("BuyPhysical/BuyPhysicalInfo/PhysicalNum").GetComponent<UILabel> ();
				buyNum = transform.Find ("BuyPhysical/BuyPhysicalInfo/BuyNum").gameObject;
				buyPhysicalCancelBtn = transform.Find ("BuyPhysical/BuyPhysicalInfo/BuyPhysicalCancelBtn").GetComponent<UIButton> ();
				buyPhysicalBuyBtn = transform.Find ("BuyPhysical/BuyPhysicalInfo/BuyPhysicalBuyBtn").GetComponent<UIButton> ();
				buyPhysicalCloseBtn = transform.Find ("BuyPhysical/BuyPhysicalCloseBtn").GetComponent<UIButton> ();
				helpBtn = transform.Find ("BuyPhysical/HelpBtn").GetComponent<UIButton> ();
				
				EventDelegate buyPhysicalCloseEvent = new EventDelegate (this, "OnBuyPhysicalCloseClick");
				buyPhysicalCancelBtn.onClick.Add (buyPhysicalCloseEvent);
				// The cancel and close buttons share one handler, so both take the scene-dependent
				// exit path.
				buyPhysicalCloseBtn.onClick.Add (buyPhysicalCloseEvent);
				
				EventDelegate buyPhysicalBuyEvent = new EventDelegate (this, "OnBuyPhysicalBuyClick");
				buyPhysicalBuyBtn.onClick.Add (buyPhysicalBuyEvent);

				EventDelegate helpBtnEvent = new EventDelegate (this, "OnHelpBtnClick");
				helpBtn.onClick.Add (helpBtnEvent);

				BuyPhysicalTweenPosition = transform.Find ("BuyPhysical").GetComponent<TweenPosition> ();
				BuyPhysicalTweenScale = transform.Find ("BuyPhysical").GetComponent<TweenScale> ();
		}

		private void Start ()
		{
				BuyPhysicalInit ();
				
				whenFinished = new EventDelegate (this, "WhenFinished");
				whenOpen = new EventDelegate (this, "WhenOpen");

				// A missing key reads 0, so help appears only on the first start, after which the
				// flag is stored as 1.
				int oneBPP = PlayerPrefs.GetInt ("OneBPP");
				if (oneBPP == 0) {
						HelpPanel.Instance.ShowHelpInfo (2, 505f, 275f);
						PlayerPrefs.SetInt ("OneBPP", 1);
				}	

				// 展示地点：游戏内，隐藏帮助按钮
				if (string.Equals (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name, "GameScene")) {
						helpBtn.gameObject.SetActive (false);
				}
		}

		private void OnHelpBtnClick()
		{
				HelpPanel.Instance.ShowHelpInfo (2, 505f, 275f);
		}

		private void BuyPhysicalInit ()
		{
				// Display values are hardcoded and must match the -20 charged in
				// OnBuyPhysicalBuyClick and the 30 granted in OnBuyPhysicalComplete.
				masonryNum.text = "20";
				physicalNum.text = "30个";
				buyNum.SetActive (false);
		}
		
		public void OnEnable ()
		{
				BuyPhysicalTweenPosition.PlayForward ();
				BuyPhysicalTweenScale.PlayForward ();
				BuyPhysicalTweenScale.onFinished.Add (whenOpen);
		}

		private void WhenOpen ()
		{
				helpBtn.gameObject.SetActive (true);

				BuyPhysicalTweenScale.RemoveOnFinished (whenOpen);
		}

		private void OnBuyPhysicalCloseClick ()
		{
				// -->> 展示地点：游戏内，关闭购买页面时直接回到主页面 <<--
				if (string.Equals (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name, "GameScene")) {
						// Inside GameScene, closing also leaves the battle, before the panel
						// tweens back.
						FormulaBase.StageBattleComponent.Instance.Exit ("MainUIScene");
				}

				helpBtn.gameObject.SetActive (false);

				BuyPhysicalTweenPosition.PlayReverse ();
				BuyPhysicalTweenScale.PlayReverse ();

				BuyPhysicalTweenScale.onFinished.Add (whenFinished);
		}

		private void WhenFinished ()
		{
				UIManagers.Instance.CloseUI (UIType.BuyPhysicalPopup);

				BuyPhysicalTweenScale.RemoveOnFinished (whenFinished);
		}

		private void OnBuyPhysicalBuyClick ()
		{
				// -->购买体力，计入消费钻石信息 [钻石-20,体力+30] <--
				isPhysicalSuccess = false;
				// OnBuyPhysicalComplete reads isPhysicalSuccess, which is set only when this call
				// returns. A callback that runs before the return therefore sees the false written
				// just above.
				isPhysicalSuccess = LoginManager.Instance.OnUpdateUserInfo (UserInfoType.diamond, -20, OnBuyPhysicalComplete);

				// The close path runs one second later whether or not the purchase succeeded.
				StartCoroutine (WaitClose ());
		}

		private IEnumerator WaitClose ()
		{
				yield return new WaitForSeconds (1f);
				OnBuyPhysicalCloseClick ();
		}

		private void OnBuyPhysicalComplete ()
		{
				if (!isPhysicalSuccess) {
						PopupInfo.Instance.PopupInfoShow (5, "1", string.Empty, string.Empty);
						Debug.Log ("钻石不足");
				} else {
						// On success, 30 stamina is queued and committed through
						// InventoryTransfer, and the "$1" in language row 5 becomes 30 for the
						// message.
						InventoryTransfer.Instance.AddIdWithCount (InventoryTransfer.PhyId, 30);
						InventoryTransfer.Instance.Execute ();
								
						string k = ConfigPool.Instance.GetConfigValue ("LanguageConfig", 5.ToString (), "value").ToString ();
						k = k.Replace ("$1", 30.ToString ());
						MissionManager.Instance.MissionCheck ("2015", 1);

						string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;

						PopupText._instance.InstanceText (k);
						// 消费钻石购买体力
						Engin_TalkingDataGA.Instance.OnUseInventedBi (UseInventedBi_Type.BuyPhysical, 1, 20);

						// 关闭本界面
						if (sceneName == "GameScene") {
								// In GameScene a successful purchase closes this popup and the
								// pause panel, then restarts the fight.
								UIManagers.Instance.CloseUI (UIType.BuyPhysicalPopup);
								UIManagers.Instance.CloseUI (UIType.PausePanel);
								FightMenuPanel.Instance.ReStart ();
						}
				}
		}
}
