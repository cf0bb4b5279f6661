/*
 * Routes interstitial and rewarded ad requests to ad network components picked through Tweety from
 * the remote configuration, and falls back to AdsManager directly while not initialized.
 * Initialize must run after Tweety.Initialize, because it caches the AdsManager network components
 * that the name lookups search. Each show call makes up to ten attempts, reports success or
 * failure for each network to Tweety, and calls onFailed once if every attempt fails.
 * Interstitials are also throttled per location: a map holds the Time.time after which each
 * location may show again, where -1 means never.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tweety.Ads;
using UnityEngine;

namespace tweety
{
    public static class TweetyAdsManager
    {
        /// <summary>
        /// Maps a network name from the configuration to a component type, so names that differ
        /// from the type's full name can still be resolved; filled through SetIdForAd.
        /// </summary>
        private static readonly Dictionary<string, Type> IdMap = new Dictionary<string, Type>();
        private static AdsManagerCachedComponentsBundle _cachedComponents;
        
        /// <summary>
        /// For each location, the Time.time after which an interstitial may show, or -1 to disable
        /// it; entries are created lazily in CanShowInterstitial.
        /// </summary>
        private static readonly Dictionary<string, float> NextInterstitialsTimesMap = new Dictionary<string, float>();
        
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            // AdsManager.Initialize runs on every call, even after this manager has been
            // initialized.
            AdsManager.Initialize();

            if (Initialized) return;
            
            // If Tweety is not ready, Initialized stays false and later calls use the AdsManager
            // fallback; calling Initialize again afterwards can still succeed.
            if (Tweety.Initialized)
            {
                _cachedComponents = AdsManager.GetCachedComponentsBundle();
                Initialized = true;
                Utils.Logger.Info("TweetyAdsManagers successfully initialized");
                return;
                
            }
            
            Utils.Logger.Error("tweety plugin is not initialized! Call Tweety.Initialize first.");
        }

        /// <summary>
        /// The first mapping for an id wins; later ones are rejected with an error.
        /// </summary>
        public static void SetIdForAd(string id, Type type)
        {
            if (!IdMap.ContainsKey(id))
                IdMap[id] = type;
            else
                Utils.Logger.Error($"{id} is already set!");
        }

        /// <summary>
        /// Shows an interstitial
        /// </summary>
        /// <returns>Whether it was shown</returns>
        public static bool ShowInterstitial(Action onCompleted = null, Action onFailed = null, 
            string location = "gameover")
        {
            if (!Initialized)
            {
                Utils.Logger.Info("TweetyAdsManager is not initialized!");
                // The fallback path still honours the per-location timer.
                return ShowDefaultInterstitial(onCompleted, onFailed, location);
            }

            //if not enabled in Tweety remote config
            if (!Tweety.IsAdTypeSupported(TweetySettings.InterstitialAdTypeString))
            {
                // An ad type disabled in the remote config fails without trying any network.
                Utils.Logger.Error($"{TweetySettings.InterstitialAdTypeString} is not enabled for this application!");

                if (onFailed != null)
                    onFailed();
                
                return false;
            }
            
            //check custom locations limit
            if (!CanShowInterstitial(location))
            {
                // Reads the map entry that CanShowInterstitial has just ensured exists; a disabled
                // location shows a negative wait.
                Utils.Logger.Info($"Interstitial {location} is not ready! {NextInterstitialsTimesMap[location] - Time.time}s to display ad");

                if (onFailed != null)
                    onFailed();
                
                return false;
            }
            
            var interstitialWasShown = false;
            
            //do some attempts to find an ad
            for (var n = 0; n < 10; n++)
            {
                // Each attempt asks Tweety for a network of this ad type and resolves it by name
                // to a cached component.
                var nextNetworkType = Tweety.NextAdNetworkForType(TweetySettings.InterstitialAdTypeString);

                var network = GetInterstitialNetworkByName(nextNetworkType.NetworkName);
                
                // An unresolvable name and a refused show both count as a failure for that
                // network.
                if (network != null && network.ShowInterstitial(onCompleted, onFailed))
                {
                    Tweety.ReportAdNetworkSuccess(TweetySettings.InterstitialAdTypeString, nextNetworkType.NetworkName);
                    
                    interstitialWasShown = true;
                    break;
                }
                
                Tweety.ReportAdNetworkFail(
                    TweetySettings.InterstitialAdTypeString, nextNetworkType.NetworkName);
                Utils.Logger.Error($"Cant show {nextNetworkType.NetworkName}");
            }

            if (!interstitialWasShown)
            {
                if (onFailed != null)
                    onFailed();
                
                return false;
            }

            // The timer restarts only after a successful show, measured from the current time.
            ResetInterstitialTimer(location);

            return true;
        }

        public static bool HasInterstitial(string location = "gameover")
        {
            // Unlike ShowInterstitial, the uninitialized path here skips the location timer.
            if (!Initialized) return AdsManager.HasInterstitial();
            
            //check custom locations limit
            if (!CanShowInterstitial(location))
            {
                Utils.Logger.Info($"Interstitial {location} is not ready! {NextInterstitialsTimesMap[location] - Time.time}s to display ad");
                
                return false;
            }
            
            //if not enabled in Tweety remote config
            if (!Tweety.IsAdTypeSupported(TweetySettings.InterstitialAdTypeString)) return false;
            // Returns true as soon as any supported network reports an interstitial available,
            // querying networks in the order returned.
            var networks = Tweety.GetSupportedAdsNetworksForType(TweetySettings.InterstitialAdTypeString);
                
            foreach (var network in networks)
            {
                var untyped = GetInterstitialNetworkByName(network.NetworkName);

                if (untyped != null)
                {
                    if (untyped.HasInterstitial())
                        return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Called after each shown interstitial; it is public, so callers can also restart a
        /// location's wait directly.
        /// </summary>
        public static void ResetInterstitialTimer(string location = "gameover") =>
            NextInterstitialsTimesMap[location] = CalculateNextInterstitialTimeForLocation(location);

        public static bool CanShowInterstitial(string location)
        {
            // On the first query for a location, the first wait comes from the first-boot metadata
            // value, with 60 passed as the default, counted against Time.time, which starts at
            // zero. A negative delay disables the location.
            if (!NextInterstitialsTimesMap.ContainsKey(location))
            {
                if (GetInterstitialDelay(location) < 0)
                    NextInterstitialsTimesMap[location] = -1f;
                else
                    NextInterstitialsTimesMap[location] = Tweety.GetMetadataValue(TweetySettings.InterstitialFirstBootKey, 60);
            }
            
            // Example: an entry of 60 gives false at Time.time 45 and true at 61; an entry of -1
            // always gives false.
            return Time.time >= NextInterstitialsTimesMap[location] && NextInterstitialsTimesMap[location] >= 0;
        }

        public static bool ShowRewardedVideo(Action onCompleted = null, Action onFailed = null)
        {
            if (!Initialized)
            {
                Utils.Logger.Info("TweetyManager is not initialized!");
                // Rewarded videos have no location timer.
                return AdsManager.ShowRewardedVideo(onCompleted, onFailed);
            }
            
            //if not enabled in Tweety remote config
            if (!Tweety.IsAdTypeSupported(TweetySettings.RewardedAdTypeString))
            {
                Utils.Logger.Error($"{TweetySettings.RewardedAdTypeString} is not enabled for this application!");

                if (onFailed != null)
                    onFailed();

                return false;
            }
            
            var videoWasShown = false;

            // Same ten-attempt rotation as for interstitials, with no timer reset afterwards.
            for (var n = 0; n < 10; n++)
            {
                var nextNetworkType = Tweety.NextAdNetworkForType(TweetySettings.RewardedAdTypeString);
                
                var network = GetRewardedNetworkByName(nextNetworkType.NetworkName);
                
                if (network != null && network.ShowRewardedVideo(onCompleted, onFailed))
                {
                    Tweety.ReportAdNetworkSuccess(TweetySettings.RewardedAdTypeString, nextNetworkType.NetworkName);
                    
                    videoWasShown = true;
                    break;
                }

                Tweety.ReportAdNetworkFail(TweetySettings.RewardedAdTypeString, nextNetworkType.NetworkName);
                Utils.Logger.Error($"Cant show {nextNetworkType.NetworkName}");
            }

            if (!videoWasShown)
            {
                if (onFailed != null)
                    onFailed();
                return false;
            }
            
            return true;
        }
        
        public static bool HasRewardedVideo()
        {
            if(!Initialized) return AdsManager.HasRewardedVideo();
            
            //if not enabled in Tweety remote config
            if (!Tweety.IsAdTypeSupported(TweetySettings.RewardedAdTypeString)) return false;
            var networks = Tweety.GetSupportedAdsNetworksForType(TweetySettings.RewardedAdTypeString);
                
            foreach (var network in networks)
            {
                var untyped = GetRewardedNetworkByName(network.NetworkName);

                if (untyped != null)
                {
                    if (untyped.HasRewardedVideo())
                        return true;
                }
            }

            return false;
        }

        public static bool ShowBanner() => AdsManager.ShowBanner();

        public static void HideBanner() => AdsManager.HideBanner();

        private static float CalculateNextInterstitialTimeForLocation(string location)
        {
            var delay = GetInterstitialDelay(location);

            // A negative delay marks the location as disabled rather than setting a wait.
            if (delay < 0) return -1f;
            
            // Example: a delay of 30 at Time.time 100 allows the next show at 130.
            return Time.time + delay;
        }

        /// <summary>
        /// Lookup order: a location-specific metadata key, then the general delay key, then the
        /// default from settings.
        /// </summary>
        private static float GetInterstitialDelay(string location)
        {
            var nextTime = TweetySettings.DefaultInterstitialDelay;

            // Formats the location into the key template, so each location can have its own delay.
            var locationKey = string.Format(TweetySettings.InterstitialDelayKeyLocationTemplate, location);

            if (Tweety.HasMetadataKey(locationKey)) 
                nextTime = Tweety.GetMetadataValue(locationKey, 0);
            else if (Tweety.HasMetadataKey(TweetySettings.InterstitialDelayKey))
                nextTime = Tweety.GetMetadataValue(TweetySettings.InterstitialDelayKey, 0);

            return nextTime;
        }

        private static bool ShowDefaultInterstitial(Action onCompleted = null, Action onFailed = null, 
            string location = "gameover")
        {
            if (CanShowInterstitial(location))
            {
                // The fallback restarts the location timer only when AdsManager reports the ad as
                // shown.
                var shown = AdsManager.ShowInterstitial(onCompleted, onFailed);
                if (shown)
                    ResetInterstitialTimer(location);
                return shown;
            }
            
            if (onFailed != null)
                onFailed();
            
            return false;
        }

        private static IHasInterstitial GetInterstitialNetworkByName(string networkName)
        {
            // A mapped name matches on the exact component type; otherwise the name must equal the
            // type's full name as given by ToString. Returns null when nothing matches.
            if (IdMap.TryGetValue(networkName, out var type))
            {
                return _cachedComponents.InterstitialsNetworks.FirstOrDefault(
                    t => t.GetType() == type);
            }
            else
            {
                return _cachedComponents.InterstitialsNetworks.FirstOrDefault(
                    t => t.GetType().ToString() == networkName);
            }
        }        
        
        private static IHasRewardedVideo GetRewardedNetworkByName(string networkName)
        {
            // Same two-step lookup as for interstitials, over the rewarded video components.
            if (IdMap.TryGetValue(networkName, out var type))
            {
                return _cachedComponents.RewardedVideos.FirstOrDefault(t =>
                    t.GetType() == type);
            }
            else
            {
                return _cachedComponents.RewardedVideos.FirstOrDefault(t =>
                t.GetType().ToString() == networkName);
            }
        }
    }
}
