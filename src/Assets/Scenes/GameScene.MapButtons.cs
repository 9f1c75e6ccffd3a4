using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The map's buttons: the Map button shows and hides the map (hiding it fires ClosedMap), the progress toggle sets
// RouteManager.SetProgressMode (advance or replay), the Map button's marker; the cave event tiles; and the village's
// portal: an upgradable PortalManager listing a waypoint (TravelButton) per 10 levels.
public static partial class GameScene
{
    static void MapButtons(Transform g, LocationManager lm, RouteManager route, UIManager ui)
    {
        // The map panel is the parent of TerrainButtonWrapper, which must be set before this runs.
        Transform map = lm.TerrainButtonWrapper.parent;
        TogglePanelButton mapButton = ui.MapButton.gameObject.AddComponent<TogglePanelButton>();
        mapButton.Panel = map;
        mapButton.TriggerOnDisable = ListenerName.ClosedMap;
        Add<Image>(ui.MapButton.transform, "Marker").gameObject.AddComponent<MapButtonMarker>();
        Toggle progress = Add<Toggle>(map, "ProgressMode");
        // Set before the listener is added, so this default does not call SetProgressMode.
        progress.isOn = true;
        progress.onValueChanged.AddPersistentListener(route.SetProgressMode);
        // Adds GameContent.Cave to the event locations, for the cave tiles.
        lm.BaseEventLocationDataList.Add(GameContent.Cave);

        At(ui.VillagePanel, "Content/VillagePanel");
        Btn(ui.VillagePanel, "PortalButton").gameObject.AddComponent<ShowPanelButton>().Panel = Hidden(At(ui.VillagePanel, "Portal")).transform;
        // Finds the Portal object just made by At above.
        PortalManager portal = ui.VillagePanel.Find("Portal").gameObject.AddComponent<PortalManager>();
        portal.baseData = GameContent.PortalUpgrade;
        portal.upgradeType = UpgradeType.Portal;
        portal.ListItems = new List<GameObject>();
        portal.PriceContainer = At(portal.transform, "Price").transform;
        IncrementorButton upgrade = Btn(portal.transform, "UpgradeButton").gameObject.AddComponent<IncrementorButton>();
        // The upgrade button acts on the portal as its incrementor.
        upgrade.incrementor = portal;
        HidePanelButton close = Btn(portal.transform, "CloseButton").gameObject.AddComponent<HidePanelButton>();
        close.Panel = portal.transform;
        close.deactivate = true;
        portal.portalListItemPrefab = SceneBuilder.Prefab("Waypoint");
        TravelButton travel = Btn(portal.portalListItemPrefab.transform, "Completed/TravelBtn").gameObject.AddComponent<TravelButton>();
        travel.levelText = Text(travel.transform, "Text");
    }
}
