/*
 * Salvages one item and clears the selected inventory button. The button is disabled between the
 * item-swap started and completed events.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageItemButton : MonoBehaviour
{
    Button btn;
    public Character character;
    public ItemData itemData;
    public InventoryItemButton selectedButton;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        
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
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // The selected button is cleared even when there is no item to salvage.
        selectedButton.ClearItem();
        if (itemData != null)
        {
            ApplicationManager.instance.gameManager.playerManager.SalvageItem(itemData);
            // Selected is called only after a salvage happens.
            selectedButton.Selected();
        }
    }
}
