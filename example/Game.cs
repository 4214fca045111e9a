// The start: a short host that does Unity's part. It registers and loads the scene "game", built here as the editor
// would hold it (objects, children, fields, prefabs and the four Shop assets, with blank art), and runs its frames.
using System;
using System.Linq;
using System.Threading;
using DG.Tweening;
using Solvaren.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Game
{
    // Runs in real time for the seconds given, else until Ctrl+C.
    public static void Main(string[] args)
    {
        bool stop = false;
        // Cancelling the event keeps the process alive, so the loop below sees stop on its next
        // test and Engine.Quit still runs before Main returns.
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
        Start();
        // Time.time is simulated: each Engine.Frame adds a fixed 1/60 s, and the 16 ms sleep only
        // keeps it near wall time. With the argument 2 the loop runs frames until the clock
        // reaches 2, about 120 frames counting the one Start ran. With no argument the end is
        // infinite and only Ctrl+C stops it.
        for (float end = args.Length > 0 ? float.Parse(args[0]) : float.PositiveInfinity; !stop && Time.time < end; Thread.Sleep(16)) Engine.Frame();
        // Quit sends OnApplicationQuit to each behaviour still live at that moment.
        Engine.Quit();
    }

    // Registers the scene and runs its first frame; the Shop assets live as long as the process, as Unity's do.
    public static void Start()
    {
        // The shops are made once, outside the scene builder, so any later load of game rebuilds
        // the objects around these same assets. Index order matters: Build reads shop 0 for the
        // lamp skin, shop 1 for its colours and shop 3 for the music.
        Shop[] shops = Enumerable.Range(0, 4).Select(MakeShop).ToArray();
        // LoadScene only records the name. The builder runs at the start of the next Engine.Frame,
        // which is the one just below, and that frame also brings Awake, OnEnable, Start and
        // Update.
        Engine.RegisterScene("game", () => Build(shops));
        SceneManager.LoadScene("game");
        Engine.Frame();
    }

    static Shop MakeShop(int s)
    {
        Shop shop = ScriptableObject.CreateInstance<Shop>();
        // s must be 0 to 3, the length of this name table.
        shop.ShopName = new[] { "Skins", "Colors", "Mindfulness", "Music" }[s];
        // Each shop holds seven entries: item0 to item3 with ids 0 to 3, then three packs with ids
        // 4, 5 and 6. Pack k is named pack(4k+s+1) and holds items with ids 4+4k to 7+4k; for shop
        // 1 and k=2 that is pack10, id 6, holding item12 to item15. Pack members are separate
        // assets and are not in the inventory list themselves.
        shop.shopInventory = Enumerable.Range(0, 4).Select(id => MakeItem("item" + id, s, id, null))
            .Concat(Enumerable.Range(0, 3).Select(k => MakeItem("pack" + (4 * k + s + 1), s, 4 + k,
                Enumerable.Range(4 + 4 * k, 4).Select(id => MakeItem("item" + id, s, id, null)).ToArray()))).ToList();
        return shop;
    }

    static ShopItem MakeItem(string name, int s, int id, ShopItem[] pack)
    {
        ShopItem item = ScriptableObject.CreateInstance<ShopItem>();
        item.name = name;
        item.id = id;
        item.title = name;
        item.desc = name + " of shop " + s;
        item.icon = new Sprite { name = name };
        item.audio = new AudioClip { name = name };
        // Two colours derived from id and shop; for id 2 in shop 1 they are (0.125, 0.25, 1) and
        // (1, 0.125, 0.25), both with alpha 1.
        item.color = new[] { new Color(id / 16f, s / 4f, 1), new Color(1, id / 16f, s / 4f) };
        // Only ids 1 to 3 start locked: item0, every pack and every item inside a pack start
        // unlocked.
        item.unlocked = id == 0 || id >= 4;
        item.isPack = pack != null;
        // Non-pack items get an empty array, so itemPack is never null.
        item.itemPack = pack ?? new ShopItem[0];
        return item;
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        // Every object gets a RectTransform. During scene building Engine.loading is set, so the
        // Refresh calls that SetParent and SetActive make return at once. No Awake or OnEnable
        // runs until the load step refreshes the roots.
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Creates a named object and returns its new component of type T, ready for field set-up.
    /// </summary>
    static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Adds a DOTweenAnimation beside the component and hands the component back, so the call nests
    /// inside others.
    /// </summary>
    static T Animated<T>(T component) where T : Component
    {
        component.gameObject.AddComponent<DOTweenAnimation>();
        return component;
    }

    /// <summary>
    /// Gives the object the RawImage and VideoPlayer that the FullscreenVisualizer constructor
    /// fetches from its target, and returns the transform that constructor takes.
    /// </summary>
    static Transform Visual(GameObject g)
    {
        g.AddComponent<RawImage>();
        g.AddComponent<VideoPlayer>();
        return g.transform;
    }

    /// <summary>
    /// A Button with one Text child named Label; the button's object is returned, not the Button.
    /// </summary>
    static GameObject Labelled(string name, Transform parent)
    {
        Button button = Make<Button>(name, parent);
        Make<Text>("Label", button.transform);
        return button.gameObject;
    }

    static void Build(Shop[] shops)
    {
        // The inactive Prefabs root keeps every template below it out of the active hierarchy.
        // Their behaviours get no Awake, OnEnable, Start or Update until a copy is made.
        Transform prefabs = Make("Prefabs", null, false).transform;

        SoundManager sound = Make<SoundManager>("SoundManager");
        sound.gameObject.AddComponent<AudioSource>();
        sound.gameObject.AddComponent<AudioSource>();
        // Seven effect clips; the success and wrong sounds set below are entries 4 and 5.
        sound.effects = Enumerable.Range(0, 7).Select(i => new AudioClip { name = "effect" + i }).ToArray();
        // Music is the audio of all seven entries of the Music shop, packs included, in inventory
        // order.
        sound.music = shops[3].shopInventory.Select(item => item.audio).ToArray();

        LampControl lamp = Make<LampControl>("Lamp");
        // Skin must stay the lamp's first child, because LampControl reaches its SpriteRenderer
        // through GetChild(0). The lamp starts with item0's icon from the Skins shop and item0's
        // two colours from the Colors shop.
        Make<SpriteRenderer>("Skin", lamp.transform).sprite = shops[0].shopInventory[0].icon;
        lamp.lerp1 = shops[1].shopInventory[0].color[0];
        lamp.lerp2 = shops[1].shopInventory[0].color[1];
        GameObject nightLight = Make("NightLight");
        Make("Light", nightLight.transform);
        Make("Controls", nightLight.transform);

        GameObject astroman = Make("Solvaren");
        AstroManager astro = astroman.AddComponent<AstroManager>();
        astroman.AddComponent<AdmobManager>();
        astroman.AddComponent<SendEmail>();
        astro.LoadingCanvas = Make("LoadingCanvas", null, false);
        astro.MoreApps = Make("MoreApps");
        astro.BuyNoAdsButton = Make("BuyNoAdsButton");
        astro.successAudio = sound.effects[4];
        astro.wrongAudio = sound.effects[5];

        RateUs rate = Animated(Make<RateUs>("RateUs"));
        astro.RateUs = rate.gameObject;
        // Both panels start hidden, so the stars, Submit and the message field under them are not
        // active in the hierarchy at load.
        rate.PanelRate = Make("PanelRate", rate.transform, false);
        rate.PanelFeedback = Make("PanelFeedback", rate.transform, false);
        // Five buttons, Star1 to Star5, each given an inactive Fill child.
        rate.starButton = Enumerable.Range(1, 5).Select(i => Make<Button>("Star" + i, rate.PanelRate.transform)).ToArray();
        foreach (Button star in rate.starButton) Make("Fill", star.transform, false);
        rate.acceptButton = Labelled("Submit", rate.PanelRate.transform).GetComponent<Button>();
        rate.acceptButton.interactable = false;
        rate.userMessage = Make<InputField>("Message", rate.PanelFeedback.transform);
        rate.mailFrom = "feedback@mail.feedback.example";
        rate.mailTo = "owner@mail.feedback.example";

        Crosspromo promo = Make<Crosspromo>("Crosspromo");
        promo.gameObject.AddComponent<AudioSource>();
        promo.astroman = astroman;
        astro.Crosspromo = promo.gameObject;
        // The interstitial starts hidden and holds the background, the Asset visual, the install
        // and banner buttons, and a hidden next button.
        promo.interAD = Animated(Make<Image>("InterAD", promo.transform, false)).gameObject;
        Make("Background", promo.interAD.transform);
        Visual(Make("Asset", promo.interAD.transform));
        promo.InstallBT = Labelled("InstallBT", promo.interAD.transform);
        promo.TopBannerBT = Make("TopBannerBT", promo.interAD.transform);
        promo.nextBT = Animated(Make<Button>("NextBT", promo.interAD.transform, false)).gameObject;
        // MoreBT, ButtonAD and MenuAD also start hidden; ButtonAD and MenuAD carry the same visual
        // pair as Asset.
        promo.moreBT = Animated(Make<Button>("MoreBT", promo.transform, false)).gameObject;
        promo.ButtonAD = Visual(Make("ButtonAD", promo.transform, false)).gameObject;
        promo.MenuAD = Animated(Visual(Make("MenuAD", promo.transform, false))).gameObject;
        promo.InstallBTMenu = Labelled("InstallBTMenu", promo.MenuAD.transform);
        promo.TopBannerMenu = Make("TopBannerMenu", promo.MenuAD.transform);

        GameObject vipPage = Make("VIPSubscription");
        Make("Background", vipPage.transform);
        Animated(Make<Image>("Page", vipPage.transform));

        SampleButton sample = Make<SampleButton>("SampleButton", prefabs);
        sample.buttonComponent = sample.gameObject.AddComponent<Button>();
        sample.gameObject.AddComponent<UIGradient>();
        sample.titleLabel = Make<TMP_Text>("Title", sample.transform);
        sample.descLabel = Make<TMP_Text>("Description", sample.transform);
        sample.iconImage = Make<Image>("Icon", sample.transform);
        sample.priceText = Make<Text>("Price", sample.transform);
        sample.locked = Make("Locked", sample.transform);
        sample.unlocked = Make("Unlocked", sample.transform);
        // UnlockButton is the only part of this template that starts inactive.
        sample.unlockButton = Make<Button>("UnlockButton", sample.transform, false).gameObject;

        GameObject shopPrefab = Make("ShopCanvas", prefabs);
        shopPrefab.AddComponent<Canvas>();
        ShopScrollList list = shopPrefab.AddComponent<ShopScrollList>();
        list.contentPanel = Make("Content", shopPrefab.transform).transform;
        // ButtonPrefab and the pool's prefab are the same template, which lies outside the
        // ShopCanvas tree. If the canvas is instantiated, the copy's contentPanel, pool and
        // TopView point at its own cloned children, but these two still point at this template.
        list.ButtonPrefab = sample.gameObject;
        list.VipButtonPrefab = Make<Button>("VipButton", prefabs).gameObject;
        list.buttonObjectPool = Make<SimpleObjectPool>("Pool", shopPrefab.transform);
        list.buttonObjectPool.prefab = sample.gameObject;
        TopView top = Make<TopView>("TopView", shopPrefab.transform);
        top.gameObject.AddComponent<Image>();
        top.lampSkin = Make<Image>("LampSkin", top.transform).gameObject;
        list.TopView = top.gameObject;

        ShopManager shopManager = Make<ShopManager>("ShopManager");
        // All four shops go to the shop manager in index order.
        shopManager.shop = shops;
        shopManager.ShopPrefab = shopPrefab;
        shopManager.VipBuyPage = vipPage;
        shopManager.VipButtonActive = Animated(Make<Image>("VipButtonActive")).gameObject;
        shopManager.astroman = astroman;
        shopManager.SettingsPage = Make("SettingsPage");
        shopManager.NoAdsPriceText = Make<Text>("NoAdsPrice").gameObject;
        shopManager.VIPBuyButtonText = Make<Text>("VIPBuyButtonText");
        shopManager.termsText = Make<TMP_Text>("Terms");
        // The name must stay UnlockItems, because LampControl.StartUI finds it with
        // GameObject.Find, which also needs it active.
        Make<UnlockItems>("UnlockItems").shopManager = shopManager;

        Make<Share>("Share").shareimg = new Texture2D(64, 64);
        SocialButtons social = Make<SocialButtons>("SocialButton");
        social.gameObject.AddComponent<Image>();
        social.gameObject.AddComponent<Button>();
        social.Facebook = new Sprite { name = "Facebook" };
        social.Instagram = new Sprite { name = "Instagram" };
        social.RateUs = new Sprite { name = "RateUs" };
        social.RateRef = rate.gameObject;

        // RewardVideo sits under a new active UI root but starts inactive itself, so it gets no
        // Awake until enabled. NoThanks starts hidden and ContinueBT shown.
        RewardVideo reward = Make<RewardVideo>("RewardVideo", Make("UI").transform, false);
        reward.slider = Make<Image>("Slider", reward.transform).gameObject;
        reward.nothanks = Animated(Make<Button>("NoThanks", reward.transform, false)).gameObject;
        reward.continueBT = Animated(Make<Button>("ContinueBT", reward.transform)).gameObject;
        Make<SwipeManager>("Swipe").lamp = lamp;
    }
}
