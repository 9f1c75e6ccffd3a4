using System.Collections.Generic;
using System.IO;
using GameSparks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game as the host does (the preload scene on a data folder), and drives it through its buttons.
public static class Boot
{
    /// <summary>
    /// Filled by the log hook for every test, and cleared on each boot.
    /// </summary>
    public static readonly List<string> Errors = new List<string>();
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// A static constructor, so the log hook is added once per process and shared by all tests.
    /// </summary>
    static Boot()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            Log.Add(condition);
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(condition);
            }
        };
    }

    public static ApplicationManager App => ApplicationManager.instance;
    public static GameManager Game => ApplicationManager.instance.gameManager;

    public static string Start(string data = null)
    {
        Engine.Reset();
        Backend.Reset();
        Errors.Clear();
        Log.Clear();
        // Time.timeScale is static, so it is set back to 1 on each boot.
        Time.timeScale = 1;
        // With no folder given, a fresh temporary one means a new player; a given folder reuses
        // its backend.json.
        Application.persistentDataPath = data ?? Directory.CreateTempSubdirectory("idle-rpg-").FullName;
        Assert.True(Engine.LoadFirstScene("preload"));
        Engine.Run(1);
        // Returned so a caller can boot again on the same folder.
        return Application.persistentDataPath;
    }

    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        // GameObject.Find only sees active objects, so an inactive one fails here too.
        Assert.True(go != null, "no active object at " + path);
        return go;
    }

    public static void Click(string path)
    {
        Assert.True(EventSystem.Click(Find(path)), "nothing to click at " + path);
        // Each click is followed by half a second of play, so its effect lands before the next
        // assertion.
        Engine.Run(0.5f);
    }

    public static void Set(string path, string value)
    {
        Assert.True(EventSystem.SetValue(Find(path), value), "cannot set " + path);
        Engine.Run(0.5f);
    }

    // A new player: device sign-in, the privacy policy, play; the game's first frames.
    public static string NewGame(string data = null)
    {
        data = Start(data);
        Click("Canvas/LoginPanel/DeviceLoginButton");
        // The privacy panel is answered only when it is shown.
        if (GameObject.Find("Canvas/PrivacyPolicy/PrivacyPanel") != null)
        {
            Set("Canvas/PrivacyPolicy/PrivacyPanel/Checkbox", "on");
            Click("Canvas/PrivacyPolicy/PrivacyPanel/AgreeButton");
        }
        Click("Canvas/PlayButton");
        Engine.Run(3);
        Assert.NotNull(Game);
        return data;
    }

    public const string Creation = "Canvas/Root/Game(Clone)/CreateCharacterScreen/CharacterCreation/";

    // A hero made as J10 makes it, on a booted game: the cottage's price is given, then slot, cottage, class, spell, finalize.
    public static Character NewHero(string className = "Warrior")
    {
        PlayerManager party = Game.playerManager;
        int count = party.GetCharacters().Count;
        // The cottage's full price is granted first, so the purchase does not depend on the
        // balance.
        foreach (KeyValuePair<ResourceType, int> price in Game.buildingManager.IncrementorDict[BuildingType.Cottage].data.prices)
        {
            Game.resourceManager.AddResources(price.Key, price.Value);
        }
        Click("Canvas/Root/Game(Clone)/Village/Slots/VillageSlot(Clone)/Button");
        Click("Canvas/Root/Game(Clone)/Village/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/PurchaseCottage(Clone)/PurchaseButton");
        Click(Creation + "Portraits/" + className);
        Click(Creation + "Spells/" + Game.abilityManager.AbilityList[party.SelectedClass.currentIndex].Name);
        Click(Creation + "FinalizeButton");
        Engine.Run(2);
        // The new hero is appended after those already in the party.
        Character hero = party.GetCharacters()[count];
        // Every new hero starts with three equipped items.
        Assert.Equal(3, hero.EquippedItems.Count);
        return hero;
    }

    // The backend's saved store, and the (first) player's record in it.
    public static JObject Store() => JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "backend.json")));

    /// <summary>
    /// Only the first property under "Players" is read.
    /// </summary>
    public static JObject Record() => (JObject)((JProperty)Store()["Players"].First).Value;

    public static void NoErrors()
    {
        Assert.True(Errors.Count == 0, string.Join("\n", Errors));
    }
}
