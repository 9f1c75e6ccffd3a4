using UnityEngine;

// The village's economy content: the Alchemist (BuildingType 2), its research and the potion price.
public static partial class GameContent
{
    public static void Village(GameObject purchasePrefab, GameObject panelPrefab, Incrementor research, PotionManager potions)
    {
        Buildings.Add(Building(BuildingType.Alchemist, 1, ResourceType.Gold, 200, 1f, Buildings[0].prefab, purchasePrefab, panelPrefab));
        // Paid in wood: FinishTimerButton prices the remaining time by the research's wood price.
        research.baseData = SceneBuilder.Asset<IncrementorData>("AlchemistResearch");
        research.baseData.priceData = Price("AlchemistResearchPrice", ResourceType.Wood, 50, 2f);
        potions.potionPrice = Price("PotionPrice", ResourceType.Gold, 50, 1f);
    }

    static PriceData Price(string name, ResourceType currency, int price, float exponent)
    {
        PriceData data = SceneBuilder.Asset<PriceData>(name);
        data.Resources.Add(currency);
        data.Prices.Add(price);
        data.PriceExponents.Add(exponent);
        data.PricesPerLevel.Add(0);
        return data;
    }
}
