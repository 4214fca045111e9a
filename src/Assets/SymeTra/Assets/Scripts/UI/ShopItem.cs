/*
 * Asset holding one shop entry's display data, price and lock state. Pack entries can list member
 * items and are shown with the store pack price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Solvaren;
using Solvaren.Framework;

[CreateAssetMenu(fileName = "ShopItem", menuName = "ShopItem")]
public class ShopItem : ScriptableObject 
{
	public int id;
	public string title;
	public string desc;
	public int price;
	public bool unlocked;
	public Sprite icon;
	public AudioClip audio;
	public Color[] color;
	public bool packPurchased = false;
	public ShopItem[] itemPack;
	public bool isPack;
}
