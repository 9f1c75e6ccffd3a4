using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J51–J54: the Maester's tasks, the tutorial, achievements and tips.
public class QuestTests
{
    const string G = "Canvas/Root/Game(Clone)/";
    const string Maester = G + "Village/Maester";
    const string Panel = G + "TaskConversation";

    static JObject Record(string data)
    {
        JObject store = JObject.Parse(File.ReadAllText(Path.Combine(data, "backend.json")));
        return (JObject)((JProperty)store["Players"].First).Value;
    }

    // Opens the Maester's dialogue and takes the first answer n times.
    static void Talk(int n)
    {
        Boot.Click(Maester);
        for (int i = 0; i < n; i++)
        {
            Boot.Click(Panel + "/Choice1");
        }
    }

    static string Said()
    {
        return Boot.Find(Panel + "/Text").GetComponent<TMPro.TMP_Text>().text;
    }

    [Fact]
    public void TheMaesterGivesTheStarterWoodThenTheCottageAndFoodTasksUnlockTheMenu()
    {
        string data = Boot.NewGame();
        ResourceManager resources = Boot.Game.resourceManager;
        Boot.Find(Maester + "/Exclamation");
        Assert.Null(GameObject.Find(G + "Menu/CombatButton"));
        Talk(5);
        Assert.Null(GameObject.Find(Panel));
        Assert.Equal(100, resources.CurrentResources[ResourceType.Wood]);
        Assert.True((bool)Record(data)["GotStarterCurrency"]);
        Boot.Find(Maester + "/QuestionMark");

        // "Have you built a Cottage yet?": only "Not yet", which closes the dialogue.
        Boot.Click(Maester);
        Boot.Click(Panel + "/Choice4");
        Assert.Null(GameObject.Find(Panel));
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
        hero.AddExperience(hero.experienceRequiredThisLevel);
        Boot.Click(Panel + "/Choice4");
        Talk(1);
        Boot.Find(G + "Menu/MapButton");
        Assert.Empty(Boot.Game.progressManager.ActiveTasks);
        Boot.NoErrors();
    }
}
