/*
 * Fills a label with two localized lines naming the cottage owner and their level. The label
 * refreshes at start and whenever a cottage is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro; 

public class CottageText : MonoBehaviour
{
    public TextMeshProUGUI cottageText;
    public BuildingReference buildingReference; 
    

    Character character; 

    // Start is called before the first frame update
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedCottage, UpdateText);
        UpdateText();
    }

    void UpdateText()
    {
        character = buildingReference.GetCharacter();
        // Without a matching character, the label keeps its previous text.
        if (character == null)
            return; 
        
        // The first line is the capitalized "homeof" string followed by the name, and the second
        // is the capitalized "level" string followed by the level, separated by CR LF.
        cottageText.text = string.Format("{0} {1}\r\n{2} {3}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("homeof"), false),
            character.characterData.characterName, UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false), character.characterData.Level);
    }
}
