/// <summary>
/// Twelve talents, three per tier by value (tier = value / 3 + 1).
/// </summary>
public enum Talent
{
    DamagePerTap,
    HealthPerTap,
    ManaPerTap,
    PhysicalResist,
    ElementalResist,
    DodgeChance,
    PhysicalDamage,
    ElementalDamage,
    ToxicDamage,
    Speed,
    CritDamage,
    CritChance
}
