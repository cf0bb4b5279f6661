/*
 * Rewarded video capability. Unlike interstitials, the completion callback is required, and only
 * the failure callback is optional.
 */
using System;

namespace tweety.Ads
{
    public interface IHasRewardedVideo
    {
        bool ShowRewardedVideo(Action onComplete, Action onFailed = null);
        void PreloadRewardedVideos();
        bool HasRewardedVideo();
    }
}
