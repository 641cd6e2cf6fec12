using System;

namespace Assets.Scripts.Common.Environment
{
    /// <summary>
    /// One ad network: an interstitial and a reward video, each requested before it is shown.
    /// </summary>
    public interface IAdvertisementController
    {
        event EventHandler AdClosed;
        event EventHandler AdFailedToLoad;
        event EventHandler<RewardEventArgs> RewardVideoRewarded;

        void RequestInterstitial();
        void ShowInterstitial();
        void DestroyInterstitial();
        void RequestRewardVideo();
        bool IsLoadedRewardVideo();
        void ShowRewardVideo();
    }
}
