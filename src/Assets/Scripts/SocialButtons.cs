/*
 * Runs a single social button. ChangeButtons shows the Instagram or Facebook sprite with even odds
 * and records which one in button_id, and ButtonClick then opens the matching page, or RateRef's
 * rating popup for id 3. For the Facebook case it first asks the Android package manager whether
 * the app's package is installed, and opens an app link if so or a web address if not.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButtons : MonoBehaviour
{
    public Sprite Facebook;
    public Sprite Instagram;
    public Sprite RateUs;
    public GameObject RateRef;

    int button_id;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ChangeButtons()
    {
        float random = Random.value;
        Button button = GetComponent<Button>();

        if(random < 0.5f)
        {
            button.image.sprite = Instagram;
            button_id = 1;
        }
        else
        {
            button.image.sprite = Facebook;
            button_id = 2;
        }

        
    }

    public void ButtonClick()
    {
        // button_id starts at 0, so a click before ChangeButtons matches no case and does nothing.
        switch (button_id)
        {
            case 1:
                InstaLike();
                break;

            case 2:
                FBLike();
                break;
            
            case 3:
                RateBT();
                break;
        }
    }

    void RateBT()
    {
        RateRef.GetComponent<RateUs>().RatePopup();
    }

    public void InstaLike()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }

    public void FBLike()
    {
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/YOUR_FACEBOOK_PAGE_ID");
        } else
        {
            Application.OpenURL("https://www.facebook.com/examplestudio");
        }
        
    }

    bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");
 
        // Walks the installed-package list over JNI and compares each packageName with the
        // requested one. CompareTo returning 0 means equal, and the first match returns true.
        AndroidJavaObject installedPackages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);//这里的这个参数0非常关键，不能为空。
        int size = installedPackages.Call<int>("size");
        for (int i = 0; i < size; i++)
        {
            
            string pk = installedPackages.Call<AndroidJavaObject>("get", i).Get<string>("packageName");
            if (pk.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
