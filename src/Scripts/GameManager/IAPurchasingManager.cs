/*
 * Names the store products and keeps the ids the player owns. BuyProductID passes a product to
 * AppStore.Purchase and, once it is paid, asks ServerManager to save it along with every id the
 * button bundles. GrantPurchase records an owned id and announces LoadedPurchases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPurchasingManager : MonoBehaviour
{
    public const string ad_removal = "ad_removal";
    public const string hand_auto = "hand_auto";
    public const string hand_swipe = "hand_swipe";
    public const string hand_turbo = "hand_turbo";
    public const string multiplier_crystal = "multiplier_crystal";
    public const string multiplier_damage = "multiplier_damage";
    public const string multiplier_gold = "multiplier_gold";
    public const string multiplier_wood = "multiplier_wood";
    public const string pet_large = "pet_large";
    public const string pet_small = "pet_small";
    public const string time_unlimited = "time_unlimited";

    public List<string> PlayerOwnedPurchases = new List<string>();
    public Dictionary<string, List<ItemData>> EquipmentInBundles = new Dictionary<string, List<ItemData>>();

    // Paid in the store: the server records the purchase and, once it has, grants it (ServerManager.SavePurchase).
    public void BuyProductID(string productId, PurchaseButton button)
    {
        AppStore.Purchase(productId, (id, paid) =>
        {
            // An unpaid purchase is only logged: nothing is saved, and the button is left as it
            // was.
            if (!paid)
            {
                Debug.Log("Purchase not paid: " + id);
                return;
            }
            ApplicationManager.instance.serverManager.SavePurchase(id);
            foreach (string s in button.bundledIds)
            {
                ApplicationManager.instance.serverManager.SavePurchase(s);
            }
            // The button shows as purchased as soon as the save calls return, without waiting for
            // the server to grant anything.
            button.SetPurchased();
        });
    }

    public void GrantPurchase(string productId)
    {
        // A repeated grant adds no duplicate, but it still raises LoadedPurchases.
        if (!PlayerOwnedPurchases.Contains(productId))
        {
            PlayerOwnedPurchases.Add(productId);
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedPurchases, null);
    }
}
