/*
 * Holds the player's party of characters, the backpack, warehouse and known-ability lists, and
 * party-wide timed buffs, and moves the party between adventuring, paused and retreated. Start
 * lays out five party slot positions and subscribes to application events; those events drive
 * music and pausing or resuming the adventure when a modal opens or closes. A new character is
 * saved through the server manager in AddNewCharacter and joins the party only when
 * OnCreatedCharacter calls AddCharacter. Update retreats when every character is resting, and
 * ticks the party modifiers while adventuring. Promote, demote and dismiss treat each character's
 * fightIndex as its position in playerState.characters and keep the two in step.
 */
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// None is -1 and the rest count up from Luck at 0, so each real attribute's value is its index in
/// attributeLevels. AddNewCharacter sizes that array by the number of enum values, which counts
/// None, so the array has one slot more than there are real attributes.
/// </summary>
public enum CharacterAttribute
{
	None = -1,
    Luck = 0,
    Barter,
    Bravery,
    Intelligence,
    Conservation,
    Dexterity,
    Constitution,
    Strength,
    Endurance,
    Agility,
    Wisdom
}

/// <summary>
/// One timed party effect. DoPartyBuffs ticks its behaviour every frame while adventuring and drops
/// the modifier once the behaviour reports complete. While a BUFF modifier runs, it contributes
/// buffAmt to ActiveBuffs under buffStat.
/// </summary>
[System.Serializable]
public class PartyModifier {
    public PartyModifierType type;
    public PartyBuff buffStat;
    public float buffAmt;
    public TimedState behaviour;

    /// <summary>
    /// A null behaviour is skipped here, but DoPartyBuffs reads behaviour.isComplete straight after
    /// this call, so modifiers added to the party need a behaviour.
    /// </summary>
    public void DoBehaviour() {
        if (behaviour != null) {
            behaviour.Behave();
        }
    }
}

/// <summary>
/// Display data for one buff type, set up in PartyBuffList. Awake turns each entry into a
/// dictionary entry and a BuffTimer icon.
/// </summary>
[System.Serializable]
public class PartyBuffData {
    public PartyBuff buffType;
    public string description;
    public Sprite sprite;
}

public class PlayerManager : MonoBehaviour
{


    /// <summary>
    /// AddItemToMule caps the backpack at 20 entries. The salvage methods price every entry in this
    /// list.
    /// </summary>
    public List<ItemData> InventoryItems = new List<ItemData>();
    public List<ItemData> WarehouseItems = new List<ItemData>();
    public List<AbilityData> KnownAbilities = new List<AbilityData>();

    public int level;

    public Transform playerContainer;

    public Transform BackpackItemList;
    public Transform WarehouseItemList;
    public Transform KnownSpellsItemList;


    /// <summary>
    /// Keyed by party slot 0 to 4 and filled in Start.
    /// </summary>
    public Dictionary<int, Vector2> PartyPlacementPositions = new Dictionary<int, Vector2>();
    public GameObject CharacterPrefab;

    /// <summary>
    /// Holds the party's characters and its state list. ClearCharacters replaces it with a fresh
    /// instance, and stateContext is given it to run.
    /// </summary>
    PlayerState playerState;
    public StateContext stateContext;

    /// <summary>
    /// Set by the first AddCharacter and cleared by Prestige. Update checks for retreat only while
    /// this is true.
    /// </summary>
    public bool GameStarted;
    public bool adventuring;

    List<Button> muleItemButtons = new List<Button>();

    public GameObject InventorySlotPrefab;
    public GameObject AbilitySlotPrefab;

    public TabHighlight SelectedClass;

    public Transform AbilityButtonParent;

    /// <summary>
    /// Running party modifiers. DoPartyBuffs walks this list backwards so that finished entries can
    /// be removed inside the loop.
    /// </summary>
    public List<PartyModifier> stateModifiers = new List<PartyModifier>();
    /// <summary>
    /// Rebuilt from scratch every frame while adventuring. When several BUFF modifiers share a
    /// stat, the backward pass meets the most recently added one first, and only its amount is
    /// kept.
    /// </summary>
    public Dictionary<PartyBuff, float> ActiveBuffs = new Dictionary<PartyBuff, float>();

