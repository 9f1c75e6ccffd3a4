/*
 * Equips the selected ability on the character currently shown in the UI, then reselects that
 * character's ability slot so the shared detail view reflects the change.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipAbilityButton : MonoBehaviour
{
    public Button btn;
    public Character character;
    public AbilityData abilityData;
    public AbilityItemButton selectedButton;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void SetEnabled(bool _enabled)
    {
        // SetEnabled can be called from AbilityItemButton.Selected before Start, so it fetches the
        // button itself.
        if (btn == null)
            btn = GetComponent<Button>();
        if (btn != null) {
            btn.interactable = _enabled;
        }
    }

    void Clicked() 
    {
        
        // The character is read at click time, not from the inspector field.
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        character.EquipAbility(abilityData, true);
        // Calling Selected on the character's AbilitySlot refreshes the shared name, description
        // and buttons for the newly equipped ability.
        character.AbilitySlot.GetComponent<AbilityItemButton>().Selected();
    }
}
