/*
 * Interstitial capability: preload, availability check, and show. Both show callbacks default to
 * null, so implementations must allow either one to be absent.
 */
using System;

namespace tweety.Ads
{
    public interface IHasInterstitial
    {

        bool ShowInterstitial(Action onCompleted = null, Action onFailed = null);
        void PreloadInterstitial();
        bool HasInterstitial();

    }
}
