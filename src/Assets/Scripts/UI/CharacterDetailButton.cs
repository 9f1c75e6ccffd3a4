/*
 * A button that plays a blip and asks the UI manager to show the detail view for its assigned
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailButton : MonoBehaviour
{
    public Character character;
    private Button button;
    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(ShowCharacter);
    }

    /// <summary>
    /// Set by whoever builds the button. ShowCharacter passes on whatever value is held, including
    /// null.
    /// </summary>
    public void SetCharacter(Character c) {
        character = c;
    }

    void ShowCharacter() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.uiManager.ShowCharacterDetail(character);
    }
}
