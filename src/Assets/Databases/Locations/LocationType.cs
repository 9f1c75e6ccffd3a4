/// <summary>
/// Terrain and site kinds a map location can have, including Cave.
/// </summary>
public enum LocationType
{
    DeepWater,
    ShallowWater,
    Sand,
    Grass,
    Forest,
    Mountain,
    Snow,
    Cave,
    Castle,
    Fort,
    TradePost
}
