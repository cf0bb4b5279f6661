/*
 * Brings locally stored assets in line with a list of content entries and raises
 * OnContentDownloaded when done, which also sets IsReady. Process first drops local assets that
 * are no longer listed. For each entry it then queues a download when the file is newer or the
 * asset is absent locally, or rewrites only the stored metadata when just the metadata is newer.
 * Downloads run through ContentDownloader, and a pending counter reaches zero after the last
 * completion; each successful asset is saved as it completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tweety.Config;
using tweety.Utils;

namespace tweety.Content
{
    public class ContentManager
    {
        public event Action OnContentDownloaded = () => { };

        public bool IsReady { get; private set; }
        
        private ContentEntry[] _content;
        private ContentDownloader _downloader;
        private LocalContent _localContent;

        private int _assetsToDownloadCount;
            
        public ContentManager(ContentEntry[] content)
        {
            _content = content;
            _downloader = new ContentDownloader();
            _localContent = new LocalContent();

            // IsReady turns true the first time the event fires, whichever path raises it.
            OnContentDownloaded += () => IsReady = true;
        }

        public void Process()
        {
            // Runs before the null check, so a null content list clears all local assets.
            _localContent.UpdateAssetsExistance(_content);
            
            if (_content == null)
            {
                OnContentDownloaded();
                return;
            }
            
            var assetsToDownload = new List<ContentEntry>();

            foreach (var entry in _content)
            {
                try
                {
                    // First throws when no local asset has this name; the catch then treats the
                    // entry as new and downloads it.
                    var asset = _localContent.Assets.First(t => t.Id == entry.Name);

                    // Example: remote FileTimestamp 5 against local 3 triggers a full download;
                    // with equal file times, remote MetaTimestamp 7 against local 6 only rewrites
                    // the metadata.
                    if (entry.FileTimestamp > asset.FileTimestamp)
                    {
                        assetsToDownload.Add(entry);
                    }
                    else if (entry.MetaTimestamp > asset.MetaTimestamp)
                    {
                        _localContent.UpdateAssetMetadata(entry);
                    }
                }
                catch
                {
                    assetsToDownload.Add(entry);
                }
            }

            if (assetsToDownload.Count > 0)
            {
                _assetsToDownloadCount = assetsToDownload.Count;

                Logger.Info("Downloading " + assetsToDownload.Count);
                
                _downloader.OnAssetDownloadCompleted += OnAssetDownloadCompleted;
                
                foreach (var entry in assetsToDownload)
                    _downloader.DownloadAsset(entry);
            }
            else
            {
                OnContentDownloaded();
            }
        }
        
        private void OnAssetDownloadCompleted(ContentAsset asset, bool success)
        {
            if (success)
            {
                _localContent.SaveAsset(asset);    
            }
            
            // Counted down on failure too, so a failed download still lets the completion event
            // fire.
            _assetsToDownloadCount--;

            if (_assetsToDownloadCount == 0)
                OnContentDownloaded();
        }

        public bool GetAsset(string id, out ContentAsset asset)
        {
            return _localContent.GetAsset(id, out asset);
        }

        public IEnumerable<ContentAsset> GetAllAssets()
        {
            return _localContent.GetAllAssets();
        }
    }
}
