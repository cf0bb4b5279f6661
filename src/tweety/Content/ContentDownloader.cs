/*
 * Turns content entries into ContentAsset values and reports each one through
 * OnAssetDownloadCompleted. Video entries are reported at once with no bytes. Entries of other
 * types are queued in a pending list and fetched by the shared Tweety.DataDownloader, whose
 * completion event is matched back to the queued entry by name. Each queued entry that completes
 * raises the event once, with a default asset and false on failure.
 */
using System;
using System.Collections.Generic;
using tweety.Config;
using tweety.MonoBehaviours;

namespace tweety.Content
{
    public class ContentDownloader
    {
        public event Action<ContentAsset, bool> OnAssetDownloadCompleted = (a, b) => { };

        private readonly List<ContentEntry> _downloadingContent = new List<ContentEntry>();

        public ContentDownloader()
        {
            // Every download finished by the shared downloader reaches this instance, including
            // ones it did not request; OnDownloadedData ignores those.
            Tweety.DataDownloader.OnDataDownloadCompleted += OnDownloadedData;
        }

        public void DownloadAsset(ContentEntry info)
        {
            if (info.Type == ContentType.Video)
            {
                var contentAsset = CreateContentAsset(info, null);
                OnAssetDownloadCompleted?.Invoke(contentAsset, true);
            }
            else
            {
                // Queued before the request starts, so the completion handler can find the entry
                // by name.
                _downloadingContent.Add(info);
                
                Tweety.DataDownloader.Download(info.Name, Tweety.GetUrlFromFilePath(info.FilePath));
            }
        }

        private void OnDownloadedData(TweetyDataDownloader.DownloadedData downloadedData)
        {
            // Matches on entry name, which was passed as the download id; if two queued entries
            // share a name, the first one is taken.
            var index = _downloadingContent.FindIndex(t => t.Name == downloadedData.DataId);
            if (index < 0)
            {
                return;
            }

            var content = _downloadingContent[index];
            _downloadingContent.RemoveAt(index);

            if (downloadedData.Success)
            {
                Utils.Logger.Info("Downloaded " + downloadedData.Data.Length + " bytes");
                try
                {
                    var asset = CreateContentAsset(content, downloadedData.Data);

                    OnAssetDownloadCompleted?.Invoke(asset, true);
                }
                catch
                {
                    // If building the asset throws, the caller still gets one completion, marked
                    // failed.
                    OnAssetDownloadCompleted?.Invoke(default(ContentAsset), false);
                }
            }
            else
            {
                Utils.Logger.Error("Failed while downloading file");
                OnAssetDownloadCompleted?.Invoke(default(ContentAsset), false);
            }
        }
        
        private ContentAsset CreateContentAsset(ContentEntry entry, byte[] data)
        {
            var asset = new ContentAsset
            {
                Id = entry.Name,
                Type = entry.Type,
                FilePath = entry.FilePath,
                Bytes = data,
                FileTimestamp = entry.FileTimestamp,
                MetaTimestamp = entry.MetaTimestamp,
                TargetUrl = entry.Url,
                ShowLimit = entry.Limit,
                ValidTo = entry.ValidTo
            };

            return asset;
        }
    }
}
