public static partial class GameContent
{
    // A spell's upgrade price in crystals (UpgradeAbilityButton reads it whenever a spell is selected, creation included).
    static void SpellPrices()
    {
        foreach (AbilityData ability in Abilities)
        {
            ability.upgradePrice = SceneBuilder.Asset<PriceData>(ability.Name + "Upgrade");
            ability.upgradePrice.Resources.Add(ResourceType.Crystal);
            ability.upgradePrice.Prices.Add(10);
            ability.upgradePrice.PriceExponents.Add(1.5f);
            ability.upgradePrice.PricesPerLevel.Add(0);
        }
    }
}
