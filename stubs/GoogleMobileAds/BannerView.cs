// Stand-in for the banner ad plug-in (GoogleMobileAds.Api): a banner loads at once and only records
// whether it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdSize { SmartBanner }

	public enum AdPosition { Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public string AdUnitId;
		public bool Showing;
		public event EventHandler<EventArgs> AdLoaded, AdOpened;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { AdUnitId = adUnitId; }

		/// <summary>The ad is there by the next frame.</summary>
		public void LoadAd(AdRequest request)
		{
			Engine.Later(() => { if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); });
		}

		public void Show() { Showing = true; }
		public void Hide() { Showing = false; }
	}
}
