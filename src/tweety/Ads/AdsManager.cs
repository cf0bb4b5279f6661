/*
 * Static entry point for showing ads through every ad network class found in the loaded
 * assemblies. Initialize uses reflection to create one instance of each class assignable to
 * IAdsNetwork, sorts the instances into capability lists for interstitials, rewarded videos and
 * banners, and then initializes each network. The show methods pick a random network from the
 * matching list; if that network declines, they try the list in order until one accepts. The
 * has-methods ask each network whether it has an ad ready. All state lives in static fields, so
 * Initialize must run before any show, has or banner call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tweety.Utils;
using UnityEngine;
using Logger = tweety.Utils.Logger;

namespace tweety.Ads
{
    public static class AdsManager
    {
        private static List<IAdsNetwork> _adsNetworks;

        private static List<IHasInterstitial> _interstitialNetworks;
        private static List<IHasRewardedVideo> _rewardingNetworks;
        private static List<IHasBanner> _networksWithBanner;

        public static bool Initialized { get; private set; }

        /// <summary>
        /// Discovery runs only once, and later calls skip all of it. Networks are created and
        /// sorted into capability lists before any network's own Initialize runs.
        /// </summary>
        public static void Initialize()
        {
            if (!Initialized)
            {
                CreateAdsNetworks();
                CacheComponents();

                foreach (var a in _adsNetworks)
                {
                    a.Initialize();
                }
            }

            Initialized = true;
        }

        private static void CreateAdsNetworks()
        {
            _adsNetworks = new List<IAdsNetwork>();

            var type = typeof(IAdsNetwork);
            // Scans every type in every loaded assembly and creates each matching class through
            // its parameterless constructor, so an implementing class without one makes
            // Activator.CreateInstance throw.
            foreach (var adsType in AppDomain.CurrentDomain.GetAssemblies().SelectMany(t => t.GetTypes())
                .Where(t => type.IsAssignableFrom(t) && t.IsClass))
            {
                var instance = Activator.CreateInstance(adsType);
                _adsNetworks.Add((IAdsNetwork) instance);
            }
        }

        private static void CacheComponents()
        {
            var type = typeof(IHasInterstitial);
            // A network that implements more than one capability interface ends up in several of
            // these lists.
            _interstitialNetworks = _adsNetworks.Where(t => type.IsInstanceOfType(t)).Cast<IHasInterstitial>().ToList();

            type = typeof(IHasRewardedVideo);
            _rewardingNetworks = _adsNetworks.Where(t => type.IsInstanceOfType(t)).Cast<IHasRewardedVideo>().ToList();

            type = typeof(IHasBanner);
            _networksWithBanner = _adsNetworks.Where(t => type.IsInstanceOfType(t)).Cast<IHasBanner>().ToList();
        }

        /// <summary>
        /// Returns the list objects themselves, not copies, and has no banner list. The fields are
        /// null until Initialize has run.
        /// </summary>
        public static AdsManagerCachedComponentsBundle GetCachedComponentsBundle()
        {
            return new AdsManagerCachedComponentsBundle
            {
                AdsNetworks = _adsNetworks,
                InterstitialsNetworks = _interstitialNetworks,
                RewardedVideos = _rewardingNetworks
            };
        }

        public static bool ShowInterstitial(Action onCompleted = null, Action onFailed = null)
        {
            if (!Initialized)
            {
                Debug.LogError("Ads Manager is not initialized!");
                return false;
            }

            // A null pick counts as having no interstitial network, and failure is reported
            // through onFailed.
            var network = _interstitialNetworks.RandomItem();

            if (network == null)
            {
                if (onFailed != null)
                    onFailed();

                return false;
            }

            var shownSuccess = false;
            if (!network.ShowInterstitial(onCompleted, onFailed))
            {
                // The fallback walks the whole list in order, including the network just tried,
                // and stops at the first one that accepts.
                foreach (var interstitialNetwork in _interstitialNetworks)
                {
                    if (interstitialNetwork.ShowInterstitial(onCompleted, onFailed))
                    {
                        shownSuccess = true;
                        break;
                    }
                }
            }
            else
            {
                shownSuccess = true;
            }

            // onFailed is called here only when no network accepted. The same callbacks were also
            // passed to each network that was tried.
            if (!shownSuccess)
            {
                if (onFailed != null)
                    onFailed();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false before Initialize, or when no network reports an interstitial ready.
        /// Returns true as soon as one does.
        /// </summary>
        public static bool HasInterstitial()
        {
            if (!Initialized)
            {
                return false;
            }

            foreach (var hasInterstitial in _interstitialNetworks)
            {
                if (hasInterstitial.HasInterstitial())
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ShowRewardedVideo(Action onComplete, Action onFailed = null)
        {
            if (!Initialized)
            {
                Logger.Error("Ads Manager is not initialized!");
                return false;
            }

            var network = _rewardingNetworks.RandomItem();
            
            if (network == null)
            {
                if (onFailed != null)
                    onFailed();

                return false;
            }

            var shownSuccess = false;
            // Uses the same selection as ShowInterstitial: a random pick first, then every
            // rewarded-video network in list order.
            if (!network.ShowRewardedVideo(onComplete, onFailed))
            {
                foreach (var rewardedVideoNetwork in _rewardingNetworks)
                {
                    if (rewardedVideoNetwork.ShowRewardedVideo(onComplete, onFailed))
                    {
                        shownSuccess = true;
                        break;
                    }
                }
            }
            else
            {
                shownSuccess = true;
            }

            if (!shownSuccess)
            {
                if (onFailed != null)
                    onFailed();

                return false;
            }

            return true;
        }

        public static bool HasRewardedVideo()
        {
            if (!Initialized)
            {
                return false;
            }

            foreach (var network in _rewardingNetworks)
            {
                if (network.HasRewardedVideo())
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Shows one randomly picked banner network and returns true whether or not one was found.
        /// It reads the list that Initialize builds.
        /// </summary>
        public static bool ShowBanner()
        {
            var network = _networksWithBanner.RandomItem();
            if (network != null)
            {
                network.ShowBanner();
            }

            return true;
        }

        /// <summary>
        /// Hides the banner on every banner network, not only on the one ShowBanner picked last.
        /// </summary>
        public static void HideBanner()
        {
            foreach (var network in _networksWithBanner)
            {
                network.HideBanner();
            }
        }
    }
}
