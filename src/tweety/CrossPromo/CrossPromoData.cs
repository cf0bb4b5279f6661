/*
 * Wraps a video ContentAsset together with an optional static frame texture and counters kept in
 * PlayerPrefs under keys built from the asset Id. On construction, the stored show counter is
 * reset to the asset's ShowLimit when the asset's file or metadata timestamp is newer than the
 * stored one, or when either stored timestamp is zero or missing.
 */
using tweety.Content;
using UnityEngine;

namespace tweety.CrossPromo
{
    public class CrossPromoData
    {
        public ContentAsset VideoAsset;
        
        public Texture2D StaticFrame;
        
        public CrossPromoData(ContentAsset videoAsset)
        {
            VideoAsset = videoAsset;
            
            // Example: with a stored FileTimestamp of 100 and an asset FileTimestamp of 120, the
            // counter restarts at ShowLimit and both times are stored; with equal times the saved
            // counter is kept.
            if (VideoAsset.FileTimestamp > FileTimestamp ||
                VideoAsset.MetaTimestamp > MetaTimestamp ||
                FileTimestamp == 0 ||
                MetaTimestamp == 0)
            {
                ShowCounter = VideoAsset.ShowLimit;
                FileTimestamp = VideoAsset.FileTimestamp;
                MetaTimestamp = VideoAsset.MetaTimestamp;
            }
        }

        #region Saved Data

        private string PrefId => VideoAsset.Id;
        
        public int ShowCounter
        {
            get => PlayerPrefs.GetInt("ShowCounter_" + PrefId);
            set => PlayerPrefs.SetInt("ShowCounter_" + PrefId, value);
        }
        
        private long FileTimestamp
        {
            // Timestamps are stored as strings because PlayerPrefs holds only int, float and
            // string values; a missing or unparsable value reads as 0.
            get =>
                long.TryParse(PlayerPrefs.GetString("FileTimestamp_" + PrefId), out var val)
                    ? val
                    : 0;

            set => PlayerPrefs.SetString("FileTimestamp_" + PrefId, value.ToString());
        }

        private long MetaTimestamp
        {
            get =>
                long.TryParse(PlayerPrefs.GetString("MetaTimestamp_" + PrefId), out var val)
                    ? val
                    : 0;

            set => PlayerPrefs.SetString("MetaTimestamp_" + PrefId, value.ToString());
        }

        #endregion
    }
}
