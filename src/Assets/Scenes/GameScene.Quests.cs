using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The Maester (his NPC button and task dialogue), the tutorial's later steps, the tip panel and the achievements.
public static partial class GameScene
{
    static void Quests(GameObject game, UIManager ui, ProgressManager progress)
    {
        Transform g = game.transform;
        // Build the lists first; otherwise both managers get null.
        GameContent.BuildQuests();
        progress.ResourceCollectionTasks = GameContent.ResourceTasks;
        game.GetComponent<AchievementManager>().AchievementList = GameContent.Achievements;

        // The Maester in the village: "!" while his task is new, "?" while it is under way; a tap opens his dialogue.
        Button maester = Btn(g, "Village/Maester");
        NPCButton npc = maester.gameObject.AddComponent<NPCButton>();
        // Both icons start hidden.
        npc.ExclamationIcon = Label(maester.transform, "Exclamation", "!");
        npc.QuestionMarkIcon = Label(maester.transform, "QuestionMark", "?");
        Transform panel = Hidden(At(g, "TaskConversation")).transform;
        // A tap only enables the panel; its leave button hides it again.
        maester.gameObject.AddComponent<EnablePanelButton>().Panel = panel;
        ui.taskConversationPanel = panel;
        ui.NPCPortraitImage = Add<Image>(panel, "Portrait");
        ui.MaesterPortrait = GameContent.Blank;
        ui.NPCDialogText = Text(panel, "Text");
        // Choices 1-3 answer the statement; the fourth, shown while no answer is open, leaves the dialogue.
        List<TextMeshProUGUI> choices = new List<TextMeshProUGUI>();
        for (int i = 0; i < 3; i++)
        {
            NextStatementButton next = Btn(panel, "Choice" + (i + 1)).gameObject.AddComponent<NextStatementButton>();
            // Choice1-3 carry indices 0-2.
            next.choiceIndex = i;
            progress.ConversationButtons.Add(next);
            choices.Add(Text(next.transform, "Text"));
        }
        Button leave = Btn(panel, "Choice4", "not_yet");
        HidePanelButton hide = leave.gameObject.AddComponent<HidePanelButton>();
        hide.Panel = panel;
        hide.deactivate = true;
        progress.DialogText1 = choices[0];
        progress.DialogText2 = choices[1];
        progress.DialogText3 = choices[2];
        progress.DialogText4 = leave.transform.Find("Text").GetComponent<TextMeshProUGUI>();

        // The tutorial after Claire's welcome: each step shows a hint (its marker) on its trigger and ends on the next action.
        List<GameObject> tutorials = game.GetComponent<TutorialManager>().tutorials;
        // Each step's complete trigger shows the next step: BuiltStructure, then
        // TalkedToMaesterAfterBuilding.
        Step(g, tutorials, "BuildCottage", ListenerName.TalkedToMaesterInitially, ListenerName.BuiltStructure, "TutorialBuildCottage");
        Step(g, tutorials, "ReturnToMaester", ListenerName.BuiltStructure, ListenerName.TalkedToMaesterAfterBuilding, "TutorialLevelUp");
        Step(g, tutorials, "Hunt", ListenerName.TalkedToMaesterAfterBuilding, ListenerName.ClickedCombatButton, "TutorialLevelUp");
        // Saves TutorialLevelUp and offers the later tasks; active from the start, so that on a restart it offers them again.
        Tutorial food = Step(g, tutorials, "UseFood", ListenerName.UseFoodTutorial, ListenerName.ClickedPartyButton, "TutorialLevelUp");
        food.completeTaskOnComplete = true;
        food.ThrowOnComplete = ListenerName.FinishedFoodTutorial;
        food.gameObject.SetActive(true);
        // Saves the wood task (its dialogue saves nothing) and ends the tutorial.
        Tutorial map = Step(g, tutorials, "Map", ListenerName.MapTutorial1, ListenerName.AddedRouteTile, "Collect Wood");
        map.completeTaskOnComplete = true;
        map.ThrowOnComplete = ListenerName.TutorialComplete;
        // This event completes the UseFood step.
        ui.PartyButton.gameObject.AddComponent<FireEventButton>().eventName = ListenerName.ClickedPartyButton;
        // No task key: the low-health hint belongs to no task.
        Step(g, tutorials, "LowHealth", ListenerName.CharacterAtLowHealth, ListenerName.CharacterAboveLowHealth, string.Empty);

        // Tips: UIManager opens the panel every 30-60 s; a tap closes it and turns to the next tip.
        Button tip = Btn(ui.TipPanel, "TipButton");
        tip.gameObject.AddComponent<TipButton>().tipText = Text(tip.transform, "Text");
        HidePanelButton close = tip.gameObject.AddComponent<HidePanelButton>();
        close.Panel = ui.TipPanel;
        close.deactivate = true;
    }

    static Tutorial Step(Transform g, List<GameObject> tutorials, string name, ListenerName show, ListenerName complete, string taskKey)
    {
        // Steps join tutorials in call order; each step and its marker start hidden.
        Tutorial step = Add<Tutorial>(g, "Tutorials/" + name);
        Hidden(step.gameObject);
        step.ShowTrigger = show;
        step.CompleteTrigger = complete;
        step.parentTaskKey = taskKey;
        step.marker = Hidden(At(step.transform, "Marker"));
        // The key comes from the lower-cased name: "BuildCottage" shows "tutorial_buildcottage".
        Text(step.marker.transform, "Text").gameObject.AddComponent<LocalizedText>().keys = new[] { "tutorial_" + name.ToLower() };
        tutorials.Add(step.gameObject);
        return step;
    }

    /// <summary>
    /// Returns the label's object hidden, with its text already set.
    /// </summary>
    static GameObject Label(Transform parent, string path, string text)
    {
        TextMeshProUGUI label = Text(parent, path);
        label.text = text;
        return Hidden(label.gameObject);
    }
}
