// Stand-in for the Easy IAP billing plug-in: it answers unpaid. Every product is inactive and every purchase fails,
// but for a product that a test's own call to SetBought marks bought.
using System;
using System.Collections.Generic;
using System.Linq;

public enum ShopProductNames { NightLightVIP, NoAds, Pack1, Pack2, Pack3, Pack4, Pack5, Pack6, Pack7, Pack8, Pack9, Pack10, Pack11, Pack12 }

public enum IAPOperationStatus { Success, Fail }

public class StoreProduct
{
    public string productName;
    public bool active;
}

public class IAPManager
{
    public static IAPManager Instance = new IAPManager();
    readonly HashSet<ShopProductNames> bought = new HashSet<ShopProductNames>();

    public void SetBought(ShopProductNames product) => bought.Add(product);

    public void InitializeIAPManager(Action<IAPOperationStatus, string, List<StoreProduct>> callback)
        => callback(IAPOperationStatus.Success, "", Enum.GetValues<ShopProductNames>().Select(Product).ToList());

    public void BuyProduct(ShopProductNames product, Action<IAPOperationStatus, string, StoreProduct> callback)
    {
        if (bought.Contains(product)) callback(IAPOperationStatus.Success, "", Product(product));
        else callback(IAPOperationStatus.Fail, "billing stand-in: " + product + " is not bought", null);
    }

    public string GetLocalizedPriceString(ShopProductNames product)
        => product == ShopProductNames.NightLightVIP ? "$4.99" : product == ShopProductNames.NoAds ? "$2.99" : "$1.99";

    StoreProduct Product(ShopProductNames product) => new StoreProduct { productName = product.ToString(), active = bought.Contains(product) };
}
