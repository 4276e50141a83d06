// Stand-in for the maker's helper library (analytics events, ads, store rating), which can't be
// had: ads show nothing and print one line each; the reward video counts as loaded and as watched
// to the end.
using System;
using Firebase.Analytics;
using GoogleMobileAds.Api;

namespace BRIRARA_Lib
{
    public class brirara_Lib
    {
        public static FbEvent fbEvent = new FbEvent();
        public static GoogleMobileAdsController googleMobileAdsController = new GoogleMobileAdsController();

        public static void Rate() => Console.WriteLine("[store] the rating page would open");
    }

    public class FbEvent
    {
        public void LogNameScene(string prefix, string value) => FirebaseAnalytics.LogEvent(prefix + value);
    }

    public class GoogleMobileAdsController
    {
        public RewardBasedVideoAd rewardBasedVideo = new RewardBasedVideoAd();

        public void ShowBanner() => Console.WriteLine("[ad] banner");

        public void ShowInterstitialAd() => Console.WriteLine("[ad] interstitial");

        /// <summary>
        /// Hands the reward to the game's handler, as a video watched to the end would.
        /// </summary>
        public void ShowRewardVideo()
        {
            Console.WriteLine("[ad] reward video");
            GamePlayController.gamePlayController.Reward();
        }
    }
}
