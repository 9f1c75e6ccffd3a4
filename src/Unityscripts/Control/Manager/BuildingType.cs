/// <summary>
/// Building kinds with fixed integer values, so stored numbers keep their meaning.
/// </summary>
public enum BuildingType
{
    HuntingLodge = 0,
    Cottage = 1,
    Alchemist = 2
}
