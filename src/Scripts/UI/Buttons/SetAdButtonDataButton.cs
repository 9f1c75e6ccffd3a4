/*
 * Configures an ad button once at Start: copies the reward type and fills the description from
 * localized words and a format.
 */
using UnityEngine;
using TMPro;

public class SetAdButtonDataButton : MonoBehaviour
{
    public AdRewardData rewardData;
    public TextMeshProUGUI rewardDescriptionText;
    public UnityAdsButton adButton;

    private void Start()
    {
        adButton.rewardType = rewardData.type;
        rewardDescriptionText.text = ApplicationManager.instance.gameManager.uiManager.GetLocalizedFormattedString(rewardData.descriptionWords, rewardData.descriptionFormat, true);
    }
}
