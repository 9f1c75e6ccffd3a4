/*
 * Spends resources to raise the quality of the item in a slot, keeping the gold price label and
 * the button state current. The price level is Quality minus one. An upgrade is allowed only while
 * Quality is below the number of quality colors, which therefore sets the highest quality. Prices
 * refresh when the object is enabled and when the SelectedEquipmentItem or ModifiedItem events
 * fire.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;




public class ImproveItemQualityButton : MonoBehaviour

{

    private Button btn;

    public ItemSlotDisplay slot;

    public ItemDisplay display;

    public PriceData priceData;

    public ResourceValue resourceDisplay;



    void Awake()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

	    ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);

	    ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);



    }



	void OnEnable()

	{

		UpdatePrice();

	}



    void Clicked()

    {

        // For example, with 5 quality colors an item at Quality 3 is charged the level-2 price and
        // raised; at Quality 5 the click does nothing.
        if (slot.itemData != null && slot.itemData.Quality < ApplicationManager.instance.gameManager.itemManager.QualityColors.Count && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.Quality-1))

        {

            priceData.ChargePrice(slot.itemData.Quality-1);

            ApplicationManager.instance.gameManager.itemManager.IncreaseItemQuality(slot.itemData);

            // Both the slot and the display refresh so the new quality color appears.
            slot.Refresh();

            display.Refresh();

        }
    }



    void UpdatePrice()

    {

        if(slot.itemData != null)

        {

            Dictionary<ResourceType, int> data = priceData.GetPrices(slot.itemData.Quality-1);

		    // Only the Gold entry is shown, so the price table for this level needs a Gold key.
		    resourceDisplay.SetResource(ResourceType.Gold, data[ResourceType.Gold]);



            if (slot.itemData.Quality < ApplicationManager.instance.gameManager.itemManager.QualityColors.Count && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.Quality-1))

            {

                btn.interactable = true;

            } else

            {

                btn.interactable = false;

            }

        } else

        {

           btn.interactable = false;

        }

    }
    

}
