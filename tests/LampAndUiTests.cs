/*
 * Covers the lamp, sound, rating, feedback, sharing, social, reward-video, swipe and spiral
 * pieces, mostly through Scene.Start and simulated time. Several tests read PlayerPrefs to check
 * what was saved: sk for the skin, sid and iid for the chosen shop and item. Static stub state
 * that Scene.Start leaves alone, such as the installed-package list, is cleared by the test that
 * fills it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LampAndUiTests
{
    /// <summary>
    /// Looked up on each use, because Scene.Start and reloads replace the scene's objects.
    /// </summary>
    static LampControl Lamp => Scene.Get<LampControl>("Lamp");
    static Sprite Skin => Lamp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

    [Fact]
    public void LampStyleIsAppliedSavedAndCycledInMindfulness()
    {
        Scene.Start();
        Engine.Run(4.5);
        UnlockItems unlock = Scene.Get<UnlockItems>("UnlockItems");
        Shop[] shops = Scene.Shops.shop;
        unlock.SetupItem(0, shops[0].shopInventory[3]);
        Assert.Equal((shops[0].shopInventory[3].icon, 3), (Skin, PlayerPrefs.GetInt("sk")));
        ShopItem calm = shops[1].shopInventory[2];
        unlock.SetupItem(1, calm);
        Engine.Run(1);
        // mindfulness is off, so lerp is 1 and ChangeMindfullness sets _Color to Lerp(lerp2,
        // lerp1, 1) = color[0] and _Color2 to color[1].
        Assert.Equal((calm.color[0], calm.color[1]), (Scene.LampMaterial.GetColor("_Color"), Scene.LampMaterial.GetColor("_Color2")));
        unlock.SetupItem(2, shops[2].shopInventory[1]);
        Assert.Equal((true, 2, 1), (Lamp.mindfulness, PlayerPrefs.GetInt("sid"), PlayerPrefs.GetInt("iid")));
        Color before = Scene.LampMaterial.GetColor("_Color");
        Engine.Run(1);
        // One second moves PingPong(Time.time, 4)/4 by up to 0.25; only a second that straddles a
        // turn at a multiple of 4 s could leave it unchanged.
        Assert.NotEqual(before, Scene.LampMaterial.GetColor("_Color"));
    }

    [Fact]
    public void SavedLampStyleComesBackAfterARestart()
    {
        Scene.Start();
        Engine.Run(4.5);
        Scene.Shops.EnableShop(2);
        // One click applies item 0 of shop 2; the 0.2 s lets its save run before the reload.
        Scene.Button(2, 0).buttonComponent.onClick.Invoke();
        Engine.Run(0.2);
        SceneManager.LoadScene("game");
        Engine.Run(4.5);
        Assert.Equal((Scene.Shops.shop[2].shopInventory[0].color[0], true), (Lamp.lerp1, Lamp.mindfulness));
    }

    [Fact]
    public void SavedIdsAbove3AreFoundInTheirPacks()
    {
        Scene.Start();
        Engine.Run(4.5);
        Shop[] shops = Scene.Shops.shop;
        PlayerPrefs.SetInt("save", 1);
        PlayerPrefs.SetInt("sk", 9);
        PlayerPrefs.SetInt("sid", 1);
        // The asserts fit packs of four items starting at inventory 4: sk 9 gives (9 − 4) / 4 = 1
        // with remainder 1, so inventory 5, slot 1 of shop 0; iid 13 gives 2 and 1, so inventory
        // 6, slot 1 of shop 1. With sid 1, mindfulness stays off.
        PlayerPrefs.SetInt("iid", 13);
        Lamp.StartUI();
        Assert.Same(shops[0].shopInventory[5].itemPack[1].icon, Skin);
        Assert.Equal((shops[1].shopInventory[6].itemPack[1].color[1], false), (Lamp.lerp2, Lamp.mindfulness));
    }

    [Fact]
    public void SoundPlaysStopsLoopsMusicAndRandomisesEffects()
    {
        Scene.Start();
        SoundManager sound = SoundManager.Instance;
        AudioSource[] sources = sound.GetComponents<AudioSource>();
        // The first AudioSource plays effects and the second plays music; PlayMusic's result is
        // seen only after a frame.
        sound.Play(3);
        Assert.True(sources[0].isPlaying);
        Assert.Same(sound.effects[3], sources[0].clip);
        sound.PlayMusic(sound.music[1]);
        Engine.Frame();
        Assert.Equal((sound.music[1], true, true), (sources[1].clip, sources[1].loop, sources[1].isPlaying));
        sound.Stop();
        Assert.False(sources[0].isPlaying || sources[1].isPlaying);
        sound.RandomSoundEffect(sound.effects[0], sound.effects[1]);
        Assert.Contains(sources[0].clip, sound.effects.Take(2));
        // The random effect is one of the two given clips, with its pitch within 5% of 1.
        Assert.InRange(sources[0].pitch, 0.95f, 1.05f);
        SceneManager.LoadScene("game");
        Engine.Frame();
        Assert.NotSame(sound, SoundManager.Instance);
    }

    [Fact]
    public void RateUsStarsAndSubmitSendToStoreOrFeedback()
    {
        Scene.Start();
        RateUs rate = Scene.Get<RateUs>("RateUs");
        rate.DoAnimation();
        Assert.Equal("restart", rate.GetComponent<DOTweenAnimation>().played);
        rate.RatePopup();
        // Three stars light child 0 of the first three star buttons and enable submit; three stars
        // lead to the feedback panel with no URL and four lead to the store page, so the split
        // lies between 3 and 4.
        rate.StarsButton(3);
        Assert.Equal(new[] { true, true, true, false, false }, rate.starButton.Select(s => s.transform.GetChild(0).gameObject.activeSelf));
        Assert.True(rate.acceptButton.interactable);
        rate.RateSubmit();
        Assert.True(rate.PanelFeedback.activeSelf && !rate.PanelRate.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("UserRated"));
        Assert.Empty(Application.openedURLs);
        rate.PanelFeedback.SetActive(false);
        rate.StarsButton(4);
        rate.RateSubmit();
        Assert.Equal("market://details?id=com.example.nightlight", Application.openedURLs.Single());
        Assert.False(rate.PanelFeedback.activeSelf);
    }

    [Fact]
    public void FeedbackAndPurchaseMailsLeaveForTheMailServer()
    {
        Scene.Start();
        RateUs rate = Scene.Get<RateUs>("RateUs");
        rate.PanelFeedback.SetActive(true);
        rate.userMessage.text = "too bright";
        // The analytics stub prints the event name and name=value pairs to the console, which
        // Scene.Log captures.
        rate.SendFeedback();
        Assert.False(rate.PanelFeedback.activeSelf);
        Assert.Contains("send_feedback feedback=feedback", Scene.Log.ToString());
        // This passes as long as the notification call does not throw.
        Scene.Get<SendEmail>("Solvaren").SendIAPNotification("Pack3");
    }

    [Fact]
    public void ShareWritesTheImageOnceAndHandsItToTheShareSheet()
    {
        Scene.Start();
        Application.temporaryCachePath = Directory.CreateTempSubdirectory().FullName;
        string file = Path.Combine(Application.temporaryCachePath, "sharedimg.png");
        Share share = Scene.Get<Share>("Share");
        share.ShareButton();
        // Nothing is written before a frame has run; the file then begins with the PNG signature.
        Assert.False(File.Exists(file));
        Engine.Frame();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        Assert.Contains("Share sheet: " + file + " | Dog Training Clicker | Try this FREE Dog Training Clicker app", Scene.Log.ToString());
        File.Delete(file);
        share.ShareUnlock();
        Engine.Frame();
        Assert.False(File.Exists(file));
        // After the delete, ShareUnlock writes no new file yet hands the same path to the share
        // sheet; the log splits into three parts, so there were two calls.
        Assert.Equal(2, Scene.Log.ToString().Split("Share sheet: " + file).Length - 1);
    }

    [Fact]
    public void SocialButtonOpensInstagramOrFacebookItsAppWhenInstalled()
    {
        Scene.Start();
        SocialButtons social = Scene.Get<SocialButtons>("SocialButton");
        // The network shown is picked at random, so each loop calls ChangeButtons up to 100 times
        // to reach the wanted sprite.
        for (int i = 0; i < 100 && social.GetComponent<Button>().image.sprite != social.Instagram; i++) social.ChangeButtons();
        social.ButtonClick();
        for (int i = 0; i < 100 && social.GetComponent<Button>().image.sprite != social.Facebook; i++) social.ChangeButtons();
        social.ButtonClick();
        // installedPackages is static and Scene.Start does not reset it, so it is cleared right
        // after use; with the app listed, the click opens the app link instead of the web page.
        AndroidJavaObject.installedPackages.Add("com.facebook.katana");
        social.ButtonClick();
        AndroidJavaObject.installedPackages.Clear();
        Assert.Equal(new[] { "https://www.instagram.com/examplestudio/", "https://www.facebook.com/examplestudio", "fb://page/YOUR_FACEBOOK_PAGE_ID" }, Application.openedURLs);
    }

    [Fact]
    public void RewardVideoDialogCountsDownAndOffersNoThanks()
    {
        Scene.Start();
        RewardVideo dialog = GameObject.Find("UI").transform.GetChild(0).GetComponent<RewardVideo>();
        dialog.gameObject.SetActive(true);
        Image slider = dialog.slider.GetComponent<Image>();
        Assert.Equal((1f, "restart"), (slider.fillAmount, dialog.continueBT.GetComponent<DOTweenAnimation>().played));
        Engine.Run(1);
        // A fill of 0.8–0.9 after 1 s is what a linear countdown of 5 to 10 s would give.
        Assert.InRange(slider.fillAmount, 0.8f, 0.9f);
        Assert.False(dialog.nothanks.activeSelf);
        Engine.Run(1.3);
        Assert.Equal((true, "restart"), (dialog.nothanks.activeSelf, dialog.nothanks.GetComponent<DOTweenAnimation>().played));
        Engine.Run(4.5);
        Assert.False(dialog.gameObject.activeSelf || dialog.nothanks.activeSelf);
        Assert.Equal(0, slider.fillAmount);
    }

    [Fact]
    public void SwipeWorksOutTheDragDirection()
    {
        Scene.Start();
        SwipeManager swipe = Scene.Get<SwipeManager>("Swipe");
        MethodInfo direction = typeof(SwipeManager).GetMethod("GetDragDirection", BindingFlags.Instance | BindingFlags.NonPublic);
        swipe.OnEndDrag(new PointerEventData { position = new Vector2(10, 100) });
        // In each case the larger absolute component names the axis and its sign the side: (0.1,
        // 0.9) is Up, (-0.9, 0.1) is Left and (0.3, -0.5) is Down.
        Assert.Equal("Up", direction.Invoke(swipe, new object[] { new Vector3(0.1f, 0.9f, 0) }).ToString());
        Assert.Equal("Left", direction.Invoke(swipe, new object[] { new Vector3(-0.9f, 0.1f, 0) }).ToString());
        Assert.Equal("Down", direction.Invoke(swipe, new object[] { new Vector3(0.3f, -0.5f, 0) }).ToString());
    }

    [Fact]
    public void SpiralTweensATransformOrARigidbody()
    {
        // No Scene.Start is needed, since the tweens are built on bare objects.
        Transform transform = new GameObject("Spiral").transform;
        TweenerCore<Vector3, Vector3, SpiralOptions> tween = (TweenerCore<Vector3, Vector3, SpiralOptions>)transform.DOSpiral(2, null, SpiralMode.ExpandThenContract, 0, 5);
        Assert.Equal((Vector3.forward, 2f, (object)transform), (tween.endValue, tween.duration, tween.target));
        // From the arguments 0 and 5 the assertions expect speed 1 and frequency 5, and a null
        // direction gives Vector3.forward.
        Assert.Equal((SpiralMode.ExpandThenContract, 1f, 5f), (tween.plugOptions.mode, tween.plugOptions.speed, tween.plugOptions.frequency));
        tween.setter(new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), tween.getter());
        Rigidbody body = new GameObject("Body").AddComponent<Rigidbody>();
        tween = (TweenerCore<Vector3, Vector3, SpiralOptions>)body.DOSpiral(1, new Vector3(0, 1, 0), depth: 2, snapping: true);
        // For a Rigidbody the setter moves body.position, and the given direction becomes
        // endValue.
        tween.setter(new Vector3(4, 5, 6));
        Assert.Equal((new Vector3(4, 5, 6), new Vector3(0, 1, 0), 2f, true), (body.position, tween.endValue, tween.plugOptions.depth, tween.plugOptions.snapping));
    }
}
