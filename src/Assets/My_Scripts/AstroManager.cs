/*
 * Runs app startup for ads, rating and the splash screen. Start reads the VIP and NOADS purchase
 * flags from PlayerPrefs, bumps the launch count, shows the loading canvas and then pulls remote
 * settings. RemoteSettingsLoad starts LoadingControl, which decides how long the splash stays and
 * whether an opening interstitial is shown. CloseSplash then starts the one-second Timer for
 * players without either flag. Timer and CallInterstitial share interOK: showing an interstitial
 * clears it, and the timer sets it again after interstitial_freq seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Firebase.RemoteConfig;
using UnityEngine.SceneManagement;
using CloudAssets;

namespace Solvaren.Framework
{
    public class AstroManager : MonoBehaviour
    {
        //remote config settings
        public int rate_us_freq = 5;
        public int interstitial_freq = 150;
        public bool opening_interstitial = true;
        public bool interOK = true;

        [Header("Solvaren Framework v1.0")]
        [Header("")]
        private AdmobManager ads;
        public int lastLaunch;
        public int counter;
        public int timer;//seconds since last interstitial
        public GameObject LaunchCounter;
        public GameObject RateUs;
        public GameObject Crosspromo;
        public GameObject LoadingCanvas;
        public GameObject MoreApps;
        public GameObject BuyNoAdsButton;
        public bool rateShowed;
        public bool VIP;
        public bool NOADS;
        public bool adsDisabled;
        public AudioClip successAudio;
        public AudioClip wrongAudio;
        private int wait;

        void Start()
        {
            ads = this.GetComponent<AdmobManager>();
            VIP = PlayerPrefs.GetInt("VIP") == 1;
            NOADS = PlayerPrefs.GetInt("NOADS") == 1;

            if (!PlayerPrefs.HasKey("counter"))
            {
                PlayerPrefs.SetInt("counter", 1);
                counter = 0;
            }
            counter = 0;

            // lastLaunch keeps the stored count from before this launch, and the stored value is
            // incremented. The first launch therefore saves 1, which is the value
            // RemoteSettingsLoad later tests.
            lastLaunch = PlayerPrefs.GetInt("TimesLaunched");
            PlayerPrefs.SetInt("TimesLaunched", lastLaunch + 1);
            Application.targetFrameRate = 60;
            LoadingCanvas.SetActive(true);

            if (VIP == false && NOADS == false)
            {
                MoreApps.SetActive(true);
            }
            else
            {
                MoreApps.SetActive(false);
                BuyNoAdsButton.SetActive(false);
                ads.HideBanner();
            }

            RemoteSettingsLoad();
            Crosspromo.GetComponent<Crosspromo>().RemoteSettingsLoad();
        }

        private IEnumerator Timer()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                timer++;
                // With interstitial_freq 150, an interstitial is requested at second 140 if none
                // is loaded. interOK turns true at second 151, when the count restarts from 0.
                if (timer == (interstitial_freq - 10))
                {
                    if (!ads.InterstitialIsLoaded()) { ads.RequestInterstitial(); }
                }
                if (timer > interstitial_freq)
                {
                    interOK = true;
                    timer = 0;

                }

            }
        }

        public void RemoteSettingsLoad()
        {

            // Remote numbers arrive as doubles and are truncated to int; they overwrite the
            // inspector defaults above.
            rate_us_freq = (int)FirebaseRemoteConfig.GetValue("rate_us_freq").DoubleValue;
            interstitial_freq = (int)FirebaseRemoteConfig.GetValue("interstitial_freq").DoubleValue;
            opening_interstitial = FirebaseRemoteConfig.GetValue("opening_interstitial").BooleanValue;

            //time to show interstitial & others    
            StartCoroutine(LoadingControl());

            //time to show rateus popup
            if (rate_us_freq != 0)
            {

                // The popup shows on launches that are multiples of rate_us_freq, e.g. every 5th
                // launch for 5. It is skipped if a UserRated key exists or it was already shown
                // this session. A value of 0 is excluded above, so the modulo never divides by
                // zero.
                if ((PlayerPrefs.GetInt("TimesLaunched") % rate_us_freq == 0) && !PlayerPrefs.HasKey("UserRated") && rateShowed == false)
                {
                    this.RateUs.GetComponent<RateUs>().RatePopup();
                    rateShowed = true;
                }
            }
        }

        public void CallInterstitial()
        {
            // interOK starts true, so the first call can show an ad at once, and every later show
            // waits for Timer to set it again. A frequency of 0 or less turns these ads off.
            if ((interstitial_freq > 0) && VIP == false && NOADS == false && interOK == true && adsDisabled == false)
            {
                ads.ShowInterstitial();
                interOK = false;
            }
        }

        public void ShowBanner()
        {
            if (VIP == false && NOADS == false && adsDisabled == false)
            {
                ads.ShowBanner();
            }
        }

        public void HideBanner()
        {
            ads.HideBanner();
        }

        public void ShowRewardVideo(ShopScrollList shop)
        {
            if (adsDisabled == false)
            {
                ads.ShowRewardBasedVideo(shop);
            }

        }

        private IEnumerator LoadingControl()
        {

            // Paid users, or a disabled opening interstitial, get a 3 second splash. Otherwise the
            // splash closes after 8 seconds while the loop below polls once a second, up to 6
            // times, for a loaded interstitial and stops as soon as one is found.
            if (VIP == true || NOADS == true || opening_interstitial == false)
            {
                StartCoroutine(CloseSplash(3));
            }
            else
            {
                StartCoroutine(CloseSplash(8));

                while (wait < 6)
                {
                    yield return new WaitForSeconds(1);

                    if (ads.InterstitialIsLoaded())
                    {
                        if (adsDisabled == false)
                        {
                            ads.ShowInterstitial();
                        }

                        yield break;
                    }
                    wait++;
                }
                // Reached only when no interstitial loaded during the polls.
                LoadingCanvas.SetActive(false);

            }
        }

        private IEnumerator CloseSplash(int time)
        {
            yield return new WaitForSeconds(time);
            LoadingCanvas.SetActive(false);
            if (VIP == false && NOADS == false) { StartCoroutine(Timer()); }

        }

        private void OnApplicationQuit()
        {
            rateShowed = false;
        }

        public void PrivacyPolicy()
        {
            Application.OpenURL("http://privacy.example/site/privacy.html");
        }

        public bool CheckInternet()
        {
            // This reports the device's network route, not whether a request will actually
            // succeed.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                return true;
            }
            return false;
        }
    }
}
