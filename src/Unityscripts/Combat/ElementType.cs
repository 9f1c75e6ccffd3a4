/// <summary>
/// Damage elements; None is -1, Physical is 0, and the rest count up from 1.
/// </summary>
public enum ElementType
{
    None = -1,
    Physical = 0,
    Fire,
    Water,
    Electric,
    Toxic
}
