/*
 * Checks the launch flow: the launch counter, when the splash closes with and without an opening
 * interstitial, when the rate popup appears, interstitial pacing, the banner, and the privacy and
 * internet helpers. Each test begins with Scene.Start, so remote settings come from a fresh config
 * file, and Engine.Run advances simulated seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AstroManagerTests
{
    [Fact]
    public void LaunchCountsItselfAndShowsTheSplashAndUnpaidButtons()
    {
        Scene.Start();
        Assert.Equal(1, PlayerPrefs.GetInt("TimesLaunched"));
        Assert.False(Scene.Astro.VIP || Scene.Astro.NOADS);
        Assert.True(Scene.Astro.LoadingCanvas.activeSelf);
        Assert.True(Scene.Astro.MoreApps.activeSelf);
        Assert.True(Scene.Astro.BuyNoAdsButton.activeSelf);
        // A scene reload keeps PlayerPrefs, so the counter moves from 1 to 2 rather than starting
        // over.
        SceneManager.LoadScene("game");
        Engine.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("TimesLaunched"));
    }

    [Fact]
    public void RemoteSettingsApplyAndTheSplashClosesAfterThreeSeconds()
    {
        Scene.Start(("rate_us_freq", "7"), ("interstitial_freq", "40"));
        Assert.Equal(7, Scene.Astro.rate_us_freq);
        Assert.Equal(40, Scene.Astro.interstitial_freq);
        Assert.False(Scene.Astro.opening_interstitial);
        // Still up at 2.9 s and gone by 3.1 s, which brackets a three-second splash.
        Engine.Run(2.9);
        Assert.True(Scene.Astro.LoadingCanvas.activeSelf);
        Engine.Run(0.2);
        Assert.False(Scene.Astro.LoadingCanvas.activeSelf);
        Assert.Equal(0, Scene.Ads.interstitialsShown);
    }

    [Fact]
    public void OpeningInterstitialIsShownAndTheSplashClosesAfterEightSeconds()
    {
        Scene.Start(("opening_interstitial", "true"));
        Engine.Run(1.1);
        Assert.Equal(1, Scene.Ads.interstitialsShown);
        // At 1.1 + 6.8 = 7.9 s the splash still shows; at 8.1 s it does not.
        Engine.Run(6.8);
        Assert.True(Scene.Astro.LoadingCanvas.activeSelf);
        Engine.Run(0.2);
        Assert.False(Scene.Astro.LoadingCanvas.activeSelf);
    }

    [Fact]
    public void RatePopupComesEveryRateUsFreqLaunchesUntilRated()
    {
        Scene.Start(("rate_us_freq", "2"));
        GameObject panel = Scene.Get<RateUs>("RateUs").PanelRate;
        Assert.False(panel.activeSelf);
        SceneManager.LoadScene("game");
        Engine.Frame();
        Assert.True(Scene.Get<RateUs>("RateUs").PanelRate.activeSelf);
        PlayerPrefs.SetInt("UserRated", 1);
        // The reload counts this launch as 4, an even count like the launch 2 that opened the
        // panel, so the closed panel rests on UserRated.
        PlayerPrefs.SetInt("TimesLaunched", 3);
        SceneManager.LoadScene("game");
        Engine.Frame();
        Assert.False(Scene.Get<RateUs>("RateUs").PanelRate.activeSelf);
    }

    [Fact]
    public void InterstitialIsPacedByInterstitialFreq()
    {
        Scene.Start(("interstitial_freq", "30"));
        Scene.Astro.CallInterstitial();
        Scene.Astro.CallInterstitial();
        Assert.Equal(1, Scene.Ads.interstitialsShown);
        Assert.False(Scene.Ads.InterstitialIsLoaded());
        // At 23.5 s a new interstitial is loaded yet interOK is still false; by 34.5 s, past the
        // 30 s interstitial_freq counted from the show at start, it turns true.
        Engine.Run(3 + 20.5);
        Assert.True(Scene.Ads.InterstitialIsLoaded());
        Assert.False(Scene.Astro.interOK);
        Engine.Run(11);
        Assert.True(Scene.Astro.interOK);
        Scene.Astro.adsDisabled = true;
        Scene.Astro.CallInterstitial();
        Assert.Equal(1, Scene.Ads.interstitialsShown);
    }

    [Fact]
    public void BannerIsShownOnlyWithAdsOnAndHidden()
    {
        Scene.Start();
        Scene.Astro.ShowBanner();
        Assert.True(Scene.Ads.bannerShown);
        Scene.Astro.HideBanner();
        Assert.False(Scene.Ads.bannerShown);
        Scene.Astro.adsDisabled = true;
        Scene.Astro.ShowBanner();
        Assert.False(Scene.Ads.bannerShown);
    }

    [Fact]
    public void PrivacyPolicyOpensAndInternetIsChecked()
    {
        Scene.Start();
        Scene.Astro.PrivacyPolicy();
        Assert.Equal("http://privacy.example/site/privacy.html", Application.openedURLs[0]);
        Assert.True(Scene.Astro.CheckInternet());
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(Scene.Astro.CheckInternet());
        // Scene.Start clears openedURLs but not reachability, so the test restores it itself.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
