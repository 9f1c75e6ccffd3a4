/*
 * Walks the start of the game from the menu scene: each sign-in route, the one-time privacy
 * agreement, Play into the game scene, the options panel's language and audio settings, the fade,
 * log out and quit. Boot.Start(data) restarts at the menu on an existing data folder, so a test's
 * second half sees what its first half stored. Boot.Store reads the account store with its
 * Players, Devices and FacebookTokens entries, and Boot.Record reads the player's record.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J1–J9: from the preload scene through the menu's buttons into the game, and back out.
public class StartTests
{
    [Fact]
    public void DeviceSignInOpensThePrivacyPolicyOnceThenPlayEntersTheVillageWithTheTutorial()
    {
        string data = Boot.Start();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Play is hidden until a sign-in.
        Assert.Null(GameObject.Find("Canvas/PlayButton"));

        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Assert.True(Boot.App.isAuthenticated);
        Boot.Find("Canvas/PrivacyPolicy/PrivacyPanel");
        // Agree stays disabled until the checkbox is set.
        Assert.False(Boot.Find("Canvas/PrivacyPolicy/PrivacyPanel/AgreeButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Boot.Set("Canvas/PrivacyPolicy/PrivacyPanel/Checkbox", "on");
        Boot.Click("Canvas/PrivacyPolicy/PrivacyPanel/AgreeButton");
        Assert.Null(GameObject.Find("Canvas/PrivacyPolicy/PrivacyPanel"));
        Assert.Equal(1, (int)Boot.Record()["HasAgreed"]);

        Boot.Click("Canvas/PlayButton");
        // Loading the game scene takes frames, so three seconds run before the scene is checked.
        Engine.Run(3);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(Boot.Game.tutorialManager.tutorials[0].activeInHierarchy);
        Boot.Find("Canvas/Root/Game(Clone)/Conversation/ResponseButton");
        Boot.NoErrors();

        // A second device sign-in on the same data reaches the same player: no privacy panel, and
        // still one entry in Players.
        Boot.Start(data);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Assert.Null(GameObject.Find("Canvas/PrivacyPolicy/PrivacyPanel"));
        Boot.Find("Canvas/PlayButton");
        Assert.Single((JObject)Boot.Store()["Players"]);
    }

    [Fact]
    public void FacebookSignInUsesTheLocalUsersToken()
    {
        string data = Boot.Start();
        Boot.Click("Canvas/LoginPanel/FacebookLoginButton");
        Assert.True(Boot.App.isAuthenticated);
        JObject store = Boot.Store();
        // This sign-in stores one token and registers no device.
        Assert.Single((JObject)store["FacebookTokens"]);
        Assert.Empty((JObject)store["Devices"]);
        Boot.NoErrors();
    }

    [Fact]
    public void GoogleAndPasswordSignInAuthenticateAndAWrongPasswordFails()
    {
        Boot.Start();
        ServerManager server = Boot.App.serverManager;
        bool failed = false;
        // The flag records the LoginFailure event that a rejected password raises.
        Boot.App.listenerManager.StartListening(ListenerName.LoginFailure, () => failed = true);

        server.AuthenticateGoogle("google-code");
        Engine.Run(0.5f);
        Assert.True(Boot.App.isAuthenticated);

        // Cleared so that the password sign-in below has to set it again.
        Boot.App.isAuthenticated = false;
        server.Register("Hero", "hero", "secret");
        Engine.Run(0.5f);
        server.Authenticate("hero", "wrong");
        Engine.Run(0.5f);
        Assert.True(failed);
        Assert.False(Boot.App.isAuthenticated);

        server.Authenticate("hero", "secret");
        Engine.Run(0.5f);
        Assert.True(Boot.App.isAuthenticated);
        // A newly registered account still has to agree to the privacy policy.
        Boot.Find("Canvas/PrivacyPolicy/PrivacyPanel");
    }

    [Fact]
    public void TheLanguageDropdownReloadsTheTexts()
    {
        Boot.NewGame();
        TMPro.TMP_Text label = Boot.Find("Canvas/Root/Game(Clone)/Menu/VillageButton/Text").GetComponent<TMPro.TMP_Text>();
        string english = label.text;
        Boot.Click("Preload/Options/OptionsButton");
        // Changing the dropdown reloads the texts in place, so the label already bound changes at
        // once.
        Boot.Set("Preload/Options/Panel/Language", "3");
        Assert.Equal("Dorf", label.text);
        Boot.Set("Preload/Options/Panel/Language", "0");
        Assert.Equal(english, label.text);
        Boot.NoErrors();
    }

    // A language file that can't be read is reported as missing: nothing empty is written in its place.
    [Fact]
    public void AnUnreadableLanguageFileIsReportedAndNotWritten()
    {
        string data = Boot.Start();
        string dataPath = Application.dataPath;
        // dataPath points at the data folder while the language is set, and finally restores it so
        // later tests read the real language files.
        Application.dataPath = data;
        try
        {
            Boot.Click("Preload/Options/OptionsButton");
            Boot.Set("Preload/Options/Panel/Language", "1");
        }
        finally
        {
            Application.dataPath = dataPath;
        }
        Assert.False(File.Exists(Path.Combine(data, "es.json")));
        // The one expected error is read from Boot.Errors instead of calling NoErrors.
        Assert.Equal(new[] { "Cannot find file!" }, Boot.Errors);
    }

    // The menu's fade, left on screen when it completes, calls back once.
    [Fact]
    public void AFadeLeftOnScreenCallsBackOnce()
    {
        Boot.Start();
        FadeOnEvent fade = Boot.Find("Canvas/Fade").GetComponent<FadeOnEvent>();
        // With disableOnComplete off, the fade's object stays active after it ends.
        fade.disableOnComplete = false;
        int completed = 0;
        fade.Trigger(() => completed++);
        Engine.Run(2);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void AudioOptionsAreSavedWhenThePanelClosesAndReadOnSignIn()
    {
        string data = Boot.Start();
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Boot.Click("Preload/Options/OptionsButton");
        Boot.Set("Preload/Options/Panel/MusicVolume", "0.25");
        Boot.Set("Preload/Options/Panel/MuteSound", "on");
        Boot.Set("Preload/Options/Panel/MuteAll", "on");
        Boot.Click("Preload/Options/Panel/CloseButton");
        Assert.Null(GameObject.Find("Preload/Options/Panel"));
        JObject options = (JObject)Boot.Record()["Options"];
        // The 0.25 slider value is stored as 25 and toggles as 1 or 0. MuteAll being on leaves
        // muteMusic stored as 0.
        Assert.Equal(25, (int)options["volumeMusic"]);
        Assert.Equal(1, (int)options["muteSFX"]);
        Assert.Equal(0, (int)options["muteMusic"]);

        Boot.Start(data);
        // Options are applied at sign-in, not at start, so before signing in the slider does not
        // read 0.25.
        Assert.NotEqual(0.25f, Boot.App.audioManager.musicVolumeSlider.value);
        Boot.Click("Canvas/LoginPanel/DeviceLoginButton");
        Assert.Equal(0.25f, Boot.App.audioManager.musicVolumeSlider.value);
        Assert.True(Boot.App.audioManager.muteSFXToggle.isOn);
        Assert.False(Boot.App.audioManager.muteMusicToggle.isOn);
    }

    [Fact]
    public void EndSessionReturnsToTheMenuAndQuitEndsTheGame()
    {
        Boot.NewGame();
        Boot.Click("Canvas/Root/Game(Clone)/Conversation/ResponseButton");
        Boot.Click("Canvas/Root/Game(Clone)/Options/LogoutButton");
        Engine.Run(1);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(Boot.App.isAuthenticated);
        // Logging out drops the game, so Boot.Game is null.
        Assert.Null(Boot.Game);
        Boot.Find("Canvas/LoginPanel/DeviceLoginButton");

        Boot.Click("Preload/Options/OptionsButton");
        // Console output is captured around the link click to see the OpenURL line it writes, and
        // the real writer is then put back.
        StringWriter console = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(console);
        Boot.Click("Preload/Options/Panel/PrivacyPolicyLink");
        System.Console.SetOut(stdout);
        Assert.Contains("OpenURL: http", console.ToString());
        Boot.Click("Preload/Options/Panel/QuitButton");
        // Quit is observed through Engine.QuitRequested.
        Assert.True(Engine.QuitRequested);
        Boot.NoErrors();
    }
}
