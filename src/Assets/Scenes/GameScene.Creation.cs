using System.Collections.Generic;
using UnityEngine;

// Character creation's class tabs (PlayerManager.SelectedClass: the portrait buttons, so the tab index is the class index)
// and its starting-spell picker (one AbilityItemButton per class's starting spell, setting the finalize button's spell).
public static partial class GameScene
{
    static void CreationPicks(UIManager ui, PlayerManager pm, AbilityManager abilities)
    {
        pm.SelectedClass = ui.PortraitParent.gameObject.AddComponent<TabHighlight>();
        pm.SelectedClass.Tabs = new List<GameObject>();
        pm.SelectedClass.TabRawImages = new List<UnityEngine.UI.RawImage>();
        pm.SelectedClass.UseImage = pm.SelectedClass.OnlyHighlightImage = true;
        foreach (Transform portrait in ui.PortraitParent)
        {
            pm.SelectedClass.Tabs.Add(portrait.gameObject);
        }
        Transform creation = ui.CharacterCreationTransform;
        TMPro.TextMeshProUGUI name = Text(creation, "SpellName"), description = Text(creation, "SpellDescription");
        foreach (AbilityData ability in GameContent.Abilities)
        {
            AbilityItemButton spell = AbilitySlot(creation, "Spells/" + ability.Name);
            spell.abilityData = ability;
            spell.finalizeCharacterButton = ui.finalizeCharacterButton;
            spell.AbilityDisplay = spell;
            spell.AbilityNameText = name;
            spell.AbilityDescriptionText = description;
        }
        // Finalizing ends the purchase: the creation screen closes (the purchase list closed with the cottage's purchase).
        HidePanelButton hide = ui.finalizeCharacterButton.gameObject.AddComponent<HidePanelButton>();
        hide.Panel = ui.CharacterCreationTransform.parent;
        hide.deactivate = true;
        // AbilityItemButton.Selected hands the spell to the sheet's upgrade button.
        Transform selected = ui.CharacterDetailWindow.transform.Find("Spells/SpellsPanel/Content/SelectedSpell");
        abilities.upgradeAbilityButton = Btn(selected, "ConfirmUpgrade/UpgradeButton").gameObject.AddComponent<UpgradeAbilityButton>();
        abilities.upgradeAbilityButton.upgradeAbilityResourceValue = ResourceValue(abilities.upgradeAbilityButton.transform, "Cost");
    }
}
