/*
 * Shows in-house cross-promotion ads in three placements: a fullscreen interstitial, a small
 * button and a menu panel. RemoteSettingsLoad must run first. It reads each placement's catalogue
 * URL from Firebase Remote Config and builds an AssetDispatcher filtered by that placement's tag,
 * plus a FullscreenVisualizer for its UI root. The public entry points start coroutines that wait
 * until their dispatcher has content, then pick a video or image and hand it to the visualizer.
 * Closing the interstitial plays its DOTween animation backwards, and the more and next buttons
 * chain further interstitials.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using CloudAssets;

namespace Solvaren.Framework
{
    public class Crosspromo : MonoBehaviour
    {
        

        public GameObject interAD;
        public GameObject ButtonAD;
        public GameObject InstallBT;
        public GameObject TopBannerBT;
        public GameObject moreBT;
        public GameObject nextBT;
        public GameObject InstallBTMenu;
        public GameObject TopBannerMenu;
        public GameObject MenuAD;
        /// <summary>
        /// Holds the last entry picked by any of the three loaders; TargetBT opens this entry's
        /// URL.
        /// </summary>
        private AssetData ad;
        private AssetDispatcher m_assetDispatcher;
        private AssetDispatcher m_assetDispatcherButton;
        private AssetDispatcher m_assetDispatcherMenu;
        private FullscreenVisualizer m_fsVisualizerInter;
        private FullscreenVisualizer m_fsVisualizerButton;
        private FullscreenVisualizer m_fsVisualizerMenu;
        /// <summary>
        /// Each dispatcher keeps only the entries that carry its single tag.
        /// </summary>
        private string[] i_filterTags = { "inter" };
        private string[] b_filterTags = { "button" };
        private string[] me_filterTags = { "menu" };
        private string adinter_URL;
        private string admenu_URL;
        private string adbutton_URL;
        private bool next;
        private bool MoreButtonEnabled;
        public GameObject astroman;

        public void RemoteSettingsLoad()
        {        
            adinter_URL = FirebaseRemoteConfig.GetValue("inter_url").StringValue;
            m_assetDispatcher = new AssetDispatcher(adinter_URL, null, i_filterTags);
            // The interstitial visualizer is bound to the panel's second child; the other two are
            // bound to their roots.
            m_fsVisualizerInter = new FullscreenVisualizer(interAD.transform.GetChild(1));
            adbutton_URL = FirebaseRemoteConfig.GetValue("button_url").StringValue;
            m_assetDispatcherButton = new AssetDispatcher(adbutton_URL, null, b_filterTags);
            m_fsVisualizerButton = new FullscreenVisualizer(ButtonAD.transform);
            admenu_URL = FirebaseRemoteConfig.GetValue("menu_url").StringValue;
            m_assetDispatcherMenu = new AssetDispatcher(admenu_URL, null, me_filterTags);
            m_fsVisualizerMenu = new FullscreenVisualizer(MenuAD.transform);
        }

        
        private IEnumerator LoadInterstitial(string adType)
        {
            interAD.SetActive(true);
            moreBT.SetActive(false);

            // Waits for an image even when a video is ready, polling once a second.
            while (!m_assetDispatcher.IsTextureAvailable())
            {
                yield return new WaitForSeconds(1f);
            }

            // Random.Range with int bounds excludes the upper bound, so this is 0 or 1: roughly a
            // coin flip between video and image when a video exists.
            int rndAD = Random.Range(0, 2);

            if ((m_assetDispatcher.IsVideoAvailable() == true) && rndAD == 1)
            {
                ad = m_assetDispatcher.GetVideoData();
                if (ad != null)
                {
                    m_fsVisualizerInter.PlayVideo(true, ad.AssetURL, ad.TargetURL);
                    InstallBT.GetComponentInChildren<Text>().text = ad.ButtonText;
                }
            }
            else if (m_assetDispatcher.IsTextureAvailable() == true)
            {
                ad = m_assetDispatcher.GetTextureData();
                if (ad != null)
                {
                    m_fsVisualizerInter.ShowImage(ad.Texture, ad.TargetURL);
                    InstallBT.GetComponentInChildren<Text>().text = ad.ButtonText;
                }
                // Only the image path resets the panel position and replays its entry animation.
                interAD.transform.localPosition = new Vector3(0, 0, 0);
                interAD.GetComponent<DOTweenAnimation>().DORestart();
            }

            if (adType == "interstitial") { moreBT.SetActive(false); }
            // When opened from the more or next buttons, the next button appears after one second
            // if the panel is still open.
            if(adType == "morebutton")
            {
                yield return new WaitForSeconds(1);
                if(interAD.activeSelf == true) { nextBT.GetComponent<DOTweenAnimation>().DORestart(); nextBT.SetActive(true); }
            }
        }

        private IEnumerator LoadMenuAd()
        {
            // Unlike the interstitial, the menu placement accepts either a video or an image.
            while (!(m_assetDispatcherMenu.IsVideoAvailable() || m_assetDispatcherMenu.IsTextureAvailable()))
            {
                yield return new WaitForSeconds(1f);
            }

            int rndAD = Random.Range(0, 2);

            if ((m_assetDispatcherMenu.IsVideoAvailable() == true) && rndAD == 1)
            {
                ad = m_assetDispatcherMenu.GetVideoData();
                if (ad != null)
                {
                    m_fsVisualizerMenu.PlayVideo(false, ad.AssetURL, ad.TargetURL);
                    InstallBTMenu.GetComponentInChildren<Text>().text = ad.ButtonText;
                }
            }
            else if (m_assetDispatcherMenu.IsTextureAvailable() == true)
            {
                ad = m_assetDispatcherMenu.GetTextureData();
                if (ad != null)
                {
                    m_fsVisualizerMenu.ShowImage(ad.Texture, ad.TargetURL);
                    InstallBTMenu.GetComponentInChildren<Text>().text = ad.ButtonText;
                    MenuAD.GetComponent<DOTweenAnimation>().DORestart();
                }
                

            }
        }

        private IEnumerator LoadButton()
        {
            while (!m_assetDispatcherButton.IsTextureAvailable())
            {
                yield return new WaitForSeconds(.5f);
            }

            if (m_assetDispatcherButton.IsTextureAvailable() == true)
            {
                ad = m_assetDispatcherButton.GetTextureData();
                if (ad != null)
                {
                    m_fsVisualizerButton.ShowImage(ad.Texture, ad.TargetURL);
                    // Sizes the button to the image's pixel dimensions.
                    ButtonAD.GetComponent<RectTransform>().sizeDelta = new Vector2(ad.Texture.width, ad.Texture.height);              
                    ButtonAD.SetActive(true);
                }
            }

        }

        //close inter ad
        public void CloseAD()
        {
            GetComponent<AudioSource>().Play();
            interAD.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            StartCoroutine(CloseADTime());
            nextBT.SetActive(false);
        }

        private IEnumerator CloseADTime()
        {
            // The delay gives the reversed animation time to play before the asset is closed.
            yield return new WaitForSeconds(.6f);
            
            //  move out from scene
            m_fsVisualizerInter.CloseAsset();
            
            //moreBT
            if(MoreButtonEnabled == true && next == false) { moreBT.GetComponent<DOTweenAnimation>().DORestart(); moreBT.SetActive(true); }
            // Cleared after the check above, so only a close started from NextBTClick skips
            // re-showing the more button.
            next = false;
        }

        public void MoreButtonClick()
        {
            FirebaseAnalytics.LogEvent("moreapps_clicked", "moreappsclicked", "moreappsclicked");
            moreBT.SetActive(false);
            StartCoroutine(LoadInterstitial("morebutton"));
              
        }

        public void NextBTClick()
        {
            // Set before CloseAD so that CloseADTime, 0.6 seconds later, does not show the more
            // button. The next interstitial then starts one second from now.
            next = true;
            CloseAD();
            StartCoroutine(NextADLoad());
            GetComponent<AudioSource>().Play();
        }

        private IEnumerator NextADLoad()
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(LoadInterstitial("morebutton"));
        }

        // Follow the AD's target URL.
        public void TargetBT()
        {          
            CloseAD();
            // Closes the interstitial first, then opens the target of ad, whichever placement last
            // set it.
            if (ad.TargetURL != null) { Application.OpenURL(ad.TargetURL); }
        }


        public void MoreButton()
        {
            // Only VIP is checked here, not NOADS.
            if (astroman.GetComponent<AstroManager>().VIP == false)
            {

                moreBT.SetActive(true);
                MoreButtonEnabled = true;
            }
        }

        public void Interstitial()
        {
            StartCoroutine(LoadInterstitial("interstitial"));
        }
        public void Button()
        {
            StartCoroutine(LoadButton());
        }
        public void MenuAd()
        {
            StartCoroutine(LoadMenuAd());
        }

        public void CloseMenuAd()
        {
            m_fsVisualizerMenu.CloseAsset();
            MenuAD.SetActive(false);
        }

        public void CloseButtonAD()
        {
            m_fsVisualizerButton.CloseAsset();
            ButtonAD.SetActive(false);
        }


    }
}
