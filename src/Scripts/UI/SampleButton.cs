using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Solvaren.Framework;

/**
---Sample Button---

This class makes the button Gameobject able to store information: 	e.g. Title, icon, 
	And store scripts and functions which are not really possible on a prefab GameObject

The 'Setup' function here is a constructor for the Button:
	it Disables and Enables UI elements and also acts as a constructor
*/
public class SampleButton : MonoBehaviour 
{
    //UI Variables
   	public Button buttonComponent;
	public TMP_Text titleLabel;
	public TMP_Text descLabel;
	public Image iconImage;
	public Text priceText;

	public GameObject locked;
	public GameObject unlocked;

	public GameObject unlockButton;
	
   	//Prefab-Specific variables
   	private ShopItem item;
	private ShopScrollList scrollList;	

	void Start()
	{
		// Listeners are added once in Start. Setup may run again without adding duplicates.
		buttonComponent.onClick.AddListener(HandleClick);
		unlockButton.GetComponent<Button>().onClick.AddListener(HandleUnlockClick);
	}

	public void Setup(ShopItem currentItem, ShopScrollList currentScrollList)
	{
		item = currentItem;

		titleLabel.text = item.title;
		descLabel.text = item.desc;
		iconImage.sprite = item.icon;
		// A UIGradient must exist on this object or a child, and item.color needs at least two
		// colours.
		GetComponentInChildren<UIGradient>().m_color1 = item.color[0];
		GetComponentInChildren<UIGradient>().m_color2 = item.color[1];


		if(currentItem.isPack)
		{
			priceText.gameObject.SetActive(true);
			// Every pack shows the same static price. It stays null until ShopManager.GetPrices
			// finishes, so an earlier Setup shows empty text.
			priceText.text = ShopManager.packPrice;
		}
		else
		{
			priceText.gameObject.SetActive(false);
		}

		scrollList = currentScrollList;
		// item must be assigned before ChangeLock. The unlock button always starts hidden.
		ChangeLock();
		ShowUnlockButton(false);
	
	}

	public void ShowUnlockButton (bool show)
	{

				if(show)
				{
					unlockButton.SetActive(true);
				}else
				{
					unlockButton.SetActive(false);
				}
	
	}

	public void ChangeLock()
	{
		if(item.unlocked)
		{
			unlocked.SetActive(true);
			locked.SetActive(false);
		}
		else
		{
			unlocked.SetActive(false);
			locked.SetActive(true);
		}
	}
	
	public void HandleClick()
	{
        // Setup must run before any click, or scrollList is still null.
        scrollList.ButtonClick(item, gameObject);
	}

	public void HandleUnlockClick()
	{
	
		scrollList.UnlockButton();
	
	}
}
