/// <summary>
/// Reward kinds for rewarded ads; GameContent.AdRewardData builds data per kind.
/// </summary>
public enum AdReward
{
    IdleReward,
    HealthPotion,
    ManaPotion,
    DPS,
    FoodIncome,
    GoldIncome,
    WoodIncome,
    CrystalIncome,
    GemIncome
}
