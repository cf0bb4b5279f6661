/*
 * Groups three network lists into one value. Because this is a struct, copies share the same list
 * instances.
 */
using System.Collections.Generic;

namespace tweety.Ads
{
    public struct AdsManagerCachedComponentsBundle
    {
        public List<IAdsNetwork> AdsNetworks;
        public List<IHasInterstitial> InterstitialsNetworks;
        public List<IHasRewardedVideo> RewardedVideos;
    }

}
