/// <summary>
/// Three permanent ad-reward kinds, covering regeneration and a damage increase.
/// </summary>
public enum PermanentAdRewards
{
    healthRegen1,
    manaRegen1,
    damageIncrease1
}
