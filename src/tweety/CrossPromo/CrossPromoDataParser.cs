/*
 * Converts a ContentAsset into CrossPromoData and reports the result through OnFinishedParsing. An
 * image asset is decoded into a texture that becomes the static frame, and null is reported if
 * decoding fails. A video asset is wrapped without any decoding.
 */
using System;
using tweety.Content;
using tweety.Config;
using UnityEngine;
using Logger = tweety.Utils.Logger;

namespace tweety.CrossPromo
{
    public class CrossPromoDataParser
    {
        public event Action<CrossPromoData> OnFinishedParsing = a => { };

        public void Parse(ContentAsset asset)
        {
            if (asset.Type == ContentType.Image)
            {
                // The 1x1 size is only a starting size; LoadImage resizes the texture to match the
                // decoded image.
                var tex = new UnityEngine.Texture2D(1, 1);
                if (tex.LoadImage(asset.Bytes))
                {
                    // Constructing CrossPromoData may reset the asset's stored show counter, as
                    // its constructor does.
                    var staticData = new CrossPromoData(asset)
                    {
                        StaticFrame = tex
                    };
                    OnFinishedParsing?.Invoke(staticData);
                }
                else
                {
                    Logger.Error("Couldn't extract a texture from asset");
                    OnFinishedParsing?.Invoke(null);
                }
            }
            else if (asset.Type == ContentType.Gif)
            {

            }
            else if (asset.Type == ContentType.Video)
            {
                var crossPromoData = new CrossPromoData(asset);
                
                OnFinishedParsing?.Invoke(crossPromoData);
            }
        }
    }
}
