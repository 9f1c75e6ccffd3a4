/*
 * Lists either the backpack or the warehouse items, chosen by source, in a fixed set of slot
 * buttons, reloading on Start, on every enable and on each ReceivedItem event. Selecting a slot
 * raises SelectedEquipmentItem, records the item and slot, shows the item in the displays and
 * moves a shared highlight onto the slot. The select button and slot display are optional and
 * checked for null. Any SelectedEquipmentItem event clears the selection, and
 * WarehouseTransferButton reads it to decide what to move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryEquipmentPanel : MonoBehaviour
{
    public ItemData selectedItem;
    public Button SelectItemButton;
    public GameObject slotHighlightPrefab;
    public List<InventoryItemButton> slots;
    private GameObject slotHighlight;
    public InventoryItemButton selectedSlot;
    public ItemDisplay itemDisplay;
    public ItemSlotDisplay itemSlotDisplay;
    public InventorySource source;

        public enum InventorySource
        {
                Backpack,
                Warehouse
        }
    // Start is called before the first frame update
    void Start()
    {
                if (SelectItemButton != null)
                {
                        SelectItemButton.onClick.AddListener(SelectItem);
                        SelectItemButton.gameObject.SetActive(false);
                }
        slotHighlight = Instantiate(slotHighlightPrefab);
        slotHighlight.SetActive(false);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, SomeItemSelected);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedItem, LoadInventory);
        LoadInventory();
    }

        public void OnEnable()
        {
            // On the first enable this runs before Start, so the chosen item list must already be
            // available by then.
            LoadInventory();
        }

    public void LoadInventory()
    {
                List<ItemData> items = null;
                if(source == InventorySource.Backpack)
                    items = ApplicationManager.instance.gameManager.playerManager.InventoryItems;
                else
                    items = ApplicationManager.instance.gameManager.playerManager.WarehouseItems;
                
                int index = 0;
        // Items fill the slots in list order; slots past the item count are cleared, and items
        // past the slot count are not shown.
        foreach (InventoryItemButton slot in slots)
        {
            if (items.Count > index)
            {
                slot.SetItemData(items[index]);
            }
            else
            {
                slot.ClearData();
            }
            index++;
        }
    }

    public void SetSelectedItem(ItemData item, Transform slot)
    {
        // Raised first; this panel's own handler clears selectedItem, selectedSlot and the
        // highlight, and the following lines set them again.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem);
        selectedItem = item;
        itemDisplay.SetSelectedItem(item);
                if(itemSlotDisplay != null)
                    itemSlotDisplay.SetItemData(item);
                if(SelectItemButton != null)
                    SelectItemButton.gameObject.SetActive(true);
        slotHighlight.SetActive(true);
        slotHighlight.transform.SetParent(slot, false);
        // The passed slot must carry an InventoryItemButton, or selectedSlot is left null.
        selectedSlot = slot.gameObject.GetComponent<InventoryItemButton>();
    }

    public void SelectItem()
    {
                if (SelectItemButton != null)
                {
                        SelectItemButton.gameObject.SetActive(false);
                }
    }

    void SomeItemSelected()
    {
        slotHighlight.SetActive(false);
                if (SelectItemButton != null)
                {
                        SelectItemButton.gameObject.SetActive(false);
                }
        // Clearing both fields lets WarehouseTransferButton tell which panel holds the current
        // selection.
        selectedItem = null;
                selectedSlot = null;
    }
}
