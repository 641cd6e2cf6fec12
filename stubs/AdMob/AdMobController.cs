// Stand-in for the AdMob network behind IAdvertisementController: an interstitial is "shown"
// and closed at once; a requested reward video is loaded, and showing it rewards the player
// with the video watched to the end. A test may ask for an unfinished video or for none loaded.
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Environment
{
    public class AdMobController : IAdvertisementController
    {
        /// <summary>Whether a requested reward video loads; a test may turn it off.</summary>
        public static bool RewardVideoLoads = true;

        /// <summary>Whether a shown reward video is watched to the end; a test may turn it off.</summary>
        public static bool RewardVideoWatchedToEnd = true;

        private bool _interstitialLoaded;
        private bool _rewardVideoLoaded;

        public event EventHandler AdClosed;
        public event EventHandler AdFailedToLoad;
        public event EventHandler<RewardEventArgs> RewardVideoRewarded;

        public void RequestInterstitial() => _interstitialLoaded = true;

        public void ShowInterstitial()
        {
            if (!_interstitialLoaded)
            {
                AdFailedToLoad?.Invoke(this, EventArgs.Empty);
                return;
            }
            EngineHost.Log("ads: interstitial shown and closed");
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void DestroyInterstitial() => _interstitialLoaded = false;

        public void RequestRewardVideo() => _rewardVideoLoaded = RewardVideoLoads;

        public bool IsLoadedRewardVideo() => _rewardVideoLoaded;

        /// <summary>Plays the loaded video and loads the next one.</summary>
        public void ShowRewardVideo()
        {
            if (!_rewardVideoLoaded) return;
            var complete = RewardVideoWatchedToEnd;
            EngineHost.Log($"ads: reward video shown, {(complete ? "watched to the end" : "closed early")}");
            RequestRewardVideo();
            RewardVideoRewarded?.Invoke(this, new RewardEventArgs { Amount = 1, Type = "life", IsComplete = complete });
        }
    }
}
