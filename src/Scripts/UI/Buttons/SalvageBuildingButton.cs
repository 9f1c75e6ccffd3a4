/*
 * Destroys the building shown by a panel. Its location comes from the BuildingReference on
 * MainBuildingPanel, read once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageBuildingButton : MonoBehaviour
{
    public Button btn;
    public Transform MainBuildingPanel;
    public BuildingReference buildingReference;
    

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // This overwrites any inspector-assigned reference; the panel must carry a
        // BuildingReference.
        buildingReference = MainBuildingPanel.GetComponent<BuildingReference>();
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.buildingManager.DestroyBuilding(buildingReference.location, MainBuildingPanel.gameObject);
    }
}
