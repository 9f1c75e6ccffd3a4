/// <summary>
/// Enumerates six party buffs: damage and five resource incomes.
/// </summary>
public enum PartyBuff
{
    Damage,
    GoldIncome,
    FoodIncome,
    WoodIncome,
    GemIncome,
    CrystalIncome
}
