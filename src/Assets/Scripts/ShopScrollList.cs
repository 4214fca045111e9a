/*
 * Builds and runs one scrollable shop list. RefreshDisplay hands every child of contentPanel back
 * to buttonObjectPool, one per frame. AddButtons then adds a pooled button for each inventory
 * item, or one for each member of a pack that has been bought, using saved flags read from
 * PlayerPrefs under keys made from the inventory index and currentShop. Clicks come back through
 * ButtonClick, which previews the item on TopView, applies unlocked items through UnlockItems, and
 * either shows the unlock prompt or starts a pack purchase. Save writes the same keys, and a
 * successful purchase writes its pack key and reloads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using Firebase.RemoteConfig;

public class ShopScrollList : MonoBehaviour
{
    public Shop shop;
    public Transform contentPanel;
    public GameObject ButtonPrefab;
    public GameObject TopView;
    public GameObject VipButtonPrefab;
    public GameObject VipBuyPage;
    public GameObject NightLight;
    public GameObject Lamp;
    /// <summary>
    /// unlock, astroman and the re-found VipBuyPage are looked up by scene object name in Start, so
    /// every method that uses them needs Start to have run first.
    /// </summary>
    GameObject unlock;
    GameObject astroman;
    public SimpleObjectPool buttonObjectPool;
    /// <summary>
    /// Selects which shop this list shows and is part of every PlayerPrefs key built here.
    /// ButtonClick and UnlockItems.SetupItem treat 0 as skins, 1 and 2 as colors (2 animated) and 3
    /// as music.
    /// </summary>
    public int currentShop;
    public ShopItem currentItem;
    public ShopItem lastItem;
    SampleButton currentButton;
    SampleButton lastButton;
    /// <summary>
    /// Counts repeated clicks on the same unlocked item, and reaching 2 closes the shop. It is
    /// reset to 0 whenever a pack or a locked item is clicked.
    /// </summary>
    public int clickCount;
    public bool VIP;
    public bool NOADS;
    /// <summary>
    /// Static, so it is shared by every ShopScrollList; this class only ever sets it to false, in
    /// DisableInitialShop and CloseShop.
    /// </summary>
    public static bool SHOP_ON = false;

    void Start()
    {
        NightLight = GameObject.Find("NightLight");
        Lamp = GameObject.Find("Lamp");
        astroman = GameObject.Find("Solvaren");
        // The canvas starts hidden, but the list is still built below so it is ready when shown.
        GetComponent<Canvas>().enabled = false;

        RefreshDisplay();

        unlock = GameObject.Find("UnlockItems");
        VipBuyPage = GameObject.Find("VIPSubscription");
        // VIP and NOADS are copied once from astroman's AstroManager. AddButtons reads these
        // copies, which only change when Start runs again, as on the new objects after the scene
        // reload in RestartShops.
        VIP = astroman.GetComponent<Solvaren.Framework.AstroManager>().VIP;
        NOADS = astroman.GetComponent<Solvaren.Framework.AstroManager>().NOADS;

        StartCoroutine(DisableInitialShop());
        
    }

    IEnumerator DisableInitialShop()
    {

        yield return new WaitForSeconds(0.5f);

        // Colocar o SHOP_ON no false para conseguir abrir a loja
        SHOP_ON = false;

        // Lamp style
        if(currentShop == 3)
        {
            // Only a list whose currentShop is 3 calls the lamp's StartUI, so other lists sharing
            // this script do not repeat it.
            Lamp.GetComponent<LampControl>().StartUI();
        }
    }

    /// <summary>
    /// The rebuild runs as chained coroutines spread over many frames, so the panel is still partly
    /// built when this returns.
    /// </summary>
    public void RefreshDisplay()
    {
        StartCoroutine(RemoveButtons());
    }

    //Aqui e chamado em cada loja que é criada, normal skins, mind skins, music.
    IEnumerator RemoveButtons()
    {
        // Always takes child 0, because ReturnObject moves pooled buttons under the pool and
        // childCount drops by one. A child the pool did not spawn, such as the VIP button added by
        // AddButtons, is destroyed instead. The per-frame yield lets that deferred destroy finish
        // before childCount is read again.
        while (contentPanel.childCount > 0)
        {
            GameObject toRemove = contentPanel.transform.GetChild(0).gameObject;
            buttonObjectPool.ReturnObject(toRemove);
            yield return null;
        }
        // AddButtons starts only once the panel is empty, so old and new buttons never mix.
        StartCoroutine(AddButtons());
    }

    IEnumerator AddButtons()
    {

        //Vai entrar nos items do shop(shop da skins, mind skins, musica)
        for (int i = 0; i < shop.shopInventory.Count; i++)
        {
            ShopItem item = shop.shopInventory[i];

            //Abrindo o dictionary de cada loja, pelo PlayerPrefs
            if (PlayerPrefs.HasKey("save") && item.id != 0)
            {
                // Saved flags load only when a "save" key exists, and entries with id 0 keep
                // whatever flags they already hold. For example, inventory index 4 in shop 1 reads
                // "pp4s1" and "ul4s1"; a missing key reads as 0, which is false.
                item.packPurchased = PlayerPrefs.GetInt("pp" + i + "s" + currentShop) == 1 ? true : false;
                item.unlocked = PlayerPrefs.GetInt("ul" + i + "s" + currentShop) == 1 ? true : false;
            }

            //Se esta VIP é todas as skins ficam booklean true, não fica mais negada
            if (VIP && item.itemPack.Length != 0)
                item.packPurchased = true;


            // A bought pack, or any pack for VIP, expands into one button per member, and Setup
            // receives the member item, not the pack. An unbought pack shows as a single button
            // for the pack itself.
            if (item.packPurchased == true)
            {
                for (int j = 0; j < item.itemPack.Length; j++)
                {
                    ShopItem itemPack = item.itemPack[j];
                    GameObject newButton = buttonObjectPool.GetObject();
                    // Scale is forced back to 1 after reparenting so a reused or new button does
                    // not keep a scale left over from an earlier parent.
                    newButton.transform.SetParent(contentPanel, false);
                    newButton.transform.localScale = new Vector3(1,1,1);
                    SampleButton sampleButton = newButton.GetComponent<SampleButton>();
                    sampleButton.Setup(itemPack, this);
                }
            }

            else
            {
                // Marks the item unlocked in memory only; Save persists that flag just for entries
                // that have no pack.
                if (VIP == true || NOADS == true) item.unlocked = true;
                GameObject newButton = buttonObjectPool.GetObject();
                newButton.transform.SetParent(contentPanel, false);
                newButton.transform.localScale = new Vector3(1, 1, 1);
                SampleButton sampleButton = newButton.GetComponent<SampleButton>();
                sampleButton.Setup(item, this);
            }
            
            // Handles one inventory entry per frame, so a long inventory does not stall a single
            // frame.
            yield return null;

        }

        // Non-VIP players get one extra button after all items. It is instantiated rather than
        // taken from the pool, and it opens the VIP page.
        if (VIP == false)
        {
            GameObject VipButtom = Instantiate(VipButtonPrefab, transform.position, transform.rotation);
            VipButtom.transform.SetParent(contentPanel, false);
            VipButtom.transform.localScale = new Vector3(1, 1, 1);
            VipButtom.GetComponent<Button>().onClick.AddListener(OpenVipPage);
        }

    }

    /// <summary>
    /// Hides the shop, plays effect 2, asks astroman for an interstitial, re-enables the second
    /// child of NightLight and clears SHOP_ON.
    /// </summary>
    public void CloseShop()
    {
        GetComponent<Canvas>().enabled = false;
        SoundManager.Instance.Play(2);
        astroman.GetComponent<Solvaren.Framework.AstroManager>().CallInterstitial();
        NightLight.transform.GetChild(1).gameObject.SetActive(true);
        SHOP_ON = false;
    }

    /// <summary>
    /// Every click first previews the item on TopView. Pack items then go to CheckPurchase,
    /// unlocked items are applied, saved and counted toward the double click that closes the shop,
    /// and locked items only show their unlock button.
    /// </summary>
    public void ButtonClick(ShopItem item, GameObject sampleButtom)
    {
        currentItem = item;
        // currentButton changes only for single items, so after a pack click it still points at
        // the last single item's button.
        if (item.itemPack.Length == 0)
            currentButton = sampleButtom.GetComponent<SampleButton>();
        if (currentShop == 0 && item.itemPack.Length == 0)
            TopView.GetComponent<TopView>().ChangeSkin(item.icon);
        if (currentShop == 1 )
            TopView.GetComponent<TopView>().ChangeColors(item.color[0], item.color[1], false);
        if(currentShop == 2)
            TopView.GetComponent<TopView>().ChangeColors(item.color[0], item.color[1], true);

        if (item.itemPack.Length != 0) {
            clickCount = 0;
            CheckPurchase(item);
            return;
        }

        if(item.unlocked == true) {
            StartCoroutine(Save());

            // The count only rises when the same item is clicked again. Starting at 0 with a
            // different lastItem, the first click leaves 0, the second makes 1 and the third makes
            // 2 and closes the shop. After UnlockItem leaves it at 1, one more click closes it.
            clickCount++;
            if (lastItem != item) clickCount--;

            lastItem = item;
            unlock.GetComponent<UnlockItems>().SetupItem(currentShop, item);

            // Hides the prompt of the previously selected locked item, since an applied item needs
            // none.
            if (lastButton != null) lastButton.ShowUnlockButton(false);

            if (clickCount >= 2)
            {
                clickCount = 0;
                CloseShop();
            }
        }

        else
        {
            clickCount = 0;
          
            // Moves the selection: the old button's prompt is hidden, currentButton becomes
            // lastButton, and only that button then shows the unlock prompt.
            if (lastButton != null) lastButton.ShowUnlockButton(false);
            if (currentButton != null) lastButton = currentButton;
            if (lastButton != null) lastButton.ShowUnlockButton(false);
            currentButton.ShowUnlockButton(true);
        }    
    }

    void Update()
    {
        // Escape, which Unity also reports for the Android back key, closes the shop only while
        // its canvas is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && GetComponent<Canvas>().enabled)
        {
            CloseShop();
        }
    }

    /// <summary>
    /// Hides the prompt on the selected locked item and hands this object to astroman's
    /// ShowRewardVideo.
    /// </summary>
    public void UnlockButton()
    {
        currentButton.ShowUnlockButton(false);
        astroman.GetComponent<Solvaren.Framework.AstroManager>().ShowRewardVideo(this);
    }

    /// <summary>
    /// Finishes an unlock of currentItem; "free" only changes the analytics event name. Bumping
    /// clickCount from the 0 left by the locked-item click, and setting lastItem, means one more
    /// click on the same item closes the shop.
    /// </summary>
    public void UnlockItem(string type)
    {
        if (type == "free")
        {
            FirebaseAnalytics.LogEvent("item_unlocked_free", new Parameter("item", currentItem.name));
        }
        else
        {
            FirebaseAnalytics.LogEvent("item_unlocked", new Parameter("item", currentItem.name));
        }
        
        currentItem.unlocked = true;
        unlock.GetComponent<UnlockItems>().SetupItem(currentShop, currentItem);
        clickCount++;
        lastItem = currentItem;
        // Save and RefreshDisplay both run as coroutines from here, so their frames interleave
        // rather than one finishing before the other.
        StartCoroutine(Save());

        RefreshDisplay();
        
    }

    // Aqui o programa checa se o item sendo clickado ja foi comprado ou não, para ver se deve abrir o ad ou o VIP
    public void CheckPurchase(ShopItem item)
    {
        // For a pack already bought, saving persists its "pp" key and rebuilding the list expands
        // the pack into its members.
        if(item.packPurchased == true)
        {
            StartCoroutine(Save());
            RefreshDisplay();
            return;
        }

        // For a pack not yet bought, the item's name chooses the store product in BuyPack.
        BuyPack(item.name);
    }

    /// <summary>
    /// Only ever writes 1 and never clears a key. Pack entries store "pp" when bought and other
    /// entries store "ul" when unlocked, keyed exactly as AddButtons reads them. Because AddButtons
    /// marks packs bought for VIP players, Save then persists those too. One entry is written per
    /// frame.
    /// </summary>
    public IEnumerator Save()
    {
        PlayerPrefs.SetInt("save", 1);
        for (int i = 0; i < shop.shopInventory.Count; i++)
        {
            ShopItem item = shop.shopInventory[i];
            if(item.itemPack.Length != 0)
            {
                if(item.packPurchased == true)
                    PlayerPrefs.SetInt("pp" + i + "s" + currentShop, 1);
            }
                else
            {
                if (item.unlocked == true)
                    PlayerPrefs.SetInt("ul" + i + "s" + currentShop, 1);
            }

            yield return null;

        }

    }

    public void RemovePremium()
    {
    }

    /// <summary>
    /// Hides the banner, restarts the DOTween animation on VipBuyPage's second child (so that page
    /// needs at least two children) and plays effect 6.
    /// </summary>
    public void OpenVipPage()
    {
        astroman.GetComponent<Solvaren.Framework.AstroManager>().HideBanner();
        VipBuyPage.transform.GetChild(1).GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);
        SoundManager.Instance.Play(6);
    }
   
    /// <summary>
    /// Only "pack1" through "pack12" start a purchase, and any other name does nothing. The result
    /// arrives later in ProductBoughtCallback.
    /// </summary>
    public void BuyPack(string pack)
    {
        switch (pack)
        {
            case "pack1":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack1, ProductBoughtCallback);
                break;
            case "pack2":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack2, ProductBoughtCallback);
                break;
            case "pack3":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack3, ProductBoughtCallback);
                break;
            case "pack4":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack4, ProductBoughtCallback);
                break;
            case "pack5":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack5, ProductBoughtCallback);
                break;
            case "pack6":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack6, ProductBoughtCallback);
                break;
            case "pack7":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack7, ProductBoughtCallback);
                break;
            case "pack8":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack8, ProductBoughtCallback);
                break;
            case "pack9":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack9, ProductBoughtCallback);
                break;
            case "pack10":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack10, ProductBoughtCallback);
                break;
            case "pack11":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack11, ProductBoughtCallback);
                break;
            case "pack12":
                IAPManager.Instance.BuyProduct(ShopProductNames.Pack12, ProductBoughtCallback);
                break;
        }
        
    }

    /// <summary>
    /// On success, the pack flag is written straight to the "pp" key AddButtons reads. Pack1 to
    /// Pack4 set inventory index 4 in shops 0 to 3, Pack5 to Pack8 set index 5, and Pack9 to Pack12
    /// set index 6. For example, Pack6 writes "pp5s1", which is read when currentShop is 1 and i is
    /// 5.
    /// </summary>
    private void ProductBoughtCallback(IAPOperationStatus status, string message, StoreProduct product)
    {
        if (status == IAPOperationStatus.Success)
        {
            if(product.productName == "Pack1")
            {
                PlayerPrefs.SetInt("pp" + 4 + "s" + 0, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack1");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack1");
            }
            if (product.productName == "Pack2")
            {
                PlayerPrefs.SetInt("pp" + 4 + "s" + 1, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack2");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack2");
            }
            if (product.productName == "Pack3")
            {
                PlayerPrefs.SetInt("pp" + 4 + "s" + 2, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack3");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack3");
            }
            if(product.productName == "Pack4")
            {
                PlayerPrefs.SetInt("pp" + 4 + "s" + 3, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack4");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack4");
            }
            if (product.productName == "Pack5")
            {
                PlayerPrefs.SetInt("pp" + 5 + "s" + 0, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack5");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack5");
            }
            if (product.productName == "Pack6")
            {
                PlayerPrefs.SetInt("pp" + 5 + "s" + 1, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack6");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack6");
            }
            if (product.productName == "Pack7")
            {
                PlayerPrefs.SetInt("pp" + 5 + "s" + 2, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack7");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack7");
            }
            if (product.productName == "Pack8")
            {
                PlayerPrefs.SetInt("pp" + 5 + "s" + 3, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack8");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack8");
            }
            if (product.productName == "Pack9")
            {
                PlayerPrefs.SetInt("pp" + 6 + "s" + 0, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack9");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack9");
            }
            if (product.productName == "Pack10")
            {
                PlayerPrefs.SetInt("pp" + 6 + "s" + 1, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack10");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack10");
            }
            if (product.productName == "Pack11")
            {
                PlayerPrefs.SetInt("pp" + 6 + "s" + 2, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack11");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack11");
            }
            if (product.productName == "Pack12")
            {
                PlayerPrefs.SetInt("pp" + 6 + "s" + 3, 1);
                FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "Pack12");
                astroman.GetComponent<SendEmail>().SendIAPNotification("Pack12");
            }
            if (product.productName == "NightLightVIP")
            {
                // The VIP product hides the VIP page and stores "VIP" as 1 but writes no pack key.
                VipBuyPage.SetActive(false);
                PlayerPrefs.SetInt("VIP", 1);
            }
            SoundManager.Instance.Play(4);
            // Every success path ends in a scene reload, which rebuilds all lists from the new
            // saved flags.
            StartCoroutine(RestartShops());
        }
        else
        {
            // On failure it only logs, reports the message to analytics and plays effect 5;
            // nothing is saved.
            Debug.Log("Buy product failed: " + message);
            FirebaseAnalytics.LogEvent("purchase_failed", new Parameter("reason", message));
            SoundManager.Instance.Play(5);
        }
    }

    IEnumerator RestartShops()
    {

        // Setting "save" lets AddButtons load the purchase keys after the reload even if Save
        // never ran; the "game" scene is loaded two seconds later.
        PlayerPrefs.SetInt("save", 1);

        yield return new WaitForSeconds(2f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("game");

    }


}
