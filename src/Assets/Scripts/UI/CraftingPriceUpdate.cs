/*
 * Shows the ore cost of the crafting tier chosen in the dropdown on the same object, refreshing on
 * each selection and once at Start for the first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CraftingPriceUpdate : MonoBehaviour
{
        private TMP_Dropdown dropdown;
        public ResourceValue oreAmt;
        // Start is called before the first frame update
		void Start()
		{
            dropdown = GetComponent<TMP_Dropdown>();
            dropdown.onValueChanged.AddListener(ValueChanged);
            ValueChanged(0);
		}

        void ValueChanged(int val)
        {
                // Dropdown index 0 maps to crafting price 1, and so on; the returned prices must
                // contain an Ore entry.
                PriceData craftingPriceData = ApplicationManager.instance.gameManager.itemManager.GetCraftingPrice(val+1);
                Dictionary<ResourceType, int> prices = craftingPriceData.GetPrices(0);
                oreAmt.SetResource(ResourceType.Ore, prices[ResourceType.Ore]);
        }
}
