/*
 * Manages the village: a fixed row of building slots, a purchase list with one panel and price
 * incrementor per constructible building type, and the buildings and detail panels built into
 * slots. Init builds that UI once. ConstructBuilding places a building into whichever slot
 * currentPurchaseBuildingSlotIndex names, so the slot must be set first, as LoadBuildings does.
 * BuildingLocations (slot to type) and BuildingCounts hold the state that construction,
 * DestroyBuilding, LoadBuildings and Prestige read and update, and Prestige clears it back to an
 * empty village.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingManager : MonoBehaviour
{

    /// <summary>
    /// This counts village slots, not building types; the types come from BuildingData.Count.
    /// </summary>
    public static int NUM_BUILDINGS = 9;
    
    public Dropdown CraftingSpendValues;
    public List<int> SpendValues;

    /// <summary>
    /// Holds one incrementor per constructible type; types in CannotConstructBuildings have none.
    /// </summary>
    public Dictionary<BuildingType, Incrementor> IncrementorDict = new Dictionary<BuildingType, Incrementor>();
    /// <summary>
    /// Incrementors found under Content/Train in constructed panels; UpdatePrices refreshes them,
    /// and they are removed when their building is destroyed.
    /// </summary>
    public List<Incrementor> TrainBuildingIncrementorList = new List<Incrementor>();
    public List<PurchaseBuildingButton> PurchaseButtons = new List<PurchaseBuildingButton>();

    /// <summary>
    /// Maps slot index to building type; LoadBuildings rebuilds the village from this map.
    /// </summary>
    public Dictionary<int, BuildingType> BuildingLocations = new Dictionary<int, BuildingType>();
    public List<BuildingType> CannotConstructBuildings = new List<BuildingType>();
    /// <summary>
    /// Has an entry for every BuildingData index, including types that cannot be constructed, so
    /// ConstructBuilding can increment without a check.
    /// </summary>
    public Dictionary<BuildingType, int> BuildingCounts = new Dictionary<BuildingType, int>();
    public Dictionary<BuildingType, GameObject> PurchasePanels = new Dictionary<BuildingType, GameObject>();
    /// <summary>
    /// Holds each constructed building and its panel, so Prestige can destroy both.
    /// </summary>
    public List<GameObject> ConstructedObjects = new List<GameObject>();
    
    /// <summary>
    /// The slot that the next ConstructBuilding call fills.
    /// </summary>
    public int currentPurchaseBuildingSlotIndex;

    public Transform MainVillagePanel;
    public Transform PurchaseBuildingPanel;
    public Transform VillageSlotParent;
    public Transform VillagePanelParent;
    public GameObject VillageSlotPrefab;
    public List<BuildingData> BuildingData;
    public GameObject[] ConstructedBuildings;
    public Transform MainMenuButtonsWrap;
    
    /// <summary>
    /// Exit Building Variables
    /// </summary>
    public Transform ExitPanelTransform;
    public HidePanelButton ExitButton;

    private bool isInit = false;
    // Update is called once per frame
    void Update()
    {

    }
    
    

    public void Init()
    {
        // Repeat calls return early, so slots and panels are created only once.
        if (isInit)
            return;
        
        for (int i = 0; i < NUM_BUILDINGS; i++)
        {
            // Each slot's Button opens the purchase panel and re-enables the main menu buttons.
            GameObject villageSlot = Instantiate(VillageSlotPrefab);
            villageSlot.transform.SetParent(VillageSlotParent, false);
            GameObject button = villageSlot.transform.Find("Button").gameObject;
            button.GetComponent<TogglePanelButton>().Panel = PurchaseBuildingPanel;
            button.GetComponent<EnablePanelButton>().Panel = MainMenuButtonsWrap;
        }

        ConstructedBuildings = new GameObject[NUM_BUILDINGS];

        var panelListTransform = PurchaseBuildingPanel.transform.Find("Scroll View/Viewport/Content/List");
        for (int i = 0; i < BuildingData.Count; i++)
        {
            // The enum value is taken from the list position, so BuildingData must be ordered like
            // BuildingType.
            BuildingType type = (BuildingType) i;
            BuildingCounts.Add(type, 0);
            if (CannotConstructBuildings.Contains(type))
                continue;
            // Non-constructible types stop before this point and get no purchase panel or
            // incrementor.
            GameObject panel = Instantiate(BuildingData[i].incrementorPrefab);
            PurchasePanels.Add(type, panel);
            panel.transform.SetParent(panelListTransform, false);
            var button = panel.transform.Find("PurchaseButton");
            button.GetComponent<ShowPanelButton>().Panel = MainVillagePanel;
            PurchaseBuildingButton purchaseButton = button.GetComponent<PurchaseBuildingButton>();
            purchaseButton.GetComponent<EnablePanelButton>().Panel = MainMenuButtonsWrap;
            purchaseButton.buildingType = type;
            PurchaseButtons.Add(purchaseButton);
            string limitPrefix = "";
            // A limit of 0 or less means unlimited and leaves the limit label empty.
            if (BuildingData[i].limit > 0)
            {
                limitPrefix = string.Format("{0}: {1}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("limit")), BuildingData[i].limit);
            }
            
            panel.transform.Find("Limit").GetComponent<TextMeshProUGUI>().text = limitPrefix;
            
            var pricePanel = panel.transform.Find("Price");
            Incrementor incrementor = panel.GetComponent<Incrementor>();
            button.GetComponent<IncrementorButton>().incrementor = incrementor;
            incrementor.baseData = BuildingData[i].incrementor;
            incrementor.Init(incrementor.baseData);
            incrementor.PriceContainer = pricePanel;
            IncrementorDict.Add(type, incrementor);
        }

        isInit = true;
    }

    public void Prestige()
    {
        // Destroys every tracked building and panel, skipping any already destroyed, then starts a
        // fresh slot array of the same size.
        for (var i = ConstructedObjects.Count-1; i >= 0; i--)
        {
            if(ConstructedObjects[i] != null)
                Destroy(ConstructedObjects[i]);
        }
        ConstructedObjects.Clear();
        
        ConstructedBuildings = new GameObject[ConstructedBuildings.Length];
        
        for (int i = 0; i < VillageSlotParent.childCount; i++)
        {
            var child = VillageSlotParent.GetChild(i);
            GameObject button = child.Find("Button").gameObject;
            button.SetActive(true);
        }

        BuildingLocations.Clear();
        
        TrainBuildingIncrementorList.Clear();
        
        foreach (BuildingType bt in PurchasePanels.Keys)
        {
            PurchasePanels[bt].SetActive(true);
        }

        // Iterates over a copy of the keys, because assigning to a Dictionary while enumerating
        // its keys throws.
        foreach (BuildingType type in new List<BuildingType>(BuildingCounts.Keys))
        {
            BuildingCounts[type] = 0;
        }

        foreach (BuildingType type in IncrementorDict.Keys)
        {
            if (IncrementorDict.ContainsKey(type))
            {
                var inc = IncrementorDict[type];
                if (inc != null)
                {
                    // Resets each purchase price to level 0 and redraws it.
                    inc.data.currentLevel = 0;
                    inc.data.UpdatePrice();
                    inc.UpdatePrices();
                }
            } 
        }
        
    }

    public void LoadBuildings()
    {
        if (!isInit)
        {
            Init();
        }

        if (BuildingLocations.Count <= 0) return;
        
        // Each saved slot is selected and rebuilt; ConstructBuilding finds the slot already in
        // BuildingLocations and does not add it, so the map does not change during this loop.
        foreach (var pair in BuildingLocations)
        {
            BuildingType buildingType = pair.Value;
            SetCurrentBuildingSlot(pair.Key);
            ConstructBuilding(buildingType);
        }
    }

    public void SetCurrentBuildingSlot(int index)
    {
        currentPurchaseBuildingSlotIndex = index;
    }

    public void UpdatePrices()
    {
        foreach (BuildingType type in IncrementorDict.Keys)
        {
            var inc = IncrementorDict[type];
            if (inc != null)
            {
                inc.data.UpdatePrice();
                inc.UpdatePrices();
                // The purchase button is usable only when the current level's price can be paid.
                inc.gameObject.transform.Find("PurchaseButton").GetComponent<Button>().interactable = ApplicationManager.instance.gameManager.resourceManager.CanAfford(inc.data.priceData, inc.data.currentLevel);
            }
        }
        foreach (var train in TrainBuildingIncrementorList)
        {
            if (train.data != null)
            {
                train.data.UpdatePrice();
                train.UpdatePrices();
            }
        }
    }

    public void ConstructBuilding(BuildingType buildingType)
    {
        // Records the type in progressManager.built once, however many of it are built.
        if (!ApplicationManager.instance.gameManager.progressManager.built.Contains(buildingType))
        {
            ApplicationManager.instance.gameManager.progressManager.built.Add(buildingType);
        }
        BuildingCounts[buildingType] += 1;
        // With a limit, the purchase panel hides once the count reaches it: limit 1 hides it after
        // the first build.
        if (BuildingData[(int)buildingType].limit > 0)
        {
            if (PurchasePanels.ContainsKey(buildingType) && BuildingData[(int) buildingType].limit <= BuildingCounts[buildingType])
            {
                PurchasePanels[buildingType].SetActive(false);
            }
        }

        // An Alchemist turns on the health potion, mana potion and time abilities in the UI.
        if (buildingType == BuildingType.Alchemist)
        {
            ApplicationManager.instance.gameManager.uiManager.HealthPotionAbility.gameObject.SetActive(true);
            ApplicationManager.instance.gameManager.uiManager.ManaPotionAbility.gameObject.SetActive(true);
            ApplicationManager.instance.gameManager.uiManager.TimeAbility.gameObject.SetActive(true);
        }
        GameObject constructedBuilding = Instantiate(BuildingData[(int)buildingType].prefab);
        Transform buildingParent = VillageSlotParent.GetChild(currentPurchaseBuildingSlotIndex);
        // The slot's child 0 is hidden while a building stands, and the building is parented after
        // it as child 1; DestroyBuilding relies on that order.
        buildingParent.GetChild(0).gameObject.SetActive(false);
        constructedBuilding.transform.SetParent(buildingParent, false);
        ConstructedBuildings[currentPurchaseBuildingSlotIndex] = constructedBuilding;
        // Building Panel
        GameObject constructedPanel = Instantiate(BuildingData[(int)buildingType].panelPrefab);
        ConstructedObjects.Add(constructedBuilding);
        ConstructedObjects.Add(constructedPanel);
        constructedPanel.transform.SetParent(VillagePanelParent, false);
        // As the last sibling, the panel draws above the earlier panels under VillagePanelParent.
        constructedPanel.transform.SetAsLastSibling();
        var train = constructedPanel.transform.Find("Content/Train");
        if (train != null)
        {
            var incrementor = train.GetComponent<Incrementor>();
            if (incrementor != null)
            {
                // Registered so that UpdatePrices refreshes it along with the purchase
                // incrementors.
                TrainBuildingIncrementorList.Add(incrementor);
            }
        }
        // Each panel prefab must have an Exit Building button at this path, or gameObject is read
        // from a null Find result.
        GameObject exitButton = constructedPanel.transform.Find("Content/Main/Buttons/Exit Building").gameObject;
        EnablePanelButton enablePanelButton = exitButton.AddComponent<EnablePanelButton>();
        enablePanelButton.Panel = MainMenuButtonsWrap;
        
        // The panel keeps its building's slot and type on its BuildingReference.
        BuildingReference buildingReference = constructedPanel.GetComponent<BuildingReference>();
        buildingReference.location = currentPurchaseBuildingSlotIndex;
        buildingReference.type = buildingType;
        
        var salvage = constructedPanel.transform.Find("Content/Main/Salvage/Buttons/SalvageSubmit");
        if (salvage != null)
        {
            var salvageSubmit = salvage.gameObject.AddComponent<EnablePanelButton>();
            salvageSubmit.Panel = MainMenuButtonsWrap;
        }

        // BuiltStructure fires for every type except HuntingLodge.
        if (buildingType != BuildingType.HuntingLodge)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.BuiltStructure);
        }
        //Makes Button active
        constructedBuilding.GetComponent<TogglePanelButton>().Panel = constructedPanel.transform;
        constructedBuilding.GetComponent<EnablePanelButton>().Panel = MainMenuButtonsWrap;

        // During LoadBuildings the slot is already present, so it is not added again.
        if (!BuildingLocations.ContainsKey(currentPurchaseBuildingSlotIndex))
        {
            BuildingLocations.Add(currentPurchaseBuildingSlotIndex, buildingType);
        }
    }

    public void OnConstructedBuilding(LogEventResponse result)
    {
        // Reads the built type from the response's Building data; the slot is whatever
        // currentPurchaseBuildingSlotIndex holds at that moment.
        var response = result.ScriptData.GetGSData("Building");
        ConstructBuilding((BuildingType)response.GetInt("BuildingType"));
    }

    public void DestroyBuilding(int location, GameObject panel)
    {
        // Slots not in BuildingLocations are ignored.
        if (BuildingLocations.ContainsKey(location))
        {
            panel.SetActive(false);
            BuildingType bt = BuildingLocations[location];
            // Undoes ConstructBuilding: lowers the count, shows the purchase panel again and drops
            // the price incrementor one level.
            BuildingCounts[bt] -= 1;
            PurchasePanels[bt].SetActive(true);
            IncrementorDict[bt].DecrementLevel();
            
            Transform buildingParent = VillageSlotParent.GetChild(location);
            // Removes the building (child 1) and shows the slot's own child 0 again.
            Destroy(buildingParent.GetChild(1).gameObject);
            buildingParent.GetChild(0).gameObject.SetActive(true);

            var train = panel.transform.Find("Content/Train");
            if (train != null)
            {
                var incrementor = train.GetComponent<Incrementor>();
                
                if (incrementor != null)
                {
                    if (TrainBuildingIncrementorList.Contains(incrementor))
                    {
                        TrainBuildingIncrementorList.Remove(incrementor);
                    }
                }
            }
            BuildingLocations.Remove(location);
            Destroy(panel);
            // The server is told which slot and type were removed.
            ApplicationManager.instance.serverManager.DestroyBuilding(location, bt);
        }
    }
    
}
