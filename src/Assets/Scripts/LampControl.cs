using UnityEngine;

//A luz da lampada: a skin no filho 0 e as duas cores, paradas ou em ciclo (mindfulness), como no TopView.

public class LampControl : MonoBehaviour
{
    public Color lerp1;
    public Color lerp2;
    public bool mindfulness;

    public void StartUI()
    {
        GameObject.Find("UnlockItems").GetComponent<UnlockItems>().LoadLastConfigs();
    }

    public void SetSkin(Sprite skin)
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skin;
    }

    public void SetColors(Color c1, Color c2)
    {
        lerp1 = c1;
        lerp2 = c2;
        ChangeMindfullness();
    }

    void Update()
    {
        ChangeMindfullness();
    }

    public void ChangeMindfullness()
    {
        float lerp = mindfulness ? Mathf.PingPong(Time.time, 4) / 4 : 1;
        Material material = transform.GetChild(0).GetComponent<SpriteRenderer>().material;
        material.SetColor("_Color", Color.Lerp(lerp2, lerp1, lerp));
        material.SetColor("_Color2", Color.Lerp(lerp1, lerp2, lerp));
    }
}
