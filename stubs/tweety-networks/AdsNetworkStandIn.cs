/*
 * Stand-in for an ad network's SDK behind tweety: an ad is ready one second (scaled time) after it
 * starts loading; showing prints it, starts loading the next one and calls the completion callback.
 * Banners print show and hide. The networks below implement tweety's interfaces through it.
 */
using System;
using UnityEngine;

namespace tweety.Ads.Networks
{
    public class AdsNetworkStandIn
    {
        private const float LoadSeconds = 1f;
        private readonly string networkName;
        private float interstitialReadyTime = float.MaxValue;
        private float videoReadyTime = float.MaxValue;

        protected AdsNetworkStandIn(string networkName) { this.networkName = networkName; }

        public void Initialize()
        {
            PreloadInterstitial();
            PreloadRewardedVideos();
        }

        public void PreloadInterstitial() { interstitialReadyTime = Time.time + LoadSeconds; }

        public bool HasInterstitial() { return Time.time >= interstitialReadyTime; }

        public bool ShowInterstitial(Action onCompleted = null, Action onFailed = null)
        {
            if (!HasInterstitial()) return false;
            Debug.Log(networkName + ": interstitial shown");
            PreloadInterstitial();
            onCompleted?.Invoke();
            return true;
        }

        public void PreloadRewardedVideos() { videoReadyTime = Time.time + LoadSeconds; }

        public bool HasRewardedVideo() { return Time.time >= videoReadyTime; }

        public bool ShowRewardedVideo(Action onComplete, Action onFailed = null)
        {
            if (!HasRewardedVideo()) return false;
            Debug.Log(networkName + ": rewarded video shown");
            PreloadRewardedVideos();
            onComplete?.Invoke();
            return true;
        }

        public void ShowBanner() { Debug.Log(networkName + ": banner shown"); }

        public void HideBanner() { Debug.Log(networkName + ": banner hidden"); }
    }

    /// <summary>Stand-in for the Unity Ads network.</summary>
    public class AdsNetworkUnity : AdsNetworkStandIn, IAdsNetwork, IHasInterstitial, IHasRewardedVideo, IHasBanner
    {
        public AdsNetworkUnity() : base("unity_ads") { }
    }
}

namespace tweety.Ads.Networks.ApplovinMaxSdk
{
    /// <summary>Stand-in for the AppLovin MAX network.</summary>
    public class AdsNetworkApplovinMaxSdk : AdsNetworkStandIn, IAdsNetwork, IHasInterstitial, IHasRewardedVideo, IHasBanner
    {
        public AdsNetworkApplovinMaxSdk() : base("applovin_maxsdk") { }
    }
}
