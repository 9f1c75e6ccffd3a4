/*
 * Items fills UIManager and ItemManager references from the scene, building each screen in turn:
 * the character sheet's backpack, the found-items notice, then the workshop. It reuses the affix
 * prefab of the first equipment slot and one new highlight prefab for all three slot grids. Both
 * workshop grids and every modify button are given the same ItemDisplay and ItemSlotDisplay, and
 * each modify button gets its price data from GameContent with a price display under it. ItemSlots
 * and Modify build a slot grid and a priced button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The item screens: the backpack on the character sheet's Equipment tab (20 slots that pick an item for the item card's
// equip, unequip and salvage buttons) with salvage-all, the found-items call to action, and the workshop opened from
// the village: crafting, the backpack and warehouse (20 slots each) with the transfer button, and the item card with the
// quality and property buttons and their prices.
public static partial class GameScene
{
    static void Items(Transform g, UIManager ui, ItemManager im)
    {
        // ui.SlotsPanel needs at least one child, whose InventoryItemButton supplies the affix
        // prefab.
        GameObject affix = ui.SlotsPanel.GetChild(0).GetComponent<InventoryItemButton>().AffixPrefab;
        GameObject highlight = SceneBuilder.Prefab("SlotHighlight");

        ui.BackpackPanel = At(ui.CharacterDetailWindow.transform, "Equipment/InventoryPanel/Content/Mule/Backpack");
        // The sheet's backpack uses the CharacterInventory item panel; the workshop grids below
        // use ModifyItem.
        ItemSlots(ui.BackpackPanel.transform, "ItemList", InventoryEquipmentPanel.InventorySource.Backpack, InventoryItemPanel.CharacterInventory, affix, highlight);
        Btn(ui.BackpackPanel.transform, "SalvageAll").gameObject.AddComponent<SalvageAllButton>();
        ResourceValue salvage = ResourceValue(ui.BackpackPanel.transform, "SalvageAll/Price");
        // SalvagePrice is put on the price display's own object and pointed at it.
        salvage.gameObject.AddComponent<SalvagePrice>().resourceValue = salvage;

        // "+N items" after a loot drop; a tap hides it and restarts the count.
        im.ItemsFoundCallToAction = Hidden(At(g, "ItemsFound"));
        im.ItemsFoundCallToActionText = Text(im.ItemsFoundCallToAction.transform, "Text");
        // With no path, the call to action itself is the button, and its HidePanelButton hides
        // that same object.
        Button found = Btn(im.ItemsFoundCallToAction.transform);
        found.onClick.AddPersistentListener(im.ResetNewItemCount);
        HidePanelButton hideFound = found.gameObject.AddComponent<HidePanelButton>();
        hideFound.Panel = found.transform;
        hideFound.deactivate = true;

        Transform shop = Hidden(At(g, "Workshop")).transform;
        TogglePanelButton open = Btn(ui.VillagePanel, "WorkshopButton").gameObject.AddComponent<TogglePanelButton>();
        open.Panel = shop;

        CraftItemButton craft = Btn(shop, "Craft/CraftButton").gameObject.AddComponent<CraftItemButton>();
        craft.CraftTier = Add<TMP_Dropdown>(shop, "Craft/Tier");
        // Option order sets the dropdown values: tier "1" is value 0, up to "4" at value 3.
        craft.CraftTier.AddOptions(new List<string> { "1", "2", "3", "4" });
        // The tier dropdown also carries CraftingPriceUpdate, which is given the craft price
        // display.
        craft.CraftTier.gameObject.AddComponent<CraftingPriceUpdate>().oreAmt = ResourceValue(shop, "Craft/Price");
        craft.CraftSlot = Add<TMP_Dropdown>(shop, "Craft/Slot");
        // Nine slot options, Head at value 0 through Weapon2 at value 8.
        craft.CraftSlot.AddOptions(new List<string> { "Head", "Cape", "Chest", "Glove", "Boot", "Amulet", "Ring", "Weapon1", "Weapon2" });
        craft.CraftMessage = Text(shop, "Craft/Message");

        ItemDisplay display = Add<ItemDisplay>(shop, "Item");
        // One affix prefab serves both the implicit and the other affix lines.
        display.AffixPrefab = display.AffixImplicitPrefab = affix;
        display.ItemNameText = Text(display.transform, "Name");
        display.ImplicitText = Text(display.transform, "Implicit");
        display.AffixListTransform = At(display.transform, "AffixList").transform;
        ItemSlotDisplay slot = Btn(display.transform, "Slot").gameObject.AddComponent<ItemSlotDisplay>();
        Add<Image>(slot.transform, "ItemIcon");
        Add<RawImage>(slot.transform, "itemQualityBackground");

        WarehouseTransferButton transfer = Btn(shop, "TransferButton").gameObject.AddComponent<WarehouseTransferButton>();
        transfer.BackpackPanel = ItemSlots(shop, "Backpack", InventoryEquipmentPanel.InventorySource.Backpack, InventoryItemPanel.ModifyItem, affix, highlight);
        // Backpack and warehouse both get the workshop's display and slot view in the loop below.
        transfer.WarehousePanel = ItemSlots(shop, "Warehouse", InventoryEquipmentPanel.InventorySource.Warehouse, InventoryItemPanel.ModifyItem, affix, highlight);
        foreach (InventoryEquipmentPanel panel in new[] { transfer.BackpackPanel, transfer.WarehousePanel })
        {
            panel.itemDisplay = display;
            panel.itemSlotDisplay = slot;
        }

        // The modify buttons read the item when their panel opens: "Select" (the backpack's SelectItemButton) opens it, "Close" closes it.
        Transform modify = Hidden(At(shop, "Modify")).transform;
        transfer.BackpackPanel.SelectItemButton = Btn(shop, "SelectButton");
        transfer.BackpackPanel.SelectItemButton.gameObject.AddComponent<EnablePanelButton>().Panel = modify;
        EnablePanelButton close = Btn(modify, "CloseButton").gameObject.AddComponent<EnablePanelButton>();
        close.Panel = modify;
        close.enable = false;
        // Each Modify call returns its button's "Price" display through price, which the next line
        // assigns before price is reused for the next button.
        ImproveItemQualityButton quality = Modify<ImproveItemQualityButton>(shop, "ImproveQuality", out ResourceValue price);
        (quality.slot, quality.display, quality.priceData, quality.resourceDisplay) = (slot, display, GameContent.QualityPrice, price);
        AddPropertyToItemButton add = Modify<AddPropertyToItemButton>(shop, "AddProperty", out price);
        (add.slot, add.display, add.orePriceData, add.gemPriceData, add.resourceDisplay) = (slot, display, GameContent.AddPropertyOrePrice, GameContent.AddPropertyGemPrice, price);
        RemovePropertyFromItemButton remove = Modify<RemovePropertyFromItemButton>(shop, "RemoveProperty", out price);
        (remove.slot, remove.display, remove.priceData, remove.resourceDisplay) = (slot, display, GameContent.RemovePropertyPrice, price);
        RemoveAllPropertiesFromItemButton removeAll = Modify<RemoveAllPropertiesFromItemButton>(shop, "RemoveAllProperties", out price);
        (removeAll.slot, removeAll.display, removeAll.priceData, removeAll.resourceDisplay) = (slot, display, GameContent.RemoveAllPropertiesPrice, price);
        RandomizeItemButton reroll = Modify<RandomizeItemButton>(shop, "Randomize", out price);
        (reroll.slot, reroll.display, reroll.priceData, reroll.resourceDisplay) = (slot, display, GameContent.RandomizePrice, price);
    }

    // A backpack or warehouse view: an InventoryEquipmentPanel over 20 slots (the Find paths InventoryItemButton reads) in "<path>/Slot<i>".
    static InventoryEquipmentPanel ItemSlots(Transform parent, string path, InventoryEquipmentPanel.InventorySource source, InventoryItemPanel kind, GameObject affix, GameObject highlight)
    {
        // The grid is "<parent>/<path>"; its 20 slots are Slot0 to Slot19, listed in that order,
        // each with ItemIcon, itemQualityBackground and SlotBG children.
        InventoryEquipmentPanel panel = At(parent, path).AddComponent<InventoryEquipmentPanel>();
        panel.source = source;
        panel.slotHighlightPrefab = highlight;
        panel.slots = new List<InventoryItemButton>();
        for (int i = 0; i < 20; i++)
        {
            InventoryItemButton slot = Btn(panel.transform, "Slot" + i).gameObject.AddComponent<InventoryItemButton>();
            Add<Image>(slot.transform, "ItemIcon");
            Add<RawImage>(slot.transform, "itemQualityBackground");
            Add<Image>(slot.transform, "SlotBG");
            slot.ItemPanel = kind;
            slot.equipmentPanel = panel;
            slot.AffixPrefab = affix;
            panel.slots.Add(slot);
        }
        return panel;
    }

    static T Modify<T>(Transform shop, string name, out ResourceValue price) where T : Component
    {
        // The button sits at "Modify/<name>" under the workshop, and its price display is its
        // "Price" child.
        T button = Btn(shop, "Modify/" + name).gameObject.AddComponent<T>();
        price = ResourceValue(button.transform, "Price");
        return button;
    }
}
