/*
 * Exercises the shop screens: restoring bought products at start, prices, the per-shop item lists,
 * choosing, unlocking and buying items, closing with Escape, and the saved keys. Billing answers
 * come from the IAP stub, so a purchase succeeds only after SetBought. A success is saved and the
 * game restarts about two seconds later, while a failure leaves the same ShopManager. Save keys
 * read ul or pp, then the inventory index, s and the shop index, as in ul3s2.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    // The shops stand 3.5 s after start; their lists and the saved lamp style follow.
    static void StartShops(params (string, string)[] settings)
    {
        Scene.Start(settings);
        Engine.Run(4.5);
    }

    /// <summary>
    /// Calls the button's listeners directly, without a pointer event.
    /// </summary>
    static void Click(SampleButton button) => button.buttonComponent.onClick.Invoke();

    static LampControl Lamp => Scene.Get<LampControl>("Lamp");

    [Fact]
    public void ShopStartRestoresActiveProductsShowsPricesAndBuildsOneShopPerAsset()
    {
        Scene.Start();
        IAPManager.Instance.SetBought(ShopProductNames.Pack6);
        IAPManager.Instance.SetBought(ShopProductNames.NoAds);
        SceneManager.LoadScene("game");
        // Marked bought before the reload, Pack6 and NoAds come back active at start: Pack6 is
        // saved as pp5s1, which is inventory 5 of shop 1.
        Engine.Run(3.6);
        Assert.Equal(1, PlayerPrefs.GetInt("pp5s1"));
        Assert.Equal(1, PlayerPrefs.GetInt("NOADS"));
        Assert.Equal(0, PlayerPrefs.GetInt("VIP"));
        Assert.False(Scene.Shops.VipButtonActive.activeSelf);
        Assert.Equal("3 DAYS TRIAL THEN $4.99 PER MONTH", Scene.Shops.VIPBuyButtonText.text);
        Assert.Contains("you will be charged $4.99.", Scene.Shops.termsText.text);
        Assert.Equal("$2.99", Scene.Shops.NoAdsPriceText.GetComponent<Text>().text);
        Assert.Equal("$1.99", ShopManager.packPrice);
        // There is one ShopScrollList per shop asset, in order, with currentShop matching its
        // index.
        Assert.Equal(Scene.Shops.shop, Enumerable.Range(0, 4).Select(i => Scene.Shop(i).shop));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => Scene.Shop(i).currentShop));
        SceneManager.LoadScene("game");
        Engine.Frame();
        // NOADS saved as 1 hides More Apps and the No Ads button on the next launch.
        Assert.False(Scene.Astro.MoreApps.activeSelf || Scene.Astro.BuyNoAdsButton.activeSelf);
    }

    [Fact]
    public void EnableShopOpensItWithTheLampInItsTopView()
    {
        StartShops();
        Lamp.SetColors(Color.red, Color.green);
        Scene.Shops.EnableShop(2);
        Assert.True(Scene.Shop(2).GetComponent<Canvas>().enabled);
        Assert.False(Scene.Shop(1).GetComponent<Canvas>().enabled);
        Assert.True(ShopScrollList.SHOP_ON);
        TopView top = Scene.Shop(2).TopView.GetComponent<TopView>();
        // Opening a shop copies the lamp's current colours and skin into its TopView preview and
        // plays effect 2.
        Assert.Equal((Color.red, Color.green), (top.lerp1, top.lerp2));
        Assert.Same(Lamp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite, top.lampSkin.GetComponent<Image>().sprite);
        Assert.Same(Scene.Get<SoundManager>("SoundManager").effects[2], Scene.Effects.clip);
    }

    [Fact]
    public void ShopListHasAButtonPerItemWithItsLockAndPriceAndAVipButton()
    {
        StartShops();
        ShopItem[] items = Scene.Shop(1).shop.shopInventory.ToArray();
        // Shop 1 lists seven items plus a VIP button at child 7, which has a Button but no
        // SampleButton.
        Assert.Equal(8, Scene.Shop(1).contentPanel.childCount);
        SampleButton free = Scene.Button(1, 0), locked = Scene.Button(1, 1), pack = Scene.Button(1, 5);
        Assert.Equal(("item0", items[0].desc, items[0].icon), (free.titleLabel.text, free.descLabel.text, free.iconImage.sprite));
        Assert.Equal((items[1].color[0], items[1].color[1]), (locked.GetComponent<UIGradient>().m_color1, locked.GetComponent<UIGradient>().m_color2));
        // Item 0 is free: it shows unlocked, with no lock and no price; a locked item wears its
        // two colours as its gradient.
        Assert.True(free.unlocked.activeSelf && !free.locked.activeSelf && !free.priceText.gameObject.activeSelf);
        Assert.True(locked.locked.activeSelf && !locked.unlocked.activeSelf);
        Assert.Equal(("pack6", "$1.99"), (pack.titleLabel.text, pack.priceText.text));
        Assert.True(pack.priceText.gameObject.activeSelf);
        Assert.Null(Scene.Shop(1).contentPanel.GetChild(7).GetComponent<SampleButton>());
        Assert.NotNull(Scene.Shop(1).contentPanel.GetChild(7).GetComponent<Button>());
    }

    [Fact]
    public void ChoosingAnItemPreviewsAppliesSavesAndClosesOrOffersUnlockOrPurchase()
    {
        StartShops();
        Scene.Shops.EnableShop(1);
        ShopItem[] items = Scene.Shop(1).shop.shopInventory.ToArray();
        TopView top = Scene.Shop(1).TopView.GetComponent<TopView>();
        // A locked item is previewed in TopView with its unlock button shown, but the lamp keeps
        // its colours.
        Click(Scene.Button(1, 1));
        Assert.True(Scene.Button(1, 1).unlockButton.activeSelf);
        Assert.Equal(items[1].color[0], top.lerp1);
        Assert.NotEqual(items[1].color[0], Lamp.lerp1);
        Click(Scene.Button(1, 0));
        Assert.False(Scene.Button(1, 1).unlockButton.activeSelf);
        // Choosing an unlocked item applies it to the lamp, hides the other item's unlock button
        // and saves sid and iid at once; the shop stays open after this first click and is closed
        // after two more.
        Assert.Equal((items[0].color[0], items[0].color[1], false), (Lamp.lerp1, Lamp.lerp2, Lamp.mindfulness));
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("sid"), PlayerPrefs.GetInt("iid", -1)));
        Assert.True(Scene.Shop(1).GetComponent<Canvas>().enabled);
        Click(Scene.Button(1, 0));
        Click(Scene.Button(1, 0));
        Assert.False(Scene.Shop(1).GetComponent<Canvas>().enabled);
        // The unlock flag is written by a coroutine, so 0.2 s passes before ul0s1 is read.
        Engine.Run(0.2);
        Assert.Equal(1, PlayerPrefs.GetInt("ul0s1"));
        Click(Scene.Button(1, 6));
        // Button 6 of shop 1 buys Pack10, which the billing stub refuses.
        Assert.Contains("purchase_failed reason=billing stand-in: Pack10 is not bought", Scene.Log.ToString());
    }

    [Fact]
    public void RewardVideoUnlocksAppliesSavesAndRefreshesTheItem()
    {
        StartShops();
        Scene.Shops.EnableShop(2);
        ShopItem item = Scene.Shop(2).shop.shopInventory[2];
        Click(Scene.Button(2, 2));
        // The ads stub counts the reward video as watched at once and calls UnlockItem, so the
        // item unlocks within the click.
        Scene.Button(2, 2).unlockButton.GetComponent<Button>().onClick.Invoke();
        Assert.True(item.unlocked);
        Assert.Equal((item.color[0], true), (Lamp.lerp1, Lamp.mindfulness));
        Assert.Contains("item_unlocked item=item2", Scene.Log.ToString());
        Engine.Run(0.5);
        Assert.Equal(1, PlayerPrefs.GetInt("ul2s2"));
        Assert.True(Scene.Button(2, 2).unlocked.activeSelf);
        // The refresh keeps eight children instead of adding buttons.
        Assert.Equal(8, Scene.Shop(2).contentPanel.childCount);
        Click(Scene.Button(2, 2));
        // Clicking the item that is now unlocked and applied closes the shop.
        Assert.False(Scene.Shop(2).GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void EscapeClosesTheShopWithSoundInterstitialAndNightLight()
    {
        StartShops();
        GameObject light = GameObject.Find("NightLight").transform.GetChild(1).gameObject;
        light.SetActive(false);
        // With no shop open, Escape shows neither the night light's child 1 nor an interstitial.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal((false, 0), (light.activeSelf, Scene.Ads.interstitialsShown));
        Scene.Shops.EnableShop(0);
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Scene.Shop(0).GetComponent<Canvas>().enabled);
        Assert.False(ShopScrollList.SHOP_ON);
        Assert.True(light.activeSelf);
        // With shop 0 open, Escape closes it, clears SHOP_ON, shows the light, runs one
        // interstitial and plays effect 2.
        Assert.Equal(1, Scene.Ads.interstitialsShown);
        Assert.Same(Scene.Get<SoundManager>("SoundManager").effects[2], Scene.Effects.clip);
    }

    [Fact]
    public void RefusedPurchasesLogAndPlayTheFailureSound()
    {
        StartShops();
        ShopManager shops = Scene.Shops;
        Click(Scene.Button(0, 4));
        shops.BuyVip();
        shops.BuyNoAds();
        // Pack1 at button 4, VIP and NoAds each fail and log once, giving three lines, and the
        // last one plays effect 5.
        Assert.Equal(3, Regex.Matches(Scene.Log.ToString(), "purchase_failed").Count);
        Assert.Same(Scene.Get<SoundManager>("SoundManager").effects[5], Scene.Effects.clip);
        Engine.Run(2.5);
        // After 2.5 s the same ShopManager is in place, so a failure does not restart the game.
        Assert.Same(shops, Scene.Shops);
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("pp4s0"), PlayerPrefs.GetInt("VIP"), PlayerPrefs.GetInt("NOADS")));
    }

    [Fact]
    public void BoughtPackIsSavedAndOpensIntoItsItemsAfterTheRestart()
    {
        StartShops();
        IAPManager.Instance.SetBought(ShopProductNames.Pack1);
        ShopManager shops = Scene.Shops;
        Click(Scene.Button(0, 4));
        Assert.Equal(1, PlayerPrefs.GetInt("pp4s0"));
        Assert.Contains("purchase_completed product_id=Pack1", Scene.Log.ToString());
        Assert.Same(Scene.Get<SoundManager>("SoundManager").effects[4], Scene.Effects.clip);
        // A success plays effect 4, and about two seconds later the scene is loaded again.
        Engine.Run(2.1);
        Assert.NotSame(shops, Scene.Shops);
        Engine.Run(4.5);
        Assert.Equal(11, Scene.Shop(0).contentPanel.childCount);
        // Shop 0 now has 11 children: the pack at index 4 is replaced by its four items item4 to
        // item7, with pack5 moved to index 8.
        Assert.Equal(new[] { "item4", "item5", "item6", "item7", "pack5" }, Enumerable.Range(4, 5).Select(i => Scene.Button(0, i).titleLabel.text));
    }

    [Fact]
    public void BoughtVipAndNoAdsAreSavedAndTheRestartedGameIsPaid()
    {
        StartShops();
        IAPManager.Instance.SetBought(ShopProductNames.NightLightVIP);
        IAPManager.Instance.SetBought(ShopProductNames.NoAds);
        Scene.Shops.BuyVip();
        Scene.Shops.BuyNoAds();
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("VIP"), PlayerPrefs.GetInt("NOADS")));
        Assert.False(Scene.Shops.VipBuyPage.activeSelf || Scene.Shops.SettingsPage.activeSelf);
        Assert.Contains("purchase_completed product_id=NoAds", Scene.Log.ToString());
        Engine.Run(2.1);
        // After the restart VIP and NOADS are on: no More Apps, No Ads button or banner shows, and
        // CallInterstitial shows nothing.
        Assert.True(Scene.Astro.VIP && Scene.Astro.NOADS);
        Assert.False(Scene.Astro.MoreApps.activeSelf || Scene.Astro.BuyNoAdsButton.activeSelf || Scene.Ads.bannerShown);
        Assert.True(Scene.Shops.VipButtonActive.activeSelf);
        Scene.Astro.CallInterstitial();
        Assert.Equal(0, Scene.Ads.interstitialsShown);
        Engine.Run(4.5);
        Assert.False(Scene.Astro.LoadingCanvas.activeSelf);
        // With VIP, shop 0 lists 16 children, against 11 with one pack bought.
        Assert.Equal(16, Scene.Shop(0).contentPanel.childCount);
    }

    [Fact]
    public void VipPageOpensAndTheVipBadgeClosesAfterTwoSeconds()
    {
        StartShops();
        Scene.Astro.ShowBanner();
        // Child 7 of shop 0 is the VIP button; it opens the subscription page, hides the banner
        // and plays effect 6.
        Scene.Shop(0).contentPanel.GetChild(7).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("restart", GameObject.Find("VIPSubscription").transform.GetChild(1).GetComponent<DOTweenAnimation>().played);
        Assert.False(Scene.Ads.bannerShown);
        Assert.Same(Scene.Get<SoundManager>("SoundManager").effects[6], Scene.Effects.clip);
        DOTweenAnimation badge = Scene.Shops.VipButtonActive.GetComponent<DOTweenAnimation>();
        Scene.Shops.OpenVipButton();
        Assert.Equal("restart vipopen", badge.played);
        Engine.Run(2.1);
        // The badge's vipopen animation plays forward on open and backwards by 2.1 s.
        Assert.Equal("backwards vipopen", badge.played);
    }

    [Fact]
    public void SaveKeysFollowInventoryIndexAndShop()
    {
        StartShops();
        ShopScrollList shop = Scene.Shop(2);
        shop.shop.shopInventory[3].unlocked = true;
        shop.shop.shopInventory[5].packPurchased = true;
        shop.StartCoroutine(shop.Save());
        Engine.Run(0.2);
        // Item 3 of shop 2 saves as ul3s2 and item 5's pack as pp5s2, with save set to 1; unset
        // indexes and other shops write no key.
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("save"), PlayerPrefs.GetInt("ul3s2"), PlayerPrefs.GetInt("pp5s2")));
        Assert.False(PlayerPrefs.HasKey("ul1s2") || PlayerPrefs.HasKey("pp4s2") || PlayerPrefs.HasKey("ul3s1"));
    }
}
