/*
 * A select button for one talent that shows its localized name and description and hands its
 * TalentData to the shared TalentButton. The player confirms with that button. This button is
 * interactable only once the shown character reaches the level its tier needs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TalentSelectButton : MonoBehaviour
{
    private Character character;
    public Button btn;
    public TalentData talentData;
    public AudioData sound;
    public TextMeshProUGUI talentDescription;
    public TextMeshProUGUI talentName;
    public TalentButton talentChooseButton;
    private int talentTier;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        // Computed once, e.g. Talent 5 is tier 1 and unlocks at level 20.
        talentTier = (int)talentData.talent / 3;
    }

    private void Update()
    {
        if (!ApplicationManager.instance.gameManager.playerManager.GameStarted)
        {
            return;
        }
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        if (character != null)
        {
            // Only the level is checked here; whether the talent is already learned is handled by
            // TalentButton.
            if (character.characterData.Level < (talentTier + 1) * 10)
            {
                btn.interactable = false;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    private void Clicked()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        
        ApplicationManager.instance.audioManager.PlaySound(sound);

        // Any later confirmation on talentChooseButton applies this talent.
        talentChooseButton.talentData = talentData;
        talentName.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(talentData.TalentNameKey));

        string[] localizedDescriptions = new string[talentData.TalentDescriptionKeys.Length];
        int i = 0;
        foreach (string key in talentData.TalentDescriptionKeys)
        {
            localizedDescriptions[i] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(key));
            i++;
        }
        // Placeholders {0}, {1} and so on are filled in key order; string.Format throws
        // FormatException if the format uses more indices than there are keys.
        talentDescription.text = string.Format(talentData.descriptionFormat, localizedDescriptions);
    }
}
