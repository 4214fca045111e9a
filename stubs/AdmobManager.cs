// Stand-in for the AdMob ads manager: no ad is shown. A requested interstitial is loaded at once and showing it uses it up;
// the banner is a flag; a rewarded video counts as watched and hands the reward to the shop.
using UnityEngine;

namespace Solvaren.Framework
{
    public class AdmobManager : MonoBehaviour
    {
        public bool bannerShown;
        public int interstitialsShown;
        bool interstitialLoaded;

        void Start()
        {
            RequestInterstitial();
        }

        public void ShowBanner() => bannerShown = true;
        public void HideBanner() => bannerShown = false;
        public void RequestInterstitial() => interstitialLoaded = true;
        public bool InterstitialIsLoaded() => interstitialLoaded;

        public void ShowInterstitial()
        {
            if (!interstitialLoaded) return;
            interstitialLoaded = false;
            interstitialsShown++;
            Debug.Log("Ads: interstitial shown");
        }

        public void ShowRewardBasedVideo(ShopScrollList shop) => shop.UnlockItem("video");
    }
}
