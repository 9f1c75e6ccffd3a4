/// <summary>
/// Two panel values, CharacterInventory and ModifyItem, numbered 0 and 1.
/// </summary>
public enum InventoryItemPanel
{
    CharacterInventory,
    ModifyItem
}
