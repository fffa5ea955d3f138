/*
 * Checks the game's store, ads, start-up, rating and remote-content services by calling them
 * directly or through Play. Results are read from the console output kept in Output, from
 * PlayerPrefs and from which scene objects exist. Paid hands the purchaser a finished purchase
 * event for a product id without a store. Host.Frame is called where the effect shows only after a
 * frame. The last test runs against the local server that UseServer starts.
 */
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class ServiceTests
{
	static void Paid (string productId)
	{
		Purchaser.instance.ProcessPurchase (new PurchaseEventArgs (new Product (new ProductDefinition (productId, ProductType.Consumable), true)));
	}

	[Fact]
	public void PurchaseShowsTheHudAndIsAnsweredUnpaidUnlessTheStorePays ()
	{
		Launch ();
		Open ("Challenge", "Beginner", 0);
		// With no store controller, the purchase HUD opens and closes on the next frame; no result
		// panel appears, ads stay on and nothing is saved.
		Purchaser.instance.BuyRemoveAds ();
		Assert.True (IsOpen ("HUD"));
		Host.Frame ();
		Assert.False (IsOpen ("HUD"));
		Assert.False (IsOpen ("ResultPanel"));
		Assert.True (BaseService._instance.isHaveAds);
		Assert.False (PlayerPrefs.HasKey ("IS_PURCHASED"));
		// The 10-hint product raises hints from 3 to 13 and turns ads off; the 72-hint product
		// then brings them to 85.
		Paid ("com.gecko.unblockme.10hints");
		Assert.Equal (13, PlayerPrefs.GetInt ("hints", 0));
		Assert.True (IsOpen ("ResultSuccess"));
		Assert.False (BaseService._instance.isHaveAds);
		Paid ("com.gecko.unblockme.72hints");
		Assert.Equal (85, PlayerPrefs.GetInt ("hints", 0));
		Assert.True (IsOpen ("SuccessBuyPanel"));
	}

	[Fact]
	public void RestoreSaysItIsNotSupportedOffApple ()
	{
		Launch ();
		Do ("click RestoreButton");
		Assert.Contains ("RestorePurchases FAIL. Not supported on this platform", Output.ToString ());
	}

	[Fact]
	public void AdsShowAfterAPuzzleChangeAndBannerAndRewardedVideoWork ()
	{
		Launch ();
		Open ("Relax", "Beginner", 0);
		Do ("press Next Button", "wait 1");
		Assert.Contains ("Ads: interstitial shown", Output.ToString ());
		Assert.False (LoadingPanel.instance.gameObject.activeSelf);
		// ShowAds(true, true) sets isShowAdX only after a frame, while ShowAds(true, false) clears
		// it at once.
		BaseService._instance.ShowAds (true, true);
		Host.Frame ();
		Assert.True (AdsController.instance.isShowAdX);
		BaseService._instance.ShowAds (true, false);
		Assert.False (AdsController.instance.isShowAdX);
		int rewards = 0;
		// The event is static, so the counting handler is removed before the assertion to keep it
		// out of other tests.
		AdsController.AdsAction rewarded = () => rewards++;
		AdsController.OnRewardedVideoComplete += rewarded;
		BaseService._instance.ShowRewardVideo ();
		Host.Frame ();
		AdsController.OnRewardedVideoComplete -= rewarded;
		Assert.NotEqual (0, rewards);
	}

	[Fact]
	public void StartUpServiceKnowsFirstLaunchPurchaseRatePopupAndFacebook ()
	{
		Launch (firstLaunch: true);
		Assert.True (BaseService.isFirstTimePlayGame);
		Assert.True (FB.IsInitialized);
		Assert.Contains ("FB.ActivateApp", Output.ToString ());
		PlayerPrefs.SetString ("IS_PURCHASED", "true");
		// Relaunching with again keeps PlayerPrefs, so the saved purchase turns ads off and
		// ShowAds leaves the loading panel hidden.
		Launch (again: true);
		Assert.False (BaseService.isFirstTimePlayGame);
		Assert.False (BaseService._instance.isHaveAds);
		BaseService._instance.ShowAds (false, true);
		Assert.False (LoadingPanel.instance.gameObject.activeSelf);
		BaseService service = BaseService._instance;
		// While the player accepts, the rate popup is due on every fifth check. Declining stores
		// "false" and stops it.
		for (int round = 0; round < 2; round++) {
			for (int game = 1; game < 5; game++) {
				Assert.False (service.isShowRatePopup ());
			}
			Assert.True (service.isShowRatePopup ());
			service.PopupRateOptions (true);
		}
		service.PopupRateOptions (false);
		Assert.False (service.isShowRatePopup ());
		Assert.Equal ("false", PlayerPrefs.GetString ("IS_SHOW_RATE_POPUP", ""));
	}

	[Fact]
	public void BannersAreSavedFifteenSecondsAfterStartAndPushIdsReachTheServer ()
	{
		UseServer ();
		Launch ();
		string folder = Application.persistentDataPath;
		// Start-up reports the device id and guest identity, which appear in the captured output.
		Assert.Contains ("initlib https deviceid=" + SystemInfo.deviceUniqueIdentifier, Output.ToString ());
		Assert.Contains ("gameid=12 modeid=13 name=Guest", Output.ToString ());
		// Nothing is saved at 14 seconds; by 16 seconds the images match the server's files byte
		// for byte.
		Do ("wait 14");
		Assert.False (File.Exists (folder + "/icon1.png"));
		Do ("wait 2");
		foreach (string image in new[] { "icon1", "banner1", "icon2" }) {
			Assert.Equal (File.ReadAllBytes (System.AppContext.BaseDirectory + "data/images/" + image + ".png"), File.ReadAllBytes (folder + "/" + image + ".png"));
		}
		Assert.False (File.Exists (folder + "/banner2.png")); // its link is broken
		Assert.False (File.Exists (folder + "/icon3.png"));
		// An image meant for the parent of the data folder is not written there.
		Assert.False (File.Exists (Path.Combine (Path.GetDirectoryName (folder), "outside.png")));
	}
}
