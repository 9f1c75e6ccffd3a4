/*
 * Drives the Maester's task dialogue, the tutorial steps, kill tasks, achievements and the tip
 * panel through the game's UI and event bus, and checks each result in the live managers and in
 * the saved record that Boot.Record returns. Boot.NewGame returns the data folder of a new game,
 * and passing that folder back in restarts on the same save, so a test can check what survives a
 * restart. Talk and Said wrap the Maester's panel, and Talk's count has to match the statements a
 * task has left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J51–J54: the Maester's tasks, the tutorial, achievements and tips.
public class QuestTests
{
    /// <summary>
    /// Every path below starts at the cloned game prefab under the canvas root. GameObject.Find
    /// only returns active objects, so a null result means a panel or step is closed.
    /// </summary>
    const string G = "Canvas/Root/Game(Clone)/";
    const string Maester = G + "Village/Maester";
    const string Panel = G + "TaskConversation";

    // Opens the Maester's dialogue and takes the first answer n times.
    static void Talk(int n)
    {
        Boot.Click(Maester);
        for (int i = 0; i < n; i++)
        {
            // Each click moves the dialogue one statement on. Talk(5) takes the first task through
            // to its end, and Talk(2) takes a later task's two statements.
            Boot.Click(Panel + "/Choice1");
        }
    }

    static string Said()
    {
        // Reads the Maester's current line from the panel's TextMeshPro label, so the panel must
        // be open.
        return Boot.Find(Panel + "/Text").GetComponent<TMPro.TMP_Text>().text;
    }

    [Fact]
    public void TheMaesterGivesTheStarterWoodThenTheCottageAndFoodTasksUnlockTheMenu()
    {
        string data = Boot.NewGame();
        ResourceManager resources = Boot.Game.resourceManager;
        // An exclamation mark over the Maester shows a task to offer. Once the first task is
        // taken, a question mark shows a task in progress.
        Boot.Find(Maester + "/Exclamation");
        Assert.Null(GameObject.Find(G + "Menu/CombatButton"));
        // Five answers finish the first task, which closes the panel, grants 100 wood and sets
        // GotStarterCurrency in the record.
        Talk(5);
        Assert.Null(GameObject.Find(Panel));
        Assert.Equal(100, resources.CurrentResources[ResourceType.Wood]);
        Assert.True((bool)Boot.Record()["GotStarterCurrency"]);
        Boot.Find(Maester + "/QuestionMark");

        // "Have you built a Cottage yet?": only "Not yet", which closes the dialogue.
        Boot.Click(Maester);
        Boot.Click(Panel + "/Choice4");
        Assert.Null(GameObject.Find(Panel));
        // Building the first hero's cottage meets the cottage task. The first Talk(2) hands it in,
        // and the second takes the next task, which shows the Combat and Party buttons.
        Character hero = Boot.NewHero();
        Talk(2);
        Boot.Find(Maester + "/Exclamation");
        Talk(2);
        Boot.Find(G + "Menu/CombatButton");
        Boot.Find(G + "Menu/PartyButton");
        Assert.Null(GameObject.Find(G + "Menu/MapButton"));

        // "Have you had a successful hunt yet?" waits for the first hero's level 2.
        Boot.Click(Maester);
        Boot.Find(Panel + "/Choice4");
        // Exactly experienceRequiredThisLevel lifts the hero to level 2, so the same Choice4 now
        // answers yes and Talk(1) hands the task in.
        hero.AddExperience(hero.experienceRequiredThisLevel);
        Boot.Click(Panel + "/Choice4");
        Talk(1);
        Boot.Find(G + "Menu/MapButton");
        // Nothing here runs the food step that offers the later tasks, so no task stays active.
        Assert.Empty(Boot.Game.progressManager.ActiveTasks);
        Boot.NoErrors();
    }

    [Fact]
    public void TheTutorialLeadsFromClairesWelcomeToTheCottageBackToTheMaesterAndOutToHunt()
    {
        Boot.NewGame();
        // A new game opens the welcome conversation, and the Maester's first task closes it
        // together with the Welcome step.
        Boot.Find(G + "Conversation/ResponseButton");
        Talk(5);
        Assert.Null(GameObject.Find(G + "Conversation"));
        Assert.Null(GameObject.Find(G + "Tutorials/Welcome"));
        // Each tutorial step shows a Marker child, and a step counts as ended once its object is
        // no longer found.
        Boot.Find(G + "Tutorials/BuildCottage/Marker");
        Boot.NewHero();
        Assert.Null(GameObject.Find(G + "Tutorials/BuildCottage"));
        Boot.Find(G + "Tutorials/ReturnToMaester/Marker");
        // As in the first test, these hand in the cottage task and take the next, which ends
        // ReturnToMaester and shows the Hunt step.
        Talk(2);
        Talk(2);
        Assert.Null(GameObject.Find(G + "Tutorials/ReturnToMaester"));
        Assert.Equal("Tap Combat to hunt in the wilds.", Boot.Find(G + "Tutorials/Hunt/Marker/Text").GetComponent<TMPro.TMP_Text>().text);
        Boot.NoErrors();
    }

    [Fact]
    public void TheFoodStepSavesItsTaskAndOffersTheLaterTasksAlsoAfterARestartAndTheMapStepEndsTheTutorial()
    {
        string data = Boot.NewGame();
        // This listener manager belongs to the application, so events raised here reach the game's
        // tasks and tutorials as they would in play.
        ListenerManager events = Boot.App.listenerManager;
        Talk(5);
        Character hero = Boot.NewHero();
        Talk(2);
        Talk(2);
        // KilledZoneBoss is raised directly, without a fight, and it brings up the UseFood step
        // and the Map button.
        events.TriggerEvent(ListenerName.KilledZoneBoss);
        Boot.Find(G + "Tutorials/UseFood/Marker");
        Boot.Find(G + "Menu/MapButton");
        // Opening the party ends UseFood. That saves TutorialLevelUp as completed and appends the
        // wood, ore and castle tasks, while TutorialLevelUp stays active until it is handed in.
        Boot.Click(G + "Menu/PartyButton");
        Assert.Null(GameObject.Find(G + "Tutorials/UseFood"));
        Assert.Contains("TutorialLevelUp", Boot.Record()["CompletedTasks"].Select(t => (string)t));
        Assert.Equal(new[] { "TutorialLevelUp", "Collect Wood", "Collect Ore", "Act1Castle" }, Boot.Game.progressManager.ActiveTasks.Select(t => t.taskKey));

        // The wood task's first statement shows the map step; a route on the map saves the wood task and ends the tutorial.
        hero.AddExperience(hero.experienceRequiredThisLevel);
        // With level 2 reached, this Talk(1) hands in TutorialLevelUp so that the next one reaches
        // the wood task.
        Talk(1);
        Talk(1);
        Boot.Find(G + "Tutorials/Map/Marker");
        events.TriggerEvent(ListenerName.AddedRouteTile);
        // Half a second of frames lets anything the route event starts later happen before the
        // checks.
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find(G + "Tutorials/Map"));
        Assert.True(Boot.Game.progressManager.TutorialComplete);
        Assert.Contains("Collect Wood", Boot.Record()["CompletedTasks"].Select(t => (string)t));
        // The low-health step still comes and goes with its two events after the tutorial is
        // complete.
        events.TriggerEvent(ListenerName.CharacterAtLowHealth);
        Boot.Find(G + "Tutorials/LowHealth/Marker");
        events.TriggerEvent(ListenerName.CharacterAboveLowHealth);
        Assert.Null(GameObject.Find(G + "Tutorials/LowHealth"));

        // A restart with a hero starts no tutorial; the food step, active from the start, offers the open tasks again.
        Boot.NewGame(data);
        Assert.Null(GameObject.Find(G + "Conversation"));
        // Only ore and castle are offered, because TutorialLevelUp and Collect Wood are already
        // saved as completed.
        Assert.Equal(new[] { "Collect Ore", "Act1Castle" }, Boot.Game.progressManager.ActiveTasks.Select(t => t.taskKey));
        Boot.Find(Maester + "/Exclamation");
        Boot.NoErrors();
    }

    [Fact]
    public void TasksAreNotOfferedTwiceAndRewardOnce()
    {
        // Without a cottage the first task is offered again after a restart, but its starter wood is granted once.
        string data = Boot.NewGame();
        ResourceManager resources = Boot.Game.resourceManager;
        Talk(5);
        Boot.NewGame(data);
        Talk(5);
        // Wood reads 100 rather than 200 after both runs, because GotStarterCurrency is already
        // set in the saved record.
        Assert.Equal(100, Boot.Game.resourceManager.CurrentResources[ResourceType.Wood]);

        // Once the cottage and the food tasks are saved, a restart offers neither.
        Boot.NewHero();
        // CompleteTask writes TutorialLevelUp straight into the backend record instead of going
        // through the food step.
        Boot.App.serverManager.CompleteTask("TutorialLevelUp");
        Boot.NewGame(data);
        // The restart builds a new GameManager, so the resource manager must be fetched again or
        // the checks would read the discarded one.
        resources = Boot.Game.resourceManager;
        Assert.Equal(new[] { "Collect Wood", "Collect Ore", "Act1Castle" }, Boot.Game.progressManager.ActiveTasks.Select(t => t.taskKey));
        // This hands in the cottage task, which leaves the Maester on the ore question.
        Talk(2);

        // Ore: 50 collected earns 100 gold once and saves the task.
        Boot.Click(Maester);
        Assert.StartsWith("Have you collected <color=#FFD700>Ore</color>", Said());
        // Choice4 backs out while no ore is held. After 50 ore are added, Talk(2) answers yes and
        // collects the 100 gold.
        Boot.Click(Panel + "/Choice4");
        resources.AddResources(ResourceType.Ore, 50);
        Engine.Run(0.5f);
        Talk(2);
        Assert.Equal(100, resources.CurrentResources[ResourceType.Gold]);
        Assert.Contains("Collect Ore", Boot.Record()["CompletedTasks"].Select(t => (string)t));

        // The castle: 200 gold for taking the task; its end waits for the castle's capture on the map (Act1Castle).
        Talk(4);
        Assert.Equal(300, resources.CurrentResources[ResourceType.Gold]);
        Boot.Click(Maester);
        Boot.Find(Panel + "/Choice4");
        // Nothing here captures the castle, so its question can only be backed out of.
        Boot.Click(Panel + "/Choice4");

        Boot.NewGame(data);
        // Collect Wood comes back because this test never completed it, and gold stays at 300, so
        // no reward is paid twice.
        Assert.Equal(new[] { "Collect Wood", "Act1Castle" }, Boot.Game.progressManager.ActiveTasks.Select(t => t.taskKey));
        Assert.Equal(300, Boot.Game.resourceManager.CurrentResources[ResourceType.Gold]);
        Boot.NoErrors();
    }

    [Fact]
    public void EachKillTaskCountsItsCreatureAndKillsAfterTheLastCountForNone()
    {
        Boot.NewGame();
        ProgressManager progress = Boot.Game.progressManager;
        ListenerManager events = Boot.App.listenerManager;
        foreach (string creature in progress.CreatureNames.ToList())
        {
            // Each call builds the task for the next creature in CreatureNames order, as the name
            // check against each creature in turn shows.
            NPCTask task = progress.BuildKillCreatureTask();
            Assert.Equal("Kill " + creature, task.taskName);
            task.GetDialog().GetStatement().Complete(0);  // "I'm on it."
            for (int i = 0; i < 25; i++)
            {
                // Twenty-five kill events of that creature are raised before the second answer,
                // enough here for the task to count as done.
                events.TriggerEvent(ListenerName.KilledCreature, creature);
            }
            task.GetDialog().GetStatement().Complete(0);  // "Yes, I've killed them."
            Assert.True(task.isComplete);
        }
        // After the last task no task counts this kill, and the run lets the last task's
        // completion reach the record.
        events.TriggerEvent(ListenerName.KilledCreature, progress.CreatureNames[0]);
        Engine.Run(0.5f);
        Assert.Contains("Kill " + progress.CreatureNames.Last(), Boot.Record()["CompletedTasks"].Select(t => (string)t));
        Boot.NoErrors();
    }

    [Fact]
    public void AFullPartyAndAFullyEquippedHeroAreEarnedSavedAndLoadedAgain()
    {
        string data = Boot.NewGame();
        AchievementManager achievements = Boot.Game.achievementManager;
        Character hero = Boot.NewHero();
        Boot.NewHero("Archer");
        // Two heroes do not earn FullParty, and the third does.
        Assert.Empty(achievements.EarnedAchievements);
        Boot.NewHero("Mage");
        Assert.Equal(new[] { AchievementEnum.FullParty }, achievements.EarnedAchievements);

        foreach (ItemSlot slot in new[] { ItemSlot.Head, ItemSlot.Cape, ItemSlot.Glove, ItemSlot.Amulet, ItemSlot.Ring1, ItemSlot.Ring1, ItemSlot.Weapon2 })
        {
            // FullyEquipped must not be earned before any equip in the list, so only the last one
            // earns it.
            Assert.DoesNotContain(AchievementEnum.FullyEquipped, achievements.EarnedAchievements);
            hero.EquipItem(GameContent.Items.First(i => i.slot == slot));
        }
        Assert.Equal(new[] { AchievementEnum.FullParty, AchievementEnum.FullyEquipped }, achievements.EarnedAchievements);
        Engine.Run(0.5f);
        // The record stores the earned achievements as their enum values in the order they were
        // earned.
        Assert.Equal(new[] { 1, 0 }, Boot.Record()["EarnedAchievements"].Select(a => (int)a));

        Boot.NewGame(data);
        Assert.Equal(new[] { AchievementEnum.FullParty, AchievementEnum.FullyEquipped }, Boot.Game.achievementManager.EarnedAchievements);
        Boot.NoErrors();
    }

    [Fact]
    public void TheTipPanelOpensAfterItsTimeTurnsThroughTheTipsAndStopsWhenTheyRunOut()
    {
        Boot.NewGame();
        // Every 60 seconds the panel shows the next localized tip, tip_1 to tip_5, and tapping it
        // closes the panel.
        for (int tip = 1; tip <= 5; tip++)
        {
            Engine.Run(60);
            Assert.Equal(Boot.App.localizationManager.GetLocalizedValue("tip_" + tip), Boot.Find(G + "TipPanel/TipButton/Text").GetComponent<TMPro.TMP_Text>().text);
            Boot.Click(G + "TipPanel/TipButton");
            Assert.Null(GameObject.Find(G + "TipPanel"));
        }
        // After the fifth tip, tips are disabled and two more minutes open no panel.
        Assert.True(Boot.Game.uiManager.TipsDisabled);
        Engine.Run(120);
        Assert.Null(GameObject.Find(G + "TipPanel"));
        Boot.NoErrors();
    }
}
