/// <summary>
/// Potion kinds: health or mana, with Health as value 0.
/// </summary>
public enum PotionType
{
    Health,
    Mana
}
