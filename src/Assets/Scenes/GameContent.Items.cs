using UnityEngine;

// The item screens' content: a third prefix and suffix (ItemManager.AddPropertyToItem fills up to three of each) and the
// prices of the quality and property buttons: (Prices + PricesPerLevel·level)·exponent^level, at the level each button asks.
public static partial class GameContent
{
    public static PriceData QualityPrice, AddPropertyOrePrice, AddPropertyGemPrice, RemovePropertyPrice, RemoveAllPropertiesPrice, RandomizePrice;

    static void ItemContent()
    {
        // Runs after Build fills Prefixes and Suffixes; items share these lists, so the new
        // affixes reach every item.
        Prefixes.Add(Affix(AffixStat.waterDmg, PrefixOrSuffix.Prefix, "water"));
        Suffixes.Add(Affix(AffixStat.mana, PrefixOrSuffix.Suffix, "mana"));

        QualityPrice = Price("QualityPrice", ResourceType.Gold, 100);  // level: quality - 1
        AddPropertyOrePrice = Price("AddPropertyOrePrice", ResourceType.Ore, 10);  // level: tier · properties
        AddPropertyGemPrice = Price("AddPropertyGemPrice", ResourceType.Gem, 1);  // level: tier · properties - 3
        RemovePropertyPrice = Price("RemovePropertyPrice", ResourceType.Ore, 25);  // level: tier - 1
        RemoveAllPropertiesPrice = Price("RemoveAllPropertiesPrice", ResourceType.Ore, 50);
        RandomizePrice = Price("RandomizePrice", ResourceType.Ore, 100);
    }

    /// <summary>
    /// Each price doubles per level with nothing added per level: QualityPrice at quality 3 (level
    /// 2) costs 100·2² = 400 gold.
    /// </summary>
    static PriceData Price(string name, ResourceType currency, int price)
    {
        PriceData p = SceneBuilder.Asset<PriceData>(name);
        p.Resources.Add(currency);
        p.Prices.Add(price);
        p.PriceExponents.Add(2f);
        p.PricesPerLevel.Add(0);
        return p;
    }
}
