/// <summary>
/// Selects which bar is meant: health or mana, Health being 0.
/// </summary>
public enum BarType
{
    Health,
    Mana
}
