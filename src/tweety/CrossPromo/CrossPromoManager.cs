/*
 * Chooses one cross-promotion video to show and tracks how many more times it may be shown.
 * FeedWithAssets keeps video assets whose Id has the cross-promo prefix. It picks one at random
 * from those with shows left and not yet expired, and attaches a static frame from a matching
 * image asset if one exists. OnInitialized fires afterwards whether or not a pick was made.
 * GetPromoData hands out the pick and spends one show, and CrossPromoAdClicked zeroes the counter
 * of every known asset that shares the clicked target URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tweety.Config;
using tweety.Content;
using tweety.Utils;
using UnityEngine;
using Logger = tweety.Utils.Logger;

namespace tweety.CrossPromo
{
    public class CrossPromoManager
    {
        public event Action OnInitialized = () => { };
        
        /// <summary>
        /// Every cross-promo video fed in, including ones filtered out as used up or expired;
        /// CrossPromoAdClicked searches this list. Feeding again appends without clearing earlier
        /// entries.
        /// </summary>
        private readonly List<ContentAsset> _assets = new List<ContentAsset>();
        
        private CrossPromoData _currentPromoData;

        public bool Ready => _currentPromoData != null;

        public void FeedWithAssets(IEnumerable<ContentAsset> assets)
        {
            var activeAssets = new List<ContentAsset>();
            
            var contentAssets = assets as ContentAsset[] ?? assets.ToArray();
            foreach (var asset in contentAssets)
            {
                if (!asset.Id.StartsWith("crosspromo_") || asset.Type != ContentType.Video)
                {
                    continue;
                }
                
                _assets.Add(asset);
                
                // Constructing this may reset the stored counter to ShowLimit when the asset's
                // timestamps have moved on, so the check below sees the refreshed value.
                var crossPromoData = new CrossPromoData(asset);

                //check if it should be shown again
                if (crossPromoData.ShowCounter <= 0) 
                    continue;
                
                //check if time is expired
                if (crossPromoData.VideoAsset.ValidTo != 0 
                    && TimeUtils.NowSeconds() >= crossPromoData.VideoAsset.ValidTo)
                {
                    continue;
                }
                
                activeAssets.Add(asset);
            }

            if (activeAssets.Count > 0)
            {
                // RandomItem picks uniformly; the list is known to be non-empty here.
                var assetData = activeAssets.RandomItem();

                _currentPromoData = new CrossPromoData(assetData);

                // Example: the Id crosspromo_x yields the static frame Id crosspromostatic_x.
                var idPath = "crosspromostatic_" + _currentPromoData.VideoAsset.Id.Substring("crosspromo_".Length);
                
                // Searches all fed assets, not only the cross-promo videos, because the static
                // frame is an image asset.
                if (contentAssets.Any(t => t.Id == idPath))
                {
                    var staticFrameAsset = contentAssets.First(t => t.Id == idPath);

                    if (staticFrameAsset.Type == ContentType.Image)
                    {
                        var tex = new Texture2D(1, 1);
                        if (tex.LoadImage(staticFrameAsset.Bytes))
                        {
                            _currentPromoData.StaticFrame = tex;
                        }
                    }
                }
            }
            
            OnInitialized();
        }

        public CrossPromoData GetPromoData()
        {
            // Each call spends one show whether or not the caller displays it; with no pick, null
            // is returned and nothing changes.
            if (_currentPromoData != null)
                _currentPromoData.ShowCounter--;
            
            return _currentPromoData;
        }

        public void CrossPromoAdClicked(CrossPromoData crossPromoData)
        {
            if (crossPromoData != null)
            {
                foreach (var asset in _assets.Where(t => t.TargetUrl == crossPromoData.VideoAsset.TargetUrl))
                {
                    // Each wrapper writes directly to PlayerPrefs under the asset Id, so setting
                    // the counter on a short-lived instance still persists.
                    var updatedCrossPromoData = new CrossPromoData(asset);
                    updatedCrossPromoData.ShowCounter = 0;
                }
            }
            else
            {
                Logger.Error("Cross Promo Data in CrossPromoAdClicked function is null");
            }
        }
    }
}
