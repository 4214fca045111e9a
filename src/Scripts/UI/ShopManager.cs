/*
 * Sets up the in-app store. It starts the IAP manager and records owned products in PlayerPrefs
 * from the initialization callback. After timed delays it reads localized prices and instantiates
 * one ShopScrollList prefab per Shop asset. VIP and NoAds purchases go through
 * ProductBoughtCallback, which logs analytics, stores the entitlement, mails a notice and reloads
 * the game scene. Other code reads owned packs through PlayerPrefs keys and the pack price through
 * the static packPrice field.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using DG.Tweening;
using System.Net.Mail;
using System.Collections;
using System.Collections.Generic;
using Solvaren.Framework;

public class ShopManager : MonoBehaviour 
{
	
	public Shop[] shop;
	public GameObject ShopPrefab;
	public GameObject VipBuyPage;
	public GameObject VipButtonActive;
	public GameObject astroman;
	public GameObject SettingsPage;
	public GameObject NoAdsPriceText;
	
	public List<GameObject> openShops;
	/// <summary>
	/// True while the VIP button is not mid open-and-close cycle; taps during the cycle are
	/// ignored.
	/// </summary>
	bool vipClosed = true;
	public int currentShop;
	
	/// <summary>
	/// Static so item buttons can read the pack price in Setup. It stays null until GetPrices
	/// finishes.
	/// </summary>
	public static string packPrice;
	public Text VIPBuyButtonText;
	public TMPro.TMP_Text termsText;
	string GetVIPprice, GetPackPrice, GetNoAdsPrice;
	// Use this for initialization
	void Start () 
	{
		IAPManager.Instance.InitializeIAPManager(InitializeResultCallback);
		
		// Shows the VIP badge from the flag cached in PlayerPrefs, which the IAP callback may
		// later overwrite.
		if (PlayerPrefs.GetInt("VIP")==1)
		VipButtonActive.SetActive(true);
		else
		VipButtonActive.SetActive(false);		
		

		openShops = new List<GameObject>();

		StartCoroutine (Initialize());
	}
		IEnumerator Initialize ()
		{

		// Price polling starts 2 seconds after Start, and the shops appear 1.5 seconds later,
		// about 3.5 seconds after Start.
		yield return new WaitForSeconds (2f);

		StartCoroutine(GetPrices());
		StartCoroutine(CreateShops());
		}



	IEnumerator CreateShops()
	{
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < shop.Length; i++)
		{
			
			GameObject s = Instantiate (ShopPrefab, transform.position, transform.rotation);
			
			// Each list gets its index and Shop asset right after creation, so index i in
			// openShops matches shop[i].
			s.GetComponent<ShopScrollList>().currentShop = i;
			s.GetComponent<ShopScrollList>().shop = shop[i];
			
			openShops.Add (s);
		}
    }

   

	IEnumerator GetPrices()
	{
		// Polls once a second until the pack price string is not null. The VIP and no-ads prices
		// kept are the ones read on the final pass.
		while(GetPackPrice == null)
		{
			yield return new WaitForSeconds(1f);
			GetVIPprice = IAPManager.Instance.GetLocalizedPriceString(ShopProductNames.NightLightVIP);
			GetNoAdsPrice = IAPManager.Instance.GetLocalizedPriceString(ShopProductNames.NoAds);
			GetPackPrice = IAPManager.Instance.GetLocalizedPriceString(ShopProductNames.Pack4);		
		}
		VIPBuyButtonText.text = "3 DAYS TRIAL THEN " +GetVIPprice +" PER MONTH";
		termsText.text = "VIP Subscription offers a monthly subscription, you will have a 3-days FREE trial period, after this period you will be charged " + GetVIPprice +". After buying this subscription, you will unlock following features: ALL AVAILABLE PACKS and NO ADS. Payment is charged to your Google Play account at confirmation of purchase. Subscription automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period. Your account will be charged for renewal within 24-hours prior to the end of the current period, and the cost of the renewal will be identified. Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase. Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.";
		if(GetPackPrice != null)
		{
			packPrice = GetPackPrice;
		}
		NoAdsPriceText.GetComponent<Text>().text = GetNoAdsPrice;
		
	}

	/// <summary>
	/// Reveals a shop that already exists by enabling its canvas. The shop argument must be a valid
	/// index into openShops, which is empty until CreateShops has run.
	/// </summary>
	public void EnableShop (int shop)

		{
			SoundManager.Instance.Play(2);
		currentShop = shop;
		
		openShops[shop].GetComponent<ShopScrollList>().TopView.GetComponent<TopView>().UpdateTopView();
		openShops[shop].GetComponent<Canvas>().enabled = true;
		ShopScrollList.SHOP_ON = true;

	}
	/// <summary>
	/// Runs when IAP initialization finishes. On success, active products matched by name set
	/// entitlements in PlayerPrefs; on failure, only a message is logged.
	/// </summary>
	void InitializeResultCallback(IAPOperationStatus status, string message, List<StoreProduct> shopProducts)
	{
		if(status == IAPOperationStatus.Success)
		{
			//IAP Manager was initialized successfully
			//update shop UI with loaded shopProducts here
			for (int i = 0; i < shopProducts.Count; i++)
			{
				if(shopProducts[i].productName == "NightLightVIP")
				{
					if(shopProducts[i].active)
					{
						PlayerPrefs.SetInt("VIP",1);
					}
					else
					{
						// An inactive VIP clears the flag and marks the fifth item of the
						// currently selected shop as not purchased.
						PlayerPrefs.SetInt("VIP", 0); 
						shop[currentShop].shopInventory[4].packPurchased = false;
					}
				}
				if(shopProducts[i].productName == "NoAds")
				{
					if(shopProducts[i].active)
					{
						Debug.Log("I have noads");
						PlayerPrefs.SetInt("NOADS",1);
					}
				}
				// Packs map in groups of four: Pack1 to Pack4 call PackPurchased with 0 to 3,
				// Pack5 to Pack8 call PackPurchased2, and Pack9 to Pack12 call PackPurchased3.
				if(shopProducts[i].productName == "Pack1")
				{
					if(shopProducts[i].active)
					{
						PackPurchased(0);
					}
				}
				
				if(shopProducts[i].productName == "Pack2")
				{
					if(shopProducts[i].active)
					{
						PackPurchased(1);
					}
				}
				if(shopProducts[i].productName == "Pack3")
				{
					if(shopProducts[i].active)
					{
						PackPurchased(2);
					}
				}
				if(shopProducts[i].productName == "Pack4")
				{
					if(shopProducts[i].active)
					{
						PackPurchased(3);
					}
				}
				if(shopProducts[i].productName == "Pack5")
				{
					if(shopProducts[i].active)
					{
						PackPurchased2(0);
					}
				}
				if(shopProducts[i].productName == "Pack6")
				{
					if(shopProducts[i].active)
					{
						PackPurchased2(1);
					}
				}
				if(shopProducts[i].productName == "Pack7")
				{
					if(shopProducts[i].active)
					{
						PackPurchased2(2);
					}
				}
				if(shopProducts[i].productName == "Pack8")
				{
					if(shopProducts[i].active)
					{
						PackPurchased2(3);
					}
				}
				if(shopProducts[i].productName == "Pack9")
				{
					if(shopProducts[i].active)
					{
						PackPurchased3(0);
					}
				}
				if(shopProducts[i].productName == "Pack10")
				{
					if(shopProducts[i].active)
					{
						PackPurchased3(1);
					}
				}
								if(shopProducts[i].productName == "Pack11")
				{
					if(shopProducts[i].active)
					{
						PackPurchased3(2);
					}
				}
				if(shopProducts[i].productName == "Pack12")
				{
					if(shopProducts[i].active)
					{
						PackPurchased3(3);
					}
				}
			

			}
		}
		else
		{
			Debug.Log("Error occurred" + message);
		}
	}

	/// <summary>
	/// Stores owned packs under keys built by string concatenation. For example, PackPurchased(2)
	/// writes pp4s2 = 1, PackPurchased2 uses the pp5s prefix and PackPurchased3 uses pp6s. Each
	/// also sets save to 1.
	/// </summary>
	public void PackPurchased (int currentShop)
	{
				PlayerPrefs.SetInt("pp"+4 + "s" + currentShop,1);
				PlayerPrefs.SetInt ("save", 1);
	}

	
	public void PackPurchased2 (int currentShop)
	{
				PlayerPrefs.SetInt("pp"+5 + "s" + currentShop,1);
				PlayerPrefs.SetInt ("save", 1);
	}
	
	public void PackPurchased3 (int currentShop)
	{
				PlayerPrefs.SetInt("pp"+6 + "s" + currentShop,1);
				PlayerPrefs.SetInt ("save", 1);
	}
	
	
	public void BuyVip()
	{
		IAPManager.Instance.BuyProduct(ShopProductNames.NightLightVIP, ProductBoughtCallback);                
	}
	public void BuyNoAds()
	{
		IAPManager.Instance.BuyProduct(ShopProductNames.NoAds, ProductBoughtCallback);                
	}
	/// <summary>
	/// Handles results from BuyVip and BuyNoAds. Any successful purchase also hides the banner and
	/// plays sound 4. Failures log a purchase_failed event with the store message and play sound 5.
	/// </summary>
	void ProductBoughtCallback(IAPOperationStatus status, string message, StoreProduct product)
	{
		if(status == IAPOperationStatus.Success)
		{
			//'product' was bought successfully
			if(product.productName == "NightLightVIP")
			{
				FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "NightLightVIP");
				VipBuyPage.SetActive(false);
				PlayerPrefs.SetInt ("VIP",1);
				astroman.GetComponent<SendEmail>().SendIAPNotification("NightLightVIP");
				// The game scene reloads 2 seconds later, so this object is created again and its
				// Start reads the new VIP flag.
				StartCoroutine(RestartShops());
			}
			if(product.productName == "NoAds")
			{
				FirebaseAnalytics.LogEvent("purchase_completed", "product_id", "NoAds");
				SettingsPage.SetActive(false);
				PlayerPrefs.SetInt ("NOADS", 1);
				astroman.GetComponent<SendEmail>().SendIAPNotification("NoAds");
				StartCoroutine(RestartShops());
			}
				astroman.GetComponent<AstroManager>().HideBanner();
				SoundManager.Instance.Play(4);
		}
		else
		{
			Debug.Log("Buy product failed: " + message);
			FirebaseAnalytics.LogEvent("purchase_failed", new Parameter("reason", message));
			SoundManager.Instance.Play(5);
		}
	}
	
	//call this function from UI Restore button
	public void RestoreButton()
	{
	}

	IEnumerator RestartShops()
	{
		yield return new WaitForSeconds (2f);
		UnityEngine.SceneManagement.SceneManager.LoadScene ("game");
	}

	/// <summary>
	/// Plays the vipopen animation. CloseVipButton reverses it after 2 seconds and allows reopening
	/// one second after that.
	/// </summary>
	public void OpenVipButton ()
	{
		if(vipClosed)
		{
			VipButtonActive.GetComponent<DOTweenAnimation>().DORestartById("vipopen");
			vipClosed = false;
			StartCoroutine(CloseVipButton());
		}
	}

	IEnumerator CloseVipButton ()
	{
		yield return new WaitForSeconds(2f);
		VipButtonActive.GetComponent<DOTweenAnimation>().DOPlayBackwardsById("vipopen");
		yield return new WaitForSeconds(1);
		vipClosed = true;
	}
}
