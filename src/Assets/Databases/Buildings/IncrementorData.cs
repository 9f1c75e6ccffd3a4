/*
 * Keeps a level and a price per resource: UpdatePrice rebuilds the table from priceData at
 * currentLevel, and GetPrice gives 0 for a resource not in it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class IncrementorData : ScriptableObject
{
    public PriceData priceData;
    public int currentLevel;

    public Dictionary<ResourceType, int> prices = new Dictionary<ResourceType, int>();

    public int GetPrice(ResourceType type)
    {
        prices.TryGetValue(type, out int price);
        return price;
    }

    public void UpdatePrice()
    {
        prices = priceData.GetPrices(currentLevel);
    }
}
