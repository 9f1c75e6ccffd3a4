/*
 * Tests prestige, deleting the save and the local save file through the options and save-file
 * panels, checking the new game as well as the backend record. Prestige and delete both load a
 * scene in place of the running game, so each runs a few seconds of engine time before reading
 * Boot.Game or the active scene.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J60–J62: prestige, deleting the save, and SaveManager's local save file.
public class SaveTests
{
    const string G = "Canvas/Root/Game(Clone)/";

    [Fact]
    public void PrestigeShowsAndGrantsATenthOfTheHighestLevelInGemsAndStartsANewRun()
    {
        string data = Boot.NewGame();
        Boot.NewHero();
        // The highest level is set on the backend, and the restart picks it up along with the one
        // hero.
        Boot.App.serverManager.SetHighestLevelReached(25);
        Engine.Run(0.5f);
        Boot.NewGame(data);
        Assert.Single(Boot.Game.playerManager.GetCharacters());
        Boot.Click(G + "Options/Prestige");
        // The shown reward is a tenth of 25, so 2.5 is rounded down to 2.
        Assert.Equal("2", Boot.Find(G + "PrestigePanel/PrestigeButton/Reward/Value").GetComponent<TMPro.TMP_Text>().text);
        // This reference is kept to prove that prestige loads a new GameManager instead of
        // resetting the old one.
        GameManager before = Boot.Game;

        Boot.Click(G + "PrestigePanel/PrestigeButton");
        Engine.Run(3);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotSame(before, Boot.Game);
        Assert.Equal(0, Boot.Game.locationManager.highestLevelReached);
        Assert.Equal(2, Boot.Game.resourceManager.CurrentResources[ResourceType.Gem]);
        Assert.Empty(Boot.Game.playerManager.GetCharacters());
        JObject record = Boot.Record();
        // In the record's Currency object, GM holds gems.
        Assert.Equal(2, (int)record["Currency"]["GM"]);
        Assert.Equal(0, (int)record["HighestLevelReached"]);
        Assert.Empty((JObject)record["Characters"]);
        Assert.Empty((JObject)record["Items"]);
        Boot.NoErrors();
    }

    [Fact]
    public void DeleteSaveResetsTheAccountAndReturnsToTheMenuWhereSigningInStartsANewGame()
    {
        Boot.NewGame();
        Boot.NewHero();
        Boot.App.serverManager.SetHighestLevelReached(25);
        Boot.Click(G + "Options/DeleteSave");
        Boot.Click(G + "DeleteSaveConfirm/DeleteSaveButton");
        Engine.Run(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, (int)Boot.Record()["HighestLevelReached"]);
        // HasAgreed is kept through the reset, so the next sign-in does not ask for the privacy
        // policy again.
        Assert.Equal(1, (int)Boot.Record()["HasAgreed"]);
        Assert.Empty((JObject)Boot.Record()["Characters"]);

        // Signing in again leads straight to Play, and the new game starts at the first tutorial
        // step with no heroes.
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Canvas/PlayButton");
        Engine.Run(3);
        Assert.True(Boot.Game.tutorialManager.tutorials[0].activeInHierarchy);
        Assert.Empty(Boot.Game.playerManager.GetCharacters());
        Boot.NoErrors();
    }

    [Fact]
    public void QuitWritesTheSaveFileThatReadListsAndRestoresAndClearEmpties()
    {
        string data = Boot.NewGame();
        Boot.NewHero();
        Boot.Game.resourceManager.CurrentResources[ResourceType.Wood] = 7;
        // Quitting writes playerInfo.dat into the data folder.
        Application.Quit();
        Assert.True(File.Exists(Path.Combine(data, "playerInfo.dat")));

        Boot.NewGame(data);
        Dropdown saves = Boot.Find(G + "SaveFile/SelectedSave").GetComponent<Dropdown>();
        Boot.Click(G + "SaveFile/ReadButton");
        // Reading fills the dropdown with one option per save, labelled with its character count,
        // and restores the saved wood of 7.
        Assert.Equal(new[] { "Characters: 1" }, saves.options.Select(o => o.text));
        Assert.Equal(7, Boot.Game.resourceManager.CurrentResources[ResourceType.Wood]);

        Boot.Click(G + "SaveFile/ClearButton");
        Boot.Click(G + "SaveFile/ReadButton");
        Assert.Empty(saves.options);
        // A file that is not a save gives no options and, by NoErrors, logs no error.
        File.WriteAllText(Path.Combine(data, "playerInfo.dat"), "not a save");
        Boot.Click(G + "SaveFile/ReadButton");
        Assert.Empty(saves.options);
        Boot.NoErrors();
    }
}
