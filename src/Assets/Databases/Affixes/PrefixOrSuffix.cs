/// <summary>
/// Where an affix sits on an item, with fixed values 0 to 2.
/// </summary>
public enum PrefixOrSuffix
{
    Prefix = 0,
    Suffix = 1,
    Implicit = 2
}
