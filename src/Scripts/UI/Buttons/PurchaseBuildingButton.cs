/*
 * Starts buying a building. A cottage opens character creation instead of contacting the server;
 * any other type sends a construct request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseBuildingButton : MonoBehaviour
{
    Button btn;
    public BuildingType buildingType;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if (buildingType == BuildingType.Cottage)
        {
            // The cottage path needs an IncrementorButton on the same object; its incrementor
            // becomes the current character incrementor.
            IncrementorButton purchase = GetComponent<IncrementorButton>();
            ApplicationManager.instance.gameManager.playerManager.currentCharacterIncrementor = purchase.incrementor;
            ApplicationManager.instance.gameManager.uiManager.ShowCharacterCreateScreen();
        } else
        {
            // The request carries the enum name, its numeric value and the slot chosen in the
            // building manager; OnConstructedBuilding receives the reply.
            ApplicationManager.instance.serverManager.ConstructBuilding(new ConstructBuildingRequest() { Name = buildingType.ToString(), BuildingType = (int)buildingType, SlotIndex = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex }, ApplicationManager.instance.gameManager.buildingManager.OnConstructedBuilding);
        }
        
    }
}

/// <summary>
/// Plain data sent to the server manager to construct a building in a slot.
/// </summary>
public class ConstructBuildingRequest
{
    public string Name;
    public int BuildingType;
    public int SlotIndex;
}
