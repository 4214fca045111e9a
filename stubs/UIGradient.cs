// Stand-in for the UIGradient UI effect: a component that holds its two colours.
using UnityEngine;

public class UIGradient : MonoBehaviour
{
    public Color m_color1, m_color2;
}
