/*
 * Four parallel lists, read at the same index, give each resource's base price, per-level step and
 * growth factor. GetPrices prices a level, and ChargePrice pays that price.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class PriceData : ScriptableObject
{
    public List<ResourceType> Resources = new List<ResourceType>();
    public List<int> Prices = new List<int>();
    public List<float> PriceExponents = new List<float>();
    public List<int> PricesPerLevel = new List<int>();

    // Price of resource i at a level: (Prices[i] + PricesPerLevel[i] * level) * PriceExponents[i] ^ level.
    public Dictionary<ResourceType, int> GetPrices(int level)
    {
        Dictionary<ResourceType, int> prices = new Dictionary<ResourceType, int>();
        for (int i = 0; i < Resources.Count; i++)
        {
            // For example, with base 10, step 2, factor 1.5 and level 2: (10 + 4) * 2.25 = 31.5,
            // which rounds to 32.
            int price = Mathf.RoundToInt((Prices[i] + PricesPerLevel[i] * level) * Mathf.Pow(PriceExponents[i], level));
            // A resource listed twice has its two prices summed.
            prices.TryGetValue(Resources[i], out int sum);
            prices[Resources[i]] = sum + price;
        }
        return prices;
    }

    public void ChargePrice(int level)
    {
        foreach (KeyValuePair<ResourceType, int> price in GetPrices(level))
        {
            // This removes resources without checking that they can be afforded, so callers check
            // first.
            ApplicationManager.instance.gameManager.resourceManager.RemoveResources(price.Key, price.Value);
        }
    }
}
