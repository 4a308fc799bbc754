/*
 * Shows five diamond offers, read from rows 1 to 5 of "BuyDiamond_Base", inside an animated panel.
 * Awake caches children and wires the close and help buttons. Start fills the grid, builds the
 * open and close delegates and shows help only on the first run, using a PlayerPrefs flag.
 * OnEnable tweens the panel in and reveals the help button once the scale tween ends. Closing
 * hides that button, plays the tweens backwards and then asks UIManagers to close the popup. Each
 * tween handler removes itself from onFinished after running.
 */
using UnityEngine;

public class BuyDiamondPopup : UIBaseMono
{
		public GameObject buyDiamondItem;

		private GameObject buyDiamondParent;
		private UIButton buyDiamondCloseBtn;
		private UIButton helpBtn;

		private TweenPosition BuyDiamondTweenPosition;
		private TweenScale BuyDiamondTweenScale;

		/// <summary>
		/// Stored so RemoveOnFinished can detach the exact instance that was added, which keeps
		/// each handler one-shot.
		/// </summary>
		private EventDelegate whenFinished;
		private EventDelegate whenOpen;

		protected override UIType GetUIType ()
		{
				return UIType.BuyDiamondPopup;
		}

		private void Awake ()
		{
				buyDiamondParent = transform.Find ("BuyDiamond/BuyDiamondScrollView/BuyDiamondGrid").gameObject;
				buyDiamondCloseBtn = transform.Find ("BuyDiamond/BuyDiamondCloseBtn").GetComponent<UIButton> ();
				helpBtn = transform.Find ("BuyDiamond/HelpBtn").GetComponent<UIButton> ();
				
				EventDelegate buyDiamondCloseEvent = new EventDelegate (this, "OnBuyDiamondCloseClick");
				buyDiamondCloseBtn.onClick.Add (buyDiamondCloseEvent);
				
				EventDelegate helpBtnEvent = new EventDelegate (this, "OnHelpBtnClick");
				helpBtn.onClick.Add (helpBtnEvent);

				BuyDiamondTweenPosition = transform.Find ("BuyDiamond").GetComponent<TweenPosition> ();
				BuyDiamondTweenScale = transform.Find ("BuyDiamond").GetComponent<TweenScale> ();
		}

		private void Start ()
		{
				BuyDiamondInit ();

				whenFinished = new EventDelegate (this, "WhenFinished");
				whenOpen = new EventDelegate (this, "WhenOpen");

				// A missing key reads as 0, so the help text shows once; setting 1 prevents it on
				// later starts.
				int oneBD = PlayerPrefs.GetInt ("OneBD");
				if (oneBD == 0) {
						HelpPanel.Instance.ShowHelpInfo(4, 505f, 275f);
						PlayerPrefs.SetInt ("OneBD", 1);
				}
		}

		public void OnEnable ()
		{
				BuyDiamondTweenPosition.PlayForward ();
				BuyDiamondTweenScale.PlayForward ();
				// The scale tween's completion marks the panel as fully open, and WhenOpen reacts
				// to it.
				BuyDiamondTweenScale.onFinished.Add (whenOpen);
		}

		private void WhenOpen ()
		{
				helpBtn.gameObject.SetActive (true);

				BuyDiamondTweenScale.RemoveOnFinished (whenOpen);
		}
	
		private void OnHelpBtnClick()
		{
				HelpPanel.Instance.ShowHelpInfo (4, 505f, 275f);
		}

		private void BuyDiamondInit ()
		{
				// The row count is fixed at 5, unlike the coin popup, which asks ConfigPool for
				// its count. Rows 1 to 5 must exist in "BuyDiamond_Base".
				for (int i = 0; i < 5; i++) {
						GameObject rewardItem = UnityEngine.Object.Instantiate (buyDiamondItem);
						buyDiamondParent.GetComponent<UIGrid> ().AddChild (rewardItem.transform);
						// Reparenting preserves world scale, so localScale is reset to one
						// afterwards.
						rewardItem.transform.parent = buyDiamondParent.transform;
						rewardItem.transform.localScale = Vector3.one;
						
						// Sends the table name and the 1-based row, which BuyGridItem uses for its
						// config lookups.
						rewardItem.GetComponent<BuyGridItem> ().UpdataBuyItemInfo ("BuyDiamond_Base", i + 1);
				}
		}

		private void OnBuyDiamondCloseClick ()
		{
				// Hiding before the reverse tween keeps the button from hanging over the shrinking
				// panel.
				helpBtn.gameObject.SetActive (false);

				BuyDiamondTweenPosition.PlayReverse ();
				BuyDiamondTweenScale.PlayReverse ();

				BuyDiamondTweenScale.onFinished.Add (whenFinished);
		}

		private void WhenFinished ()
		{
				// Closing waits for the reverse scale tween to finish, and the handler then
				// detaches so it won't fire when the panel next opens.
				UIManagers.Instance.CloseUI (UIType.BuyDiamondPopup);

				BuyDiamondTweenScale.RemoveOnFinished (whenFinished);
		}
}
