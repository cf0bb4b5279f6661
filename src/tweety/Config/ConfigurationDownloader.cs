/*
 * Fetches the remote configuration through the shared data downloader and publishes the parsed
 * result on OnDownloadConfigCompleted. DownloadFromUrl subscribes the completion handler, which
 * ignores downloads with any other id. For its own download, the handler parses the received bytes
 * as UTF-8 JSON and saves a backup of whatever parsed. If the download failed, it falls back to
 * the last saved config instead. The handler unsubscribes itself once its own download is handled.
 */
using System;
using System.Text;
using tweety.MonoBehaviours;
using tweety.Utils;
using UnityEngine;
using Logger = tweety.Utils.Logger;

namespace tweety.Config
{
    public static class ConfigurationDownloader
    {
        /// <summary>
        /// Starts with an empty delegate, so Invoke never runs on null even when nothing has
        /// subscribed.
        /// </summary>
        public static Action<DownloadConfigResult> OnDownloadConfigCompleted = delegate { };

        public struct DownloadConfigResult
        {
            public readonly bool Success;
            public readonly ConfigurationJson ConfigurationJson;

            public DownloadConfigResult(bool success, ConfigurationJson json)
            {
                Success = success;
                ConfigurationJson = json;
            }
        }

        public static void Download(string appKey)
        {
            DownloadFromUrl($"https://config-cdn.example/{appKey}/config.json");
        }

        public static void DownloadFromUrl(string url)
        {
            // Subscribes first, so the handler is in place before the download can complete.
            Tweety.DataDownloader.OnDataDownloadCompleted += OnDownloadCompleted;
            Tweety.DataDownloader.Download("_tweety_config", url);
        }

        private static void OnDownloadCompleted(TweetyDataDownloader.DownloadedData downloadedData)
        {
            if (downloadedData.DataId != "_tweety_config")
            {
                return;
            }

            if (downloadedData.Success && downloadedData.Data != null)
            {
                var configString = Encoding.UTF8.GetString(downloadedData.Data);
                if (LoadJson(configString, out var configJson))
                {
                    OnDownloadConfigCompleted.Invoke(new DownloadConfigResult(true, configJson));
                }
                else
                {
                    // A file that downloaded but does not parse reports failure. The backup is
                    // tried only when the download failed or returned no data.
                    OnDownloadConfigCompleted.Invoke(new DownloadConfigResult(false, new ConfigurationJson()));
                }
            }
            else
            {
                Logger.Info("Couldn't download config file, trying to reach a backup");
                var lastSavedConfig = ConfigurationBackup.GetLastSavedConfig();
                // doBackup is false, so the restored config is not written back as a fresh backup.
                if (LoadJson(lastSavedConfig, out var configurationJson, false))
                {
                    OnDownloadConfigCompleted.Invoke(new DownloadConfigResult(true, configurationJson));
                }
                else
                {
                    OnDownloadConfigCompleted.Invoke(new DownloadConfigResult(false, new ConfigurationJson()));
                }
            }

            Tweety.DataDownloader.OnDataDownloadCompleted -= OnDownloadCompleted;
        }

        /// <summary>
        /// Null or empty text returns false with a default config. Malformed JSON makes JsonUtility
        /// throw, which is logged and returns false. The backup is submitted only after a parse
        /// succeeds.
        /// </summary>
        private static bool LoadJson(string json, out ConfigurationJson configJson, bool doBackup = true)
        {
            configJson = new ConfigurationJson();

            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            try
            {
                configJson = JsonUtility.FromJson<ConfigurationJson>(json);
                if (doBackup)
                {
                    ConfigurationBackup.SubmitConfig(json);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return false;
            }

            return true;
        }
    }
}
