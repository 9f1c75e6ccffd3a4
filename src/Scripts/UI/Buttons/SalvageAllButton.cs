/*
 * Salvages every inventory item with a click sound, then clears the selected item slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageAllButton : MonoBehaviour
{
    Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.playerManager.SalvageAllInventory();
        // Clears the selection after salvaging, so the UI does not keep pointing at a salvaged
        // item.
        ApplicationManager.instance.gameManager.uiManager.SetSelectedItemSlot(null);
        
    }
}
