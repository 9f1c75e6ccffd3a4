using UnityEngine;
using UnityEngine.UI;

// Prestige and deleting the save in panels the options toggle (PrestigeButton reads the highest level when first
// shown; DeleteSaveButton hides its confirmation), and the local save file: SaveManager on the game root, its dropdown,
// and its read and clear buttons.
public static partial class GameScene
{
    static void Save(GameObject game)
    {
        Transform g = game.transform;
        // The prestige panel starts hidden. The Options button below toggles it, and the
        // PrestigeButton inside takes its reward display from its own "Reward" child.
        Transform prestige = Hidden(At(g, "PrestigePanel")).transform;
        Btn(g, "Options/Prestige").gameObject.AddComponent<TogglePanelButton>().Panel = prestige;
        PrestigeButton button = Btn(prestige, "PrestigeButton").gameObject.AddComponent<PrestigeButton>();
        button.reward = ResourceValue(button.transform, "Reward");

        Transform confirm = Hidden(At(g, "DeleteSaveConfirm")).transform;
        Btn(g, "Options/DeleteSave").gameObject.AddComponent<TogglePanelButton>().Panel = confirm;
        Btn(confirm, "DeleteSaveButton").gameObject.AddComponent<DeleteSaveButton>().confirmPanel = confirm;

        // SaveManager goes on the game root itself, next to the managers RootPrefab adds.
        SaveManager save = game.AddComponent<SaveManager>();
        save.SelectedSaveDropDown = Add<Dropdown>(g, "SaveFile/SelectedSave");
        // Each click calls ReadSaveFile with true.
        Btn(g, "SaveFile/ReadButton").onClick.AddPersistentListener<bool>(save.ReadSaveFile, true);
        Btn(g, "SaveFile/ClearButton").onClick.AddPersistentListener(save.ClearSaveData);
    }
}
