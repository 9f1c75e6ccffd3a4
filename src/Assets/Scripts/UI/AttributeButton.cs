/*
 * Raises one attribute of the character shown in the UI. Once the game has started, each frame
 * enables the button only while that character has attribute points left. A click plays a sound
 * and calls IncreaseAttributeLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributeButton : MonoBehaviour
{
    Character character;
    public Button btn;
    public CharacterAttribute attribute;
    public AudioData sound;
    private bool waitingOnServer = false;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
}
    // Update is called once per frame
    void Update()
    {
        // Does nothing before the game starts, so the button keeps whatever interactable state it
        // has.
        if (!ApplicationManager.instance.gameManager.playerManager.GameStarted) { return; }

        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (character != null)
        {


            // Zero or negative points disable the button. Any positive count enables it.
            if (character.characterData.attributePoints <= 0)
            {
                btn.interactable = false;
            }
            else
            {
                btn.interactable = true;
            }
        }

    }

    void Clicked() 
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        // The button is disabled at once on click. The next Update sets it again from the
        // remaining attributePoints.
        btn.interactable = false;
        waitingOnServer = true;
        ApplicationManager.instance.audioManager.PlaySound(sound);
        character.IncreaseAttributeLevel(attribute);


    }
}
