/*
 * Tests the shop pop-up and the scene-lock offer by loading scenes, advancing time with Run,
 * tapping buttons by name and checking Store.Requests, UnlockManager, PlayerPrefs and the trace
 * lines. A purchase succeeds only for products given to Store.Approve beforehand. Without that,
 * the store is asked but nothing unlocks. LockedPage counts how often its held start-up and its
 * level-unlock hook run.
 */
using System.Linq;
using Plugins;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopTests : GameTest
	{
		/// <summary>A level page as HairUp, Training and Match are: StartUp waits behind the scene lock.</summary>
		class LockedPage : GamePageManager
		{
			/// <summary>
			/// Both counters start at 0. startUps rises when the lock's callback runs, and
			/// unlockLevels rises each time OnUnlockLevels is called.
			/// </summary>
			public int startUps, unlockLevels;
			protected override void Init() { }
			/// <summary>
			/// The lock's callback is the held start-up, so startUps stays 0 until HairUp's lock is
			/// opened.
			/// </summary>
			protected override void OnLoadingRemoved() { ShowSceneLock("HairUp", () => startUps++); }
			protected override void OnUnlockLevels() { unlockLevels++; }
		}

		static LockedPage LoadLockedPage()
		{
			// The scene holds a camera, a canvas and the LockedPage. Run(3) lets loading finish so
			// OnLoadingRemoved shows the lock before the page is looked up.
			Host.RegisterScene("LockedPage", () => { Player.Kit.Camera(); Player.Kit.Canvas(); Player.Kit.Go<LockedPage>("LockedPage"); });
			Load("LockedPage");
			Run(3);
			return Object.FindObjectOfType<LockedPage>();
		}

		static void OpenShop()
		{
			Load("HomePage");
			// Waits out the home page's start-up before BtnShop is tapped. The final Run(2) lets
			// the pop-up finish sliding in.
			Run(13);
			Tap("BtnShop");
			Run(2);
		}

		static bool HasBlockLayer() { return Object.FindObjectOfType<BlockLayer>() != null; }

		/// <summary>
		/// Two seconds let the store reply, alerts and unlocks play out before the next check.
		/// </summary>
		static void Buy(string button)
		{
			Tap(button);
			Run(2);
		}

		[Fact]
		public void ShopSlidesInTakesTapsOnlyInPlaceAndCloses()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnShop");
			// At 0.3 s the container is still above its resting place (y > 100), so this tap must
			// not reach the store. Once it rests at zero, the same tap sends one purchase request.
			Run(0.3f);
			RectTransform container = (RectTransform)Find("IapPopUp(Clone)/Container").transform;
			Assert.True(container.anchoredPosition.y > 100);
			Tap("BtnAllLevel");
			Assert.Empty(Store.Requests);
			Run(2);
			Assert.Equal(Vector2.zero, container.anchoredPosition);
			Tap("BtnAllLevel");
			Assert.Equal(new[] { "purchase all_level" }, Store.Requests.ToArray());
			Run(2);
			Tap("BtnClose");
			Run(2);
			Assert.Null(Find("IapPopUp(Clone)"));
			Assert.True(Traced("event: MAP_WINDOW_CLOSE"));
			NoExceptions();
		}

		[Theory]
		[InlineData("BtnFullVersion", "full_version")]
		[InlineData("BtnAllLevel", "all_level")]
		[InlineData("BtnAllContent", "all_content")]
		[InlineData("BtnNoAds", "no_ads")]
		public void UnpaidBuyAsksTheStoreAndUnlocksNothing(string button, string product)
		{
			OpenShop();
			// The first tap raises a BlockLayer. The second tap, made under it, adds no request,
			// so Store.Requests holds one purchase followed by the restore.
			Tap(button);
			Run(0.5f);
			Assert.True(HasBlockLayer());
			Tap(button);
			Run(1.5f);
			Assert.False(HasBlockLayer());
			Tap("BtnRestore");
			Run(2);
			Assert.Equal(new[] { "purchase " + product, "restore" }, Store.Requests.ToArray());
			Assert.False(UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockAllLevel() || PluginManager.Instance.IsAdRemovedByIAP);
			Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("HairUp"));
			Assert.False(Traced("event: EVENT_UNLOCK"));
			NoExceptions();
		}

		[Fact]
		public void PaidAllLevelsUnlocksTheLockedScenesAndStartsTheOpenOne()
		{
			// One approved buy must unlock all three scenes, call OnUnlockLevels once and run the
			// held start-up once, removing both the lock and its offer.
			Store.Approve("all_level");
			LockedPage page = LoadLockedPage();
			Assert.NotNull(Find("SceneLocked(Clone)"));
			Buy("BtnAllLevel");
			Run(2);
			Assert.True(Traced("event: EVENT_UNLOCK_LEVEL"));
			Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
			Assert.True(new[] { "HairUp", "Training", "Match" }.All(UnlockManager.instance.GetMapSceneUnlockStatus));
			Assert.Equal(1, page.unlockLevels);
			Assert.Equal(1, page.startUps);
			Assert.Null(Find("SceneLocked(Clone)"));
			Assert.Null(Find("MiniIapPopup(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void FullVersionUnlocksAllAndIsNotSoldAgain()
		{
			Store.Approve("full_version");
			OpenShop();
			Buy("BtnFullVersion");
			Assert.True(new[] { "CONTENT", "LEVEL", "CARACTERS" }.All(e => Traced("event: EVENT_UNLOCK_" + e)));
			Assert.True(UnlockManager.instance.GetUnlockAllContent() && UnlockManager.instance.GetMapSceneUnlockStatus("Match"));
			Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
			// Once full_version is bought, BtnAllLevel and BtnRestore each give the all-items
			// alert (2 in total) instead of asking the store.
			Buy("BtnAllLevel");
			Buy("BtnRestore");
			Assert.Equal(2, CountTraced("sdk: alert: You've already purchased all items."));
			Assert.Single(Store.Requests);
		}

		[Fact]
		public void BoughtItemSaysSoInsteadOfBuyingAgain()
		{
			// The saved flag alone makes the shop answer with an alert rather than a store
			// request.
			PlayerPrefs.SetInt("all_content", 1);
			OpenShop();
			Buy("BtnAllContent");
			Assert.True(Traced("sdk: alert: You've already purchased this item."));
			Assert.Empty(Store.Requests);
		}

		[Fact]
		public void RestoreUnlocksWhatTheStoreReports()
		{
			Store.Approve("all_level");
			Store.Approve("no_ads");
			OpenShop();
			Buy("BtnAllLevel");
			Buy("BtnNoAds");
			// A new install on the same store account.
			PlayerPrefs.DeleteAll();
			// Clearing the trace makes the next Traced check see only what the restore caused.
			Host.TraceLines.Clear();
			OpenShop();
			Buy("BtnRestore");
			Assert.True(Traced("event: EVENT_UNLOCK_LEVEL"));
			Assert.True(UnlockManager.instance.GetUnlockAllLevel() && PluginManager.Instance.IsAdRemovedByIAP);
			Assert.False(UnlockManager.instance.GetUnlockAllContent());
			NoExceptions();
		}

		[Fact]
		public void LockLeftWithItsSceneIgnoresALaterUnlock()
		{
			Store.Approve("all_level");
			LoadLockedPage();
			// OpenShop loads HomePage, leaving the lock behind with its scene. The later unlock
			// must play no congratulations sound for it.
			OpenShop();
			Buy("BtnAllLevel");
			Assert.True(Traced("event: EVENT_UNLOCK_LEVEL"));
			Assert.False(Traced("sound: congratulations"));
			NoExceptions();
		}

		[Fact]
		public void LockHoldsStartUpUntilARewardedVideoThenRunsItOnce()
		{
			LockedPage page = LoadLockedPage();
			// With no rewarded video ready, the offer only traces that fact. Closing it keeps the
			// lock and its start-up held, and BtnLock opens the offer again.
			Tap("BtnVideo");
			Run(4);
			Assert.True(Traced("ads: rewarded video not ready"));
			Tap("BtnClose");
			Run(2);
			Assert.Null(Find("MiniIapPopup(Clone)"));
			Assert.NotNull(Find("SceneLocked(Clone)"));
			Assert.Equal(0, page.startUps);
			Tap("BtnLock");
			Run(2);
			Assert.NotNull(Find("MiniIapPopup(Clone)"));

			Ads.rewardReady = true;
			Tap("BtnVideo");
			Run(2);
			// The start-up has not run 2 s after the reward but has run by 5 s. Only HairUp is
			// unlocked, and 3 more seconds show it ran just once.
			Assert.Equal(0, page.startUps);
			Run(3);
			Assert.Equal(1, page.startUps);
			Assert.Null(Find("SceneLocked(Clone)"));
			Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("HairUp"));
			Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("Training"));
			Run(3);
			Assert.Equal(1, page.startUps);
			NoExceptions();
		}

		[Fact]
		public void BlockLayerGoesAtOnceAndALateRemoveSparesTheNextOne()
		{
			BlockLayer.Show();
			BlockLayer.Remove();
			Run(0.1f);
			Assert.False(HasBlockLayer());
			BlockLayer.Show();
			Run(0.1f);
			// This delayed Remove is still pending when Show is called again. One second later a
			// layer must remain, so a late Remove spares the layer shown after it.
			BlockLayer.Remove(0.5f);
			BlockLayer.Show();
			Run(1);
			Assert.True(HasBlockLayer());
			BlockLayer.Remove();
			Run(0.1f);
			Assert.False(HasBlockLayer());
		}

		[Fact]
		public void VideoUnlockClosesTheOfferAsItsCloseButtonDoes()
		{
			LoadLockedPage();
			Ads.rewardReady = true;
			Tap("BtnVideo");
			Run(5);
			Assert.Null(Find("MiniIapPopup(Clone)"));
			// Like the close button, the reward closes the offer, leaves canDrag true and traces
			// MAP_WINDOW_CLOSE.
			Assert.True(GameManager.Instance.canDrag);
			Assert.True(Traced("event: MAP_WINDOW_CLOSE"));
		}
	}
}
