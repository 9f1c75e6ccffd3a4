/*
 * Fills a dialogue panel from a ConversationData: the localized line, the speaker name, the
 * capitalized localized player response and the portrait. Data assigned in the inspector is
 * applied at Start, and enabling the panel hides the zone-complete screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConversationPanel : MonoBehaviour
{
    public Image Portrait;
    public TextMeshProUGUI text;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI responseText;
    public ConversationData data;

    // Start is called before the first frame update
    void Start()
    {
        if(data != null)
            SetConversationPanelData(data);
    }
    public void SetConversationPanelData(ConversationData _data)
    {
        data = _data;
        text.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(data.textKey);
        nameText.text = data.characterName;
        responseText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(data.playerResponseKey), false);
        Portrait.sprite = data.Portrait;
        // Every call pauses the adventure, including the one made from Start.
        ApplicationManager.instance.gameManager.playerManager.PauseAdventure();
    }

        private void OnEnable()
        {
            ApplicationManager.instance.gameManager.uiManager.ShowZoneCompleteScreen(false);
        }
}
