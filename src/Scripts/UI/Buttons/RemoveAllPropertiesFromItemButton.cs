/*
 * Strips every property from the selected item for an ore price tied to its tier, charged at level
 * tier minus one; a tier 3 item uses level 2. The price display and the enabled state refresh on
 * enable and on the selected-item and modified-item events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RemoveAllPropertiesFromItemButton : MonoBehaviour
{
    Button btn;
    public ItemSlotDisplay slot;
    public ItemDisplay display;
    public PriceData priceData;
    public ResourceValue resourceDisplay;
    

    private void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Registered in Awake, before OnEnable first calls UpdatePrice.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
        
    }

    void OnEnable()
    {
        UpdatePrice();
    }

    void Clicked()
    {
        // Guards against a missing item and insufficient funds again, since the button state may
        // lag behind resource changes.
        if (slot.itemData != null && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, (slot.itemData.itemTier - 1)))
        {
            // Payment is taken before the properties are removed; both views are then redrawn.
            priceData.ChargePrice((slot.itemData.itemTier - 1));
            ApplicationManager.instance.gameManager.itemManager.RemoveAllPropertiesFromItem(slot.itemData);
            slot.Refresh();
            display.Refresh();
            
            
        }
    }

    void UpdatePrice()
    {
        if (slot.itemData != null)
        {
            Dictionary<ResourceType, int> dict = priceData.GetPrices((slot.itemData.itemTier - 1));
            // Shows only the Ore part of the price; an absent Ore key throws.
            resourceDisplay.SetResource(ResourceType.Ore, dict[ResourceType.Ore]);
            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, (slot.itemData.itemTier - 1)))
            {
                btn.interactable = true;
            } else {
                btn.interactable = false;
            }
        } else
        {
            // No item means no price to show, so the button is simply disabled.
            btn.interactable = false;
        }
    }

    
}
