/*
 * Holds compile-time constants for the ad layer: URL templates, stored-preference keys, config key
 * strings and a default interstitial delay. Templates containing {0} need exactly one format
 * argument.
 */
namespace tweety
{
    public static class TweetySettings
    {
        public const string ConfigUrlTemplate = "http://cdn.adnet.example/{0}/config.json";
        public const string LoggerPrefix = "<color=white>tweety</color>:";
        public const float DefaultInterstitialDelay = 60;

        public const string AdsBehaviourKey = "show_type";
        /// <summary>
        /// Changing this string leaves any value stored under the old key unread.
        /// </summary>
        public const string ConfigPrefsKey = "_tweety_config_backup";

        public const string InterstitialAdTypeString = "interstitial";
        /// <summary>
        /// The rewarded type string is "video", not "rewarded".
        /// </summary>
        public const string RewardedAdTypeString = "video";

        public const string InterstitialDelayKey = "interstitial_delay";
        /// <summary>
        /// Formatting with "menu" gives "interstitial_menu_delay".
        /// </summary>
        public const string InterstitialDelayKeyLocationTemplate = "interstitial_{0}_delay";
        public const string InterstitialFirstBootKey = "interstitial_first_boot";
        public const string ApplovinInterstitialZonesKey = "applovin_interstitial_zones";
        public const string ApplovinRewardedZonesKey = "applovin_rewarded_zones";

        public const string TestServerPathTemplate = "http://test.adnet.example/{0}";
        public const string ProductionServerPathTemplate = "http://cdn.adnet.example/{0}";

        public const string LocalAssetsFileName = "TweetyData.dat";

    }

}
