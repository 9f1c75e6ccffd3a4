/// <summary>
/// Names six character statuses; Fortified is the default value 0.
/// </summary>
public enum CharacterStatus
{
    Fortified,
    Haste,
    Terrified,
    ThermalWeapons,
    PoisonedWeapons,
    Stunned
}
