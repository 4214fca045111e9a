/*
 * Shows a preview of the lamp. It copies the sprite and both colors from the Lamp object, the shop
 * changes them through ChangeSkin and ChangeColors, and Update writes the colors into the first
 * child Image's material every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopView : MonoBehaviour
{
    public GameObject lampSkin;
    GameObject Lamp;
    public bool mindfullness;
    public Color lerp1;
    public Color lerp2;

    private void Awake()
    {
        UpdateTopView();
    }

    /// <summary>
    /// Replacing the material with a copy on each call keeps the SetColor calls in Update from
    /// changing the shared material asset.
    /// </summary>
    public void UpdateTopView()
    {

        Lamp = GameObject.Find("Lamp");

        //Update Sprite
        lampSkin.GetComponent<Image>().sprite = Lamp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

        lerp1 = Lamp.GetComponent<LampControl>().lerp1;
        lerp2 = Lamp.GetComponent<LampControl>().lerp2;

        //Change material instance
        GetComponentInChildren<Image>().material = Instantiate(GetComponentInChildren<Image>().material);

    }

    void Update()
    {
        if(mindfullness)
        {
            // PingPong over 4, divided by 4, runs from 0 to 1 and back every 8 seconds. At t = 2
            // or t = 6 it is 0.5, putting both colors at the midpoint; the two shader colors
            // always move in opposite directions.
            float lerp = (Mathf.PingPong(Time.time, 4) / 4);
            GetComponentInChildren<Image>().material.SetColor("_Color", Color.Lerp(lerp2, lerp1, lerp));
            GetComponentInChildren<Image>().material.SetColor("_Color2", Color.Lerp(lerp1, lerp2, lerp));
        }
        else
        {
            GetComponentInChildren<Image>().material.SetColor("_Color", lerp1);
            GetComponentInChildren<Image>().material.SetColor("_Color2", lerp2);
        }
        
    }

    public void ChangeColors(Color c1, Color c2, bool mind)
    {
        lerp1 = c1;
        lerp2 = c2;

        mindfullness = mind;

    }

    public void ChangeSkin(Sprite skin)
    {
        lampSkin.GetComponent<Image>().sprite = skin;
    }

}
