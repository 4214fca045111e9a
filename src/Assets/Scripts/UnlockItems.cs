/*
 * Applies a chosen shop item to the lamp and restores the last choice later. SetupItem sets the
 * skin, colors or music on LampControl and, for shops 0 to 2, saves the item id in PlayerPrefs.
 * LoadLastConfigs reads those ids back and maps each to an entry in shopManager.shop, so the id
 * numbering and the inventory layout must agree.
 */
using UnityEngine;

//Quando a loja fecha, coisas que foram mudadas ficam salvas aqui, para funcionar quando a cena reiniciar.

public class UnlockItems : MonoBehaviour
{ 
    /// <summary>
    /// Looked up again by the "Lamp" name at the start of each method rather than cached once.
    /// </summary>
    LampControl lamp;
    public ShopManager shopManager;

    //Aqui sao chamados os items de cada tipo de loja, os assets. 
    public void LoadLastConfigs()
    {

        // Nothing is restored until a "save" key exists, which ShopScrollList writes when it saves
        // or completes a purchase.
        if (PlayerPrefs.HasKey("save"))
        {
            int currentSkin = PlayerPrefs.GetInt("sk", 0);
            int currentItem = PlayerPrefs.GetInt("sid", 1);
            int currentColor = PlayerPrefs.GetInt("iid", 0);
            lamp = GameObject.Find("Lamp").GetComponent<LampControl>();

            if (PlayerPrefs.HasKey("sk"))
            {
                // Skin ids 0 to 3 index inventory entries directly. Ids 4 to 7, 8 to 11 and 12 to
                // 15 map into the packs at entries 4, 5 and 6 by subtracting the pack length once,
                // twice or three times. With four-item packs, id 9 becomes 9 - 8 = 1, the second
                // member of entry 5. Ids above 15 restore nothing.
                if (currentSkin < 4)
                    lamp.SetSkin(shopManager.shop[0].shopInventory[currentSkin].icon);
                if (currentSkin >= 4 && currentSkin <= 7)
                    lamp.SetSkin(shopManager.shop[0].shopInventory[4].itemPack[currentSkin - shopManager.shop[0].shopInventory[4].itemPack.Length].icon);
                if (currentSkin >= 8 && currentSkin <= 11)
                    lamp.SetSkin(shopManager.shop[0].shopInventory[5].itemPack[currentSkin - shopManager.shop[0].shopInventory[5].itemPack.Length * 2].icon);
                if (currentSkin >= 12 && currentSkin <= 15)
                    lamp.SetSkin(shopManager.shop[0].shopInventory[6].itemPack[currentSkin - shopManager.shop[0].shopInventory[6].itemPack.Length * 3].icon);
            }

            if (PlayerPrefs.HasKey("sid"))
            {
                

                // Colors use the same id mapping, inside the shop stored under "sid", with the
                // item id taken from "iid".
                if (currentColor < 4)
                    lamp.SetColors(shopManager.shop[currentItem].shopInventory[currentColor].color[0], shopManager.shop[currentItem].shopInventory[currentColor].color[1]);
                if (currentColor >= 4 && currentColor <= 7)
                    lamp.SetColors(shopManager.shop[currentItem].shopInventory[4].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[4].itemPack.Length].color[0], shopManager.shop[currentItem].shopInventory[4].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[4].itemPack.Length].color[1]);
                if (currentColor >= 8 && currentColor <= 11)
                    lamp.SetColors(shopManager.shop[currentItem].shopInventory[5].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[5].itemPack.Length*2].color[0], shopManager.shop[currentItem].shopInventory[5].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[5].itemPack.Length*2].color[1]);
                if (currentColor >= 12 && currentColor <= 15)
                    lamp.SetColors(shopManager.shop[currentItem].shopInventory[6].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[6].itemPack.Length*3].color[0], shopManager.shop[currentItem].shopInventory[6].itemPack[currentColor - shopManager.shop[currentItem].shopInventory[6].itemPack.Length*3].color[1]);

                // Shop 1 means static colors and any other shop means mindfulness, matching what
                // SetupItem stored.
                if (currentItem == 1)
                    lamp.mindfulness = false;
                else
                    lamp.mindfulness = true;

                lamp.ChangeMindfullness();
            }

        }


    }

    /// <summary>
    /// shop_id comes from ShopScrollList.currentShop. Shops 1 and 2 write the same "sid" and "iid"
    /// keys, so only the latest color choice across both is kept.
    /// </summary>
    public void SetupItem(int shop_id, ShopItem item)
    {
        lamp = GameObject.Find("Lamp").GetComponent<LampControl>();
        switch (shop_id) {

            case 0:
                lamp.SetSkin(item.icon);
                PlayerPrefs.SetInt("sk", item.id);
                break;

            case 1:
                lamp.SetColors(item.color[0], item.color[1]);
                lamp.mindfulness = false;
                lamp.ChangeMindfullness();
                PlayerPrefs.SetInt("sid", 1);
                PlayerPrefs.SetInt("iid", item.id);
                break;

            case 2:
                lamp.SetColors(item.color[0], item.color[1]);
                lamp.mindfulness = true;
                lamp.ChangeMindfullness();
                PlayerPrefs.SetInt("sid", 2);
                PlayerPrefs.SetInt("iid", item.id);
                break;

            case 3:
                // Shop 3 saves nothing: a locked music item stops all effects and music, while an
                // unlocked one plays its clip as looping music.
                if (!item.unlocked)
                {
                    SoundManager.Instance.Stop();
                }
                else
                {
                    SoundManager.Instance.PlayMusic(item.audio);
                }
                break;
        }
    }

}
