/*
 * Plays a blip and clears the ability shown on selectedButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnequipAbilityButton : MonoBehaviour
{
    private Button btn;
    public Character character;
    public AbilityData abilityData;
    public AbilityItemButton selectedButton;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void Clicked()
    {
         ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

    // selectedButton must be assigned, or this throws.
    selectedButton.ClearAbility();
    }
}
