/// <summary>
/// Resource kinds that prices and the resource manager are keyed by, Item included.
/// </summary>
public enum ResourceType
{
    Gold,
    Food,
    Wood,
    Ore,
    Gem,
    Crystal,
    Item
}
