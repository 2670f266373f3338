// Stand-in for the ads SDK's C# layer (ads are not rebuilt): every ad is ready, an ad only logs, and
// a rewarded video is watched to its end.
using UnityEngine;

namespace welvabex
{
    public static class LyAds
    {
        public static bool isAdReady(string adPositionName)
        {
            return true;
        }

        public static void openAd(string adPositionName)
        {
            Debug.Log("Ad: " + adPositionName);
        }

        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback, OnAdCloseCallback onAdCloseCallback)
        {
            Debug.Log("Rewarded ad: " + adPositionName);
            openResultCallback(true);
            onAdCloseCallback(true);
        }

        public static void closeAllBannerAd()
        {
            Debug.Log("Ad: close all banners");
        }
    }
}
