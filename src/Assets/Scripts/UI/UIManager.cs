/*
 * Central UI controller for the game scene. Start fills the digit sprite table, creates the
 * selected-item marker, caches the item-display widgets by hierarchy path, subscribes to the
 * party-button event and picks a starting portrait. Each frame, Update counts toward showing a tip
 * and routes left clicks through a 2D raycast to tappable objects or creatures, while LateUpdate
 * redraws the tracked creature's health bar. ShowCharacterDetail sets CurrentShownCharacter, which
 * SetSelectedItemSlot then reads to choose buttons, requirement text and comparison colors. The
 * other methods open and close panels, spawn floating words, damage digits and resource effects
 * (the last two skipped while catch-up time is active), and format localized or abbreviated text
 * through static helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public GameObject MainGame;
    public Transform Modals;
    public Transform PartyPanel;
    public GameObject InventoryPanel;
    public GameObject BackpackPanel;
    public Transform SlotsPanel;
    public GameObject CharacterDetailWindow;
    public Transform VillagePanel;
    public Transform CharacterSpriteParent;
    public TabHighlight CharacterPortraitTabs;
    public Transform AbilityIconParentTransform;
    public Transform MuleTransform;
    public Button CombatButton;
    public Transform GameMenu;
    public Button MapButton;
    public Button PartyButton;
    public Button VillageButton;
    
    public GameObject AgentPanel;
    public IdleRewardPanel IdleRewardPanel;
    public Transform ErrorMessagePanel;
    public TextMeshProUGUI ErrorMessageText;
    public Text AgentPanelText;
    public RawImage AgentProgressImage;
    public GameObject SelectedItemPrefab;
    /// <summary>
    /// Marker created in Start from SelectedItemPrefab and reparented under whichever slot
    /// SetSelectedItemSlot selects, so one highlight moves between slots.
    /// </summary>
    public GameObject SelectedItemInstance;
    public GameObject SelectedAbilityPrefab;
    public GameObject SelectedAbilityInstance;
    /// <summary>
    /// Maps each digit 0 to 9 to its sprite. Start fills it, and SpawnDamageNumber reads it for
    /// every character of a damage string, so no other keys exist.
    /// </summary>
    public Dictionary<int, Sprite> NumberDict = new Dictionary<int, Sprite>();
    public List<ClassCharacter> ClassCharacterList = new List<ClassCharacter>();
    /// <summary>
    /// While this tests true, LateUpdate rewrites the creature health text and bar every frame;
    /// otherwise the panel keeps whatever it last showed.
    /// </summary>
    public CreatureData creature;
    public GameObject CreatureHealthPanel;
    public Text CreatureHealthText;
    public RawImage CreatureHealthBarImage;
    public GameObject numberPrefab;
    public Transform damageNumberParent;
    public GameObject foodExplosionPrefab;
    public GameObject goldExplosionPrefab;
    public GameObject woodExplosionPrefab;
    public GameObject oreExplosionPrefab;
    public GameObject gemExplosionPrefab;
    public GameObject runeExplosionPrefab;
    public Transform resourceExplosionParent;
    public LevelUpButton levelUpButton;
    public Sprite Number0;
    public Sprite Number1;
    public Sprite Number2;
    public Sprite Number3;
    public Sprite Number4;
    public Sprite Number5;
    public Sprite Number6;
    public Sprite Number7;
    public Sprite Number8;
    public Sprite Number9;
    public Sprite DodgeSprite;
    public Sprite BlockSprite;
    public TaskAcceptButton taButton;

    public TextMeshProUGUI CurrentLevelText;
    public TextMeshProUGUI ZoneTimerText;

    private UnequipItemButton RemoveButton;
    private EquipItemButton EquipButton;
    public StateContext stateContext;
    public Transform PortraitParent;
    public GameObject SelectPortraitPrefab;
    public Image SelectedPortraitDisplayImage;
    public TextMeshProUGUI CharacterNameText;
    public Image NPCPortraitImage;
    public Sprite ClairePortrait;
    public Sprite MaesterPortrait;
    public Transform CharacterCreationTransform;
    public TextMeshProUGUI NPCDialogText;
    /// <summary>
    /// Index into ClassCharacterList of the class that BuildPortraits picked at random.
    /// </summary>
    public int lastSelectedPortrait = 0;
    public Transform ItemDisplay;
    private TextMeshProUGUI ItemNameText;
    private TextMeshProUGUI ImplicitText;
    private Transform AffixListTransform;
    private UnequipItemButton removeButton;
    private EquipItemButton equipButton;
    private SalvageItemButton salvageButton;
    public GameObject ItemRequirementPanel;
    public TextMeshProUGUI ItemRequirementText;
    public TalentButton mainTalentButton;

    public CottageIncrementor lastBuiltCottage;
    public ScreenShake ActionScreen;
    public Transform ConfirmWindowParent;
    public Transform RetreatPanel;
    public Transform RetreatButtonParent;
    public GameObject RetreatButtonPrefab;
    public Transform ZoneCompletePanel;
    public ResourceValue ZoneCompleteReward1;
    public ResourceValue ZoneCompleteReward2;
    public TextMeshProUGUI MapZoneRewardLabel;
    public TextMeshProUGUI MapZoneRewardText;
    public Transform TimeAbility;
    public Transform HealthPotionAbility;
    public Transform ManaPotionAbility;
    public Transform PromotionButtons;
    /// <summary>
    /// Buttons made by ShowRetreatScreen, which appends to this list without clearing it;
    /// HideRetreatScreen destroys them and empties it.
    /// </summary>
    private List<GameObject> RetreatButtons = new List<GameObject>();

    public Transform TipPanel;

    /// <summary>
    /// Seconds to wait before the tip panel next appears; it starts at 30 and Update rolls a new
    /// value after each showing.
    /// </summary>
    private int tipTime = 30;
    /// <summary>
    /// Accumulates time only while the tip panel is hidden and tips are enabled; it is reset to 0
    /// when the panel opens.
    /// </summary>
    private float tipTimer = 0;

    public bool TipsDisabled = false;

    // Start is called before the first frame update
    void Start()
    {
        // NumberDict has to be filled before any damage number spawns, since SpawnDamageNumber
        // indexes it directly with no fallback.
        NumberDict.Add(0, Number0);
        NumberDict.Add(1, Number1);
        NumberDict.Add(2, Number2);
        NumberDict.Add(3, Number3);
        NumberDict.Add(4, Number4);
        NumberDict.Add(5, Number5);
        NumberDict.Add(6, Number6);
        NumberDict.Add(7, Number7);
        NumberDict.Add(8, Number8);
        NumberDict.Add(9, Number9);
        // The marker starts under the first child of SlotsPanel. SetAsLastSibling draws it above
        // that child's other children, because later siblings render on top in Unity UI.
        SelectedItemInstance = Instantiate(SelectedItemPrefab);
        SelectedItemInstance.transform.SetParent(SlotsPanel.GetChild(0), false);
        SelectedItemInstance.transform.SetAsLastSibling();

        SelectedAbilityInstance = Instantiate(SelectedAbilityPrefab);
        SelectedAbilityInstance.SetActive(false);

        // Transform.Find returns null for a path that does not exist, so these lookups need the
        // prefab hierarchy to match exactly or Start stops with a null reference. removeButton and
        // equipButton end up holding the ItemDisplay buttons found below, since those assignments
        // come later.
        removeButton = CharacterDetailWindow.transform.Find("Equipment/InventoryPanel/Content/Mule/Item Display/Item/Body/Button Row/RemoveButton").gameObject.GetComponent<UnequipItemButton>();
        equipButton = CharacterDetailWindow.transform.Find("Equipment/InventoryPanel/Content/Mule/Item Display/Item/Body/Button Row/EquipButton").gameObject.GetComponent<EquipItemButton>();

        // These are cached once because SetSelectedItemSlot rewrites these texts, the affix rows
        // and the three buttons on every selection.
        ItemNameText = ItemDisplay.Find("Item/Header/ItemName").GetComponent<TextMeshProUGUI>();
        ImplicitText = ItemDisplay.Find("Item/Header/Implicit/Text").GetComponent<TextMeshProUGUI>();
        AffixListTransform = ItemDisplay.Find("Item/Body/AffixList");
        removeButton = ItemDisplay.Find("Item/Body/Button Row/RemoveButton").GetComponent<UnequipItemButton>();
        equipButton = ItemDisplay.Find("Item/Body/Button Row/EquipButton").GetComponent<EquipItemButton>();
        salvageButton = ItemDisplay.Find("Item/Body/Button Row/SalvageButton").GetComponent<SalvageItemButton>();

        // When the party-button event fires, RefreshCharacterDetail redraws the detail view for
        // CurrentShownCharacter.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedPartyButton, RefreshCharacterDetail);

        // BuildPortraits reads finalizeCharacterButton, PortraitParent and ClassCharacterList, so
        // these must be assigned before Start runs.
        BuildPortraits();

        // Fills the map reward label and text for LocationType.Grass at startup.
        ShowMapZoneReward(LocationType.Grass);
    }

    public Creature selectedCreature;
    public GameObject selectedCreatureHighlightPrefab;
    public GameObject selectedCreatureHighlightInstance;
    public LayerMask MouseClickLayerMask;

    /// <summary>
    /// Destroy takes effect at the end of the frame. After that, Unity's null comparison treats the
    /// highlight field as null, so the next creature click in Update instantiates a fresh
    /// highlight.
    /// </summary>
    public void ClearSelectedCreature()
    {
        Destroy(selectedCreatureHighlightInstance);
        selectedCreature = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Once tipTimer reaches tipTime, the panel opens, the timer resets and the next wait is
        // rolled between 30 and 60 seconds. The int cast truncates it, so 47.8 becomes 47.
        if(!TipPanel.gameObject.activeInHierarchy && !TipsDisabled)
        {
            tipTimer += Time.deltaTime;
            if(tipTimer >= tipTime)
            {
                TipPanel.gameObject.SetActive(true);
                tipTimer = 0;
                tipTime = (int)UnityEngine.Random.Range(30f, 60f);
            }
        }

        // A left click is projected from the main camera into a 2D raycast of length 1000, limited
        // to MouseClickLayerMask; only the first collider hit is handled.
        if (Input.GetMouseButtonDown(0))
        { //only if left mouse button is clicked
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.red, 10);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1000, MouseClickLayerMask); //cast a ray to that mouse position
            if (hit.collider != null)
            { //if the ray hits 
                // A TappableObject takes priority: its Clicked runs and the Creature check is
                // skipped, even if the same object also has a Creature.
                TappableObject t = hit.transform.gameObject.GetComponent<TappableObject>();
                if(t != null)
                {
                    t.Clicked();
                } else {
                    Creature c = hit.transform.gameObject.GetComponent<Creature>();
                    if(c != null)
                    {
                        // The highlight is created once and afterwards moved between creatures by
                        // reparenting. Resetting localPosition to zero centers it on the new
                        // creature's origin.
                        selectedCreature = c;
                        if(selectedCreatureHighlightInstance == null)
                        {
                            selectedCreatureHighlightInstance = Instantiate(selectedCreatureHighlightPrefab, c.transform);
                        } else {
                            selectedCreatureHighlightInstance.transform.SetParent(c.transform);
                        }
                        selectedCreatureHighlightInstance.transform.localPosition = Vector3.zero;
                    }
                }
                Debug.Log("clicked on " + hit.transform.name);
            }
        }
    }

    void LateUpdate()
    {
        // Health is shown as a fraction of TotalHealth. Health 250 of 1000 gives amt 0.25, text
        // ending in "250 / 1000 (25%)" and a bar a quarter of the panel width. Health at or below
        // 0 switches to the "Dead level" text and an empty bar.
        if (creature)
        {
            if (creature.Health > 0)
            {
                float amt = creature.Health / creature.TotalHealth;
                CreatureHealthText.text = "Level " + creature.Rank + " " + creature.Name + " - " + Mathf.RoundToInt(creature.Health) + " / " + creature.TotalHealth + " (" + Mathf.RoundToInt(amt * 100).ToString() + "%)";
                SetProgressBar(amt, CreatureHealthPanel, CreatureHealthBarImage);
            }
            else
            {
                CreatureHealthText.text = "Dead level " + creature.Rank + " " + creature.Name;
                SetProgressBar(0, CreatureHealthPanel, CreatureHealthBarImage);
            }
        }
    }

    /// <summary>
    /// Picks a random entry from ClassCharacterList; the int overload of Random.Range excludes its
    /// upper bound, so the index runs from 0 to Count-1. It shows that entry's portrait and name
    /// and hands it to finalizeCharacterButton. It then clicks the matching SelectPortraitButton so
    /// the selector shows the same choice. The list must be non-empty, and every child of
    /// PortraitParent must carry a SelectPortraitButton.
    /// </summary>
    void BuildPortraits()
    {
        int randomPortraitIndex = UnityEngine.Random.Range(0, ClassCharacterList.Count);
        Sprite randomPortrait = ClassCharacterList[randomPortraitIndex].Portrait;
        SelectedPortraitDisplayImage.sprite = randomPortrait;
        CharacterNameText.text = ClassCharacterList[randomPortraitIndex].Name;
        lastSelectedPortrait = randomPortraitIndex;
        finalizeCharacterButton.classData = ClassCharacterList[randomPortraitIndex];
        for (int i = 0; i < PortraitParent.childCount; i++)
        {
            SelectPortraitButton cb = PortraitParent.GetChild(i).GetComponent<SelectPortraitButton>();
            if (cb.classData == ClassCharacterList[randomPortraitIndex])
            {
                cb.Clicked();
            }
        }
    }

    /// <summary>
    /// The statement for npcType comes from the progress manager, and ShowStatement runs before its
    /// text is copied in. The portrait is set to MaesterPortrait whatever npcType is.
    /// </summary>
    public void ShowNPCDialog(NPCType npcType)
    {
        Debug.Log("Get current statement");
        NPCStatement statement = ApplicationManager.instance.gameManager.progressManager.GetNPCCurrentStatement(npcType);
        statement.ShowStatement();
        NPCDialogText.text = statement.text;
        NPCPortraitImage.sprite = MaesterPortrait;
    }

    public void HideNPCDialog()
    {
        Debug.Log("Hiding NPC Dialog");
        taskConversationPanel.gameObject.SetActive(false);
        conversationPanel.gameObject.SetActive(false);
    }

    public void ShowCreateCharacterScreen()
    {
        // Moving the screen to last sibling draws it above its siblings; it is not activated here.
        ApplicationManager.instance.gameManager.CreateCharacterScreen.transform.SetAsLastSibling();
    }

    public ConversationPanel conversationPanel;
    public Transform taskConversationPanel;
    /// <summary>
    /// The data is loaded before the panel is activated, so it appears already filled.
    /// </summary>
    public void SetAdventureConversationData(ConversationData data)
    {
        conversationPanel.SetConversationPanelData(data);
        conversationPanel.gameObject.SetActive(true);
    }

    public FireEventButton ContinueToNextZoneButton;
    public FinalizeCharacterButton finalizeCharacterButton;
    public InventoryItemButton currentSelectedInventoryButton;
    /// <summary>
    /// Falls back first to the previously selected button, then to the Weapon1 equipped slot of the
    /// character at CurrentShownCharacter's fightIndex. That fallback needs CurrentShownCharacter
    /// set and its fightIndex valid in GetCharacters. The SelectedEquipmentItem event fires before
    /// any of this.
    /// </summary>
    public void SetSelectedItemSlot(InventoryItemButton slot = null)
    {
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem);
        if (slot == null)
        {
            slot = currentSelectedInventoryButton;
        }
        if(slot == null)
        {
            slot = ApplicationManager.instance.gameManager.playerManager.GetCharacters()[CurrentShownCharacter.characterData.fightIndex].EquippedSlots[ItemSlot.Weapon1].GetComponent<InventoryItemButton>();
        }
        if(slot != null)
        {
            SelectedItemInstance.transform.SetParent(slot.transform, false);
        }

        // Old affix rows are destroyed from the last child backwards. Destroy is deferred to the
        // end of the frame, so they still count as children until then.
        for(int i = AffixListTransform.childCount -1; i >= 0; i--)
        {
            Destroy(AffixListTransform.GetChild(i).gameObject);
        }
        // The selection and the three buttons' targets are stored before the display is reset, so
        // the buttons point at this slot even when it holds no item.
        currentSelectedInventoryButton = slot;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        removeButton.selectedButton = slot;
        equipButton.selectedButton = slot;
        salvageButton.selectedButton = slot;
        if (slot != null)
        {
            removeButton.itemData = slot.itemData;
            equipButton.itemData = slot.itemData;
            salvageButton.itemData = slot.itemData;
        } else {
            removeButton.itemData = null;
            equipButton.itemData = null;
            salvageButton.itemData = null;
        }
        // This is the empty-slot state: a placeholder name in QualityColors[0], a blank implicit
        // line, and all buttons and the requirement panel hidden. The branch below turns on only
        // what the selected item needs.
        ItemNameText.text = "Nothing Here";
        ImplicitText.text = " ";
        ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];
        removeButton.gameObject.SetActive(false);
        equipButton.gameObject.SetActive(false);
        salvageButton.gameObject.SetActive(false);

        ItemRequirementPanel.SetActive(false);
        if (slot != null && slot.itemData != null)
        {
            // An equipped slot offers only Remove. An unequipped item offers Equip when
            // CurrentShownCharacter can use it, or otherwise the requirement panel, and offers
            // Salvage in both cases.
            if(slot.IsAnEquippedSlot)
            {
                removeButton.gameObject.SetActive(true);
            } else {
                if(CurrentShownCharacter.CanEquipItem(slot.itemData))
                {
                    equipButton.gameObject.SetActive(true);
                } else {
                    ItemRequirementPanel.SetActive(true);
                    // Only the first non-zero attribute requirement, checked in STR, DEX, INT
                    // order, is listed. With LevelRequirement 12 and DEX_Requirement 30, the text
                    // reads "Level: 12" and then "DEX + AGI: 30" on the next line, with "Level"
                    // taken from the localized "level" key.
                    string requirementText = string.Format("{0}: {1}", Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level")), slot.itemData.LevelRequirement);
                    if (slot.itemData.STR_Requirement > 0)
                    {
                        requirementText = string.Format("{0}\r\nSTR + END: {1}", requirementText, slot.itemData.STR_Requirement);
                    }
                    else if (slot.itemData.DEX_Requirement > 0)
                    {
                        requirementText = string.Format("{0}\r\nDEX + AGI: {1}", requirementText, slot.itemData.DEX_Requirement);
                    }
                    else if (slot.itemData.INT_Requirement > 0)
                    {
                        requirementText = string.Format("{0}\r\nINT + WSD: {1}", requirementText, slot.itemData.INT_Requirement);
                    }
                    ItemRequirementText.text = requirementText;
                }
                salvageButton.gameObject.SetActive(true);
            }
            // Each name word is localized and capitalized, then substituted into itemNameFormat.
            // The format must not use more placeholders than there are words, or string.Format
            // throws.
            string[] localizedWords = new string[slot.itemData.itemNameWords.Length];
            int i = 0;
            foreach (string str in slot.itemData.itemNameWords)
            {
                localizedWords[i] = Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(str));
                i++;
            }
            ItemNameText.text = string.Format(slot.itemData.itemNameFormat, localizedWords);
            // Quality is used 1-based here: Quality 1 maps to QualityColors[0], the same color as
            // the empty display.
            ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[slot.itemData.Quality-1];
            ImplicitText.text = string.Format("{0} ATK / {1} DEF", slot.itemData.Offense, slot.itemData.Defense);
            ImplicitText.color = UnityEngine.Color.white;
            // For an unequipped item, the ATK/DEF line is compared with the item equipped in the
            // same slot: green if better, red if worse, white if equal. Defense is checked after
            // Offense and overrides it, so higher ATK with lower DEF shows red. With nothing
            // equipped in that slot, the line stays white.
            if(!slot.IsAnEquippedSlot)
            {
                ItemData currentItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                ItemData compareItem = slot.itemData;
                if (currentItem != null)
                {
                    if (compareItem.Offense > currentItem.Offense)
                    {
                        ImplicitText.color = Color.green;
                    }
                    else if (compareItem.Offense < currentItem.Offense)
                    {
                        ImplicitText.color = Color.red;
                    }
                    if (compareItem.Defense > currentItem.Defense)
                    {
                        ImplicitText.color = Color.green;
                    }
                    else if (compareItem.Defense < currentItem.Defense)
                    {
                        ImplicitText.color = Color.red;
                    }
                }
            }
            // Implicit affixes are listed first and rolled affixes after them, one AffixPrefab row
            // each. displayFormat receives rolledMaxValue as {0} and the localized stat name as
            // {1}.
            foreach(AffixData ad in slot.itemData.implicitList) {
                GameObject ng = GameObject.Instantiate(slot.AffixPrefab);
                ng.transform.SetParent(AffixListTransform, false);
                TextMeshProUGUI tmp = ng.GetComponent<TextMeshProUGUI>();

                string[] localizedAffixWords = new string[ad.statData.words.Length];
                i = 0;
                foreach (string str in ad.statData.words)
                {
                    localizedAffixWords[i] = Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(str));
                    i++;
                }
                tmp.text = string.Format(ad.statData.displayFormat, ad.rolledMaxValue, string.Format(ad.statData.nameFormat, localizedAffixWords));
                // A row is colored only when the equipped item in that slot has the same
                // affixStat: green for a higher rolledMaxValue, red for lower, white for equal.
                // Otherwise the prefab's color stays.
                if (!slot.IsAnEquippedSlot)
                {
                    ItemData currentItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                    if (currentItem != null)
                    {
                        if (currentItem.affixes.ContainsKey(ad.affixStat))
                        {
                            AffixData currentAffix = currentItem.affixes[ad.affixStat];
                            tmp.color = Color.white;
                            if (ad.rolledMaxValue > currentAffix.rolledMaxValue)
                            {
                                tmp.color = Color.green;
                            }
                            else if (ad.rolledMaxValue < currentAffix.rolledMaxValue)
                            {
                                tmp.color = Color.red;
                            }
                        }
                    }
                }
            }

            // Builds and compares rows the same way as the implicit loop, applied to affixList.
            foreach (AffixData ad in slot.itemData.affixList)
            {
                GameObject ng = GameObject.Instantiate(slot.AffixPrefab);
                ng.transform.SetParent(AffixListTransform, false);
                TextMeshProUGUI tmp = ng.GetComponent<TextMeshProUGUI>();

                string[] localizedAffixWords = new string[ad.statData.words.Length];
                i = 0;
                foreach (string str in ad.statData.words)
                {
                    localizedAffixWords[i] = Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(str));
                    i++;
                }
                tmp.text = string.Format(ad.statData.displayFormat, ad.rolledMaxValue, string.Format(ad.statData.nameFormat, localizedAffixWords));
                if(!slot.IsAnEquippedSlot)
                {
                    ItemData currentItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                    if (currentItem != null)
                    {
                        if (currentItem.affixes.ContainsKey(ad.affixStat))
                        {
                            AffixData currentAffix = currentItem.affixes[ad.affixStat];
                            tmp.color = Color.white;
                            if (ad.rolledMaxValue > currentAffix.rolledMaxValue)
                            {
                                tmp.color = Color.green;
                            }
                            else if (ad.rolledMaxValue < currentAffix.rolledMaxValue)
                            {
                                tmp.color = Color.red;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws the detail view for CurrentShownCharacter; the ClickedPartyButton listener set up in
    /// Start calls it.
    /// </summary>
    public void RefreshCharacterDetail()
    {
        ShowCharacterDetail(CurrentShownCharacter);
    }

    /// <summary>
    /// On a read with nothing stored, this defaults to the first character from the player manager.
    /// It stays null while there are no characters, and keeps the stored character until a new one
    /// is set.
    /// </summary>
    public Character CurrentShownCharacter
    {
        get
        {
            if (myCurrentCharacter == null)
            {
                List<Character> chars = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                if (chars != null && chars.Count >= 1)
                {
                    myCurrentCharacter = chars[0];
                }
            }
            return myCurrentCharacter;
        }
        set => myCurrentCharacter = value;
    }
    private Character myCurrentCharacter;

    private bool hasShownCharacterDetail = false;
    /// <summary>
    /// A null character is accepted only before the first successful call. It then shows the last
    /// character in GetCharacters, which must be non-empty, and resets the window to its first tab
    /// by enabling child 0 and hiding children 1 to 3. Later null calls return without changes.
    /// </summary>
    public void ShowCharacterDetail(Character character)
    {
        if(character == null)
        {
            if(!hasShownCharacterDetail)
            {
                List<Character> chars = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                character = chars[chars.Count - 1];
                CharacterDetailWindow.transform.GetChild(0).gameObject.SetActive(true);
                CharacterDetailWindow.transform.GetChild(1).gameObject.SetActive(false);
                CharacterDetailWindow.transform.GetChild(2).gameObject.SetActive(false);
                CharacterDetailWindow.transform.GetChild(3).gameObject.SetActive(false);
            } else {
                return;
            }
        }

        // Must be set before SetSelectedItemSlot, which reads CurrentShownCharacter for equip
        // checks, comparisons and its Weapon1 fallback.
        CurrentShownCharacter = character;

        CharacterPortraitTabs.SetActiveTab(character.characterData.fightIndex);
        hasShownCharacterDetail = true;
        character.ShowDetail();
        levelUpButton.UpdateValues();
        SetSelectedItemSlot();
        mainTalentButton.LoadSelected();
    }

    /// <summary>
    /// Hides the game menu and brings the retreat panel on top, showing the localized message for
    /// key followed by the localized prompt. It makes one button per level from GetRetreatOptions;
    /// levels are 0-based and shown plus one, so 4 reads "Level 5". The new buttons are then handed
    /// to RetreatAutoSelect.
    /// </summary>
    public void ShowRetreatScreen(string key = "retreat_text")
    {
        GameMenu.gameObject.SetActive(false);
        RetreatPanel.gameObject.SetActive(true);
        RetreatPanel.SetAsLastSibling();
        TextMeshProUGUI rp = RetreatPanel.transform.Find("Content/Text").GetComponent<TextMeshProUGUI>();
        rp.text = string.Format("{0}\r\n\r\n{1}", ApplicationManager.instance.localizationManager.GetLocalizedValue(key), ApplicationManager.instance.localizationManager.GetLocalizedValue("select_location_to_continue"));
        int[] levelsToRetreatTo = ApplicationManager.instance.gameManager.routeManager.GetRetreatOptions();
        foreach (int lvl in levelsToRetreatTo)
        {
            GameObject go = GameObject.Instantiate(RetreatButtonPrefab, RetreatButtonParent);
            go.GetComponent<RetreatButton>().level = lvl;
            go.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = string.Format("{0} {1}", ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), (lvl + 1).ToString());
            RetreatButtons.Add(go);
        }
        RetreatPanel.GetComponent<RetreatAutoSelect>().SetButtons(RetreatButtons);
    }
    /// <summary>
    /// Restores the menu, sends the panel to first sibling beneath the others, and destroys every
    /// retreat button before clearing the list.
    /// </summary>
    public void HideRetreatScreen()
    {
        GameMenu.gameObject.SetActive(true);
        RetreatPanel.gameObject.SetActive(false);
        RetreatPanel.SetAsFirstSibling();
        for (int i = RetreatButtons.Count - 1; i >= 0; i--)
        {
            Destroy(RetreatButtons[i]);
        }
        RetreatButtons.Clear();
    }

    public void SetText(string text)
    {
        AgentPanelText.text = text;
    }

    /// <summary>
    /// Spawns a new numberPrefab showing sprite s, 5 units below the character's party position and
    /// jittered by up to half a unit on each axis. Seeding with Time.frameCount puts two words for
    /// the same character in the same frame at one spot. It also reseeds Unity's shared random
    /// sequence for later Random calls.
    /// </summary>
    public void SpawnWord(Character c, Sprite s)
    {
        Vector2 startPos = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[c.characterData.fightIndex] + new Vector2(0, -5f);

        UnityEngine.Random.InitState(Time.frameCount);
        Vector2 pos = new Vector2(-0.5f + UnityEngine.Random.value, -0.5f + UnityEngine.Random.value) + startPos;
        GameObject go = GameObject.Instantiate(numberPrefab);
        go.transform.SetParent(damageNumberParent, false);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        sr.sprite = s;
        CharacterAnimator cA = go.GetComponent<CharacterAnimator>();
        cA.SetPosition(new Vector3(pos.x, pos.y, 0));
        cA.BeginAnimation(1.0f);
    }

    /// <summary>
    /// Builds a damage number digit by digit from pooled numberPrefab objects, and spawns nothing
    /// during catch-up time. totalDmg must be non-negative, because each character of its string is
    /// looked up in NumberDict.
    /// </summary>
    public void SpawnDamageNumber(DamagingHit hit, int totalDmg, bool targetCreature)
    {
        if(ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            return;
        }
        int fightIndex = 0;
        if(hit.character != null)
        {
            fightIndex = hit.character.characterData.fightIndex;
        }
        // Numbers start 5 units above the hit creature, or 5 units below the character's party
        // position when targetCreature is false and a character exists.
        Vector2 startPos = ApplicationManager.instance.gameManager.creatureManager.creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5f);
        if (!targetCreature && hit.character != null)
        {
            startPos = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[hit.character.characterData.fightIndex] + new Vector2(0, -5f);
        }
        string totalDmgString = totalDmg.ToString();
        int digitFactor = 0;

        float spacingMod = 0.25f;

        if(hit.isCrit)
        {
            spacingMod *= 1.2f;
        }

        // The seed depends on position, fightIndex and damage, so identical hits jitter to the
        // same spot. With startPos.x 3.7, fightIndex 1 and totalDmg 42, the seed is 3*100 + 10 +
        // 210 = 520, since the cast truncates x before the multiply.
        UnityEngine.Random.InitState((int)startPos.x * 100 + ((fightIndex * 10) + (totalDmg * 5)));
        Vector2 pos = new Vector2(-0.5f + UnityEngine.Random.value, -0.5f + UnityEngine.Random.value) + startPos;
        // Digits are laid left to right at digitFactor * spacingMod * scale, so for 42 without a
        // crit "4" sits at +0 and "2" at +0.25. A crit scales digits by 1.5 and spacingMod to 0.3,
        // giving offsets 0 and 0.45, and replaces the element color with red.
        foreach (char c in totalDmgString)
        {
            int number = (int)char.GetNumericValue(c);
            Sprite numberSprite = NumberDict[number];
            GameObject go = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(numberPrefab);
            go.transform.SetParent(damageNumberParent, false);
            // Scale is set to 1 first so the crit factor of 1.5 applies to a known base.
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            sr.sprite = numberSprite;
            go.GetComponent<SpriteRenderer>().color = GetColorForElement(hit.primaryElement);
            CharacterAnimator cA = go.GetComponent<CharacterAnimator>();
            if (hit.isCrit)
            {
                go.transform.localScale = new Vector3(go.transform.localScale.x * 1.5f, go.transform.localScale.y * 1.5f, go.transform.localScale.z * 1.5f);
                go.GetComponent<SpriteRenderer>().color = Color.red;
            }
            cA.SetPosition(new Vector3(pos.x, pos.y, 0) + new Vector3(digitFactor * spacingMod * go.transform.localScale.x, 0, 0));
            cA.BeginAnimation(1.0f);

            digitFactor++;
        }
    }

    /// <summary>
    /// Gives the damage-number tint: Fire orange, Water light blue, Electric yellow, Toxic green,
    /// and white for None or any other element.
    /// </summary>
    public UnityEngine.Color GetColorForElement(ElementType element)
    {
        if (element == ElementType.None)
        {
            return UnityEngine.Color.white;
        }
        else if (element == ElementType.Fire)
        {
            return new UnityEngine.Color(1, 0.5f, 0);
        }
        else if (element == ElementType.Water)
        {
            return new UnityEngine.Color(0f, 0.7f, 0.95f);
        }
        else if (element == ElementType.Electric)
        {
            return UnityEngine.Color.yellow;
        }
        else if (element == ElementType.Toxic)
        {
            return UnityEngine.Color.green;
        }
        return UnityEngine.Color.white;
    }

    /// <summary>
    /// Takes an instance of prefab from the object pool and sets pos as its local position under
    /// _parent, or under resourceExplosionParent when none is given. Nothing spawns during catch-up
    /// time.
    /// </summary>
    public void SpawnResourceExplosion(GameObject prefab, Vector3 pos, Transform _parent = null)
    {
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            return;
        }
        GameObject e = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(prefab);
        if (_parent != null)
        {
            e.transform.SetParent(_parent, false);
        } else {
            e.transform.SetParent(resourceExplosionParent, false);
        }
        e.transform.localPosition = pos;
    }

    /// <summary>
    /// Sets the bar's width to amt times the panel width and keeps its current height, so amt 0.25
    /// on a 400-wide panel gives 100. amt is not clamped. sizeDelta equals the drawn size only when
    /// the bar's anchors do not stretch horizontally.
    /// </summary>
    public void SetProgressBar(float amt, GameObject panel, RawImage progressImage)
    {
        Rect curRect = progressImage.rectTransform.rect;

        RectTransform backplateRT = panel.GetComponent<RectTransform>();
        Rect backplateRect = backplateRT.rect;
        float totalWidth = backplateRect.width;

        progressImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(amt * totalWidth, curRect.height);
    }

    /// <summary>
    /// Screen shake is suppressed during catch-up time, as the damage numbers and resource effects
    /// are.
    /// </summary>
    public void ShakeScreen()
    {
        if(!ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            ActionScreen.Activate();
        }
    }

    /// <summary>
    /// Activates the character-creation parent and moves it to last sibling so it draws above the
    /// other UI.
    /// </summary>
    public void ShowCharacterCreateScreen()
    {
        CharacterCreationTransform.parent.gameObject.SetActive(true);
        CharacterCreationTransform.parent.transform.SetAsLastSibling();
    }

    public void ShowZoneCompleteScreen(bool show=true)
    {
        ZoneCompletePanel.gameObject.SetActive(show);
    }

    /// <summary>
    /// Localizes each word, optionally capitalizes it, and fills format with the results. A
    /// placeholder index at or beyond words.Count makes string.Format throw.
    /// </summary>
    public string GetLocalizedFormattedString(List<string> words, string format, bool capitalize=false)
    {
        int i = 0;
        string[] localizedWords = new string[words.Count];
        foreach (string str in words)
        {
            string w = ApplicationManager.instance.localizationManager.GetLocalizedValue(str);
            if (capitalize)
            {
                w = Capitalize(w);
            }
            localizedWords[i] = w;
            i++;
        }
        return string.Format(format, localizedWords);
    }

    /// <summary>
    /// Uppercases the first character of input, or of each space-separated word when all is set, so
    /// "iron long sword" becomes "Iron Long Sword". Input must be non-empty, and with all set it
    /// must have no consecutive spaces, since an empty word reaches the first branch where indexing
    /// its first character throws.
    /// </summary>
    public static string Capitalize(string input, bool all=false)
    {
        if(!all)
        {
            return input.ToCharArray()[0].ToString().ToUpper() + input.Substring(1);
        } else {
            string[] words = input.Split(' ');
            string response = string.Empty;
            foreach (string word in words)
            {
                response = string.Format("{0} {1}", response.Trim(), Capitalize(word).Trim());
            }
            return response;
        }
        
    }

    /// <summary>
    /// Shortens values of 1000 and up to two significant digits with a suffix. 1234 becomes 1.234,
    /// rounds to 1.2 and prints "1.2k"; 1560000 prints "1.6m". Values below 1000, negatives
    /// included, print unchanged.
    /// </summary>
    public static string abbreviate(int num)
    {
        string abbrv = string.Empty;
        double fNum = num;
        if (num >= 1000)
        {
            fNum = num / 1000f;
            abbrv = "k";
            if (num >= 1000000)
            {
                fNum = num / 1000000f;
                abbrv = "m";
            }
            fNum = SetSigFigs(fNum, 2);
        }
        return string.Format("{0}{1}", fNum.ToString(), abbrv);
    }

    /// <summary>
    /// Rounds d to digits significant digits using decimal. scale is the power of ten just above
    /// d's magnitude, so d/scale falls between 0.1 and 1; that is rounded to digits places and
    /// scaled back. For 0.04567 and 2, scale is 0.1, 0.4567 rounds to 0.46, and the result is
    /// 0.046. Halves round to even.
    /// </summary>
    public static double SetSigFigs(double d, int digits)
    {
        // Zero returns early because Log10 of 0 is negative infinity.
        if (d == 0)
            return 0;

        decimal scale = (decimal)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
        return (double)(scale * Math.Round((decimal)d / scale, digits));
    }

    /// <summary>
    /// Passes the request to IdleRewardPanel, which shows the idle-time reward.
    /// </summary>
    public void ShowIdleReward()
    {
        IdleRewardPanel.ShowIdleTime();
    }

    public void ShowError(string msg)
    {
        ErrorMessagePanel.gameObject.SetActive(true);
        ErrorMessageText.text = msg;
    }

    /// <summary>
    /// Clears the authentication flag before loading the menu.
    /// </summary>
    public void EndSession()
    {
        ApplicationManager.instance.isAuthenticated = false;
        ApplicationManager.instance.LoadMenu();
    }

    /// <summary>
    /// With rewards for locType, each resource is listed as "Type - amount" on its own line, and
    /// the text starts with a line break because the first line is appended to an empty string. The
    /// label joins the localized location name and the localized "reward". Localization keys are
    /// the lowercased enum name, so Grass looks up "grass". Without rewards, only the location name
    /// is shown and the text is cleared.
    /// </summary>
    public void ShowMapZoneReward(LocationType locType)
    {
        if (ApplicationManager.instance.gameManager.rewardManager.LocationRewards.ContainsKey(locType))
        {
            Dictionary<ResourceType, int> rewardDict = ApplicationManager.instance.gameManager.rewardManager.LocationRewards[locType];
            string rewardText = string.Empty;
            foreach (ResourceType type in rewardDict.Keys)
            {
                rewardText = string.Format("{0}\r\n{1} - {2}", rewardText, type.ToString(), rewardDict[type].ToString());
            }
            MapZoneRewardText.text = rewardText;
            MapZoneRewardLabel.text = string.Format("{0} {1}", ApplicationManager.instance.localizationManager.GetLocalizedValue(locType.ToString().ToLower()), ApplicationManager.instance.localizationManager.GetLocalizedValue("reward"));
        } else {
            MapZoneRewardLabel.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(locType.ToString().ToLower());
            MapZoneRewardText.text = string.Empty;
        }
        
    }
}
