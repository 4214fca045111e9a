using System;
using System.IO;
using CloudAssets;
using DG.Tweening;
using Solvaren.Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class CrosspromoTests
{
    /// <summary>
    /// File URI of a file in the stub feed folder, used both inside feeds and as the expected
    /// AssetURL.
    /// </summary>
    static string Asset(string file) => new Uri(Path.Combine(Scene.Feed, file)).AbsoluteUri;

    /// <summary>
    /// buttonText repeats the URL so a test can tell which entry reached a button; tags is spliced
    /// in raw, so callers pass quoted names joined by commas, or an empty string for none.
    /// </summary>
    static string Entry(string url, string tags) => "{\"assetUrl\":\"" + url + "\",\"buttonText\":\"" + url + "\",\"tags\":[" + tags + "]}";

    [Fact]
    public void DispatcherKeepsAssetsHoldingEveryFilterTagAndRotatesThem()
    {
        Scene.Start();
        string feed = Path.Combine(Directory.CreateTempSubdirectory().FullName, "feed.json");
        // With the filter a,b: inter1 and button.png hold both tags (tag order and the extra c
        // make no difference) and are kept; inter2 has only a and v3 only b, so both drop; v1 and
        // v2 are the kept videos; the first text entry lacks b.
        File.WriteAllText(feed, "{\"AssetData\":[" + Entry(Asset("inter1.png"), "\"a\",\"b\"") + "," + Entry(Asset("button.png"), "\"b\",\"a\",\"c\"") + ","
            + Entry(Asset("inter2.png"), "\"a\"") + "," + Entry("v1.mp4", "\"a\",\"b\"") + "," + Entry("v2.webm", "\"b\",\"a\"") + ","
            + Entry("v3.mov", "\"b\"") + "," + Entry("notes.txt", "\"a\",\"b\"") + "],\"TextData\":[{\"tags\":[\"a\"]},{\"tags\":[\"a\",\"b\"]}]}");
        AssetDispatcher dispatcher = new AssetDispatcher(new Uri(feed).AbsoluteUri, null, new[] { "a", "b" });
        Engine.Run(0.05);
        Assert.True(dispatcher.IsTextureAvailable());
        AssetData first = dispatcher.GetTextureData();
        Assert.Equal(Asset("inter1.png"), first.AssetURL);
        Assert.Equal(96, first.Texture.height);
        Engine.Frame();
        Assert.Equal(Asset("button.png"), dispatcher.GetTextureData().AssetURL);
        // After the next fetch the first entry's Texture is null; with two images kept, the third
        // fetch wraps back to inter1, and the videos wrap the same way.
        Assert.Null(first.Texture);
        Engine.Frame();
        Assert.Equal(Asset("inter1.png"), dispatcher.GetTextureData().AssetURL);
        Assert.Equal("v1.mp4", dispatcher.GetVideoData().AssetURL);
        Assert.Equal("v2.webm", dispatcher.GetVideoData().AssetURL);
        Assert.Equal("v1.mp4", dispatcher.GetVideoData().AssetURL);
        Assert.Equal(new[] { "a", "b" }, dispatcher.GetTextData().Tags);
        Assert.Same(dispatcher.GetTextData(), dispatcher.GetTextData());
    }

    [Fact]
    public void DispatcherRetriesTheFeedEveryFiveSeconds()
    {
        Scene.Start();
        string feed = Path.Combine(Directory.CreateTempSubdirectory().FullName, "feed.json");
        AssetDispatcher dispatcher = new AssetDispatcher(new Uri(feed).AbsoluteUri, null);
        Engine.Run(1);
        // The file is missing at the first load and written at 1 s; it is unavailable at 4.9 s and
        // available at 5.1 s, so only the retry at 5 s picks it up.
        File.WriteAllText(feed, "{\"AssetData\":[" + Entry(Asset("inter1.png"), "") + "]}");
        Engine.Run(3.9);
        Assert.False(dispatcher.IsTextureAvailable());
        Engine.Run(0.2);
        Assert.True(dispatcher.IsTextureAvailable());
    }

    [Fact]
    public void HouseInterstitialShowsCloseInstallMoreAndNext()
    {
        Scene.Start();
        Crosspromo promo = Scene.Get<Crosspromo>("Crosspromo");
        Engine.Run(0.05);
        promo.Interstitial();
        Assert.True(promo.interAD.activeSelf);
        Transform asset = promo.interAD.transform.GetChild(1);
        Assert.True(asset.gameObject.activeSelf);
        VideoPlayer video = asset.GetComponent<VideoPlayer>();
        string button = promo.InstallBT.GetComponentInChildren<Text>().text;
        // The ad shows either a looping video labelled PLAY or an image with one of two install
        // labels.
        if (video.isPlaying) Assert.Equal(("PLAY", true), (button, video.isLooping));
        else Assert.Contains(button, new[] { "INSTALL", "GET IT" });
        // Install opens the store page and plays the panel's animation backwards; by 0.7 s the
        // asset is hidden and the video is stopped.
        promo.TargetBT();
        Assert.StartsWith("https://play.example/store/apps/details?id=com.example.", Application.openedURLs[0]);
        Assert.Equal("backwards", promo.interAD.GetComponent<DOTweenAnimation>().played);
        Engine.Run(0.7);
        Assert.False(asset.gameObject.activeSelf);
        Assert.False(video.isPlaying);
        promo.MoreButton();
        Assert.True(promo.moreBT.activeSelf);
        promo.MoreButtonClick();
        Assert.False(promo.moreBT.activeSelf);
        // More hides itself on click and Next appears 1.1 s later; after Next is clicked, the
        // asset and Next return within 2.2 s.
        Engine.Run(1.1);
        Assert.True(promo.nextBT.activeSelf);
        promo.NextBTClick();
        Assert.False(promo.nextBT.activeSelf);
        Engine.Run(0.7);
        Assert.False(promo.moreBT.activeSelf);
        Engine.Run(1.5);
        Assert.True(asset.gameObject.activeSelf);
        Assert.True(promo.nextBT.activeSelf);
    }

    [Fact]
    public void HouseButtonAdIsSizedToItsImageAndCloses()
    {
        // Only inter_url is broken; button_url still names the default feed.
        Scene.Start(("inter_url", "file:///nonexistent/feed.json"));
        Crosspromo promo = Scene.Get<Crosspromo>("Crosspromo");
        promo.Button();
        Engine.Run(0.6);
        Assert.True(promo.ButtonAD.activeSelf);
        // The ad takes its size from the loaded image, whose height is 40.
        Assert.Equal(new Vector2(120, 40), promo.ButtonAD.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(40, promo.ButtonAD.GetComponent<RawImage>().texture.height);
        promo.CloseButtonAD();
        Assert.False(promo.ButtonAD.activeSelf);
    }

    [Fact]
    public void HouseMenuAdShowsAndCloses()
    {
        Scene.Start();
        Crosspromo promo = Scene.Get<Crosspromo>("Crosspromo");
        Engine.Run(0.05);
        promo.MenuAd();
        Assert.True(promo.MenuAD.activeSelf);
        string button = promo.InstallBTMenu.GetComponentInChildren<Text>().text;
        if (promo.MenuAD.GetComponent<VideoPlayer>().isPlaying) Assert.Equal("PLAY", button);
        else Assert.Equal(("GET IT", "restart"), (button, promo.MenuAD.GetComponent<DOTweenAnimation>().played));
        promo.CloseMenuAd();
        Assert.False(promo.MenuAD.activeSelf);
        Assert.False(promo.MenuAD.GetComponent<VideoPlayer>().isPlaying);

        string feed = Path.Combine(Directory.CreateTempSubdirectory().FullName, "feed.json");
        File.WriteAllText(feed, "{\"AssetData\":[" + Entry(Asset("inter2.png"), "\"menu\"") + "]}");
        // A one-entry menu feed makes the outcome fixed: an image whose button shows the entry's
        // URL, even though MenuAd is called before the feed has had any engine time.
        Scene.Start(("menu_url", new Uri(feed).AbsoluteUri));
        promo = Scene.Get<Crosspromo>("Crosspromo");
        promo.MenuAd();
        Engine.Run(1.1);
        Assert.Equal((Asset("inter2.png"), "restart"), (promo.InstallBTMenu.GetComponentInChildren<Text>().text, promo.MenuAD.GetComponent<DOTweenAnimation>().played));
    }
}
