/*
 * Drives the game as a player would: it clicks UI paths under the game canvas with Boot.Click or
 * EventSystem.Click and advances game time with Engine.Run. It then checks hero data, the save
 * record from Boot.Record and the objects under the ability manager's parents. Party starts a
 * fresh player, adds heroes, restarts from the saved data and runs an optional setup before
 * pressing Combat. RunUntil steps time in tenths of a second until a condition holds. The payload
 * tests skip casting: they instantiate a payload prefab from GameContent, give it a hero and a
 * creature and call Init themselves.
 */
using System.Collections.Generic;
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

    /// <summary>
    /// Makes a hero of the given class and taps its portrait, which opens the character sheet whose
    /// spell panel the Spells paths point into.
    /// </summary>
    static Character OpenSheet(string className = "Warrior")
    {
        Character hero = Boot.NewHero(className);
        Boot.Click(Game + "PartyPortraits/CharacterListItem(Clone)");
        return hero;
    }

    // The n-th known-spell slot (the slots share one name).
    static void Known(int n) => Tap(Boot.Find(Spells + "KnownSpells").transform, n);

    /// <summary>
    /// Text of a TextMeshPro element under the spell panel, such as the selected spell's name or
    /// the upgrade cost.
    /// </summary>
    static string Shown(string path) => Boot.Find(Spells + path).GetComponent<TMPro.TMP_Text>().text;

    /// <summary>
    /// Whether the Button at that path under the spell panel accepts clicks; an equip or upgrade
    /// the game refuses shows as false.
    /// </summary>
    static bool Interactable(string path) => Boot.Find(Spells + path).GetComponent<Button>().interactable;

    /// <summary>
    /// Clicks the n-th child through the event system, failing the test if the click is not taken,
    /// then lets half a second of game time pass before the caller checks.
    /// </summary>
    static void Tap(Transform parent, int n)
    {
        Assert.True(EventSystem.Click(parent.GetChild(n).gameObject));
        Engine.Run(0.5f);
    }

    // A new player's heroes, back in the game (the Combat button shows), with their sheets' spells set before the fight.
    static List<Character> Party(string[] classes, System.Action beforeCombat = null)
    {
        // The string from NewGame is handed back to NewGame below, which starts the same player
        // again, so heroes made in between come back from the save.
        string data = Boot.NewGame();
        foreach (string c in classes)
        {
            Boot.NewHero(c);
        }
        Boot.NewGame(data);
        // Runs after the restart and before Combat, so spells picked here are the ones the heroes
        // fight with.
        beforeCombat?.Invoke();
        Boot.Click(Game + "Menu/CombatButton");
        // The heroes of the restarted game; the ones NewHero returned belong to the earlier start
        // and are not used.
        return Boot.Game.playerManager.GetCharacters();
    }

    /// <summary>
    /// Advances 0.1 s at a time for at most the given seconds of game time and asserts the
    /// condition at the end, so a timeout fails the test.
    /// </summary>
    static void RunUntil(System.Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            Engine.Run(0.1f);
        }
        Assert.True(done());
    }

    /// <summary>
    /// The party has stopped walking and at least one creature is present, so an encounter is under
    /// way.
    /// </summary>
    static bool Fighting => !Boot.Game.locationManager.IsWalking && Boot.Game.creatureManager.creatures.Count > 0;

    /// <summary>
    /// The first entry of the record's Characters object; the tests that read it have one hero.
    /// </summary>
    static JObject Saved() => (JObject)((JProperty)Boot.Record()["Characters"].First).Value;

    [Fact]
    public void AKnownSpellOfTheWeaponIsEquippedSavedAndBackOnTheNextStartAndOneWithAnUnmetDependencyShowsWhy()
    {
        string data = Boot.NewGame();
        Character hero = OpenSheet();
        // A new Warrior starts with Stab equipped; known slot 1, double strike, needs Stab at
        // level 2, so its Equip button is off.
        Assert.Equal(Ability.Stab, hero.currentAbility.ability);
        Known(1);
        Assert.Equal("Double strike", Shown("SelectedSpell/Name"));
        Assert.Equal("Required: Level 2 Stab", Shown("SelectedSpell/Description"));
        Assert.False(Interactable("SelectedSpell/EquipButton"));

        Known(2);
        Assert.Equal("Level 1 Shield slam", Shown("SelectedSpell/Name"));
        // Equipping slot 2 makes shield slam the current ability, and the equipped slot's button
        // holds the same data; the Equip button is then gone.
        Boot.Click(Spells + "SelectedSpell/EquipButton");
        Assert.Equal(Ability.ShieldSlam, hero.currentAbility.ability);
        Assert.Equal(hero.currentAbility, Boot.Find(Spells + "EquippedSpell/Spell").GetComponent<AbilityItemButton>().abilityData);
        Assert.Null(GameObject.Find(Spells + "SelectedSpell/EquipButton"));
        // A minute of game time lets the game save; the saved equipped index is 2, the same as the
        // known slot tapped.
        Engine.Run(60);
        Assert.Equal(2, (int)Saved()["equippedAbilityIndex"]);

        // Unequip clears the sheet's equipped slot (AbilityItemButton.ClearAbility); the hero keeps casting it.
        Boot.Click(Spells + "EquippedSpell/UnequipButton");
        Assert.Null(Boot.Find(Spells + "EquippedSpell/Spell").GetComponent<AbilityItemButton>().abilityData);

        // Restarting from the earlier data loads that save, and shield slam is still the equipped
        // ability despite the unequip click.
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
        // Known slot 0 is Stab; its first upgrade costs 10 crystals and is refused while the
        // player has fewer.
        Assert.Equal("10", Shown("SelectedSpell/ConfirmUpgrade/UpgradeButton/Cost/Value"));
        Assert.False(Interactable("SelectedSpell/ConfirmUpgrade/UpgradeButton"));

        Boot.Click(Game + "Cheats/Crystal");
        // The expected prices follow 10 × 1.5 per upgrade, rounded (10, 15, 22.5 → 22, 33.75 →
        // 34); each confirm takes exactly that price and closes the confirm panel.
        int[] prices = { 10, 15, 22, 34 };
        foreach (int price in prices)
        {
            int before = Boot.Game.resourceManager.CurrentResources[ResourceType.Crystal];
            Boot.Click(Spells + "SelectedSpell/Upgrade");
            Boot.Click(Spells + "SelectedSpell/ConfirmUpgrade/UpgradeButton");
            Assert.Equal(before - price, Boot.Game.resourceManager.CurrentResources[ResourceType.Crystal]);
            Assert.Null(GameObject.Find(Spells + "SelectedSpell/ConfirmUpgrade"));
        }
        // Four upgrades take Stab's stored level to 4, and the sheet shows one more, Level 5.
        Assert.Equal(4, hero.characterData.abilityLevels[Ability.Stab]);
        Assert.Equal("Level 5 Stab", Shown("SelectedSpell/Name"));

        // Level 4 is past the cap of a cottage without a Study ((0 + 1) * 3), whatever the crystals.
        Boot.Click(Game + "Cheats/Crystal");
        Boot.Click(Spells + "SelectedSpell/Upgrade");
        Assert.False(Interactable("SelectedSpell/ConfirmUpgrade/UpgradeButton"));
        Engine.Run(60);
        // After the save the level sits in abilityLevels at Stab's enum value, and the crystals
        // are the two cheat clicks' 200 less the 81 spent (10 + 15 + 22 + 34).
        Assert.Equal(4, (int)Saved()["abilityLevels"][(int)Ability.Stab]);
        Assert.Equal(200 - 81, (int)Boot.Record()["Currency"]["CR"]);

        // Stab at level 2 or more teaches double strike.
        Known(1);
        Assert.True(Interactable("SelectedSpell/EquipButton"));
        Boot.NoErrors();
    }

    [Fact]
    public void AutoCastingHeroesWithManaCastByCastTypeProjectileTargetChannelAndMeleePayload()
    {
        List<Character> party = Party(new[] { "Warrior", "Archer", "Mage", "Warrior" }, () =>
        {
            // Hero 2, the Mage, equips known spell 4 and hero 3, the second Warrior, known spell
            // 2; the other two keep their class's first spell.
            foreach ((int hero, int spell) in new[] { (2, 4), (3, 2) })
            {
                Tap(Boot.Find(Game + "PartyPortraits").transform, hero);
                Known(spell);
                Boot.Click(Spells + "SelectedSpell/EquipButton");
            }
            // Each of the four ability bar buttons is clicked once, which turns auto-cast on for
            // that hero, as the asserts below check.
            for (int i = 0; i < 4; i++)
            {
                Boot.Click(Game + "HUD/AbilityBar/AbilityButton" + i);
            }
        });
        Assert.Equal(new[] { Ability.Stab, Ability.FireArrow, Ability.MeteorShower, Ability.ShieldSlam }, party.Select(h => h.currentAbility.ability));
        Assert.All(party, h => Assert.True(h.characterData.AutoCast));
        // Looks up the marker the game adds under the Archer's ability button when its auto-cast
        // is on.
        Boot.Find(Game + "HUD/AbilityBar/AbilityButton1/AutoCastOn(Clone)");

        // Payload and projectile objects are removed after their life, so their names are gathered
        // every tenth of a second over 20 s rather than read at the end.
        HashSet<string> seen = new HashSet<string>();
        for (float t = 0; t < 20; t += 0.1f)
        {
            Engine.Run(0.1f);
            foreach (Transform parent in new[] { Boot.Game.abilityManager.AbilityPayloadParentTransform, Boot.Game.abilityManager.ProjectileParentTransform })
            {
                seen.UnionWith(parent.Cast<Transform>().Select(o => o.name));
            }
        }
        // Assert.Subset passes when every expected name was seen at least once; other names may
        // also be in seen.
        Assert.Subset(seen, new HashSet<string> { "Stab(Clone)", "Projectile(Clone)", "FireArrow(Clone)", "Channeling(Clone)", "MeteorShower(Clone)", "ShieldSlam(Clone)" });
        // Every hero has spent some mana, so each of them has cast.
        Assert.All(party, h => Assert.True(h.characterData.Mana < h.characterData.TotalMana));
        Boot.NoErrors();
    }

    [Fact]
    public void TheGodHandPickedFiresItsPayloadOnEveryTapInAFight()
    {
        List<Character> party = Party(new[] { "Warrior", "Archer" });
        // Picking FireBomb makes it the god hand; once a fight is on, one tap on the tap button
        // lowers the first foe's health.
        Boot.Click(Game + "HUD/GodHand/FireBomb");
        Assert.Equal(Ability.FireBomb, Boot.Game.playerManager.currentGodHand.ability);
        RunUntil(() => Fighting);
        Creature foe = Boot.Game.creatureManager.currentCreatures[0];
        float health = foe.creatureData.Health;
        Assert.True(EventSystem.Click(Boot.Find(Game + "HUD/TapButton")));
        Assert.True(foe.creatureData.Health < health);

        // After switching to BurningTips, a tap gives the Archer the thermal weapons modifier.
        Boot.Click(Game + "HUD/GodHand/BurningTips");
        Engine.Run(0.5f);
        Assert.True(EventSystem.Click(Boot.Find(Game + "HUD/TapButton")));
        Assert.Contains(party[1].characterData.stateModifiers, m => m.buff == CharacterStatus.ThermalWeapons);
        Boot.NoErrors();
    }

    // Each payload as Projectile.Deploy hands it on, on a paused fight (the foe cannot die, buffs do not run out):
    // damage through CreatureManager.CreatureTakeHit, buffs and stuns as modifiers, its objects gone after their life.
    [Fact]
    public void EveryPayloadHasItsEffectOnARealCreatureAndHeroAndIsCleanedUp()
    {
        List<Character> party = Party(new[] { "Warrior", "Archer" });
        RunUntil(() => Fighting);
        Boot.Click(Game + "HUD/PauseButton");
        Character hero = party[0];
        Creature foe = Boot.Game.creatureManager.currentCreatures[0];
        // Maps a payload name to the modifier list where its effect must show up and the status to
        // find there; heroes get the buffs, while the foe gets the terror and the stun.
        Dictionary<string, (List<CharacterModifier>, CharacterStatus)> buffs = new Dictionary<string, (List<CharacterModifier>, CharacterStatus)>
        {
            ["Fortify"] = (party[1].characterData.stateModifiers, CharacterStatus.Fortified),
            ["Warcry"] = (hero.characterData.stateModifiers, CharacterStatus.Haste),
            ["BurningTips"] = (party[1].characterData.stateModifiers, CharacterStatus.ThermalWeapons),
            ["PoisonedTips"] = (party[1].characterData.stateModifiers, CharacterStatus.PoisonedWeapons),
            ["Terrify"] = (foe.creatureData.stateModifiers, CharacterStatus.Terrified),
            ["ShieldSlam"] = (foe.creatureData.stateModifiers, CharacterStatus.Stunned),
        };
        // All 26 payloads are tried on the same hero and foe, one after another.
        Assert.Equal(26, GameContent.Payloads.Count);
        foreach (KeyValuePair<string, GameObject> payload in GameContent.Payloads)
        {
            // Health is set high again before each payload, so no payload kills the foe and each
            // drop is measured from 100000.
            foe.creatureData.Health = 100000;
            AbilityAction action = Object.Instantiate(payload.Value, Boot.Game.abilityManager.AbilityPayloadParentTransform).GetComponent<AbilityAction>();
            action.character = hero;
            action.creature = foe;
            // Payloads with no ability object data get null here.
            action.abilityObjectData = GameContent.AbilityObjects.GetValueOrDefault(payload.Key);
            action.Init();
            Engine.Run(1);
            // CounterAttack and the payloads whose names end in Tips must leave health at 100000;
            // every other payload must lower it.
            if (payload.Key == "CounterAttack" || payload.Key.EndsWith("Tips"))
            {
                Assert.Equal(100000, foe.creatureData.Health);
            }
            else
            {
                Assert.True(foe.creatureData.Health < 100000, payload.Key);
            }
            if (buffs.TryGetValue(payload.Key, out var buff))
            {
                Assert.Contains(buff.Item1, m => m.buff == buff.Item2);
            }
        }
        // Two seconds later only the toxic cloud is left under the payload parent, and no
        // projectile remains.
        Engine.Run(2);
        Assert.Equal(new[] { "ToxicCloud(Clone)" }, Boot.Game.abilityManager.AbilityPayloadParentTransform.Cast<Transform>().Select(o => o.name));
        Assert.Empty(Boot.Game.abilityManager.ProjectileParentTransform.Cast<Transform>());

        // The cloud keeps poisoning until the party walks on.
        float health = foe.creatureData.Health;
        Engine.Run(1);
        Assert.True(foe.creatureData.Health < health);
        // Health 1 lets the fight end soon after Combat resumes the adventure; once the party
        // walks, the cloud is gone.
        foe.creatureData.Health = 1;
        Boot.Click(Game + "Menu/CombatButton");
        RunUntil(() => Boot.Game.locationManager.IsWalking);
        Engine.Run(0.1f);
        Assert.Empty(Boot.Game.abilityManager.AbilityPayloadParentTransform.Cast<Transform>());
        Boot.NoErrors();
    }

    // A fight with two bandits, paused: shield slam stuns each of them once, terrify's defense cut grows with its
    // level, and the lightning storm strikes the bandit still alive, not the dead one still listed.
    [Fact]
    public void ShieldSlamStunsEachFoeOnceTerrifyCutsMoreByLevelAndTheStormStrikesALivingFoe()
    {
        CreatureSpawnData bandits = null;
        List<Character> party = Party(new[] { "Warrior" }, () =>
        {
            // The bandit group of the current location gets its first creature added again, so the
            // fight starts with two bandits.
            bandits = Boot.Game.locationManager.GetCurrentLocationCreatures()[0];
            bandits.creatures.Add(bandits.creatures[0]);
        });
        try
        {
            RunUntil(() => Fighting);
        }
        finally
        {
            bandits.creatures.RemoveAt(1);  // the game's content is built once for all tests
        }
        Boot.Click(Game + "HUD/PauseButton");
        List<Creature> foes = Boot.Game.creatureManager.currentCreatures;
        Assert.Equal(2, foes.Count);
        foes.ForEach(f => f.creatureData.Health = 100000);
        // At stored level 2, terrify is expected to cut defense by 0.6 on each foe.
        party[0].characterData.abilityLevels[Ability.Terrify] = 2;
        // Both casts target foes[0] only, yet each foe must end up with exactly one stun and a
        // terrify modifier.
        Cast("ShieldSlam", party[0], foes[0]);
        Cast("Terrify", party[0], foes[0]);
        Assert.All(foes, f => Assert.Single(f.creatureData.stateModifiers, m => m.buff == CharacterStatus.Stunned));
        Assert.All(foes, f => Assert.Equal(-0.6f, f.creatureData.stateModifiers.Find(m => m.buff == CharacterStatus.Terrified).buffAmt, 3));

        // The first bandit is dead at 0 health but still in currentCreatures; each of five storms
        // must still lower the second bandit's health.
        foes[0].creatureData.Health = 0;
        for (int i = 0; i < 5; i++)
        {
            float health = foes[1].creatureData.Health;
            Cast("LightningStorm", party[0], foes[1]);
            Assert.True(foes[1].creatureData.Health < health);
        }
        Boot.NoErrors();
    }

    /// <summary>
    /// Instantiates a payload under the payload parent with no ability object data, aims it at the
    /// hero and foe, calls Init and runs one second so it takes effect.
    /// </summary>
    static void Cast(string payload, Character hero, Creature foe)
    {
        AbilityAction action = Object.Instantiate(GameContent.Payloads[payload], Boot.Game.abilityManager.AbilityPayloadParentTransform).GetComponent<AbilityAction>();
        action.character = hero;
        action.creature = foe;
        action.Init();
        Engine.Run(1);
    }
}
