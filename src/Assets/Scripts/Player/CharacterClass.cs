/// <summary>
/// The three character classes; Warrior is the default value 0.
/// </summary>
public enum CharacterClass
{
    Warrior,
    Archer,
    Mage
}
