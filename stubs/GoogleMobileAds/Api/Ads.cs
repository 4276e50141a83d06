// Stand-in for the Google Mobile Ads SDK types that the game names: no ads are served.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The stand-in's reward video always counts as loaded.
    /// </summary>
    public class RewardBasedVideoAd
    {
        public bool IsLoaded() => true;
    }
}
