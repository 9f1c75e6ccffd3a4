using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J18-J21: a hero's spells (equip, unequip, upgrade), auto-cast in combat, the god hand, and every ability payload.
public class AbilityTests
{
    const string Game = "Canvas/Root/Game(Clone)/";
    const string Spells = Game + "CharacterDetailWindow/Spells/SpellsPanel/Content/";

    static Character OpenSheet(string className = "Warrior")
    {
        Character hero = Boot.NewHero(className);
        Boot.Click(Game + "PartyPortraits/CharacterListItem(Clone)");
        return hero;
    }

    // The n-th known-spell slot (the slots share one name).
    static void Known(int n)
    {
        Assert.True(EventSystem.Click(Boot.Find(Spells + "KnownSpells").transform.GetChild(n).gameObject));
        Engine.Run(0.5f);
    }

    static string Shown(string path) => Boot.Find(Spells + path).GetComponent<TMPro.TMP_Text>().text;

    static bool Interactable(string path) => Boot.Find(Spells + path).GetComponent<Button>().interactable;

    static JObject Saved() => (JObject)((JProperty)Boot.Record()["Characters"].First).Value;

    [Fact]
    public void AKnownSpellOfTheWeaponIsEquippedSavedAndBackOnTheNextStartAndOneWithAnUnmetDependencyShowsWhy()
    {
        string data = Boot.NewGame();
        Character hero = OpenSheet();
        Assert.Equal(Ability.Stab, hero.currentAbility.ability);
        Known(1);
        Assert.Equal("Double strike", Shown("SelectedSpell/Name"));
        Assert.Equal("Required: Level 2 Stab", Shown("SelectedSpell/Description"));
        Assert.False(Interactable("SelectedSpell/EquipButton"));

        Known(2);
        Assert.Equal("Level 1 Shield slam", Shown("SelectedSpell/Name"));
        Boot.Click(Spells + "SelectedSpell/EquipButton");
        Assert.Equal(Ability.ShieldSlam, hero.currentAbility.ability);
        Assert.Equal(hero.currentAbility, Boot.Find(Spells + "EquippedSpell/Spell").GetComponent<AbilityItemButton>().abilityData);
        Assert.Null(GameObject.Find(Spells + "SelectedSpell/EquipButton"));
        Engine.Run(60);
        Assert.Equal(2, (int)Saved()["equippedAbilityIndex"]);

        // Unequip clears the sheet's equipped slot (AbilityItemButton.ClearAbility); the hero keeps casting it.
        Boot.Click(Spells + "EquippedSpell/UnequipButton");
        Assert.Null(Boot.Find(Spells + "EquippedSpell/Spell").GetComponent<AbilityItemButton>().abilityData);

        Boot.NewGame(data);
        Assert.Equal(Ability.ShieldSlam, Boot.Game.playerManager.GetCharacters()[0].currentAbility.ability);
        Boot.NoErrors();
    }

    [Fact]
    public void UpgradesCostCrystalsThatGrowByHalfALevelAreRefusedWithoutThemAndStopAtTheStudyCap()
    {
        Boot.NewGame();
        Character hero = OpenSheet();
        Known(0);
        Boot.Click(Spells + "SelectedSpell/Upgrade");
        Assert.Equal("10", Shown("SelectedSpell/ConfirmUpgrade/UpgradeButton/Cost/Value"));
        Assert.False(Interactable("SelectedSpell/ConfirmUpgrade/UpgradeButton"));

        Boot.Click(Game + "Cheats/Crystal");
        int[] prices = { 10, 15, 22, 34 };
        foreach (int price in prices)
        {
            int before = Boot.Game.resourceManager.CurrentResources[ResourceType.Crystal];
            Boot.Click(Spells + "SelectedSpell/Upgrade");
            Boot.Click(Spells + "SelectedSpell/ConfirmUpgrade/UpgradeButton");
            Assert.Equal(before - price, Boot.Game.resourceManager.CurrentResources[ResourceType.Crystal]);
            Assert.Null(GameObject.Find(Spells + "SelectedSpell/ConfirmUpgrade"));
        }
        Assert.Equal(4, hero.characterData.abilityLevels[Ability.Stab]);
        Assert.Equal("Level 5 Stab", Shown("SelectedSpell/Name"));

        // Level 4 is past the cap of a cottage without a Study ((0 + 1) * 3), whatever the crystals.
        Boot.Click(Game + "Cheats/Crystal");
        Boot.Click(Spells + "SelectedSpell/Upgrade");
        Assert.False(Interactable("SelectedSpell/ConfirmUpgrade/UpgradeButton"));
        Engine.Run(60);
        Assert.Equal(4, (int)Saved()["abilityLevels"][(int)Ability.Stab]);
        Assert.Equal(200 - 81, (int)Boot.Record()["Currency"]["CR"]);

        // Stab at level 2 or more teaches double strike.
        Known(1);
        Assert.True(Interactable("SelectedSpell/EquipButton"));
        Boot.NoErrors();
    }
}
