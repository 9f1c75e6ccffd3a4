/*
 * A selectable ability slot that fills a shared detail view. Most of its references are copied in
 * init from the AbilityItemButton given as AbilityDisplay, so many slots can drive one name text,
 * one description text, one equip button and one display icon. Selecting a slot sends its
 * AbilityData to the ability manager's upgrade button and to the equip button. It moves the shared
 * selection marker under this slot's icon, then writes a level-and-name line or a requirement
 * line, depending on whether the currently shown character can use the ability.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityItemButton : MonoBehaviour
{
    private Button btn;
    /// <summary>
    /// The instance whose UI references init copies. When set in the inspector, Start runs init
    /// with it.
    /// </summary>
    public AbilityItemButton AbilityDisplay;
    public TextMeshProUGUI AbilityNameText;
    public TextMeshProUGUI AbilityDescriptionText;
    public Button openSpellUpgradeButton;
    private UpgradeAbilityButton upgradeButton;
    public EquipAbilityButton equipButton;
    public AbilityData abilityData;

    public Image AbilityIcon;

    public bool IsAnEquippedSlot = false;

    public FinalizeCharacterButton finalizeCharacterButton;

    /// <summary>
    /// Selected does nothing until init has run, because the copied texts and upgrade button would
    /// still be unset.
    /// </summary>
    private bool isInit = false;

    public Image displayIcon;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Selected);
        if (AbilityDisplay != null) 
        {
            init(AbilityDisplay);
        }
    }

    /// <summary>
    /// Callable from outside Start to link a slot to a display after creation. It copies references
    /// once, so later changes to the display's fields do not reach this slot.
    /// </summary>
    public void init(AbilityItemButton _AbilityDisplay) {
        AbilityDisplay = _AbilityDisplay;
        AbilityNameText = AbilityDisplay.AbilityNameText;
        AbilityDescriptionText = AbilityDisplay.AbilityDescriptionText;
        upgradeButton = ApplicationManager.instance.gameManager.abilityManager.upgradeAbilityButton;
        equipButton = AbilityDisplay.equipButton;
        openSpellUpgradeButton = AbilityDisplay.openSpellUpgradeButton;
        displayIcon = _AbilityDisplay.displayIcon;
        isInit = true;
    }

    /// <summary>
    /// A null ability hides the icon and clears its sprite instead of leaving the previous picture
    /// showing.
    /// </summary>
    public void SetAbilityData(AbilityData _abilityData) {
        abilityData = _abilityData;
        if (_abilityData != null) 
        {
            AbilityIcon.enabled = true;
            AbilityIcon.sprite = abilityData.icon;
        }
        else 
        {
            AbilityIcon.enabled = false;
            AbilityIcon.sprite = null;
        }
    }

    public void ClearAbility() 
    {
        // Removes the ability from the player's known list before abilityData is nulled, since the
        // removal needs the current value.
        ApplicationManager.instance.gameManager.playerManager.KnownAbilities.Remove(abilityData);
        if (AbilityIcon != null) {
            AbilityIcon.enabled = false;
            AbilityIcon.sprite = null;
        }
        abilityData = null;
    }

    public void Selected() {
        if (!isInit)
            return;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if (AbilityIcon != null) 
        {
            // One shared marker object is reparented under this slot's icon, which moves the
            // highlight away from any previously selected slot.
            ApplicationManager.instance.gameManager.uiManager.SelectedAbilityInstance.SetActive(true);
            ApplicationManager.instance.gameManager.uiManager.SelectedAbilityInstance.transform.SetParent(AbilityIcon.transform.parent, false);
        }

        // The upgrade button learns the selection before checkButtonEnabled so that it
        // re-evaluates against this ability.
        upgradeButton.selectedButton = this;
        upgradeButton.abilityData = abilityData;
        upgradeButton.checkButtonEnabled();

        if (openSpellUpgradeButton != null)
        {
            openSpellUpgradeButton.gameObject.SetActive(true);
        }

        if (equipButton != null) {
            equipButton.selectedButton = this;
            equipButton.abilityData = abilityData;

            if (!checkAbilityEnabled())
            {
                equipButton.SetEnabled(false);
            }
            else
            {
                equipButton.SetEnabled(true);
            }
            // The equip button is hidden first and shown again further down only when this is an
            // unequipped slot and the shown character's equipped weapon type matches the ability's
            // requirement.
            equipButton.gameObject.SetActive(false);
        }
        // The "nothing_here" text stays as the default and is overwritten only when abilityData is
        // set.
        AbilityNameText.text = string.Empty;
        AbilityDescriptionText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("nothing_here"), false);
        if (abilityData != null) 
        {
            if (finalizeCharacterButton != null) 
            {
                finalizeCharacterButton.selectedAbility = abilityData;
            }
            if (equipButton != null && !IsAnEquippedSlot && ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter != null && ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.weaponTypeEquipped == abilityData.weaponRequirement)
            {
                equipButton.gameObject.SetActive(true);
            }

            if (displayIcon != null)
            {
                displayIcon.sprite = abilityData.icon;
            }
            AbilityNameText.color = ApplicationManager.instance.gameManager.uiManager.GetColorForElement(abilityData.elementType);
            Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
            if (character != null)
            {
                if (character.CanUseAbility(abilityData))
                {
                    // Stored levels start at zero, so a stored level of 0 shows as "Level 1"
                    // followed by the ability name.
                    AbilityNameText.text = string.Format("{0} {1} {2}",UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false), (character.characterData.abilityLevels[abilityData.ability] + 1).ToString(), UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), false));
                    AbilityDescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.localizedDescriptionKey);
                    AbilityDescriptionText.color = UnityEngine.Color.black;
                }
                else
                {
                    AbilityNameText.text = string.Format("{0}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), false));
                    // When the ability is locked, the description reads like "Required: Level 3
                    // <name of the ability depended on>" and is drawn in red.
                    AbilityDescriptionText.text = string.Format("{0}: {1} {2} {3}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("required"), false), UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false), abilityData.dependedLevel.ToString(), UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.abilityDependedOn.nameKey), false));
                    AbilityDescriptionText.color = UnityEngine.Color.red;
                }
            }
            else
            {
                // With no character shown, the plain name and description are used without any
                // level or requirement check.
                AbilityNameText.text = string.Format("{0}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), false));
                AbilityDescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.localizedDescriptionKey);
                AbilityDescriptionText.color = UnityEngine.Color.black;
            }
        }
    }

    /// <summary>
    /// Returns false when no character is shown or when that character cannot use this slot's
    /// ability. Selected uses it to set the equip button's interactable state.
    /// </summary>
    public bool checkAbilityEnabled()
    {
        Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (character != null && character.CanUseAbility(abilityData))
        {
            return true;
        }
        return false;
    }


}
