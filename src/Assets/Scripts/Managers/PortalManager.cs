/*
 * An upgradeable incrementor that lists portal destinations. It takes its level from the stored
 * upgrade levels, and UpdatePortal rebuilds the list both on Start and after each increment
 * through doIncrementAction. Upgrading requires the base cost check plus reaching the next
 * checkpoint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PortalManager : Incrementor
{
    public GameObject portalListItemPrefab;
    public List<GameObject> ListItems;
    public Button TravelBtn;

    private int currentHighestLevel;
    // Start is called before the first frame update
    void Start()
    {
        isUpgrade = true;
        Debug.Log("Portal level: " + ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType]);
        SetLevel(ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType]);
        doIncrementAction = UpdatePortal;

        UpdatePortal();
    }

    public void UpdatePortal()
    {
        Debug.Log("Updating Portal");
        
        for (int i = ListItems.Count - 1; i >= 0; i--) {
            Destroy(ListItems[i]);
        }

        ListItems.Clear();

        int currentWaypoint = ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType] * ApplicationManager.instance.gameManager.routeManager.checkPointDistance;
        // With upgrade level 2 and checkPointDistance 10, the entries are 20, 10 and 1. Waypoint 0
        // is shown as level 1, then set back to 0 so that the next subtraction ends the loop.
        while (currentWaypoint >= 0) {
            if (currentWaypoint == 0) {
                currentWaypoint = 1;
            }

            GameObject newListItem = Instantiate(portalListItemPrefab, transform);
            ListItems.Add(newListItem);

            TravelButton tb = newListItem.transform.Find("Completed/TravelBtn").GetComponent<TravelButton>();
            tb.SetLevel(currentWaypoint);

            if (currentWaypoint == 1) {
                currentWaypoint = 0;
            }
            currentWaypoint -= ApplicationManager.instance.gameManager.routeManager.checkPointDistance;

        }

    }

    public override bool CanAfford()
    {
        if (!base.CanAfford()) return false;

        // The next level is allowed only once its checkpoint, for example (2+1)*10 = 30, has been
        // reached.
        int lvl = (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType] +1) * ApplicationManager.instance.gameManager.routeManager.checkPointDistance;

        return (lvl <= ApplicationManager.instance.gameManager.locationManager.highestLevelReached);
    }


}