    public List<PartyBuffData> PartyBuffList = new List<PartyBuffData>();

    /// <summary>
    /// Both dictionaries hold one entry per distinct buff type in PartyBuffList and are built once
    /// in Awake.
    /// </summary>
    public Dictionary<PartyBuff, PartyBuffData> PartyBuffDictionary = new Dictionary<PartyBuff, PartyBuffData>();
    public Dictionary<PartyBuff, GameObject> PartyBuffObjDictionary = new Dictionary<PartyBuff, GameObject>();


    public AbilityData currentGodHand;

    /// <summary>
    /// Set by CheckPurchase when the damage multiplier purchase is owned. Nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool damageMultiplier;

    public Incrementor currentCharacterIncrementor;

    public List<GameObject> charObjects = new List<GameObject>();

    public Transform PartyBuffIconParent;
    public GameObject PartyBuffIconPrefab; 

    /// <summary>
    /// If PartyBuffList repeats a buff type, only the first entry is used, so each buff type gets
    /// exactly one icon object and one timer.
    /// </summary>
    private void Awake()
    {
        //build buff dictionary
        foreach (PartyBuffData bData in PartyBuffList)
        {
            if (!PartyBuffDictionary.ContainsKey(bData.buffType))
            {
                PartyBuffDictionary.Add(bData.buffType, bData);

                GameObject partyTimer = Instantiate(PartyBuffIconPrefab, PartyBuffIconParent);
                partyTimer.GetComponent<BuffTimer>().SetData(bData);
                PartyBuffObjDictionary.Add(bData.buffType, partyTimer);
            }
        }
    }

    /// <summary>
    /// Returns the walking state's timer. The casts require the first party state to be
    /// CharacterState_Adventuring and its first sub-state to be AdventureState_Walking. It returns
    /// 0 when playerState or its state list is missing, or when either list is empty.
    /// </summary>
    public float walkTimer
    {
        get {
            if (playerState == null || playerState.stateList == null) {
                return 0;
            }

            if (playerState.stateList.Count <= 0) {
                return 0;
            }
                    
            if (((CharacterState_Adventuring)playerState.stateList[0]).stateList.Count <= 0) {
                return 0;
            }

            return ((AdventureState_Walking)((CharacterState_Adventuring)playerState.stateList[0]).stateList[0]).timer;
        }
        
    }

