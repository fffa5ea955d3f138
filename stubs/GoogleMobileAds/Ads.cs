// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): every ad loads at the next frame,
// shows as a printed line, and an interstitial closes (a rewarded video rewards) a frame later.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest ()
		{
		}

		public class Builder
		{
			public AdRequest Build ()
			{
				return new AdRequest ();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize ();

		AdSize ()
		{
		}
	}

	public enum AdPosition
	{
		Bottom
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd (string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request)
		{
			Host.Later (() => {
				if (!destroyed) {
					loaded = true;
					OnAdLoaded?.Invoke (this, EventArgs.Empty);
				}
			});
		}

		/// <summary>Opens at the next frame and closes at the frame after; an ad not yet loaded shows nothing.</summary>
		public void Show ()
		{
			if (destroyed || !loaded) {
				return;
			}
			loaded = false;
			Debug.Log ("Ads: interstitial shown (" + adUnitId + ")");
			Host.Later (() => {
				if (destroyed) {
					return;
				}
				OnAdOpening?.Invoke (this, EventArgs.Empty);
				Host.Later (() => {
					if (!destroyed) {
						OnAdClosed?.Invoke (this, EventArgs.Empty);
					}
				});
			});
		}

		/// <summary>A destroyed ad raises no more events.</summary>
		public void Destroy ()
		{
			destroyed = true;
			loaded = false;
		}
	}

	public class BannerView
	{
		readonly string adUnitId;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		// Raised by a tap on the banner or by a failed load; neither happens here.
#pragma warning disable CS0067
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

		public BannerView (string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request)
		{
			Host.Later (() => {
				if (!destroyed) {
					OnAdLoaded?.Invoke (this, EventArgs.Empty);
				}
			});
		}

		public void Show ()
		{
			if (!destroyed) {
				Debug.Log ("Ads: banner shown (" + adUnitId + ")");
			}
		}

		public void Hide ()
		{
			if (!destroyed) {
				Debug.Log ("Ads: banner hidden");
			}
		}

		public void Destroy ()
		{
			destroyed = true;
		}
	}

	/// <summary>One shared ad; each load holds one video, and showing it uses it up.</summary>
	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd ();

		bool loaded;
		string adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<Reward> OnAdRewarded;
		// Raised when no video can be had; this stand-in always has one.
#pragma warning disable CS0067
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

		RewardBasedVideoAd ()
		{
		}

		public void LoadAd (AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			Host.Later (() => {
				loaded = true;
				OnAdLoaded?.Invoke (this, EventArgs.Empty);
			});
		}

		public bool IsLoaded ()
		{
			return loaded;
		}

		/// <summary>Watched to the end at once: the reward comes at the next frame.</summary>
		public void Show ()
		{
			if (!loaded) {
				return;
			}
			loaded = false;
			Debug.Log ("Ads: rewarded video shown (" + adUnitId + ")");
			Host.Later (() => OnAdRewarded?.Invoke (this, new Reward { Type = "reward", Amount = 1 }));
		}
	}
}
