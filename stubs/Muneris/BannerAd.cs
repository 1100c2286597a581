// Stand-in for the Muneris SDK (store, ads, Facebook, push): banner-ad types (Muneris.BannerAd); this stand-in shows no ads. Not the real SDK.
using System;

namespace Muneris.BannerAd
{
	public interface IBannerAdCallback
	{
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
	}

	public class BannerAdEvent
	{
	}

	public class BannerAdResponse
	{
	}

	public class BannerAdException : Exception
	{
	}
}
