/*
 * Acts as the game's single static entry point. Initialize only starts a configuration download
 * and returns at once. The completion handler then builds the ad-network, content and
 * cross-promotion managers from the parsed configuration, starts content processing and raises
 * OnInitializationCompleted. When content finishes downloading, the game is notified and all
 * assets are handed to the cross-promotion manager, which signals OnCrossPromoReady when it
 * initializes. The manager fields stay null until a configuration parses, so ad, asset and promo
 * calls depend on that handler having succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using tweety.Config;
using tweety.MonoBehaviours;
using tweety.Utils;
using tweety.Content;
using tweety.CrossPromo;
using tweety.AdsNetworks;
using Logger = tweety.Utils.Logger;

namespace tweety
{
    public static class Tweety
    {
        /// <summary>
        /// Null until the first download completes, which AppKey and the metadata readers check
        /// for; after a parse failure it holds whatever ConfigurationParser.Parse assigned to its
        /// out parameter.
        /// </summary>
        private static Configuration _configuration;
        /// <summary>
        /// Assigned only after a successful parse; the ad members below dereference it unchecked,
        /// so they must be called only after OnInitializationCompleted(true).
        /// </summary>
        private static AdsNetworksSystem _adsNetworksSystem;
        private static ContentManager _contentManager;
        private static CrossPromoManager _crossPromoManager;
        private static TweetyDataDownloader _dataDownloader;
        private static TweetyCoroutineRunner _coroutineRunner;

        /// <summary>
        /// Both toggles forward to Logger's static flags, so they change logging for the whole kit,
        /// not just this class.
        /// </summary>
        public static bool EnableInfoLogs { get { return Logger.EnableInfos; } set { Logger.EnableInfos = value; } }
        public static bool EnableErrorLogs { get { return Logger.EnableErrors; } set { Logger.EnableErrors = value; } }

        /// <summary>
        /// Set to true only on a successful parse and never reset to false.
        /// </summary>
        public static bool Initialized { get; private set; }
        public static bool DebugMode { get; private set; }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw; OnInitializationCompleted is invoked without a null check and relies on this.
        /// </summary>
        public static event Action<bool> OnInitializationCompleted = delegate { };
        public static event Action OnContentDownloaded = delegate { };
        public static event Action OnCrossPromoReady = delegate { };

        internal static TweetyDataDownloader DataDownloader 
        { 
            get 
            { 
                // Unity's overloaded == also treats a destroyed component as null, so a destroyed
                // downloader is recreated on the next access.
                if (_dataDownloader == null)
                {
                    var go = new GameObject("[TweetyDataDownloader]");
                    _dataDownloader = go.AddComponent<TweetyDataDownloader>();
                    // DontDestroyOnLoad keeps the hidden host object alive across scene loads, so
                    // downloads in flight are not cut off by a scene change.
                    GameObject.DontDestroyOnLoad(_dataDownloader.gameObject);
                }
                return _dataDownloader; 
            } 
        }
        internal static TweetyCoroutineRunner CoroutineRunner
        {
            get
            {
                // Same lazy creation as DataDownloader: one persistent hidden object hosts
                // coroutines for code that is not itself a MonoBehaviour.
                if (_coroutineRunner == null)
                {
                    var go = new GameObject("[TweetyCoroutineRunner]");
                    _coroutineRunner = go.AddComponent<TweetyCoroutineRunner>();
                    GameObject.DontDestroyOnLoad(_coroutineRunner.gameObject);
                }
                return _coroutineRunner;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, before any configuration exists.
        /// </summary>
        public static string AppKey { get { return _configuration != null ? _configuration.ApplicationKey : string.Empty; } }

        /// <summary>
        /// Initialize Tweety SDK with your end user application key!
        /// </summary>
        /// <param name="appKey">Your end user application key</param>
        /// <param name="debugMode">Enable or disable debug mode (default: disable)</param>
        public static bool Initialize(string appKey, bool debugMode = false)
        {
            // Set before the download starts, so GetUrlFromFilePath picks the matching host even
            // while initialization is still pending.
            DebugMode = debugMode;

            // Each call adds another subscription, so calling Initialize twice runs the completion
            // handler twice per download result.
            ConfigurationDownloader.OnDownloadConfigCompleted += OnDownloadConfigCompleted;

            if (debugMode)
            {
                ConfigurationDownloader.DownloadFromUrl(appKey);
            }
            else
            {
                ConfigurationDownloader.Download(appKey);
            }

            // Always false; the real outcome arrives asynchronously through
            // OnInitializationCompleted.
            return false;
        }

        private static void OnDownloadConfigCompleted(ConfigurationDownloader.DownloadConfigResult result) 
        {
            // Replaces any earlier configuration before parsing, so a repeated initialization
            // never mixes values from two downloads.
            _configuration = new Configuration();
         

            if (result.Success)
            {
                Logger.Info(JsonUtility.ToJson(result.ConfigurationJson, true));

                if (ConfigurationParser.Parse(result.ConfigurationJson, out _configuration))
                {
                    _adsNetworksSystem = new AdsNetworksSystem(_configuration.AdsNetworks);
                    _contentManager = new ContentManager(_configuration.Content);
                    // The content manager's event is relayed to the public event; this subscriber
                    // is added first, so the game is notified before the cross-promo feed below
                    // runs.
                    _contentManager.OnContentDownloaded += () => { if (OnContentDownloaded != null) OnContentDownloaded(); };
                    _crossPromoManager = new CrossPromoManager();
                    _crossPromoManager.OnInitialized += () => { if (OnCrossPromoReady != null) OnCrossPromoReady(); };
                    // Delegates run in subscription order. Once content is downloaded, every asset
                    // is passed to cross-promo, which in turn can raise OnCrossPromoReady.
                    _contentManager.OnContentDownloaded += () => { _crossPromoManager.FeedWithAssets(_contentManager.GetAllAssets()); };
                    // Processing starts only after both handlers are attached, so a completion
                    // raised during Process is not missed.
                    _contentManager.Process();
                    

                    Logger.Info("successfully initialized");
                    // Set before the ads manager starts and the event fires, so listeners already
                    // see Initialized as true.
                    Initialized = true;
                    TweetyAdsManager.Initialize();
                    OnInitializationCompleted(true);

                }
                else
                {
                    Logger.Error("couldn't parse configuration json object!");
                    // TweetyAdsManager.Initialize runs on all three paths, so ads start even
                    // without a configuration, while the managers stay null.
                    TweetyAdsManager.Initialize();
                    OnInitializationCompleted(false);
                }
            }
            else
            {
                Logger.Error("couldn't download any config. default behaviour is enabled.");
                TweetyAdsManager.Initialize();
                OnInitializationCompleted(false);
            }

        }

        // metadata

        public static bool HasMetadataKey(string key)
        {
            // Returns false when there is no configuration or metadata list, and true if any entry
            // matches the key exactly (case-sensitive).
            return _configuration != null && _configuration.Metadata != null ? _configuration.Metadata.Any(t => t.Key == key) : false;
        }

        /// <summary>
        /// Gets metadata value from config
        /// </summary>
        /// <typeparam name="T">Type param</typeparam>
        /// <param name="key">Target key</param>
        /// <param name="defaultValue">Default value if key is not found specified</param>
        /// <returns>Value if the specified key found in config, otherwise default</returns>
        public static T GetMetadataValue<T>(string key, T defaultValue = default(T))
        {
            var rawValue = GetMetadataValueRaw(key);

            if (rawValue != null)
            {
                try
                {
                    // Convert.ChangeType parses the raw string, so "3" with T=int gives 3, while
                    // "abc" throws FormatException, which is logged below before the default is
                    // returned.
                    return (T)Convert.ChangeType(rawValue, typeof(T));
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("GetMetadataValue converting error: {0}", e.Message));
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets metadata value from config
        /// </summary>
        /// <param name="key">Target key</param>
        /// <returns>Value if the specified key found in config, otherwise null</returns>
        public static string GetMetadataValueRaw(string key)
        {
            // The first entry with a matching key wins, so duplicate keys resolve to the earliest
            // one in the metadata list.
            return _configuration != null && _configuration.Metadata != null ? _configuration.Metadata.FirstOrDefault(t => t.Key == key).Value
                : null;
        }

        #region AdsSystem

        /// <summary>
        /// Get all registered ad types from all ad networks
        /// </summary>
        public static IEnumerable<AdsNetworksSystem.SupportedAdsType> SupportedAdsTypes { get { return _adsNetworksSystem.SupportedAdsTypes; } }

        /// <summary>
        /// Get all registerd ad networks
        /// </summary>
        public static IEnumerable<AdsNetworksSystem.SupportedAdsNetwork> SupportedAdsNetworks { get { return _adsNetworksSystem.SupportedAdsNetworks; } }

        /// <summary>
        /// Get all registered ad networks comes with specified ad type name
        /// </summary>
        /// <returns>Enumearble of supported ad networks</returns>
        public static IEnumerable<AdsNetworksSystem.SupportedAdsNetwork> GetSupportedAdsNetworksForType(string adType) { return _adsNetworksSystem.GetSupportedAdsNetworksForType(adType); }

        /// <summary>
        /// Gets next ad network for specified ad type id
        /// </summary>
        /// <param name="adTypeId">Ad type id</param>
        /// <returns>Next ad network for specified ad type</returns>
        public static AdsNetworksSystem.SupportedAdsNetwork NextAdNetworkForType(int adTypeId) { return _adsNetworksSystem.NextAdNetworkForType(adTypeId); }

        /// <summary>
        /// Gets next ad network for specified ad type name
        /// </summary>
        /// <param name="adTypeName">Ad type name</param>
        /// <returns>Next ad network for specified ad type</returns>
        public static AdsNetworksSystem.SupportedAdsNetwork NextAdNetworkForType(string adTypeName) { return _adsNetworksSystem.NextAdNetworkForType(adTypeName); }
        /// <summary>
        /// Check if specified ad type is supported by app or not
        /// </summary>
        /// <param name="adTypeName">Target ad type</param>
        /// <returns>Returns if specified ad type is supported by app or not</returns>
        public static bool IsAdTypeSupported(string adTypeName) { return SupportedAdsTypes.Any(t => t.TypeName == adTypeName); }

        /// <summary>
        /// Check if specified ad network is supported by app or not
        /// </summary>
        /// <param name="networkName">Target ad network</param>
        /// <returns>Returns if specified ad network is supported by app or not</returns>
        public static bool IsAdNetworkSupported(string networkName) { return SupportedAdsNetworks.Any(t => t.NetworkName == networkName); }

        /// <summary>
        /// Both reports go to the ad-network system's rotation state for that type and network;
        /// they require a successful initialization like the other ad members.
        /// </summary>
        public static void ReportAdNetworkSuccess(string adTypeName, string networkName) { _adsNetworksSystem.ReportAdNetworkSuccess(adTypeName, networkName); }
        public static void ReportAdNetworkFail(string adTypeName, string networkName) { _adsNetworksSystem.ReportAdNetworkFail(adTypeName, networkName); }

        #endregion

        #region Content

        /// <summary>
        /// Checks if Content Manager ready to use or not
        /// </summary>
        public static bool IsContentManagerReady { get { return _contentManager != null ? true : false; } }

        /// <summary>
        /// _contentManager is null until a configuration parses, so callers should check
        /// IsContentManagerReady first.
        /// </summary>
        public static bool GetAsset(string id, out ContentAsset asset)
        {
            return _contentManager.GetAsset(id, out asset);
        }

        public static string GetUrlFromFilePath(string filePath)
        {
            // The file path is appended to a test host when DebugMode is set and to the CDN host
            // otherwise; "img/a.png" becomes the host's base plus "img/a.png".
            return string.Format(DebugMode ? "https://test.tweety.example/{0}" : "https://cdn.tweety.example/{0}", filePath);
        }

        #endregion

        #region CrossPromotion

        /// <summary>
        /// True only when the manager exists and reports Ready, which can happen after
        /// OnInitializationCompleted, once content assets have been fed in.
        /// </summary>
        public static bool CrossPromoInitialized { get { return _crossPromoManager != null && _crossPromoManager.Ready; } }

        public static CrossPromoData GetPromoData()
        {
            // Returns null instead of throwing before initialization, so callers must handle a
            // null result.
            if (_crossPromoManager == null)
            {
                Logger.Error("Couldn't access CrossPromoManager, probably Tweety is not initialized!");
                return null;
            }

            return _crossPromoManager.GetPromoData();
        }

        public static void CrossPromoAdClicked(CrossPromoData data)
        {
            // Unlike the ad members, this guards the null manager and only logs, so an early click
            // is dropped without an exception.
            if (_crossPromoManager != null)
            {
                _crossPromoManager.CrossPromoAdClicked(data);
            }
            else
            {
                Logger.Error("Couldn't access CrossPromoManager, probably Tweety is not initialized!");
            }
        }

        #endregion
    }
}
