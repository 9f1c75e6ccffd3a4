/*
 * Equips the item from the selected inventory slot onto the character currently shown, through one
 * or two server calls. If the target slot is free the item moves straight in. Otherwise the
 * equipped item first goes back to the mule, and then the new item moves in. The character's
 * inventoryItemHold and equippedItemHold carry the items across the asynchronous callbacks, and
 * every ending path clears them. StartedItemSwap and CompletedItemSwap bracket the exchange, so
 * buttons listening for them stay disabled until the server has answered.
 */
using UnityEngine;

using UnityEngine.Events;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;



using GameSparks.Api.Responses;



public class EquipItemButton : MonoBehaviour

{

	private Button btn;

	public ItemData itemData;

	/// <summary>
	/// Inventory slot holding the item being equipped; it is emptied once the server confirms the
	/// item left it.
	/// </summary>
	public InventoryItemButton selectedButton;

	/// <summary>
	/// Captured on click so the server callbacks keep acting on that character.
	/// </summary>
	private Character character;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);



	//Listeners

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);

	}



	void StartedSwap()

	{

		btn.interactable = false;

	}



	void CompletedSwap()

	{

		btn.interactable = true;

	}

	

	void Clicked()

	{

		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

		if (character.CanEquipItem(itemData) == false) return;



		// A pending inventoryItemHold means an earlier equip is still waiting on the server, so
		// this click is ignored instead of starting an overlapping swap.
		if (character.inventoryItemHold != null) return;



		// Raised before any server call so listening buttons lock until a callback raises
		// CompletedItemSwap.
		ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedItemSwap,null);

		bool equipSlotEmpty = character.isSlotEmpty(itemData.slot);

		int isRing2 = 0;



		// A full Ring1 slot falls back to Ring2: with Ring1 full and Ring2 empty, equipSlotEmpty
		// becomes true and isRing2 becomes 1, so the ring goes straight into Ring2 with no swap.
		if (!equipSlotEmpty)

		{

			if (itemData.slot == ItemSlot.Ring1)

			{

				equipSlotEmpty = character.isSlotEmpty(ItemSlot.Ring2);

				isRing2 = 1;

			}

		}

		

		// Set before the request because OnMovedItem and SwappingItemStep2 read the moving item
		// from here.
		character.inventoryItemHold = itemData;



		if (equipSlotEmpty)

		{

			ApplicationManager.instance.serverManager.MoveItemFromMuleToCharacter(new ServerManager.MoveItemRequest(){

				isSwap = 0,

				isRing2 = isRing2,

				itemId = itemData.itemId,

				characterId = character.characterData.characterId,

				itemInstanceId = itemData.itemInstanceId

			}, OnMovedItem);

			return;

		}



		// Swap path. When both ring slots are full, the item's own slot is used, so a Ring1 ring
		// replaces the ring in Ring1.
		ItemData equippedItem = character.EquippedItems[itemData.slot];



		character.equippedItemHold = equippedItem;

		ApplicationManager.instance.serverManager.MoveItemFromCharacterToMule(new ServerManager.MoveItemRequest(){

			isSwap = 1,

			isRing2 = 0,

			itemId = equippedItem.itemId,

			characterId = character.characterData.characterId,

			itemInstanceId = equippedItem.itemInstanceId

		}, SwappingItemStep1);

	}



	void OnMovedItem(LogEventResponse result)

	{

		// The slot and the character change only on success, but the completion event and the hold
		// reset run either way so the UI always unlocks.
		if (result.ScriptData.GetBoolean("WasSuccessful") == true)

		{

			selectedButton.ClearItem();

			character.OnMovedItemToCharacter(character.inventoryItemHold);

		}



		ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap,null);



		character.equippedItemHold = null;

		character.inventoryItemHold = null;

	}



	public void SwappingItemStep1(LogEventResponse result)

	{

		// The second move starts only if the first succeeded and an item is still held; otherwise
		// the swap ends here with both holds cleared.
		if (result.ScriptData.GetBoolean("WasSuccessful") == true && character != null && character.inventoryItemHold != null)

		{

			selectedButton.ClearItem();

			character.OnMovedItemToMule(result, character.equippedItemHold);

			ApplicationManager.instance.serverManager.MoveItemFromMuleToCharacter(new ServerManager.MoveItemRequest(){

				isSwap = 0,

				isRing2 = 0,

				itemId = character.inventoryItemHold.itemId,

				characterId = character.characterData.characterId,

				itemInstanceId = character.inventoryItemHold.itemInstanceId

			}, SwappingItemStep2);

			// The equipped item has been handed to OnMovedItemToMule, while inventoryItemHold
			// stays set for SwappingItemStep2.
			character.equippedItemHold = null;



		} else

		{

			ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap,null);

			character.equippedItemHold = null;

			character.inventoryItemHold = null;

		}

	}



	public void SwappingItemStep2(LogEventResponse result)

	{

		if (result.ScriptData.GetBoolean("WasSuccessful") == true && character != null)

		{

			character.OnMovedItemToCharacter(character.inventoryItemHold);

		}



		// The holds are cleared and completion is raised whether or not the final move succeeded.
		character.equippedItemHold = null;

		character.inventoryItemHold = null;

		ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap,null);

	}

}
