/*
 * Buys one more affix for the item in the linked slot. Items below quality 5 stop at 3 affixes and
 * every item stops at 6. The first three affixes cost ore and later ones cost gems, and the price
 * level grows with item tier and current affix count. UpdatePrice reruns when the item selection
 * changes, when an item is modified and whenever the object is enabled, which keeps the price
 * shown and the button's interactable state current. A successful click charges the price, asks
 * the item manager to add the affix, and refreshes the slot and the display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AddPropertyToItemButton : MonoBehaviour
{
    private Button btn;
    public ItemSlotDisplay slot;
    public ItemDisplay display;

    public PriceData orePriceData;
    public PriceData gemPriceData;

    public ResourceValue resourceDisplay;

    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Listeners are registered in Awake, so price refreshes keep arriving while the object is
        // inactive.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
    }

    private void OnEnable()
    {
        UpdatePrice();
    }
    private void Clicked() 
    {
        if (slot.itemData != null)
        {
            // An item of quality 1 to 4 that already has 3 affixes can take no more.
            if (slot.itemData.Quality < 5)
            {
                if (slot.itemData.affixList.Count >= 3)
                {
                    return;
                }
            }

            if (slot.itemData.affixList.Count == 6)
            {
                return;
            }

            // With 0 to 2 affixes the cost is in ore, and with 3 to 5 it is in gems. When the
            // player cannot afford it, the click stops before anything is charged.
            if (slot.itemData.affixList.Count < 3)
            {
                int price = GetOrePriceLevel();
                if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(orePriceData, price)) {
                    orePriceData.ChargePrice(price);
                }
                else
                {
                    return;
                }
            }
            else
            {
                int price = GetGemPriceLevel();
                if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(gemPriceData, price))
                {
                    gemPriceData.ChargePrice(price);
                }
                else
                {
                    return;
                }
            }
            ApplicationManager.instance.gameManager.itemManager.AddPropertyToItem(slot.itemData);
            slot.Refresh();
            display.Refresh();
        }

    }

    private void UpdatePrice() {
        if (slot.itemData != null)
        {
            PriceData price = orePriceData;
            int amount = 0;
            ResourceType type = ResourceType.Ore;
            Dictionary<ResourceType, int> prices = new Dictionary<ResourceType, int>();
            // With 6 affixes the button is disabled and no price is shown.
            if (slot.itemData.affixList.Count == 6) 
            {
                btn.interactable = false;
                return;
            }
            if (slot.itemData.affixList.Count < 3)
            {
                amount = GetOrePriceLevel();
                prices = orePriceData.GetPrices(amount);
                resourceDisplay.SetResource(type, prices[type]);
            }
            else
            {
                type = ResourceType.Gem;
                price = gemPriceData;
                amount = GetGemPriceLevel();
                prices = gemPriceData.GetPrices(amount);
            }
            resourceDisplay.SetResource(type, prices[type]);
            
            // Low-quality items at 3 or more affixes are disabled after the gem price has been
            // displayed.
            if (slot.itemData.affixList.Count >= 3)
            {
                if (slot.itemData.Quality < 5)
                {
                    btn.interactable = false;
                    return;

                }
            }
            // The interactable state uses the same PriceData and level that were just displayed.
            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, amount))
            {
                btn.interactable = true;
            }
            else
            {
                btn.interactable = false;
            }
        }
        else 
        {
            btn.interactable = false;
        }
    }

    private int GetOrePriceLevel()
    {
        // For example, tier 2 with 1 affix gives ore level 2, and with 0 affixes the level is 0.
        return slot.itemData.itemTier * slot.itemData.affixList.Count;
    }

    private int GetGemPriceLevel()
    {
        // Multiplication binds first, so tier 2 with 4 affixes gives 2*4-3 = 5.
        return slot.itemData.itemTier * slot.itemData.affixList.Count - 3;
    }
}
