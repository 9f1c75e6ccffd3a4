/*
 * Builds the preload scene around one root, made inactive by SceneBuilder.Node because it has no
 * parent, with every application manager added to it in a single call. The managers' fields, the
 * game's root prefab and the options canvas beneath the root are all set while it is inactive, and
 * the root is activated only at the end. The options panel's controls are handed to AudioManager,
 * LocalizationManager and ServerManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The preload scene: the one persistent object with the application-wide managers, and the options panel
// (volume sliders, mute toggles, language) that AudioManager and LocalizationManager read, on its own canvas.
public static class PreloadScene
{
    public static void Build()
    {
        GameObject root = SceneBuilder.Node("Preload", null, typeof(ApplicationManager), typeof(GameSparksUnity), typeof(ServerManager),
            typeof(ListenerManager), typeof(LocalizationManager), typeof(AudioManager), typeof(FacebookManager), typeof(GooglePlayManager));
        ApplicationManager app = root.GetComponent<ApplicationManager>();
        app.MenuSceneName = "Menu";
        app.GameSceneName = "Game";
        // The game scene's root prefab is built now and kept on ApplicationManager, before the
        // Game scene is ever loaded.
        app.rootGamePrefab = GameScene.RootPrefab();

        // Options sits under the root, so it activates with it. Because it has a parent, Node
        // leaves it and its children active.
        Transform options = SceneBuilder.Node("Options", root.transform, typeof(Canvas)).transform;
        GameObject panel = SceneBuilder.Node("Panel", options);
        panel.SetActive(false);
        // The options button opens the panel, and the close button further down hides it again.
        SceneBuilder.Button("OptionsButton", options).gameObject.AddComponent<ShowPanelButton>().Panel = panel.transform;

        AudioManager audio = root.GetComponent<AudioManager>();
        // There are two AudioSources on the root, one for music and one for sound effects, so each
        // can be played and set on its own.
        audio.MusicPlayer = root.AddComponent<AudioSource>();
        audio.SoundPlayer = root.AddComponent<AudioSource>();
        // The clips carry only names, in the same order as MusicType's Village, Adventuring and
        // Boss.
        audio.MusicTracks = new List<AudioClip> { new AudioClip { name = "Village" }, new AudioClip { name = "Adventuring" }, new AudioClip { name = "Boss" } };
        audio.masterVolumeSlider = SceneBuilder.Node("MasterVolume", panel.transform).AddComponent<Slider>();
        audio.musicVolumeSlider = SceneBuilder.Node("MusicVolume", panel.transform).AddComponent<Slider>();
        audio.sfxVolumeSlider = SceneBuilder.Node("SoundVolume", panel.transform).AddComponent<Slider>();
        audio.muteMasterToggle = SceneBuilder.Node("MuteAll", panel.transform).AddComponent<Toggle>();
        audio.muteMusicToggle = SceneBuilder.Node("MuteMusic", panel.transform).AddComponent<Toggle>();
        audio.muteSFXToggle = SceneBuilder.Node("MuteSound", panel.transform).AddComponent<Toggle>();
        // Each audio asset is a new ScriptableObject that has only its name set.
        audio.selectItemBlipAudioData = SceneBuilder.Asset<AudioData>("SelectItemBlip");
        audio.meleeHitAudioData = SceneBuilder.Asset<AudioData>("MeleeHit");
        audio.swordHitAudioData = SceneBuilder.Asset<AudioData>("SwordHit");
        audio.arrowShootAudioData = SceneBuilder.Asset<AudioData>("ArrowShoot");
        audio.arrowHitAudioData = SceneBuilder.Asset<AudioData>("ArrowHit");
        audio.fireballShootAudioData = SceneBuilder.Asset<AudioData>("FireballShoot");
        audio.fireballHitAudioData = SceneBuilder.Asset<AudioData>("FireballHit");
        audio.levelUpSound = SceneBuilder.Asset<AudioData>("LevelUp");

        LocalizationManager localization = root.GetComponent<LocalizationManager>();
        TMP_Dropdown language = SceneBuilder.Node("Language", panel.transform).AddComponent<TMP_Dropdown>();
        // Dropdown indices follow this order, from 0 for English to 3 for Deutsch, and that index
        // is what LoadLocalizedText receives on a change.
        language.AddOptions(new List<string> { "English", "Español", "Français", "Deutsch" });
        language.onValueChanged.AddPersistentListener(localization.LoadLocalizedText);
        localization.LanguageDropdown = language;

        Button close = SceneBuilder.Button("CloseButton", panel.transform);
        // Closing saves the options through ServerManager. HidePanelButton, with deactivate set,
        // turns the panel off.
        close.onClick.AddPersistentListener(root.GetComponent<ServerManager>().SaveOptions);
        HidePanelButton hide = close.gameObject.AddComponent<HidePanelButton>();
        hide.Panel = panel.transform;
        hide.deactivate = true;
        SceneBuilder.Button("QuitButton", panel.transform).gameObject.AddComponent<ExitGameButton>();
        SceneBuilder.Button("PrivacyPolicyLink", panel.transform).gameObject.AddComponent<OpenUrlButton>().URL = "https://example.com/privacy-policy";

        root.SetActive(true);
    }
}
