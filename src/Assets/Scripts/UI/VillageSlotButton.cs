/*
 * On click, selects a village building slot, plays a blip and has the building manager refresh its
 * prices.
 */
using UnityEngine;
using UnityEngine.UI;

public class VillageSlotButton : MonoBehaviour
{
    private Transform parentSlot;
    private Button btn;
    private int slotIndex;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        parentSlot = transform.parent;
        // The slot index is the parent's position among its siblings, read once at Start, so later
        // reordering is not picked up.
        slotIndex = parentSlot.GetSiblingIndex();
    }

    private void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        
            ApplicationManager.instance.gameManager.buildingManager.SetCurrentBuildingSlot(slotIndex);
            ApplicationManager.instance.gameManager.buildingManager.UpdatePrices();
        
    }
}
