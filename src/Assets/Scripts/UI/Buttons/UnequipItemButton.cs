/*
 * Moves an equipped item back to the mule through a server call. The character's equippedItemHold
 * acts as a lock for the whole round trip. The StartedItemSwap and CompletedItemSwap events
 * disable and re-enable this button while any swap is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class UnequipItemButton : MonoBehaviour
{
    private Button btn;
    private Character character;
    public ItemData itemData;

    public InventoryItemButton selectedButton;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
    }

    /// <summary>
    /// Removes the listeners so the manager holds no delegates to a destroyed button.
    /// </summary>
    private void OnDestroy()
    {
        ApplicationManager.instance.listenerManager.StopListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StopListening(ListenerName.CompletedItemSwap, CompletedSwap);
    }

    private void StartedSwap()
    {
        btn.interactable = false;
    }

    private void CompletedSwap()
    {
        btn.interactable = true;
    }

    private void Clicked()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        // A removal is already pending for this character, so a second one is refused.
        if(character.equippedItemHold != null)
        {
            return;
        }

        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // Holding the item lets the callback pass it on after the asynchronous server reply.
        character.equippedItemHold = itemData;
        character.RemoveEquippedItem(itemData, selectedButton.equippedSlot, OnMovedItemToMule);
    }

    public void OnMovedItemToMule(LogEventResponse result)
    {
        // The slot is cleared and the character updated only when the server reports
        // WasSuccessful.
        if (result.ScriptData.GetBoolean("WasSuccessful").Value)
        {
            selectedButton.ClearItem();
            character.OnMovedItemToMule(result, character.equippedItemHold);
        }

        // Runs whether or not the move worked, releasing the lock and re-enabling swap buttons.
        character.equippedItemHold = null;
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
    }
}
