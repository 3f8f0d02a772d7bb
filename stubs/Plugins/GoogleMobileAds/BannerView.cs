// Stand-in for the Google Mobile Ads plug-in's banner (an ad service, not rebuilt): a load answers on the
// next frame, loaded while Application.internetReachability says reachable and failed otherwise. What it
// does shows in the log.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }

			public Builder AddExtra(string key, string value) { return this; }

			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning disable 67
		// No one closes a banner here.
		public event EventHandler<EventArgs> AdClosed;
#pragma warning restore 67

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob banner load");
			Host.Later(() =>
			{
				if (Application.internetReachability != NetworkReachability.NotReachable) { if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); }
				else if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
			});
		}

		public void Show() { Debug.Log("AdMob banner shown"); }

		public void Hide() { Debug.Log("AdMob banner hidden"); }
	}
}
