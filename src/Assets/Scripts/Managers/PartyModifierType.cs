/// <summary>
/// Two party modifier kinds, telling a buff from an aura.
/// </summary>
public enum PartyModifierType
{
    BUFF,
    Aura
}
