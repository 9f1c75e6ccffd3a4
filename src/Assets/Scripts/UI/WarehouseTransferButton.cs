/*
 * Moves the selected item between backpack and warehouse through GameSparks server calls. A click
 * sends the backpack selection to the warehouse, or, when the backpack has none, the warehouse
 * selection to the backpack. The item is kept in transferItemHold until the server answers. When
 * the response's WasSuccessful flag is true, the callback clears the source slot, moves the item
 * between the player manager's lists and reloads both panels; otherwise local state is left as it
 * was.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;

public class WarehouseTransferButton : MonoBehaviour
{
        private Button btn;
        public InventoryEquipmentPanel WarehousePanel;
        public InventoryEquipmentPanel BackpackPanel;
        public ItemData transferItemHold;

        // Start is called before the first frame update
        void Start()
        {
                btn = GetComponent<Button>();
                btn.onClick.AddListener(Clicked);
        }

        private void Clicked()
        {
                // The backpack selection wins when both panels hold one.
                if (BackpackPanel.selectedItem != null)
                {
                        MoveItemToWarehouse(BackpackPanel.selectedItem);
                }
                else if (WarehousePanel.selectedItem != null)
                {
                        MoveItemToMule(WarehousePanel.selectedItem);
                }
        }

        public void MoveItemToWarehouse(ItemData item)
        {
                // Kept because the callback receives only the server response, not the item.
                transferItemHold = item;
                ApplicationManager.instance.serverManager.MoveItemFromMuleToWarehouse(new ServerManager.MoveItemRequest { itemInstanceId = item.itemInstanceId }, OnMovedItemToWarehouse);
        }

        public void OnMovedItemToWarehouse(LogEventResponse result)
        {
                if(result.ScriptData.GetBoolean("WasSuccessful").Value)
                {
                        BackpackPanel.selectedSlot.ClearItem();
                        // Removed from the backpack list before being added to the warehouse list;
                        // the reloads below redraw both panels from the updated lists.
                        ApplicationManager.instance.gameManager.playerManager.InventoryItems.Remove(transferItemHold);
                        ApplicationManager.instance.gameManager.playerManager.AddItemToWarehouse(transferItemHold, WarehousePanel.slots, true);
                        BackpackPanel.LoadInventory();
                        WarehousePanel.LoadInventory();
                        transferItemHold = null;
                }
                
        }

        public void MoveItemToMule(ItemData item)
        {
                transferItemHold = item;
                ApplicationManager.instance.serverManager.MoveItemFromWarehouseToMule(new ServerManager.MoveItemRequest { itemInstanceId = item.itemInstanceId }, OnMovedItemToMule);
        }

        public void OnMovedItemToMule(LogEventResponse result)
        {
                if(result.ScriptData.GetBoolean("WasSuccessful").Value)
                {
                        WarehousePanel.selectedSlot.ClearItem();
                        // In this direction the item is added to the backpack before it is removed
                        // from the warehouse list.
                        ApplicationManager.instance.gameManager.playerManager.AddItemToMule(transferItemHold, BackpackPanel.slots, true);
                        ApplicationManager.instance.gameManager.playerManager.WarehouseItems.Remove(transferItemHold);
                        BackpackPanel.LoadInventory();
                        WarehousePanel.LoadInventory();
                        transferItemHold = null;
                }
        }
}
