/// <summary>
/// Equipment slots, including two ring and two weapon slots, plus None.
/// </summary>
public enum ItemSlot
{
    Head,
    Cape,
    Chest,
    Glove,
    Boot,
    Amulet,
    Ring1,
    Weapon1,
    Weapon2,
    Ring2,
    None
}
