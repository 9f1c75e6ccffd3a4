using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The party controls: the sheet's attribute buttons, talent tiers and dismiss confirmation, the promote/demote buttons
// (wired to PlayerManager as the editor did) and the Cottage's own panel with its Kitchen, Bed and Study incrementors.
public static partial class GameScene
{
    static void Party(UIManager ui, PlayerManager pm)
    {
        GameContent.Party();
        Transform sheet = ui.CharacterDetailWindow.transform.Find("Character");
        foreach (CharacterAttribute attribute in new[] { CharacterAttribute.Strength, CharacterAttribute.Dexterity, CharacterAttribute.Intelligence,
            CharacterAttribute.Endurance, CharacterAttribute.Agility, CharacterAttribute.Wisdom })
        {
            Btn(sheet, "AttributePanel/Content/" + attribute + "/Button").gameObject.AddComponent<AttributeButton>().attribute = attribute;
        }

        // Talents: a select button per talent (previews it into Name/Description), the main button takes the previewed one.
        Transform talents = ui.mainTalentButton.transform.parent;
        TalentButton choose = ui.mainTalentButton;
        choose.SelectedTalentHighlightPrefab = SceneBuilder.Prefab("SelectedTalentHighlight", typeof(Image));
        choose.SelectedButtonColor = Color.green;
        choose.unSelectedButtonColor = Color.white;
        TextMeshProUGUI name = Text(talents, "Name"), description = Text(talents, "Description");
        foreach (TalentData talent in GameContent.Talents)
        {
            TalentSelectButton select = Btn(talents, "Tier" + ((int)talent.talent / 3 + 1) + "/" + talent.talent).gameObject.AddComponent<TalentSelectButton>();
            select.talentData = talent;
            select.talentName = name;
            select.talentDescription = description;
            select.talentChooseButton = choose;
            choose.talentSelectButtons.Add(select.gameObject);
        }

        Button promote = Btn(ui.PromotionButtons, "PromoteButton");
        promote.gameObject.AddComponent<PromoteDemoteButton>();
        promote.onClick.AddPersistentListener<int>(pm.PromoteCharacter, -1);
        Button demote = Btn(ui.PromotionButtons, "DemoteButton");
        demote.gameObject.AddComponent<PromoteDemoteButton>();
        demote.onClick.AddPersistentListener<int>(pm.DemoteCharacter, -1);

        GameObject confirm = Hidden(At(sheet, "ConfirmDismiss"));
        Btn(sheet, "DismissButton").gameObject.AddComponent<DismissCharacterButton>().ConfirmWindow = confirm;
        Button yes = Btn(confirm.transform, "ConfirmButton");
        yes.onClick.AddPersistentListener<int>(pm.DismissCharacter, -1);
        foreach (Button b in new[] { yes, Btn(confirm.transform, "CancelButton") })
        {
            HidePanelButton hide = b.gameObject.AddComponent<HidePanelButton>();
            hide.Panel = confirm.transform;
            hide.deactivate = true;
        }

        GameContent.Buildings[(int)BuildingType.Cottage].panelPrefab = CottagePanel();
    }

    // The Cottage's panel (BuildingManager.ConstructBuilding reads its BuildingReference and exit button): one room per
    // CottageIncrementorType, each an incrementor of its hero's cottage level with a button and its price.
    static GameObject CottagePanel()
    {
        GameObject panel = SceneBuilder.Prefab("CottagePanel", typeof(BuildingReference));
        Btn(panel.transform, "Content/Main/Buttons/Exit Building");
        foreach (CottageCharacterIncrementor.CottageIncrementorType room in Enum.GetValues(typeof(CottageCharacterIncrementor.CottageIncrementorType)))
        {
            CottageCharacterIncrementor incrementor = Add<CottageCharacterIncrementor>(panel.transform, "Content/Main/" + room);
            incrementor.cottageType = room;
            incrementor.buildingReference = panel.GetComponent<BuildingReference>();
            incrementor.baseData = GameContent.CottageRooms[(int)room];
            incrementor.PriceContainer = At(incrementor.transform, "Price").transform;
            Btn(incrementor.transform, "UpgradeButton").gameObject.AddComponent<IncrementorButton>().incrementor = incrementor;
        }
        panel.SetActive(false);
        return panel;
    }
}
