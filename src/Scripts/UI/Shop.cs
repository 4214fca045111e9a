/*
 * Asset naming one shop and listing the ShopItem assets it sells.
 */
using UnityEngine;
using System.Collections.Generic;



[CreateAssetMenu(fileName = "Shop",menuName = "Shop")]
public class Shop : ScriptableObject 
{
	public List<ShopItem> shopInventory;
	public string ShopName = "Shop Name";
}
