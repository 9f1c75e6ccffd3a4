/*
 * Shows the inventory's salvage value in Ore each time the object is enabled, and sets it to 0
 * when the SalvageAllInventory event fires. The event subscription is made once, in Awake.
 */
using UnityEngine;

public class SalvagePrice : MonoBehaviour {
    public ResourceValue resourceValue;
    
    private void Awake() {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SalvageAllInventory, ResetZero);
    }

    void OnEnable() {
        int price = ApplicationManager.instance.gameManager.playerManager.GetSalvageInventoryPrice();

        resourceValue.SetResource(ResourceType.Ore, price);
    }

    void ResetZero() {
        resourceValue.SetResource(ResourceType.Ore, 0);
    }
}
