/*
 * Manages ad networks chosen by the public flags, which Start sets up one by one. It also rotates
 * AdMob banners and plays Unity Ads rewarded videos. Awake overrides two of those flags before
 * Start reads them. show() first sets up any enabled network that is not yet set up, then shows
 * the next AdMob banner. ShowVideoAd stores the caller's actions in static fields, and
 * HandleShowResult later calls one of them. Banner clicks and every video result are reported to
 * b3Analytics as events.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;
using b3Framework;
using UnityEngine.Events;
using UnityEngine.Advertisements;

namespace b3Framework
{
	public class b3Ads : b3Singleton <b3Ads>
	{
		#region Variables
		public bool unityAd;
		public bool chartboost;
		public bool revmob;
		public bool flurry;
		public bool admob;
		public bool iads;
		public bool applovin;
		public bool tapjoy;
		public bool mopub;
		public bool playhaven;

		private bool unityAdSetup = false;
		private bool chartboostSetup = false;
		private bool revmobSetup = false;
		private bool flurrySetup = false;
		private bool admobSetup = false;
		private bool iadsSetup = false;
		private bool applovinSetup = false;
		private bool tapjoySetup = false;
		private bool mopubSetup = false;
		private bool playhavenSetup = false;

		/// <summary>
		/// Index of the next banner to show; Showadmob keeps it within 0 to Count minus 1.
		/// </summary>
		private int showBanner = 0;
		/// <summary>
		/// One banner per AdMob unit id in the config for the current platform, all smart banners
		/// at the bottom.
		/// </summary>
		private List<BannerView> bannerView = new List<BannerView>();
		private AdRequest request;

		/// <summary>
		/// Empty delegates at first; ShowVideoAd overwrites all three, possibly with null, which is
		/// why HandleShowResult checks each one before calling it.
		/// </summary>
		private static UnityAction onCompletion = delegate() {};
      	private static UnityAction onSkipped = delegate() {};
      	private static UnityAction onFailed = delegate() {};
		#endregion
		
		#region General
		/// <summary>
		/// Runs before Start, so AdMob is always set up and iAds is never shown, whatever the
		/// inspector holds.
		/// </summary>
		void Awake()
		{
			iads = false;
			admob = true;
		}
		
		void Start()
		{
			if(unityAd)
				SetupUnityAd();
			if(chartboost)
				SetupChartboost();
			if(revmob)
				SetupRevmob();
			if(flurry)
				SetupFlurry();
			if(admob)
				SetupAdmob();
			if(applovin)
				SetupApplovin();
			if(tapjoy)
				SetupTapjoy();
			if(mopub)
				SetupMopub();
			if(playhaven)
				SetupPlayhaven();
		}
		#endregion
		
		#region Setups
		void SetupUnityAd()
		{
			// The first config entry for this platform is the Unity Ads id.
			UnityEngine.Advertisements.Advertisement.Initialize(GameData.Config["Advertisement", "UnityAds", GameData.platformID][0]);
			unityAdSetup = true;
		}

		void SetupChartboost()
		{
			chartboostSetup = true;
		}

		void SetupRevmob()
		{
			revmobSetup = true;
		}

		void SetupFlurry()
		{
			flurrySetup = true;
		}
		
		void SetupAdmob()
		{
			// Each config entry becomes one banner; with two ids, banners 0 and 1 are made in
			// config order.
			for(int i = 0; i < GameData.Config["Advertisement", "Admob", GameData.platformID].Count; i ++)
			{
				bannerView.Add(new BannerView(GameData.Config["Advertisement", "Admob", GameData.platformID][i], AdSize.SmartBanner, AdPosition.Bottom));
			}
			
			// In debug mode the request lists test devices; one built request is shared by every
			// banner.
			if(b3Core.instance.mode == Mode.DebugMode)
				request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
			else if(b3Core.instance.mode == Mode.LiveMode)
				request = new AdRequest.Builder().Build();
			
			for(int i = 0; i < bannerView.Count; i ++)
			{
				if(bannerView != null)
				{
					bannerView[i].LoadAd(request);
					bannerView[i].AdLoaded += OnAdmobBannerLoaded;
					bannerView[i].AdOpened += OnAdmobBannerClicked;
				}
			}
			
			admobSetup = true;
		}

		void SetupApplovin()
		{
			applovinSetup = true;
		}

		void SetupTapjoy()
		{
			tapjoySetup = true;
		}

		void SetupMopub()
		{
			mopubSetup = true;
		}

		void SetupPlayhaven()
		{
			playhavenSetup = true;
		}
		#endregion
		
		#region Admob
		void OnAdmobBannerClicked (object sender, EventArgs args)
		{
			b3Analytics.instance.LogEvent("Ad Banner", "Banner Clicked", "Admob", 1L);
			b3Log.Log ("Banner clicked");
		}
		
		void OnAdmobBannerLoaded(object sender, EventArgs args)
		{
			b3Log.Log ("Banner loaded");
		}
		#endregion
		
		#region Video Ads
		/// <summary>
		/// Nothing happens, and no action is called, not even actionOnFailed, unless the
		/// rewardedVideoZone placement is ready. Each call replaces the stored actions, so only the
		/// latest caller's actions run.
		/// </summary>
		public void ShowVideoAd(UnityAction actionOnCompletion, UnityAction actionOnSkipped = null, UnityAction actionOnFailed = null)
		{
			if(UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideoZone"))
			{
				onCompletion = actionOnCompletion;
				onSkipped = actionOnSkipped;
				onFailed = actionOnFailed;
				b3Log.Log ("ads are ready");
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
			}
		}
		
		/// <summary>
		/// Runs the stored action that matches the result, then logs an analytics event; on
		/// Finished the action runs before the success event is logged.
		/// </summary>
		void HandleShowResult (ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					b3Log.Log ("finished watching ads");
					if(onCompletion != null)
						onCompletion();
					b3Log.Log ("The ad was successfully shown.");
					b3Analytics.instance.LogEvent("Video Ad", "Ad Successfully Shown", "Unity Ads", 1L);
					break;
				case ShowResult.Skipped:
					b3Log.Log ("The ad was skipped before reaching the end.");
					if(onSkipped != null)
						onSkipped();
					b3Analytics.instance.LogEvent("Video Ad", "Ad Skipped Before End", "Unity Ads", 1L);
					break;
				case ShowResult.Failed:
					b3Log.LogError ("The ad failed to be shown.");
					if(onFailed != null)
						onFailed();
					b3Analytics.instance.LogEvent("Video Ad", "Ad Failed to be shown", "Unity Ads", 1L);
					break;
			}
		}
		#endregion

		#region Public Calls
		/// <summary>
		/// Only AdMob banners are hidden; other networks are not touched.
		/// </summary>
		public void hide()
		{
			b3Log.Log("Hide banner ad");
			
			if(admob)
			{
				for(int i = 0; i < bannerView.Count; i ++)
				{
					if(bannerView[i] != null)
						bannerView[i].Hide();
				}
			}
		}
		
		/// <summary>
		/// Does nothing while offline; each enabled network's Show method sets that network up if
		/// needed, and only AdMob displays anything here.
		/// </summary>
		public void show()
		{
			b3Log.Log("Show banner ad");
			if(b3Core.connectedToInternet)
			{
				if(unityAd)
					ShowunityAd();
				if(chartboost)
					Showchartboost();
				if(revmob)
					Showrevmob();
				if(flurry)
					Showflurry();
				if(admob)
					Showadmob();
				if(iads)
					Showiads();
				if(applovin)
					Showapplovin();
				if(tapjoy)
					Showtapjoy();
				if(mopub)
					Showmopub();
				if(playhaven)
					Showplayhaven();
			}
		}

		/// <summary>
		/// Sets up Unity Ads if Start did not, for example when the flag was turned on after Start.
		/// </summary>
		void ShowunityAd()
		{
			if(!unityAdSetup)
				SetupUnityAd();
		}

		void Showchartboost()
		{
			if(!chartboostSetup)
				SetupChartboost();
		}
		
		void Showrevmob()
		{
			if(!revmobSetup)
				SetupRevmob();
		}
		
		void Showflurry()
		{
			if(!flurrySetup)
				SetupFlurry();
		}

		void Showadmob()
		{
			if(!admobSetup)
				SetupAdmob();
			
			// With three banners and showBanner at 0, index 2 is hidden and 0 is shown, and the
			// counter moves to 1; with one banner nothing is hidden and index 0 is shown on every
			// call.
			if(bannerView.Count > 0)
			{
				if(bannerView[showBanner] != null)
				{
					if(bannerView.Count > 1)
					{
						// Hides the index before this one, the banner shown last.
						bannerView[(showBanner + bannerView.Count - 1) % bannerView.Count].Hide();
					}
					
					bannerView[showBanner].Show();
				}
				// The counter moves on even when the current slot is null, so a null banner is
				// skipped rather than retried.
				showBanner ++;
				if(showBanner == bannerView.Count)
					showBanner = 0;
			}
		}

		void Showiads()
		{

		}
		
		void Showapplovin()
		{
			if(!applovinSetup)
				SetupApplovin();
		}
		void Showtapjoy()
		{
			if(!tapjoySetup)
				SetupTapjoy();
		}
		void Showmopub()
		{
			if(!mopubSetup)
				SetupMopub();
		}
		void Showplayhaven()
		{
			if(!playhavenSetup)
				SetupPlayhaven();
		}
		#endregion;
	}
}
