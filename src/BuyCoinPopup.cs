/*
 * Builds a scrollable list of coin offers from the "BuyCoin_Base" config table and animates the
 * panel in and out. Awake caches child objects and wires the close and help buttons, and Start
 * fills the grid, creates the two tween-finished delegates and shows help on the first run.
 * OnEnable plays the tweens forward and attaches whenOpen, which shows the help button. Closing
 * hides that button, reverses the tweens and attaches whenFinished, which asks UIManagers to close
 * this popup. Each handler detaches itself after it fires.
 */
using UnityEngine;

public class BuyCoinPopup : UIBaseMono
{
		/// <summary>
		/// Prefab cloned once per config row. Each clone must carry a BuyGridItem component,
		/// because BuyCoinInit calls it straight after instantiating.
		/// </summary>
		public GameObject buyCoinItem;

		private GameObject buyCoinParent;
		private UIButton buyCoinCloseBtn;

		public UIButton helpBtn;

		private TweenPosition buyCoinTweenPosition;
		private TweenScale buyCoinTweenScale;

		/// <summary>
		/// Kept as fields so the same delegate instance can later be removed from the scale tween's
		/// onFinished list, which makes each handler fire once.
		/// </summary>
		private EventDelegate whenFinished;
		private EventDelegate whenOpen;
	
		protected override UIType GetUIType ()
		{
				return UIType.BuyCoinPopup;
		}

		private void Awake ()
		{
				// Paths are relative to this object. If the hierarchy is renamed, Find returns
				// null and these lines throw.
				buyCoinParent = transform.Find ("BuyCoin/BuyCoinScrollView/BuyCoinGrid").gameObject;
				buyCoinCloseBtn = transform.Find ("BuyCoin/BuyCoinCloseBtn").GetComponent<UIButton> ();
				helpBtn = transform.Find ("BuyCoin/HelpBtn").GetComponent<UIButton> ();
				
				EventDelegate buyCoinCloseEvent = new EventDelegate (this, "OnBuyCoinCloseClick");
				buyCoinCloseBtn.onClick.Add (buyCoinCloseEvent);

				EventDelegate helpBtnEvent = new EventDelegate (this, "OnHelpBtnClick");
				helpBtn.onClick.Add (helpBtnEvent);

				buyCoinTweenPosition = transform.Find ("BuyCoin").GetComponent<TweenPosition> ();
				buyCoinTweenScale = transform.Find ("BuyCoin").GetComponent<TweenScale> ();
		}

		private void Start ()
		{
				BuyCoinInit ();

				whenFinished = new EventDelegate (this, "WhenFinished");
				whenOpen = new EventDelegate (this, "WhenOpen");

				// GetInt returns 0 for a missing key, so help pops up only the first time this
				// popup starts; storing 1 suppresses it afterwards.
				int oneBC = PlayerPrefs.GetInt ("OneBC");
				if (oneBC == 0) {
						HelpPanel.Instance.ShowHelpInfo (3, 505f, 275f);
						PlayerPrefs.SetInt ("OneBC", 1);
				}
		}

		public void OnEnable ()
		{
				buyCoinTweenPosition.PlayForward ();
				buyCoinTweenScale.PlayForward ();
				buyCoinTweenScale.onFinished.Add (whenOpen);
		}

		private void WhenOpen ()
		{
				helpBtn.gameObject.SetActive (true);

				// Detaching stops the handler from running again when the same tween finishes its
				// reverse play on close.
				buyCoinTweenScale.RemoveOnFinished (whenOpen);
		}
	
		private void OnHelpBtnClick()
		{
				HelpPanel.Instance.ShowHelpInfo (3, 505f, 275f);
		}

		private void BuyCoinInit ()
		{
				// Config rows are numbered from 1, so the loop passes i + 1. For example, a count
				// of 3 yields rows 1, 2 and 3.
				int rewardInfoCount = ConfigPool.Instance.GetCount ("BuyCoin_Base");

				for (int i = 0; i < rewardInfoCount; i++) {
						GameObject rewardItem = UnityEngine.Object.Instantiate (buyCoinItem);
						buyCoinParent.GetComponent<UIGrid> ().AddChild (rewardItem.transform);
						// Assigning parent keeps the clone's world scale, so localScale is reset
						// to one to keep the prefab's own size under the grid.
						rewardItem.transform.parent = buyCoinParent.transform;
						rewardItem.transform.localScale = Vector3.one;
						
						rewardItem.GetComponent<BuyGridItem> ().UpdataBuyItemInfo ("BuyCoin_Base", i + 1);
				}
		}

		private void OnBuyCoinCloseClick ()
		{
				// Hidden first so the help button does not stay visible while the panel shrinks
				// away.
				helpBtn.gameObject.SetActive (false);

				buyCoinTweenPosition.PlayReverse ();
				buyCoinTweenScale.PlayReverse ();

				buyCoinTweenScale.onFinished.Add (whenFinished);
		}

		private void WhenFinished ()
		{
				// Runs only after the reverse scale tween ends, so the popup closes after its
				// closing animation.
				UIManagers.Instance.CloseUI (UIType.BuyCoinPopup);

				buyCoinTweenScale.RemoveOnFinished (whenFinished);
		}
}
