/*
 * Runs one party member. It owns that member's battle sprite and portrait tab, tracks equipped
 * items and the active ability, applies regeneration and state modifiers every frame, and fills
 * the character detail window. Awake runs MapReferences once to spawn the sprite and tab and cache
 * UI references, so LoadCharacter, which binds a CharacterData and places the sprite by
 * fightIndex, must come after it. Equipping goes straight through EquipItem. Unequipping goes
 * through RemoveEquippedItem, which only asks the server to move the item; local state changes in
 * OnMovedItemToMule when the reply arrives. The detail window and its slot buttons are single
 * objects on the UI manager that every Character shares, so ShowDetail clears and refills them for
 * whichever character is shown.
 */
using GameSparks.Api.Responses;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Prefab for the portrait tab that MapReferences instantiates once and adds to the portrait
    /// tab bar.
    /// </summary>
    public GameObject CharacterListItemPrefab;
    public string characterName;

    // Equipment Entities
    private GameObject EquippedItem;
    private TextMeshProUGUI EquippedItemName;
    private TextMeshProUGUI EquippedItemImplicitText;
    private Transform EquippedItemAffixList;
    /// <summary>
    /// Slot buttons in the shared detail window's equipment panel, found by path in MapReferences
    /// and reached afterwards through EquippedSlots.
    /// </summary>
    private GameObject EquippedHeadSlot;
    private GameObject EquippedChestSlot;
    private GameObject EquippedGloveSlot;
    private GameObject EquippedCapeSlot;
    private GameObject EquippedBootSlot;
    private GameObject EquippedAmuletSlot;
    private GameObject EquippedRing1Slot;
    private GameObject EquippedRing2Slot;
    private GameObject EquippedWeapon1Slot;
    private GameObject EquippedWeapon2Slot;
    public ItemData inventoryItemHold;
    public ItemData equippedItemHold;
    /// <summary>
    /// Items this character wears, by slot. A slot may be missing or hold null, and isSlotEmpty
    /// treats both as empty. SaveEquippedToCharacterData hands this same dictionary object to
    /// characterData.equippedBySlot, so later edits here show up there until the field is replaced.
    /// </summary>
    public Dictionary<ItemSlot, ItemData> EquippedItems = new Dictionary<ItemSlot, ItemData>();
    /// <summary>
    /// Maps all ten slots to their shared UI buttons. Its keys drive ClearEquipped, ShowDetail and
    /// SaveEquippedToCharacterData, so a slot that MapReferences does not add is never shown or
    /// saved.
    /// </summary>
    public Dictionary<ItemSlot, GameObject> EquippedSlots = new Dictionary<ItemSlot, GameObject>();
    /// <summary>
    /// Holds only the seven slots drawn on the battle sprite; amulet and rings have no entry.
    /// Callers check ContainsKey before writing a sprite.
    /// </summary>
    public Dictionary<ItemSlot, SpriteRenderer> SlotSprites = new Dictionary<ItemSlot, SpriteRenderer>();


    // Ability Entities
    public Image CurrentAbilitySprite;
    /// <summary>
    /// Equipped-spell button in the shared detail window. SetAbilityIcon fills it and Dismiss
    /// clears it.
    /// </summary>
    public GameObject AbilitySlot;

    /// <summary>
    /// Binds saved data to this already-mapped character, so Awake must have run first. The shared
    /// equipment buttons are cleared, but no items are equipped here; EquipItem calls elsewhere
    /// refill EquippedItems.
    /// </summary>
    public void LoadCharacter(ref CharacterData cs)
    {
        characterData = cs;
        // The tab portrait comes from the class list entry at portraitIndex, the same source
        // ShowDetailInfo uses for the detail portrait.
        CharacterListItem.GetComponent<Image>().sprite = ApplicationManager.instance.gameManager.uiManager.ClassCharacterList[characterData.portraitIndex].Portrait;
        // The health and mana panels both receive the same data object, so they read live values
        // rather than a snapshot taken here.
        CharacterSpriteTransform.Find("HealthPanel").GetComponent<HealthBar>().pdata = characterData;
        CharacterSpriteTransform.Find("ManaPanel").GetComponent<HealthBar>().pdata = characterData;
        // Picks this character's battle ability button by name from fightIndex; for example,
        // fightIndex 2 looks up "AbilityButton2".
        CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + characterData.fightIndex).GetComponent<Image>();
        ClearEquipped();
        // Assigning a new dictionary instead of clearing leaves untouched any dictionary earlier
        // handed to characterData.equippedBySlot.
        EquippedItems = new Dictionary<ItemSlot, ItemData>();

        // First load only: requests a starter weapon, whose drop is handled by the item manager
        // callback, then sets the flag to 1 and saves so later loads skip this branch.
        if (cs.gotFreeItem == 0)
        {
            ApplicationManager.instance.serverManager.DropStarterWeapon(characterData, ApplicationManager.instance.gameManager.itemManager.OnGetItemDrop);
            characterData.gotFreeItem = 1;
            ApplicationManager.instance.serverManager.SaveCharacter(cs.GetSaveData(), ApplicationManager.instance.serverManager.StandardCallback);
        }
        
        // Placement depends on characterData.fightIndex, so it runs after characterData is
        // assigned.
        ResetPosition();
    }

    // transform
    private TextMeshProUGUI StatPointsText;
    private TextMeshProUGUI NameText;
    private TextMeshProUGUI LevelText;
    private TextMeshProUGUI AgeText;
    private TextMeshProUGUI RestsText;
    private TextMeshProUGUI DefenseText;
    private TextMeshProUGUI SpeedText;
    private TextMeshProUGUI TotalHealthText;
    private TextMeshProUGUI HealthRegenerationText;
    private TextMeshProUGUI ManaText;
    private TextMeshProUGUI ManaRegenerationText;
    private TextMeshProUGUI PhysicalDamageText;
    private TextMeshProUGUI FireDamageText;
    private TextMeshProUGUI WaterDamageText;
    private TextMeshProUGUI ElectricDamageText;
    private TextMeshProUGUI ToxicDamageText;
    private TextMeshProUGUI PhysicalResistText;
    private TextMeshProUGUI FireResistText;
    private TextMeshProUGUI WaterResistText;
    private TextMeshProUGUI ElectricResistText;
    private TextMeshProUGUI ToxicResistText;
    private TextMeshProUGUI CritChanceText;
    private TextMeshProUGUI CritDamageText;
    private TextMeshProUGUI DodgeChanceText;
    private TextMeshProUGUI BlockChanceText;
    private TextMeshProUGUI TalentLabelText;
    private TextMeshProUGUI PhysicalDamageTalentText;
    private TextMeshProUGUI FireDamageTalentText;
    private TextMeshProUGUI WaterDamageTalentText;
    private TextMeshProUGUI ElectricDamageTalentText;
    private TextMeshProUGUI ToxicDamageTalentText;
    private TextMeshProUGUI SpeedTalentText;
    private TextMeshProUGUI LuckTalentText;
    private TextMeshProUGUI BarteringTalentText;
    private TextMeshProUGUI CriticalStrikeTalentText;
    private TextMeshProUGUI CriticalStrikeDamageTalentText;
    private TextMeshProUGUI StrengthAttributeText;
    private TextMeshProUGUI DexterityAttributeText;
    private TextMeshProUGUI IntelligenceAttributeText;
    private TextMeshProUGUI EnduranceAttributeText;
    private TextMeshProUGUI AgilityAttributeText;
    private TextMeshProUGUI WisdomAttributeText;
    private TextMeshProUGUI StrengthAttributeValueText;
    private TextMeshProUGUI DexterityAttributeValueText;
    private TextMeshProUGUI IntelligenceAttributeValueText;
    private TextMeshProUGUI EnduranceAttributeValueText;
    private TextMeshProUGUI AgilityAttributeValueText;
    private TextMeshProUGUI WisdomAttributeValueText;
    private TextMeshProUGUI StrengthAttributeDescriptionText;
    private TextMeshProUGUI DexterityAttributeDescriptionText;
    private TextMeshProUGUI IntelligenceAttributeDescriptionText;
    private TextMeshProUGUI EnduranceAttributeDescriptionText;
    private TextMeshProUGUI AgilityAttributeDescriptionText;
    private TextMeshProUGUI WisdomAttributeDescriptionText;

    // render
    private SpriteRenderer BaseSpriteRenderer;
    private SpriteRenderer HeadSpriteRenderer;
    private SpriteRenderer ChestSpriteRenderer;
    private SpriteRenderer BootsSpriteRenderer;
    private SpriteRenderer GlovesSpriteRenderer;
    private SpriteRenderer Weapon1SpriteRenderer;
    private SpriteRenderer Weapon2SpriteRenderer;
    private SpriteRenderer CapeSpriteRenderer;
    private Image CharacterDetailPortrait;
    public Transform CharacterTrail;

    private Light characterLight;
    public GameObject CharacterListItem;
    public GameObject CharacterSpritePrefab;
    public Character_Retreat characterRetreat;
    public CharacterAnimator characterAnimator;
    public Sprite BloodSprite;
    public GameObject BloodPrefab;
    public GameObject StrikePrefab;

    [HideInInspector]
    public CharacterData characterData;

    public Transform CharacterSpriteTransform; 
    /// <summary>
    /// Level squared plus ten times level, shrunk by the Kitchen cottage level m through division
    /// by 1 + m/10 and truncated to int. For example, level 5 needs 25 + 50 = 75, and with Kitchen
    /// 2 it needs 75 / 1.2 = 62.5, which truncates to 62. UpgradeCottage raises m.
    /// </summary>
    public int experienceRequiredThisLevel {
        get
        {
            
            int expReq = (int)Mathf.Pow(characterData.Level, 2) + 10 * characterData.Level;
            var multiplier = characterData.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Kitchen];
            if(multiplier > 0)
            {
                expReq = (int)(expReq / (1+(multiplier/10f)));
            }
            return expReq;
        }
    }
    /// <summary>
    /// Set on the first MapReferences call so that Awake and ShowDetail can both call it without
    /// spawning a second tab or sprite.
    /// </summary>
    private bool mapped = false;

    /* Resting Stuff */
    public bool resting = false;
    public float restedAmt;
    // Fighting Stuff
    #region Fighting Who's Who
    public FightingState_CharacterAttackLoop CharacterAttackLoop;
    public WeaponType weaponTypeEquipped;
    public FightingState_Idle IdleState;
    public FightingState_CharacterAction ActionState;
    #endregion
    // Last Known Ability
    public AbilityData currentAbility = null;
    /// <summary>
    /// Reset to true each Update and cleared when any state modifier prevents action.
    /// </summary>
    public bool shouldAttack;

    private void Awake()
    {
        // MapReferences must run before ClearEquipped, because it fills EquippedSlots, whose keys
        // ClearEquipped walks.
        MapReferences();
        ClearEquipped();
    }

    private void Start()
    {
        // Adding zero only applies the upper clamps, pulling Health and Mana down to their totals
        // if they start above them. Health is left alone when it is already zero or below.
        AddHealth(0);
        AddMana(0);
    }

    private void MapReferences()
    {
        // Idempotent: after the first call nothing below runs again.
        if (mapped)
        {
            return;
        }
        mapped = true;
        // Rows are keyed by the attacker's fightIndex and indexed by targetIndex. Each entry
        // equals row 0's value for the target minus row 0's value for the attacker, where row 0 is
        // 0, 1.5, -1.5, 3, -3, so the diagonal is zero. For example, attacker 1 hitting target 4
        // gives -3 - 1.5 = -4.5. Both indexes must lie in 0 to 4.
        xMultiplierMap.Add(0, new float[] { 0f, 1.5f, -1.5f, 3f, -3f });
        xMultiplierMap.Add(1, new float[] { -1.5f, 0f, -3f, 1.5f, -4.5f });
        xMultiplierMap.Add(2, new float[] { 1.5f, 3f, 0f, 4.5f, -1.5f });
        xMultiplierMap.Add(3, new float[] { -3f, -1.5f, -4.5f, 0f, -6f });
        xMultiplierMap.Add(4, new float[] { 3f, 4.5f, 1.5f, 6f, 0f });
        // The tab is parented without keeping world position so it lays out inside the tab bar.
        // Its button is bound to this character and opens the shared detail window.
        CharacterListItem = Instantiate(CharacterListItemPrefab);
        ApplicationManager.instance.gameManager.uiManager.CharacterPortraitTabs.AddTab(CharacterListItem);
        CharacterListItem.transform.SetParent(ApplicationManager.instance.gameManager.uiManager.CharacterPortraitTabs.transform, false);
        CharacterListItem.GetComponent<CharacterDetailButton>().SetCharacter(this);
        CharacterListItem.GetComponent<ShowPanelButton>().Panel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform;
        // The battle sprite is a child of the shared sprite parent. Its named children (Base,
        // Head, Chest and so on) must exist or the Find calls below return null and GetComponent
        // throws.
        CharacterSpriteTransform = Instantiate(CharacterSpritePrefab).transform;
        CharacterSpriteTransform.SetParent(ApplicationManager.instance.gameManager.uiManager.CharacterSpriteParent, false);
        characterAnimator = CharacterSpriteTransform.GetComponent<CharacterAnimator>();
        characterRetreat = CharacterSpriteTransform.GetComponent<Character_Retreat>();
        BaseSpriteRenderer = CharacterSpriteTransform.Find("Base").GetComponent<SpriteRenderer>();
        HeadSpriteRenderer = CharacterSpriteTransform.Find("Head").GetComponent<SpriteRenderer>();
        ChestSpriteRenderer = CharacterSpriteTransform.Find("Chest").GetComponent<SpriteRenderer>();
        BootsSpriteRenderer = CharacterSpriteTransform.Find("Boots").GetComponent<SpriteRenderer>();
        GlovesSpriteRenderer = CharacterSpriteTransform.Find("Gloves").GetComponent<SpriteRenderer>();
        Weapon1SpriteRenderer = CharacterSpriteTransform.Find("Weapon1").GetComponent<SpriteRenderer>();
        Weapon2SpriteRenderer = CharacterSpriteTransform.Find("Weapon2").GetComponent<SpriteRenderer>();
        CapeSpriteRenderer = CharacterSpriteTransform.Find("Cape").GetComponent<SpriteRenderer>();
        CharacterTrail = CharacterSpriteTransform.Find("CharacterTrail");
        // The trail starts hidden and is switched on by other code.
        CharacterTrail.gameObject.SetActive(false);
        characterLight = CharacterSpriteTransform.Find("Light").GetComponent<Light>();

        // Ties each drawn equipment slot to its sprite layer so equipping can swap artwork by
        // slot.
        SlotSprites[ItemSlot.Head] = HeadSpriteRenderer;
        SlotSprites[ItemSlot.Chest] = ChestSpriteRenderer;
        SlotSprites[ItemSlot.Cape] = CapeSpriteRenderer;
        SlotSprites[ItemSlot.Boot] = BootsSpriteRenderer;
        SlotSprites[ItemSlot.Glove] = GlovesSpriteRenderer;
        SlotSprites[ItemSlot.Weapon1] = Weapon1SpriteRenderer;
        SlotSprites[ItemSlot.Weapon2] = Weapon2SpriteRenderer;

        // These panels belong to the one detail window on the UI manager, so every Character
        // caches references to the same text objects, and ShowDetailInfo overwrites them with its
        // own values.
        var SpellsPanel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Spells/SpellsPanel");
        var InventoryPanel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Equipment/InventoryPanel");
        var DetailPanel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Character/DetailPanel");
        var AttributePanel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Character/AttributePanel");
        var TalentsPanel = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Talents/TalentsPanel");

        EquippedItem = InventoryPanel.Find("Content/Mule/Item Display/Item").gameObject;
        EquippedItemName = EquippedItem.transform.Find("Header/ItemName").gameObject.GetComponent<TextMeshProUGUI>();
        EquippedItemImplicitText = EquippedItem.transform.Find("Header/Implicit/Text").gameObject.GetComponent<TextMeshProUGUI>();
        EquippedItemAffixList = EquippedItem.transform.Find("Body/AffixList");
        EquippedHeadSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Helm").gameObject;
        EquippedCapeSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Cape").gameObject;
        EquippedChestSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Armor").gameObject;
        EquippedGloveSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Gloves").gameObject;
        EquippedBootSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Boots").gameObject;
        EquippedAmuletSlot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Amulet").gameObject;
        EquippedRing1Slot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Ring1").gameObject;
        EquippedRing2Slot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Ring2").gameObject;
        EquippedWeapon1Slot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Weapon1").gameObject;
        EquippedWeapon2Slot = InventoryPanel.Find("Content/CharacterEquipment/Slots/Weapon2").gameObject;

        // The key set here fixes both which slots exist and the order in which
        // SaveEquippedToCharacterData lists equipped items.
        EquippedSlots[ItemSlot.Amulet] = EquippedAmuletSlot;
        EquippedSlots[ItemSlot.Cape] = EquippedCapeSlot;
        EquippedSlots[ItemSlot.Boot] = EquippedBootSlot;
        EquippedSlots[ItemSlot.Chest] = EquippedChestSlot;
        EquippedSlots[ItemSlot.Glove] = EquippedGloveSlot;
        EquippedSlots[ItemSlot.Head] = EquippedHeadSlot;
        EquippedSlots[ItemSlot.Ring1] = EquippedRing1Slot;
        EquippedSlots[ItemSlot.Ring2] = EquippedRing2Slot;
        EquippedSlots[ItemSlot.Weapon1] = EquippedWeapon1Slot;
        EquippedSlots[ItemSlot.Weapon2] = EquippedWeapon2Slot;

        // Portrait and name sit outside the sub-panels, so they are found from the window root.
        CharacterDetailPortrait = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Character/PortraitPanel/Portrait/Image").gameObject.GetComponent<Image>();
        NameText = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.Find("Character/PortraitPanel/Portrait/Name/Text").gameObject.GetComponent<TextMeshProUGUI>();
        LevelText = AttributePanel.Find("Content/StatPoints/Level/ValueWrap/Value").gameObject.GetComponent<TextMeshProUGUI>();
        AgeText = DetailPanel.Find("Content/Age/Value").gameObject.GetComponent<TextMeshProUGUI>();
        DefenseText = DetailPanel.Find("Content/Defense/Value").gameObject.GetComponent<TextMeshProUGUI>();
        RestsText = DetailPanel.Find("Content/Rests/Value").gameObject.GetComponent<TextMeshProUGUI>();
        SpeedText = DetailPanel.Find("Content/Speed/Value").gameObject.GetComponent<TextMeshProUGUI>();
        TotalHealthText = DetailPanel.Find("Content/Total Health/Value").gameObject.GetComponent<TextMeshProUGUI>();
        HealthRegenerationText = DetailPanel.Find("Content/Health Per Tap/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ManaText = DetailPanel.Find("Content/Total Mana/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ManaRegenerationText = DetailPanel.Find("Content/Mana Per Tap/Value").gameObject.GetComponent<TextMeshProUGUI>();
        BlockChanceText = DetailPanel.Find("Content/Block Chance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        DodgeChanceText = DetailPanel.Find("Content/Dodge Chance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        CritChanceText = DetailPanel.Find("Content/Crit Chance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        CritDamageText = DetailPanel.Find("Content/Crit Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();

        PhysicalDamageText = DetailPanel.Find("Content/Physical Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();
        FireDamageText = DetailPanel.Find("Content/Fire Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();
        WaterDamageText = DetailPanel.Find("Content/Water Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ElectricDamageText = DetailPanel.Find("Content/Electric Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ToxicDamageText = DetailPanel.Find("Content/Toxic Damage/Value").gameObject.GetComponent<TextMeshProUGUI>();

        PhysicalResistText = DetailPanel.Find("Content/Physical Resistance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        FireResistText = DetailPanel.Find("Content/Fire Resistance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        WaterResistText = DetailPanel.Find("Content/Water Resistance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ElectricResistText = DetailPanel.Find("Content/Electric Resistance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        ToxicResistText = DetailPanel.Find("Content/Toxic Resistance/Value").gameObject.GetComponent<TextMeshProUGUI>();

        // One shared spell button shows the current ability of whichever character last wrote to
        // it.
        AbilitySlot = SpellsPanel.Find("Content/EquippedSpell/Spell").gameObject;

        StatPointsText = AttributePanel.Find("Content/StatPoints/Value").gameObject.GetComponent<TextMeshProUGUI>();

        StrengthAttributeText = AttributePanel.Find("Content/Strength/Value").gameObject.GetComponent<TextMeshProUGUI>();
        DexterityAttributeText = AttributePanel.Find("Content/Dexterity/Value").gameObject.GetComponent<TextMeshProUGUI>();
        IntelligenceAttributeText = AttributePanel.Find("Content/Intelligence/Value").gameObject.GetComponent<TextMeshProUGUI>();
        EnduranceAttributeText = AttributePanel.Find("Content/Endurance/Value").gameObject.GetComponent<TextMeshProUGUI>();
        AgilityAttributeText = AttributePanel.Find("Content/Agility/Value").gameObject.GetComponent<TextMeshProUGUI>();
        WisdomAttributeText = AttributePanel.Find("Content/Wisdom/Value").gameObject.GetComponent<TextMeshProUGUI>();

        StrengthAttributeDescriptionText = AttributePanel.Find("Content/Strength/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();
        DexterityAttributeDescriptionText = AttributePanel.Find("Content/Dexterity/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();
        IntelligenceAttributeDescriptionText = AttributePanel.Find("Content/Intelligence/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();
        EnduranceAttributeDescriptionText = AttributePanel.Find("Content/Endurance/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();
        AgilityAttributeDescriptionText = AttributePanel.Find("Content/Agility/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();
        WisdomAttributeDescriptionText = AttributePanel.Find("Content/Wisdom/Label/Description").gameObject.GetComponent<TextMeshProUGUI>();

        StrengthAttributeValueText = AttributePanel.Find("Content/Strength/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
        DexterityAttributeValueText = AttributePanel.Find("Content/Dexterity/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
        IntelligenceAttributeValueText = AttributePanel.Find("Content/Intelligence/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
        EnduranceAttributeValueText = AttributePanel.Find("Content/Endurance/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
        AgilityAttributeValueText = AttributePanel.Find("Content/Agility/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
        WisdomAttributeValueText = AttributePanel.Find("Content/Wisdom/Label/CurrValue").gameObject.GetComponent<TextMeshProUGUI>();
    }


    /// <summary>
    /// Empties every shared slot button so another character's items do not stay visible.
    /// EquippedItems is not changed.
    /// </summary>
    private void ClearEquipped()
    {
        foreach(var slot in EquippedSlots.Keys)
        {
            ClearEquippedSlot(slot);
        }
    }

    private void ClearEquippedSlot(ItemSlot slot)
    {
        // Throws if the slot is not a key in EquippedSlots; all ten keys are added in
        // MapReferences.
        EquippedSlots[slot].GetComponent<InventoryItemButton>().ClearItem();
    }

    public void ResetPosition()
    {
        // The animator and the Wiggle effect both take the party placement position at fightIndex,
        // so attack and hit animations start from the same base point.
        characterAnimator.SetPosition(ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[characterData.fightIndex]);
        CharacterSpriteTransform.GetComponent<Wiggle>().SetPosition(ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[characterData.fightIndex]);
        // Keeps tab order in the portrait bar matching party order.
        CharacterListItem.transform.SetSiblingIndex(characterData.fightIndex);
        // Turns off any retreat movement that may have been running.
        characterRetreat.enabled = false;
    }

    private void SetItemIcon(ItemData item, ItemSlot slot)
    {
        // Changes only the shared detail-window button; SetItemSprite handles the battle sprite.
        EquippedSlots[slot].GetComponent<InventoryItemButton>().SetItemData(item);
    }

    private void SetItemSprite(ItemData item, ItemSlot slot)
    {
        // Amulet and ring items have no sprite layer and are skipped.
        if (SlotSprites.ContainsKey(slot))
        {
            SlotSprites[slot].sprite = item.sprite;
        }      
    }

    private void SetAbilityIcon(AbilityData ability)
    {
        AbilitySlot.GetComponent<AbilityItemButton>().SetAbilityData(ability);
    }

    private void SetAbilitySprite(AbilityData ability)
    {
        // With no ability, or an ability without an icon, the image is made fully transparent so
        // an Image with no sprite is not drawn as a solid white box.
        if (ability != null)
        {
            CurrentAbilitySprite.sprite = ability.icon;
            if (ability.icon != null)
            {
                CurrentAbilitySprite.color = Color.white;
            }
            else
            {
                CurrentAbilitySprite.color = new Color(1, 1, 1, 0);
            }
        } else
        {
            CurrentAbilitySprite.sprite = null;
            CurrentAbilitySprite.color = new Color(1, 1, 1, 0);
        }
        
    }

    public void SetIsAbilityEnabled()
    {
    }

    public void AddHealth(float amt)
    {
        // Adding health does nothing once health has reached zero, so regeneration cannot revive a
        // character. LevelUp writes Health directly and bypasses this check.
        if (characterData.Health <= 0)
        {
            return;
        }
        // Only the upper bound is clamped, to TotalHealth; a negative amount is not floored here.
        characterData.Health += amt;
        if (characterData.Health > characterData.TotalHealth)
        {
            characterData.Health = characterData.TotalHealth;
        }
    }

    public void AddMana(float amt)
    {
        // Unlike AddHealth, this runs at zero mana and caps only at TotalMana.
        characterData.Mana += amt;
        if (characterData.Mana > characterData.TotalMana)
        {
            characterData.Mana = characterData.TotalMana;
        }
    }

    public float ManaCostReduced(float cost)
    {
        // Each Wisdom point cuts costs by 0.9%. For example, with Wisdom 50 the factor is 1 - 0.45
        // = 0.55, so a cost of 20 becomes 11.
        return cost * (1 - characterData.Wisdom * 0.009f);
    }

    public float DamageReduced(float amt)
    {
        // Same 0.9%-per-point scaling as ManaCostReduced, driven by Endurance.
        return amt * (1 - characterData.Endurance * 0.009f);
    }

    public void RemoveMana(float amt)
    {
        // Callers pass the raw cost and the Wisdom reduction is applied here, before flooring at
        // zero.
        characterData.Mana -= ManaCostReduced(amt);
        if (characterData.Mana < 0)
        {
            characterData.Mana = 0;
        }
    }

    public void RemoveHealth(float amt)
    {
        // The amount is taken as given, with no Endurance reduction applied here. The result is
        // floored at zero, and AddHealth then refuses further healing.
        characterData.Health -= amt;
        if (characterData.Health < 0)
        {
            characterData.Health = 0;
        }
    }

    public void UpgradeCottage(CottageCharacterIncrementor.CottageIncrementorType type)
    {
        // Cottage levels feed experienceRequiredThisLevel; for example, the Kitchen level divides
        // the requirement.
        characterData.cottageLevels[type]++;
    }

    /// <summary>
    /// Seconds since the last regeneration tick, compared against regenTickRate in Update.
    /// </summary>
    private float regentimer = 0;
    private float regenTickRate = 1f;
    /// <summary>
    /// Remembers which side of half health the last event reported, so each crossing fires exactly
    /// one event instead of one every frame.
    /// </summary>
    private bool triggeredLowHealth = false;
    private void Update()
    {
        // The timer is reset to 0 rather than reduced by the tick rate, so time past the threshold
        // is dropped and ticks come slightly more than a second apart.
        regentimer += Time.deltaTime;
        if (regentimer > regenTickRate)
        {

            // Each unlocked permanent ad reward adds 1% of the total per tick, for example 2
            // health per tick at TotalHealth 200.
            if(ApplicationManager.instance.gameManager.adManager.unlockedAdRewards[PermanentAdRewards.healthRegen1])
            {
                AddHealth(characterData.TotalHealth * .01f);
            }
            if (ApplicationManager.instance.gameManager.adManager.unlockedAdRewards[PermanentAdRewards.manaRegen1])
            {
                AddMana(characterData.TotalMana * .01f);
            }

            // Buff regeneration is a percent of the total; a healthRegen buff of 5 on TotalHealth
            // 200 adds 10 per tick. AddHealth's dead check and cap still apply.
            AddHealth(characterData.TotalHealth * (characterData.GetIncreaseFromBuff(AffixStat.healthRegen) / 100));
            AddMana(characterData.TotalMana * (characterData.GetIncreaseFromBuff(AffixStat.manaRegen) / 100));
            regentimer = 0;
        }

        // At or below half of TotalHealth counts as low. For example, with TotalHealth 100, health
        // 50 fires CharacterAtLowHealth once, and recovering to 51 fires CharacterAboveLowHealth
        // once.
        if(characterData.Health <= characterData.TotalHealth / 2)
        {
            if(!triggeredLowHealth)
            {
                Debug.Log("Triggered Low Health");
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CharacterAtLowHealth);
                triggeredLowHealth = !triggeredLowHealth;
            }           
        } else
        {
            if(triggeredLowHealth)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CharacterAboveLowHealth);
                triggeredLowHealth = !triggeredLowHealth;
            }
        }

        // ActiveBuffs is rebuilt from scratch every frame, so a buff lasts only as long as a live
        // BUFF modifier keeps adding it.
        characterData.ActiveBuffs.Clear();
        shouldAttack = true;
        // The loop walks backwards so RemoveAt(i) does not shift entries that are still to be
        // visited.
        for (var i = characterData.stateModifiers.Count - 1; i >= 0; i--)
        {
            var mod = characterData.stateModifiers[i];
            // The modifier's behaviour runs before the completion check, so it gets a final step
            // in the frame it finishes.
            mod.DoBehaviour();
            if (mod.behaviour.isComplete)
            {
                characterData.stateModifiers.RemoveAt(i);
            }
            else if(mod.type == CharacterStateModifierType.BUFF)
            {
                // When several buffs target the same stat, the one nearest the end of the list
                // wins, because the walk is backwards and later duplicates are ignored.
                if(!characterData.ActiveBuffs.ContainsKey(mod.buffStat))
                {
                    characterData.ActiveBuffs.Add(mod.buffStat, mod.buffAmt);
                }
                
            }
            // This is checked even for a modifier just removed as complete, so it still blocks
            // attacking for this frame.
            if(mod.preventsAction)
            {
                shouldAttack = false;
            }
            // Stats are recalculated after each modifier. With no modifiers, this Update does not
            // recalculate at all.
            characterData.CalculateStats();
        }
    }

    public void AddExperience(int amt)
    {
        characterData.experience += amt;
        // At most one level is gained per call, even if the experience would cover several.
        if (characterData.experience >= experienceRequiredThisLevel)
        {
            LevelUp(amt);
        }
    }

    public bool isSlotEmpty(ItemSlot slot)
    {
        // A missing key and a key holding null both count as empty.
        return !EquippedItems.ContainsKey(slot) || EquippedItems[slot] == null;
    }

    public ItemData GetEquippedItem(ItemSlot slot)
    {
        // Returns null for a slot never equipped, matching a slot whose entry was set to null.
        if(EquippedItems.ContainsKey(slot))
        {
            return EquippedItems[slot];
        }
        return null;
    }

    public bool CanEquipItem(ItemData item)
    {
        // Each requirement is checked against a pair of attributes: STR against Strength plus
        // Endurance, DEX against Dexterity plus Agility, and INT against Intelligence plus Wisdom.
        if (characterData.Level < item.LevelRequirement)
        {
            return false;
        }
        if (characterData.Strength + characterData.Endurance < item.STR_Requirement)
        {
            return false;
        }
        if (characterData.Dexterity + characterData.Agility < item.DEX_Requirement)
        {
            return false;
        }
        if (characterData.Intelligence + characterData.Wisdom < item.INT_Requirement)
        {
            return false;
        }

        // For a main-hand weapon, the current off-hand decides. A shield rejects a Bow, a quiver
        // accepts only a Bow, and any other off-hand accepts anything. With no off-hand, the stat
        // checks alone decide.
        if (item.slot == ItemSlot.Weapon1)
        {
            if (EquippedItems.ContainsKey(ItemSlot.Weapon2) && EquippedItems[ItemSlot.Weapon2] != null)
            {
                ItemData weapon2 = EquippedItems[ItemSlot.Weapon2];
                if (weapon2.offhandType == OffhandType.Shield)
                {
                    if (item.weaponType == WeaponType.Bow)
                    {
                        return false;
                    }
                    return true;
                }
                else if (weapon2.offhandType == OffhandType.Quiver)
                {
                    if (item.weaponType == WeaponType.Bow)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
        } else if(item.slot == ItemSlot.Weapon2)
        {
            // For an off-hand item, a Bow in the main hand accepts only a quiver, and any other
            // main-hand weapon rejects a quiver. For example, a quiver next to a Sword returns
            // false.
            if (EquippedItems.ContainsKey(ItemSlot.Weapon1) && EquippedItems[ItemSlot.Weapon1] != null)
            {
                ItemData weapon1 = EquippedItems[ItemSlot.Weapon1];
                if (weapon1.weaponType == WeaponType.Bow)
                {
                    if (item.offhandType == OffhandType.Quiver)
                    {
                        return true;
                    }
                    return false;
                }
                else if (weapon1.weaponType != WeaponType.Bow)
                {
                    if (item.offhandType == OffhandType.Quiver)
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        return true;
    }

    public bool ShouldEquipItem(ItemData item)
    {
        // Only an empty target slot triggers auto-equip. Ring1 items also pass when Ring2 has no
        // key at all; a Ring2 key holding null still counts as taken in this check.
        if (isSlotEmpty(item.slot))
        {
            return true;
        }
        if (item.slot == ItemSlot.Ring1 && !EquippedItems.ContainsKey(ItemSlot.Ring2))
        {
            return true;
        }
        return false;
    }

    public bool CanUseAbility(AbilityData abilityData)
    {
        // Null yields false, and an ability with no prerequisite yields true.
        if (abilityData != null && abilityData.abilityDependedOn == null)
        {
            return true;
        }

        // The prerequisite's level plus one must reach dependedLevel. For example, with
        // dependedLevel 3, a prerequisite at level 2 passes (3 ≥ 3) and one at level 1 fails.
        if (abilityData == null || characterData.abilityLevels[abilityData.abilityDependedOn.ability] + 1 < abilityData.dependedLevel)
        {
            return false;
        }

        return true;
    }

    private void ShowWeaponAbilities()
    {
        // The mule is cleared first so that refilling it below does not duplicate entries. This
        // also clears characterData.CurrentAbility, but equippedAbilityIndex is kept, and that
        // index chooses which ability gets re-equipped.
        RemoveAbilities();
        List<Ability> weaponAbilityList = ApplicationManager.instance.gameManager.abilityManager.WeaponToAbilityListDict[weaponTypeEquipped];
        var i = 0;
        foreach (var ability in weaponAbilityList)
        {
            // The ability whose position in the weapon's list matches the stored index is equipped
            // again, so a weapon swap keeps the same slot position rather than the same ability.
            if (i == characterData.equippedAbilityIndex)
            {
                EquipAbility(ApplicationManager.instance.gameManager.abilityManager.abilityDict[ability]);
            }
            ApplicationManager.instance.gameManager.playerManager.AddAbilityToMule(ApplicationManager.instance.gameManager.abilityManager.abilityDict[ability], false);
            i++;
        }
        // The spell button is marked selected after the rebuild, even when no ability matched the
        // stored index.
        AbilitySlot.GetComponent<AbilityItemButton>().Selected();
    }

    // Weapon Stuff
    public void EquipItem(ItemData item, bool saveToCharacterData = true)
    {
        ItemSlot slot = item.slot;
        // Any item with a weapon type sets the weapon type and rebuilds the ability list, whatever
        // its slot.
        if (item.weaponType != WeaponType.None)
        {
            weaponTypeEquipped = item.weaponType;
            ShowWeaponAbilities();
        }
        // A second ring goes to Ring2 when Ring1 is taken. If both rings are taken, the Ring2
        // entry is overwritten.
        if (!isSlotEmpty(slot))
        {
            if (slot == ItemSlot.Ring1)
            {
                slot = ItemSlot.Ring2;
            }
        }

        // EquippedItems is updated before the UI and the save, so they see the new item.
        EquippedItems[slot] = item;
        SetItemIcon(item, slot);
        SetItemSprite(item, slot);

        // Selects the slot actually used, which is Ring2 after a ring overflow.
        EquippedSlots[slot].GetComponent<InventoryItemButton>().Selected();
        if (saveToCharacterData) {
            
			// Pass false when equipping from already-saved data so characterData.equippedItems is
			// not rebuilt from a partly filled dictionary.
			SaveEquippedToCharacterData ();
		}
        // Stats are recalculated and shown before listeners hear about the equip.
        ShowDetailInfo();
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EquippedItem);
	}

    /// <summary>
    /// Sends the move request only. The item stays in EquippedItems until the server reply reaches
    /// OnMovedItemToMule, while the weapon type is cleared at once.
    /// </summary>
    public void RemoveEquippedItem(ItemData item, ItemSlot slot, Action<LogEventResponse> callback)
    {
        if(slot == ItemSlot.Weapon1)
        {
            weaponTypeEquipped = WeaponType.None;
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedItemSwap);
        // Throws KeyNotFoundException if nothing was ever equipped in this slot.
        ItemData existingItem = EquippedItems[slot];
        ServerManager.MoveItemRequest request = new ServerManager.MoveItemRequest();
        request.isSwap = 0;
        // The ring side is sent to the server, and OnMovedItemToMule reads it back from the reply
        // to know which ring slot to free.
        request.isRing2 = slot == ItemSlot.Ring2 ? 1 : 0;
        request.itemId = item.itemId;
        request.characterId = characterData.characterId;
        request.itemInstanceId = existingItem.itemInstanceId;
        ApplicationManager.instance.serverManager.MoveItemFromCharacterToMule(request, callback);
    }

    public void OnMovedItemToCharacter(ItemData item)
    {
        // Always saves, since the item arrived from the mule rather than from stored data.
        EquipItem(item, true);
    }


    public void OnMovedItemToMule(LogEventResponse result, ItemData item)
    {
        // Reads the "MovedItem" block of the server reply; isRing2 above zero means the item left
        // Ring2, not the Ring1 slot on the item.
        GameSparks.Core.GSData muleMovedResult = result.ScriptData.GetGSData("MovedItem");
        ItemSlot slot = item.slot;
        if(muleMovedResult.GetInt("isRing2") > 0)
        {
            slot = ItemSlot.Ring2;
        }
        // Removing the main-hand weapon clears the current ability and empties the mule's ability
        // list.
        if (slot == ItemSlot.Weapon1)
        {
            RemoveAbilities();
        }
        // Deletes the key rather than setting it to null, which ShouldEquipItem's Ring2
        // ContainsKey check relies on.
        EquippedItems.Remove(slot);
        // Passes the current backpack buttons so the mule can place the item among existing
        // entries.
        List<InventoryItemButton> backpackItemList = new List<InventoryItemButton>(ApplicationManager.instance.gameManager.playerManager.BackpackItemList.GetComponentsInChildren<InventoryItemButton>());
        ApplicationManager.instance.gameManager.playerManager.AddItemToMule(item, backpackItemList, true);
        if(SlotSprites.ContainsKey(slot))
        {
            SlotSprites[slot].sprite = null;
        }
        SaveEquippedToCharacterData();
        ShowDetailInfo();
    }

    private void SaveEquippedToCharacterData()
    {
        List<ItemData> itemData = new List<ItemData>();
        // The list follows EquippedSlots' key order and skips empty or null slots, so it holds
        // only worn items.
        foreach (ItemSlot slot in EquippedSlots.Keys) { 
            if (EquippedItems.ContainsKey(slot) && EquippedItems[slot] != null)
            {
                itemData.Add(EquippedItems[slot]);
            }
        }
        characterData.equippedItems = itemData;
        // Shares the dictionary reference rather than copying it.
        characterData.equippedBySlot = EquippedItems;
    } 

    public void EquipAbility(AbilityData ability, bool saveToCharacterData = true)
    {
        List<Ability> weaponAbilityList = ApplicationManager.instance.gameManager.abilityManager.WeaponToAbilityListDict[weaponTypeEquipped];
        // IndexOf yields -1 when the ability is not in the current weapon's list, and
        // ShowWeaponAbilities then matches no position.
        characterData.equippedAbilityIndex = weaponAbilityList.IndexOf(ability.ability);
        currentAbility = ability;
        SetAbilityIcon(ability);
        SetAbilitySprite(ability);
    }

    public AbilityData ReplaceSlottedWithAbility(AbilityData ability)
    {
        // Returns the ability it replaced, or null when the slot was empty, so the caller can
        // return it to the mule.
        if (currentAbility == null)
        {
            EquipAbility(ability);
            return null;
        }
        AbilityData result = currentAbility;
        EquipAbility(ability);
        return result;
    }
    public void RemoveAbilities()
    {
        // Clears the live ability, the mule list and both icons, then records Ability.None in the
        // character data.
        currentAbility = null;
        ApplicationManager.instance.gameManager.playerManager.ClearAbilitiesInMule();
        SetAbilityIcon(null);
        SetAbilitySprite(null);
        SaveAbilityToCharacterData();
    }

    private void SaveAbilityToCharacterData()
    {
        if (currentAbility != null)
        {
            characterData.CurrentAbility = currentAbility.ability;
        }
        else {
            characterData.CurrentAbility = Ability.None;
        }
    }

    private void LevelUp(int cost)
    {
        // The requirement is read before Level is raised, so the old level's amount is subtracted.
        // For example, level 1 needs 11; gaining 20 with 5 banked makes 25, so the character
        // reaches level 2 with 14 left. Level 2 needs 24, so there is no second level.
        characterData.experience = characterData.experience - experienceRequiredThisLevel;
        characterData.Level += 1;
        // Levelling up refills health and mana, and this direct write works even when health is
        // zero.
        characterData.Health = characterData.TotalHealth;
        characterData.Mana = characterData.TotalMana;
        // Food spent equals the experience amount passed to AddExperience.
        ApplicationManager.instance.gameManager.resourceManager.RemoveResources(ResourceType.Food, cost);
        ShowDetailInfo();
    }

    public void IncreaseTalentLevel(Talent _talent)
    {
        // Talent, attribute and ability changes are delegated to the data object, and the window
        // is redrawn afterwards.
        characterData.IncreaseTalentLevel(_talent);
        ShowDetailInfo();
    }

    public void DecreaseTalentLevel(Talent _talent)
    {
        characterData.DecreaseTalentLevel(_talent);
        ShowDetailInfo();
    }

    public void IncreaseAttributeLevel(CharacterAttribute _attribute)
    {
        characterData.IncreaseAttributeLevel(_attribute);
        ShowDetailInfo();
    }

    public void IncreaseAbilityLevel(Ability _ability)
    {
        characterData.IncreaseAbilityLevel(_ability);
        ShowDetailInfo();
    }

    /// <summary>
    /// Horizontal lunge offsets for melee attacks, read as [fightIndex][targetIndex] in Attack and
    /// filled once in MapReferences.
    /// </summary>
    private Dictionary<int, float[]> xMultiplierMap = new Dictionary<int, float[]>();

    // render code
    public void Attack(float attackTime, int targetIndex)
    {
        // Every attack starts from the home position so offsets do not build up between swings.
        ResetPosition();
        // A projectile ability cast automatically with enough mana plays a small vertical bob with
        // no sideways move.
        if (currentAbility != null && characterData.Mana >= currentAbility.manaCost && characterData.AutoCast && currentAbility.castType == CastType.Projectile)
        {
            characterAnimator.yMultiplier = .1f;
            characterAnimator.xMultiplier = 0;
        } else if (weaponTypeEquipped != WeaponType.None && weaponTypeEquipped != WeaponType.Sword)
        {
            characterAnimator.yMultiplier = .1f;
            characterAnimator.xMultiplier = 0;
        } else
        {
            characterAnimator.yMultiplier = 5f;
            // Swords and bare hands lunge: a large vertical motion plus the horizontal offset
            // toward the target from the table.
            characterAnimator.xMultiplier = xMultiplierMap[characterData.fightIndex][targetIndex];
        }
        characterAnimator.BeginAnimation(attackTime);
    }

    public void SpawnProjectile(Creature creature)
    {
        // Without a weapon no projectile is fired. The projectile and its data always use the
        // Physical element for the equipped weapon type.
        if (weaponTypeEquipped != WeaponType.None)
        {
            AbilityObjectData objData = ApplicationManager.instance.gameManager.abilityManager.GetWeaponTypeAbilityObjectData(weaponTypeEquipped, ElementType.Physical);
            ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(this, creature, ApplicationManager.instance.gameManager.abilityManager.GetWeaponTypeProjectile(weaponTypeEquipped, ElementType.Physical), objData);
        }
    }

    public void DoMeleeHit(Creature creature)
    {
        // The hit is filled with both combatants before the creature manager resolves it.
        DamagingHit hit = characterData.GetWeaponStrike(true);
        hit.creature = creature;
        hit.character = this;
        ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        // Only swords and bare hands play a hit sound here; other weapon types play none.
        if (weaponTypeEquipped == WeaponType.Sword)
        {
            ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.swordHitAudioData);
        } else if (weaponTypeEquipped == WeaponType.None)
        {
            ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.meleeHitAudioData);
        }
    }

    public void TakeHit()
    {
        // Blood and strike effects are children of the sprite so they move with it. The blood
        // sprite is swapped to BloodSprite after spawning.
        ApplicationManager.instance.gameManager.uiManager.ShakeScreen();
        var spattered = Instantiate(BloodPrefab);
        var strike = Instantiate(StrikePrefab);
        spattered.transform.SetParent(CharacterSpriteTransform, false);
        strike.transform.SetParent(CharacterSpriteTransform, false);
        spattered.GetComponent<SpriteRenderer>().sprite = BloodSprite;
        CharacterSpriteTransform.GetComponent<Wiggle>().BeginAnimation(.1f, false);
    }

    public void ShowDetail()
    {
        // Safe to call before Awake-time mapping has finished because MapReferences is idempotent.
        // The shared buttons are cleared and refilled with this character's items.
        MapReferences();
        ClearEquipped();
        foreach (ItemSlot slot in EquippedSlots.Keys)
        {
            if (EquippedItems.ContainsKey(slot) && EquippedItems[slot] != null)
            {
                SetItemIcon(EquippedItems[slot], slot);
            }
        }
        if (currentAbility != null)
        {
            SetAbilityIcon(currentAbility);
        }
        // Rebuilds the mule's ability list for this character's weapon and re-equips the stored
        // ability position.
        ShowWeaponAbilities();
        ShowDetailInfo();
    }

    public void ShowDetailInfo()
    {
        // Stats are recalculated first so every label reflects current equipment and buffs.
        characterData.CalculateStats();
        NameText.text = characterData.characterName;
        LevelText.text = characterData.Level.ToString();
        SetValueText(DefenseText, characterData.Defense.ToString());
        SetValueText(RestsText, characterData.rests.ToString());
        SetValueText(SpeedText, characterData.Speed.ToString());
        SetValueText(TotalHealthText, characterData.TotalHealth.ToString());
        SetValueText(HealthRegenerationText, characterData.HealthPerTap.ToString());
        SetValueText(ManaText, characterData.TotalMana.ToString());
        SetValueText(ManaRegenerationText, characterData.ManaPerTap.ToString());
        DamagingHit hit = characterData.GetWeaponStrike(false);
        // Damage values are rounded to two decimals before display, so a value under 0.005 shows
        // "0" and its row is hidden.
        SetValueText(PhysicalDamageText, GetRounded(hit.damage[ElementType.Physical]).ToString());
        SetValueText(FireDamageText, GetRounded(hit.damage[ElementType.Fire]).ToString());
        SetValueText(WaterDamageText, GetRounded(hit.damage[ElementType.Water]).ToString());
        SetValueText(ElectricDamageText, GetRounded(hit.damage[ElementType.Electric]).ToString());
        SetValueText(ToxicDamageText, GetRounded(hit.damage[ElementType.Toxic]).ToString());

        // Resistances are fractions shown as percentages; 0.25 displays as "25%".
        SetValueText(PhysicalResistText, GetPercentValue(characterData.ElementalResistance(ElementType.Physical)));
        SetValueText(FireResistText,     GetPercentValue(characterData.ElementalResistance(ElementType.Fire)));
        SetValueText(WaterResistText,    GetPercentValue(characterData.ElementalResistance(ElementType.Water)));
        SetValueText(ElectricResistText, GetPercentValue(characterData.ElementalResistance(ElementType.Electric)));
        SetValueText(ToxicResistText,    GetPercentValue(characterData.ElementalResistance(ElementType.Toxic)));

        SetValueText(CritChanceText, GetPercentValue(characterData.CritChance));
        SetValueText(CritDamageText, GetPercentValue(characterData.CritDamage));
        SetValueText(DodgeChanceText,GetPercentValue(characterData.DodgeChance));
        SetValueText(BlockChanceText,GetPercentValue(characterData.BlockChance));

        CharacterDetailPortrait.sprite = ApplicationManager.instance.gameManager.uiManager.ClassCharacterList[characterData.portraitIndex].Portrait;

        // Attribute Panel
        StatPointsText.text = characterData.attributePoints.ToString();
        StrengthAttributeText.text = characterData.Strength.ToString();
        DexterityAttributeText.text = characterData.Dexterity.ToString();
        IntelligenceAttributeText.text = characterData.Intelligence.ToString();
        EnduranceAttributeText.text = characterData.Endurance.ToString();
        AgilityAttributeText.text = characterData.Agility.ToString();
        WisdomAttributeText.text = characterData.Wisdom.ToString();

        // Each line shows a fixed per-point rate followed by the description text read from the
        // same row's label.
        StrengthAttributeValueText.text = string.Format("1% {1}", characterData.Strength.ToString(), StrengthAttributeDescriptionText.text);
        DexterityAttributeValueText.text = string.Format("15% {1}", (characterData.Dexterity * 15).ToString(), DexterityAttributeDescriptionText.text);
        IntelligenceAttributeValueText.text = string.Format("5% {1}", (characterData.Intelligence * 5).ToString(), IntelligenceAttributeDescriptionText.text);
        EnduranceAttributeValueText.text = string.Format(".9% {1}", (characterData.Endurance * .9f).ToString(), EnduranceAttributeDescriptionText.text);
        AgilityAttributeValueText.text = string.Format("+.15 {1}", (characterData.Agility / 7).ToString(), AgilityAttributeDescriptionText.text);
        WisdomAttributeValueText.text = string.Format(".9% {1}", (characterData.Wisdom * .9f).ToString(), WisdomAttributeDescriptionText.text);
    }

    /// <summary>
    /// Rounds to two decimals before scaling, so 0.1234 becomes 0.12 and then "12%".
    /// </summary>
    public string GetPercentValue(float val)
    {
        return (GetRounded(val) * 100).ToString() + "%";
    }

    public double GetRounded(float val)
    {
        return Math.Round(val, 2);
    }

    private void SetValueText(TextMeshProUGUI textObj, string val)
    {
        textObj.text = val;
        // Rows whose value is exactly "0" or "0%" are hidden by deactivating the label's parent,
        // and any other value reactivates it.
        if (val == "0" || val == "0%")
        {
            textObj.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            textObj.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// At most one live effect object per status, so repeat buffs replace rather than stack
    /// visuals.
    /// </summary>
    private Dictionary<CharacterStatus, GameObject> BuffEffects = new Dictionary<CharacterStatus, GameObject>();
    public void AddBuffEffect(CharacterStatus BuffName, GameObject buffPrefab, float duration)
    {
        // Re-applying a status destroys the old effect first, so the new duration starts fresh.
        if (BuffEffects.ContainsKey(BuffName))
        {
            Destroy(BuffEffects[BuffName]);
            BuffEffects.Remove(BuffName);
        }
        GameObject buffObj = Instantiate(buffPrefab, CharacterSpriteTransform);
        // The effect prefab must carry TimedLife, which ends it after the given duration.
        buffObj.GetComponent<TimedLife>().lifeTime = duration;
        BuffEffects.Add(BuffName, buffObj);
    }

    public void Prestige()
    {
        // Removes the tab at this character's fightIndex from the tab bar before destroying the
        // tab and sprite objects. Other state is left in place.
        CharacterListItem.transform.parent.gameObject.GetComponent<TabHighlight>().RemoveTab(characterData.fightIndex);
        Destroy(CharacterListItem);
        Destroy(CharacterSpriteTransform.gameObject);
    }

    public void Dismiss()
    {
        // Dismiss does what Prestige does, and also clears the shared spell button and HUD ability
        // image.
        AbilitySlot.GetComponent<AbilityItemButton>().ClearAbility();
        SetAbilitySprite(null);
        CharacterListItem.transform.parent.gameObject.GetComponent<TabHighlight>().RemoveTab(characterData.fightIndex);
        Destroy(CharacterListItem);
        Destroy(CharacterSpriteTransform.gameObject);
        // Frees the cottage's location and lowers the cottage count and incrementor level, so
        // another cottage can be built there.
        ApplicationManager.instance.gameManager.buildingManager.BuildingLocations.Remove(characterData.cottageLocation);
        ApplicationManager.instance.gameManager.buildingManager.BuildingCounts[BuildingType.Cottage]--;
        // The build button beside the cottage is re-enabled, found through the building's parent
        // before the building is destroyed.
        ApplicationManager.instance.gameManager.buildingManager.ConstructedBuildings[characterData.cottageLocation].transform.parent.Find("Button").gameObject.SetActive(true);
        Destroy(ApplicationManager.instance.gameManager.buildingManager.ConstructedBuildings[characterData.cottageLocation]);
        ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[BuildingType.Cottage].DecrementLevel();
        ApplicationManager.instance.serverManager.DismissCharacter(characterData.characterId);
    }
}