    public void Start()
    {
        playerState = new PlayerState();
        stateContext = GetComponent<StateContext>();

        // Slot 0 is at the origin. Slots 1 and 2 are one offset (1.5) right and left and one unit
        // lower. Slots 3 and 4 are two offsets (3.0) right and left on the same row as slot 0; for
        // example, slot 4 is (-3, 0).
        float xoffset = 1.5f;
        PartyPlacementPositions = new Dictionary<int, Vector2>();
        PartyPlacementPositions.Add(0, new Vector2(0, 0));
        PartyPlacementPositions.Add(1, new Vector2(xoffset * 1, -1));
        PartyPlacementPositions.Add(2, new Vector2(-xoffset * 1, -1));
        PartyPlacementPositions.Add(3, new Vector2(xoffset * 2, 0));
        PartyPlacementPositions.Add(4, new Vector2(-xoffset * 2, 0));

        // Found by child name. The salvage and clear methods walk this list's children.
        BackpackItemList = ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList");

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases,CheckPurchase);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.OpenedModal, OpenedModal);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClosedModal, ClosedModal);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedCombatButton, InWilds);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ScreenTap, ScreenTap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedVillageButton, InVillage);
    }

    private void ScreenTap()
    {
    }

    public bool isInWilds;

    /// <summary>
    /// Runs when the combat button is clicked. A castle or fort at the current location gets boss
    /// music, and any other location gets adventuring music. Setting isInWilds makes later modal
    /// open and close events pause and resume the adventure.
    /// </summary>
    void InWilds()
    {
        if(ApplicationManager.instance.gameManager.locationManager.isCastle(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex)
            || ApplicationManager.instance.gameManager.locationManager.isFort(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex))
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Boss);
        }
        else
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Adventuring);
        }

        isInWilds = true;
    }

    void InVillage()
    {
        ApplicationManager.instance.audioManager.PlayMusic(MusicType.Village);
        isInWilds = false;
    }

    /// <summary>
    /// Modals pause the adventure only in the wilds. ClosedModal then resumes it, restoring the
    /// walking flag saved by PauseAdventure.
    /// </summary>
    void OpenedModal()
    {
        if (isInWilds)
        {
            PauseAdventure();
        }
    }

    void ClosedModal()
    {
        if (isInWilds)
        {
            ResumeCurrentAdventure();
        }
    }

    private void CheckPurchase()
    {
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_damage))
        {
            damageMultiplier = true;
        }
    }

    public void ShowMainMenu()
    {
        ApplicationManager.instance.LoadMenu();
    }

    /// <summary>
    /// BuildMule creates the ability slots before the first character is requested. The character
    /// itself is added later, through the server callback.
    /// </summary>
    public void NewGame(ClassCharacter classData, AbilityData selectedAbility)
    {
        BuildMule();
        AddNewCharacter(classData, selectedAbility);
    }

    /// <summary>
    /// The retreat flag stays true unless some character is not resting, so an empty party also
    /// counts as all resting. Retreat disables stateContext through PauseAdventure, so this check
    /// fires once rather than on every following frame.
    /// </summary>
    private void Update()
    {
        if (GameStarted)
        {
            bool retreat = true;
            for (int i=0;i<playerState.characters.Count;i++)
            {
                if (!playerState.characters[i].resting)
                {
                    retreat = false;
                    break;
                }
            }

            if (retreat && stateContext.enabled )
            {
                Retreat("retreat_text");
            }
        }
        

        if (adventuring)
        {
            DoPartyBuffs();
        }
    }

    /// <summary>
    /// A completed modifier hides its buff icon and is removed before it can contribute. A running
    /// BUFF modifier updates its icon timer every frame; that lookup indexes PartyBuffObjDictionary
    /// directly, so a BUFF stat needs an entry in PartyBuffList.
    /// </summary>
    void DoPartyBuffs()
    {
        ActiveBuffs.Clear();
        for (int i= stateModifiers.Count-1; i>=0;i--)
        {
            PartyModifier mod = stateModifiers[i];
            mod.DoBehaviour();
            if (mod.behaviour.isComplete)
            {
                if (PartyBuffObjDictionary.ContainsKey(mod.buffStat))
                {
                    PartyBuffObjDictionary[mod.buffStat].SetActive(false);
                }
                    
                stateModifiers.RemoveAt(i);
                continue;
            }

            if (mod.type == PartyModifierType.BUFF)
            {
                PartyBuffObjDictionary[mod.buffStat].GetComponent<BuffTimer>().SetTimer(mod.behaviour.timer, mod.behaviour.timeToFinish);
                if (!ActiveBuffs.ContainsKey(mod.buffStat))
                {                   
                    ActiveBuffs.Add(mod.buffStat, mod.buffAmt);
                    if (PartyBuffObjDictionary.ContainsKey(mod.buffStat))
                    {
                        PartyBuffObjDictionary[mod.buffStat].SetActive(true);
                    }       
                }
            }

        }
    }

    /// <summary>
    /// Added modifiers only tick while adventuring is true.
    /// </summary>
    public void AddStateModifier(PartyModifier mod)
    {
        stateModifiers.Add(mod);
    }

    /// <summary>
    /// The characters rest and heal first. The adventure is then paused, which stops the state
    /// machine and walking, and only then is the retreat screen shown with msg as given.
    /// </summary>
    public void Retreat(string msg="retreat_text")
    {
        Rest();
        HealParty();
        PauseAdventure();
        ApplicationManager.instance.gameManager.uiManager.ShowRetreatScreen(msg);
    }

 

    public void HealParty()
    {
        playerState.HealParty();
    }

    public void Adventure()
    {
        playerState.Adventure();
    }

    public void Rest()
    {
        playerState.Rest();
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
    }

    /// <summary>
    /// Saved by PauseAdventure so that ResumeCurrentAdventure can restore walking exactly as it was
    /// before the pause.
    /// </summary>
    bool wasWalking = false;

    /// <summary>
    /// Besides stopping the state machine and walking, this also switches the catch-up time manager
    /// off.
    /// </summary>
    public void PauseAdventure()
    {
        stateContext.enabled = false;
        adventuring = false;
        ApplicationManager.instance.gameManager.catchUpTimeManager.activated = false;
        wasWalking = ApplicationManager.instance.gameManager.locationManager.IsWalking;
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
    }

    public void ResumeCurrentAdventure()
    {
        stateContext.enabled = true;
        adventuring = true;
        ApplicationManager.instance.gameManager.locationManager.IsWalking = wasWalking;
    }

    /// <summary>
    /// When newAdventure is true, the party state restarts through Adventure. When it is false, the
    /// party simply resumes walking. In both cases every character is moved back to its slot
    /// position.
    /// </summary>
    public void ResumeAdventure(bool newAdventure = true)
    {
        stateContext.enabled = true;
        adventuring = true;
        if (newAdventure)
        {
            Adventure();
        }
        else
        {
            ApplicationManager.instance.gameManager.locationManager.IsWalking = true;
        }
        foreach(Character c in GetCharacters())
        {
            c.ResetPosition();
        }
    }

    /// <summary>
    /// The state context is disabled first, and ResumeAdventure then re-enables it and starts a new
    /// adventure. After that, the location state is reset and EnteredZone is raised with the
    /// current location index as a string.
    /// </summary>
    public void ReplayZone()
    {
        stateContext.enabled = false;
        ResumeAdventure();
        ApplicationManager.instance.gameManager.locationManager.locationStateContext.state.Reset();
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EnteredZone, ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString());
    }

    /// <summary>
    /// Creates nine ability slots under KnownSpellsItemList, each initialised from the
    /// SelectedSpell button found by path in the character detail window, then hides the party
    /// panel. Each call adds nine more slots.
    /// </summary>
    public void BuildMule()
    {
        //get the current spell
        Transform selectedSpell = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Spells/SpellsPanel/Content/SelectedSpell/Spell");

        //setup mule with items/spells
        for (int i = 0; i < 9; i++)
        {
            GameObject go = Instantiate(AbilitySlotPrefab);
            go.transform.SetParent(KnownSpellsItemList, false);
            AbilityItemButton button = go.GetComponent<AbilityItemButton>();
            button.init(selectedSpell.GetComponent<AbilityItemButton>());
        }


        ApplicationManager.instance.gameManager.uiManager.PartyPanel.gameObject.SetActive(false);

    }

    

    public List<Character> GetCharacters()
    {
        return playerState.characters;
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the Character components can still run
    /// Prestige after their objects are queued for destruction. The old party is then swapped for
    /// an empty PlayerState, which is given to a disabled stateContext.
    /// </summary>
    public void ClearCharacters()
    {
        for(int i = playerContainer.childCount-1; i >=0; i--)
        {
            Destroy(playerContainer.GetChild(i).gameObject);
        }

        List<Character> chars = GetCharacters();
        foreach(Character c in chars)
        {
            c.Prestige();
        }
        playerState = new PlayerState();

        stateContext.SetState( playerState);
        stateContext.enabled = false;
    }

    /// <summary>
    /// The first character added becomes the shown character if none is shown yet. The character
    /// joins the list before LoadCharacter runs. The first character of a game resets routes and
    /// locations and attaches playerState to a disabled stateContext. The party is healed after
    /// each addition, and the promotion buttons appear once there are two or more characters.
    /// </summary>
    public void AddCharacter(CharacterData c)
    {
        GameObject go = Instantiate(CharacterPrefab);
        go.transform.SetParent(playerContainer, false);

        charObjects.Add(go);


        Character character = go.GetComponent<Character>();

        if (ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter == null)
        {
            ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter = character;
        }

        playerState.characters.Add(character);

        character.LoadCharacter(ref c); 

        if (!GameStarted)
        {
            ApplicationManager.instance.gameManager.routeManager.Reset();
            ApplicationManager.instance.gameManager.locationManager.Reset();

            stateContext.SetState(playerState);
            stateContext.enabled = false;
            GameStarted = true;
            
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AddedCharacter, null);

        HealParty();

        if (playerState.characters.Count > 1)
        {
            ApplicationManager.instance.gameManager.uiManager.PromotionButtons.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Call to create a new character and add it to the game
    /// </summary>
    public void AddNewCharacter(ClassCharacter classData, AbilityData selectedAbility)
    {
        // Charges the price for one level below the incrementor's current level; a currentLevel of
        // 3 charges the level 2 price.
        currentCharacterIncrementor.data.priceData.ChargePrice(currentCharacterIncrementor.data.currentLevel-1);

        CharacterSaveData characterData = new CharacterSaveData();

        characterData.characterId = string.Empty;
        characterData.characterName = classData.Name;
        characterData.level = 1;
        // The next free position; with two characters already in the party the new one gets
        // fightIndex 2, matching where AddCharacter appends it.
        characterData.fightIndex = playerState.characters.Count;
        characterData.portraitIndex = ApplicationManager.instance.gameManager.uiManager.lastSelectedPortrait;

        characterData.cottageLocation = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex;

        characterData.characterClass = ApplicationManager.instance.gameManager.playerManager.SelectedClass.currentIndex;


        if (selectedAbility != null)
        {
            // The weapon type is the class index plus one, so class 0 reads the ability list for
            // WeaponType value 1. IndexOf gives -1 when the ability is not in that list. With no
            // selected ability, equippedAbilityIndex is not set here.
            List<Ability> classAbilitiesKnown = ApplicationManager.instance.gameManager.abilityManager.WeaponToAbilityListDict[(WeaponType)(characterData.characterClass + 1)];

            characterData.equippedAbilityIndex = classAbilitiesKnown.IndexOf(selectedAbility.ability);
        }

        // The talent, attribute, ability and upgrade arrays are each sized by the value count of
        // their enum and start at zero.
        int numberOfTalents = System.Enum.GetValues(typeof(Talent)).GetLength(0);
        characterData.talentLevels = new int[numberOfTalents];
        for (int i = 0; i < numberOfTalents; i++)
        {
            characterData.talentLevels[i] = 0;
        }

        int numberOfAttributes = System.Enum.GetValues(typeof(CharacterAttribute)).GetLength(0);
        characterData.attributeLevels = new int[numberOfAttributes];
        for (int i = 0; i < numberOfAttributes; i++)
        {
            characterData.attributeLevels[i] = 0;
        }

        // The class's base stat starts at 5. BaseStat must be a real attribute, since None's value
        // of -1 is not a valid index.
        characterData.attributeLevels[(int)classData.BaseStat] = 5;

        int numberOfAbilities = System.Enum.GetValues(typeof(Ability)).GetLength(0);
        characterData.abilityLevels = new int[numberOfAbilities];
        for (int i = 0; i < numberOfAbilities; i++)
        {
            characterData.abilityLevels[i] = 0;
        }

        characterData.abilityExperience = new int[numberOfAbilities];
        for (int i = 0; i < numberOfAbilities; i++)
        {
            characterData.abilityExperience[i] = 0;
        }

        int numberOfUpgrades = System.Enum.GetValues(typeof(UpgradeType)).GetLength(0);
        characterData.cottageLevels = new int[numberOfUpgrades];
        for (int i = 0; i < numberOfUpgrades; i++)
        {
            characterData.cottageLevels[i] = 0;
        }

        characterData.birthDate = "new";

        
        // The character joins the party only in OnCreatedCharacter, the callback passed here.
        ApplicationManager.instance.serverManager.SaveCharacter(characterData, OnCreatedCharacter);

    }

    /// <summary>
    /// Reads the saved character from the response's script data under "character", converts it to
    /// CharacterData with rests set to 0, and adds it to the party.
    /// </summary>
    private void OnCreatedCharacter(GameSparks.Api.Responses.LogEventResponse result)
    {
        GSData characterServerData = result.ScriptData.GetGSData("character");
        CharacterSaveData charData = ApplicationManager.instance.serverManager.GetCharacterSaveDataFromServerData(characterServerData);
        CharacterData cData = new CharacterData();
        cData.LoadSaveData(charData);
        cData.rests = 0;
        AddCharacter(cData);
    }



    /// <summary>
    /// Items beyond 20 are dropped without notice. ReceivedItem fires for each accepted item. Slots
    /// are not filled here; with moveMarker set, this only selects the slot already holding an item
    /// with the same instance id.
    /// </summary>
    public void AddItemToMule(ItemData item, List<InventoryItemButton> slots,bool moveMarker = false)
    {
        if (InventoryItems.Count < 20)
        {

            InventoryItems.Add(item);
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedItem, null);

            if (slots != null)
            {
                if (moveMarker)
                {
                    foreach (InventoryItemButton slot in slots)
                    {
                        if (slot.itemData != null && slot.itemData.itemInstanceId == item.itemInstanceId)
                        {
                            slot.Selected();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts the item into the first slot that has no item and optionally selects it, then records
    /// it. With slots null the item is recorded without a slot, and past 20 items it is dropped.
    /// </summary>
    public void AddItemToWarehouse(ItemData item, List<InventoryItemButton> slots, bool moveMarker = false)
    {
        if (WarehouseItems.Count < 20)
        {
            if (slots != null)
            {
                foreach (InventoryItemButton slot in slots)
                {
                    if (slot.itemData == null)
                    {
                        slot.SetItemData(item);

                        if (moveMarker)
                        {
                            slot.Selected();
                        }

                        break;
                    }
                }
            }

            WarehouseItems.Add(item);
        }
    }

    /// <summary>
    /// Fills the first empty ability button under KnownSpellsItemList. If no button is free, the
    /// ability is still recorded in KnownAbilities.
    /// </summary>
    public void AddAbilityToMule(AbilityData ability, bool moveMarker = false)
    {
        if (KnownAbilities.Count < 20)
        {
            KnownAbilities.Add(ability);

            

            AbilityItemButton[] buttons = KnownSpellsItemList.GetComponentsInChildren<AbilityItemButton>();
            foreach (AbilityItemButton button in buttons)
            {
                if (button.abilityData == null)
                {
                    button.SetAbilityData(ability);
                    if (moveMarker)
                    {
                        button.Selected();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The button pass runs only when some ability is known; with an empty list nothing is touched.
    /// </summary>
    public void ClearAbilitiesInMule()
    {
        if (KnownAbilities.Count > 0) {
            AbilityItemButton[] buttons = KnownSpellsItemList.GetComponentsInChildren<AbilityItemButton>();
            foreach (AbilityItemButton button in buttons)
            {
                if (button.abilityData != null)
                {
                    button.ClearAbility();
                }
            }

            KnownAbilities.Clear();
        }
       
    }

    /// <summary>
    /// The result is 1 / ((points + 50) / 50). With 0 points that is 1; 50 points would give 0.5,
    /// and 100 points about 0.33.
    /// </summary>
    public float GetPartyBarteringReduction()
    {
        int totalBarterPoints = 0;

        return 1f / ((totalBarterPoints + 50f) / 50f);
    }

    /// <summary>
    /// Luck is 2 during a blood moon and 0 otherwise.
    /// </summary>
    public int GetPartyLuck()
    {
        int luck = 0;

        if (ApplicationManager.instance.gameManager.locationManager.isBloodMoon)
        {
            luck += 2;
        }
        return luck;
    }


    /// <summary>
    /// Each item is worth (Quality * itemTier) squared, truncated to int; quality 3 at tier 2 gives
    /// 36. SalvageAllInventory adds the same amount of ore per item.
    /// </summary>
    public int GetSalvageInventoryPrice()
    {
        int price = 0;
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            price += (int)Mathf.Pow( InventoryItems[i].Quality * InventoryItems[i].itemTier,2);
        }
        return price;
    }

    /// <summary>
    /// Adds each item's ore and sends all instance ids to the server manager in one call. It then
    /// clears every backpack button and raises SalvageAllInventory. InventoryItems itself is not
    /// emptied in this method.
    /// </summary>
    public void SalvageAllInventory()
    {
        string[] itemIds = new string[InventoryItems.Count];

        


        for (int i = 0; i < InventoryItems.Count; i++)
        {
            itemIds[i] = InventoryItems[i].itemInstanceId;
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, (int)Mathf.Pow(InventoryItems[i].Quality * InventoryItems[i].itemTier, 2));
        }

        ApplicationManager.instance.serverManager.DestroyItems(itemIds);

        //update visuals
        for (int i = BackpackItemList.childCount- 1 ;i>=0; i--)
        {
            InventoryItemButton button = BackpackItemList.GetChild(i).gameObject.GetComponent<InventoryItemButton>();
            button.ClearItem();
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SalvageAllInventory, null);
    }

    /// <summary>
    /// Destroys one item on the server and adds its ore. It leaves InventoryItems and the backpack
    /// buttons untouched.
    /// </summary>
    public void SalvageItem(ItemData item)
    {
        string[] itemId = new string[1];
        itemId[0] = item.itemInstanceId;
        ApplicationManager.instance.serverManager.DestroyItems(itemId);
        ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, (int)Mathf.Pow(item.Quality * item.itemTier, 2));
    }

    /// <summary>
    /// Destroys the backpack slot objects themselves, whereas SalvageAllInventory only empties
    /// them.
    /// </summary>
    private void ClearInventory()
    {
        for(int i = BackpackItemList.childCount-1; i >= 0; i--)
        {
            Destroy(BackpackItemList.GetChild(i).gameObject);
        }
    }

    private void ClearAbilities()
    {
        KnownAbilities.Clear();
        for (int i = KnownSpellsItemList.childCount - 1; i >= 0; i--)
        {
            Destroy(KnownSpellsItemList.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// swap the provided character with character before them
    /// </summary>
    public void PromoteCharacter(int c=-1)
    {
        // With c below 0, the character shown in the UI is moved; otherwise
        // playerState.characters[c] is moved. The list entries, tab objects and ability button
        // sprites are swapped under the old indexes first. The two fightIndex values are then
        // exchanged, and each character rebinds CurrentAbilitySprite to the button at its new
        // index. Promoting index 2 puts it at 1 and sends the former index 1 character to 2.
        Character promoteCharacter = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        if (c >=0)
        {
            promoteCharacter = playerState.characters[c];
        }

        int currentIndex = promoteCharacter.characterData.fightIndex;

        // The front character has no one ahead to swap with.
        if (currentIndex == 0)
        {
            return;
        }

        Character tmp = playerState.characters[currentIndex-1];
        playerState.characters[currentIndex - 1] = promoteCharacter;
        playerState.characters[currentIndex] = tmp;

        TabHighlight th = promoteCharacter.CharacterListItem.transform.parent.GetComponent<TabHighlight>();
        th.Tabs[promoteCharacter.characterData.fightIndex] = tmp.CharacterListItem.gameObject;
        th.Tabs[tmp.characterData.fightIndex] = promoteCharacter.CharacterListItem.gameObject;

        Image ab1 = AbilityButtonParent.transform.Find("AbilityButton" + promoteCharacter.characterData.fightIndex).GetComponent<Image>();
        Image ab2 = AbilityButtonParent.transform.Find("AbilityButton" + tmp.characterData.fightIndex).GetComponent<Image>();

        Sprite sp1 = ab1.sprite;
        Sprite sp2 = ab2.sprite;
        ab1.sprite = sp2;
        ab2.sprite = sp1;

        tmp.characterData.fightIndex = currentIndex;
        promoteCharacter.characterData.fightIndex = currentIndex - 1;

        tmp.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + tmp.characterData.fightIndex).GetComponent<Image>();
        promoteCharacter.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + promoteCharacter.characterData.fightIndex).GetComponent<Image>();

        tmp.ResetPosition();
        promoteCharacter.ResetPosition();
    }

    /// <summary>
    /// swap the provided character with the character after them
    /// </summary>
    public void DemoteCharacter(int c=-1)
    {
        // Mirror of PromoteCharacter toward the back. The character swaps with the one after it,
        // and demoting index 1 moves it to 2.
        Character demoteCharacter = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        if (c>=0)
        {
            demoteCharacter = playerState.characters[c];
        }

        int currentIndex = demoteCharacter.characterData.fightIndex;

        // The last character in the list cannot move further back.
        if (currentIndex >= playerState.characters.Count-1)
        {
            return;
        }

        Character tmp = playerState.characters[currentIndex + 1];
        playerState.characters[currentIndex + 1] = demoteCharacter;
        playerState.characters[currentIndex] = tmp;

        TabHighlight th = demoteCharacter.CharacterListItem.transform.parent.GetComponent<TabHighlight>();
        th.Tabs[demoteCharacter.characterData.fightIndex] = tmp.CharacterListItem.gameObject;
        th.Tabs[tmp.characterData.fightIndex] = demoteCharacter.CharacterListItem.gameObject;


        Image ab1 = AbilityButtonParent.transform.Find("AbilityButton" + demoteCharacter.characterData.fightIndex).GetComponent<Image>();
        Image ab2 = AbilityButtonParent.transform.Find("AbilityButton" + tmp.characterData.fightIndex).GetComponent<Image>();
        Sprite sp1 = ab1.sprite;
        Sprite sp2 = ab2.sprite;
        ab1.sprite = sp2;
        ab2.sprite = sp1;

        tmp.characterData.fightIndex = currentIndex;
        demoteCharacter.characterData.fightIndex = currentIndex + 1;

        tmp.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + tmp.characterData.fightIndex).GetComponent<Image>();
        demoteCharacter.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + demoteCharacter.characterData.fightIndex).GetComponent<Image>();

        tmp.ResetPosition();
        demoteCharacter.ResetPosition();
    }

    /// <summary>
    /// The loop moves the character back one place per call until it is last. Starting from index 1
    /// of 4, it moves to 2 and then 3, and the call at i = 3 returns early. After that it is
    /// dismissed and the last list entry is removed. The first remaining character is then shown,
    /// the cottage incrementor is re-enabled, and the promotion buttons are hidden when one
    /// character is left.
    /// </summary>
    public void DismissCharacter(int c=-1)
    {

        Character dismissedChar = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if(c>=0)
        {
            dismissedChar = playerState.characters[c];
        }

        

        //demote them to be the last in the list
        for (int i = dismissedChar.characterData.fightIndex; i<playerState.characters.Count;i++)
        {
            DemoteCharacter(i);
        }

        dismissedChar.Dismiss();

        playerState.characters.RemoveAt(playerState.characters.Count-1);

        ApplicationManager.instance.gameManager.uiManager.ShowCharacterDetail(playerState.characters[0]);

        //re enable the cottage incrementor
        ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[BuildingType.Cottage].gameObject.SetActive(true);

        if (playerState.characters.Count == 1)
        {
            ApplicationManager.instance.gameManager.uiManager.PromotionButtons.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Clears the ability and backpack UI before the characters. Resetting GameStarted makes the
    /// next AddCharacter reset routes and locations again.
    /// </summary>
    public void Prestige()
    {
        ClearAbilities();
        ClearInventory();

        ClearCharacters();

        GameStarted = false;
    }
}
