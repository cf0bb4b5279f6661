/*
 * Keeps the list of downloaded assets in memory and mirrors it to one binary file under Unity's
 * persistent data path. The constructor loads that file, if present, through a BinaryFormatter
 * whose binder resolves only a fixed set of types, then logs each loaded asset. Every change made
 * through SaveAsset, UpdateAssetMetadata or UpdateAssetsExistance rewrites the whole file. Lookups
 * use the asset Id, which corresponds to a content entry's Name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using tweety.Config;
using tweety.Utils;
using UnityEngine;
using Logger = tweety.Utils.Logger;

namespace tweety.Content
{
    public class LocalContent
    {
        /// <summary>
        /// Replaced wholesale by a successful load; otherwise it stays the empty list created in
        /// the constructor.
        /// </summary>
        private List<ContentAsset> _assets;
        private readonly BinaryFormatter _formatter;
        
        public IEnumerable<ContentAsset> Assets => _assets;

        /// <summary>
        /// Recomputed on each use from the persistent data path and a file name from settings.
        /// </summary>
        private string FilePath => Application.persistentDataPath + "/" + TweetySettings.LocalAssetsFileName;
        
        public LocalContent()
        {
            _assets = new List<ContentAsset>();
            
            // The binder must be in place before LoadLocalFiles runs, so deserialization rejects
            // any type outside its list.
            _formatter = new BinaryFormatter { Binder = new LocalContentBinder() };
            
            LoadLocalFiles();

            foreach (var asset in _assets)
            {
                Logger.Info("Asset id: " + asset.Id);
                Logger.Info("Asset type: " + asset.Type);
                Logger.Info("Asset file path: " + asset.FilePath);
                Logger.Info("Asset bytes count: " + (asset.Bytes == null ? 0 : asset.Bytes.Length));
                Logger.Info("Asset timestamp: " + asset.FileTimestamp);
                Logger.Info("Asset target url: " + asset.TargetUrl);
                Logger.Info("Asset show limit: " + asset.ShowLimit);
            }
        }

        public void SaveAsset(ContentAsset asset)
        {
            Logger.Info("Saving: " + asset.Id);

            // Replaces an asset with the same Id in place, keeping its position, or appends a new
            // one; assets added through here therefore hold at most one entry per Id.
            var index = _assets.FindIndex(t => t.Id == asset.Id);
            
            if (index >= 0)
            {
                _assets[index] = asset;
            }
            else
            {
                _assets.Add(asset);
            }
            
            Save();
        }

        public bool GetAsset(string id, out ContentAsset asset)
        {
            // Linear search that returns the first match; on a miss, asset is set to the default
            // value and an error is logged.
            foreach (var localAsset in _assets)
            {
                if (localAsset.Id == id)
                {
                    asset = localAsset;
                    return true;
                }
            }

            Logger.Error("Couldn't find an asset: " + id);
            asset = default(ContentAsset);
            return false;
        }

        public ContentAsset[] GetAllAssets()
        {
            // Returns a new array, so callers cannot add to or remove from the stored list through
            // it.
            return _assets.ToArray();
        }

        /// <summary>
        /// Copies every metadata field, including the file timestamp, onto the first asset with the
        /// entry's name while keeping its bytes; when no asset matches, nothing is changed or
        /// saved.
        /// </summary>
        public void UpdateAssetMetadata(ContentEntry entry)
        {
            for (var index = 0; index < _assets.Count; index++)
            {
                var asset = _assets[index];
                
                if (asset.Id != entry.Name) continue;
                
                asset.Type = entry.Type;
                asset.FilePath = entry.FilePath;
                asset.FileTimestamp = entry.FileTimestamp;
                asset.MetaTimestamp = entry.MetaTimestamp;
                asset.TargetUrl = entry.Url;
                asset.ShowLimit = entry.Limit;
                asset.ValidTo = entry.ValidTo;

                _assets[index] = asset;
                Save();
                return;
            }
        }

        public void UpdateAssetsExistance(IEnumerable<ContentEntry> content)
        {
            if (content == null)
            {
                _assets.Clear();
            }
            else
            {
                var contentArray = content as ContentEntry[] ?? content.ToArray();
                // Walks backwards so that RemoveAt does not shift indexes that are still to be
                // checked.
                for (var i = _assets.Count - 1; i >= 0; i--)
                {
                    // An asset is kept only if some entry's Name equals its Id; an empty entry
                    // list removes every asset.
                    if (contentArray.All(t => t.Name != _assets[i].Id))
                        _assets.RemoveAt(i);
                }
            }

            // Saves even when nothing was removed.
            Save();
        }

        private void Save()
        {
            using (Stream stream = new FileStream(FilePath, FileMode.OpenOrCreate))
            {
                _formatter.Serialize(stream, _assets);
            }
        }

        private void LoadLocalFiles()
        {
            if (File.Exists(FilePath))
            {
                using (Stream stream = new FileStream(FilePath, FileMode.Open))
                {
                    try
                    {
                        // The as-cast yields null if the file holds a different allowed type, such
                        // as a ContentAsset array; the empty list then stays in place.
                        var tmpAssets = _formatter.Deserialize(stream) as List<ContentAsset>;
                        if (tmpAssets != null)
                        {
                            _assets = tmpAssets;
                            Logger.Info($"Loaded {_assets.Count} assets from {FilePath}");
                        }
                        else
                        {
                            Logger.Error("Couldn't load assets from " + FilePath);
                        }
                    }
                    catch (Exception e)
                    {
                        // A corrupt file or a disallowed type ends up here, leaving the empty
                        // list, which the next Save writes back to the file.
                        Logger.Error("Couldn't deserialize local content: " + e.Message);
                    }
                }
            }
        }

        private sealed class LocalContentBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes =
            {
                typeof(List<ContentAsset>),
                typeof(ContentAsset),
                typeof(ContentAsset[]),
                typeof(ContentType),
                typeof(byte[])
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (var type in AllowedTypes)
                {
                    // Matches on the full type name only; the assembly name is ignored.
                    if (type.FullName == typeName)
                        return type;
                }

                // Throwing stops deserialization of any type not in the list.
                throw new SerializationException("Unexpected type in local content: " + typeName);
            }
        }
    }
}
