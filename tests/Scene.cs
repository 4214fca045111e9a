/*
 * Builds a fresh game for each test and gives short look-ups for its objects by GameObject name.
 * Start resets the engine, billing, the opened-URL list and console capture. It then writes a feed
 * copy and a remote-config file into a new temporary folder, points REMOTE_CONFIG there and starts
 * the game. Tests run one at a time because this setup changes process-wide state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Solvaren.Framework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a fresh engine, with the feed read over file:// and the given remote settings.
static class Scene
{
    public static readonly string Feed = Path.Combine(AppContext.BaseDirectory, "stubs", "crosspromo");
    public static StringWriter Log;

    public static void Start(params (string key, string value)[] settings)
    {
        Engine.Reset();
        // A new billing object drops products that a previous test marked bought.
        IAPManager.Instance = new IAPManager();
        Application.openedURLs.Clear();
        Log = new StringWriter();
        Console.SetOut(Log);
        string dir = Directory.CreateTempSubdirectory().FullName;
        string feed = Path.Combine(dir, "feed.json");
        // The feed's server address becomes the file URI of the stub feed folder, so asset URLs
        // resolve to local files.
        File.WriteAllText(feed, File.ReadAllText(Path.Combine(Feed, "feed.json")).Replace("http://127.0.0.1:8000", new Uri(Feed).AbsoluteUri));
        Dictionary<string, string> config = new Dictionary<string, string>
        {
            ["rate_us_freq"] = "5", ["interstitial_freq"] = "30", ["opening_interstitial"] = "false",
            ["inter_url"] = new Uri(feed).AbsoluteUri, ["button_url"] = new Uri(feed).AbsoluteUri, ["menu_url"] = new Uri(feed).AbsoluteUri
        };
        // A setting overrides the default with the same key or adds a new one.
        foreach ((string key, string value) in settings) config[key] = value;
        File.WriteAllText(Path.Combine(dir, "config.json"), JsonConvert.SerializeObject(config));
        // The remote-config stub reads this path on every GetValue.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", Path.Combine(dir, "config.json"));
        Game.Start();
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static AstroManager Astro => Get<AstroManager>("Solvaren");
    public static AdmobManager Ads => Get<AdmobManager>("Solvaren");
    public static ShopManager Shops => Get<ShopManager>("ShopManager");
    public static ShopScrollList Shop(int i) => Shops.openShops[i].GetComponent<ShopScrollList>();
    public static SampleButton Button(int shop, int index) => Shop(shop).contentPanel.GetChild(index).GetComponent<SampleButton>();
    public static AudioSource Effects => Get<AudioSource>("SoundManager");
    public static Material LampMaterial => GameObject.Find("Lamp").transform.GetChild(0).GetComponent<SpriteRenderer>().material;
}
