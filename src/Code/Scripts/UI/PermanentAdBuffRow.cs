/*
 * Drives one row of permanent ad-reward progress. SetData stores cost and progress, works out a
 * gold price for finishing the remainder, hands that price to the finish button, and fills in the
 * localized title, description, progress bar and counter. SetVisible and SetComplete each switch
 * between a pair of panels, so exactly one panel of each pair is active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PermanentAdBuffRow : MonoBehaviour {
    public Transform LockedPanel;
    public Transform VisiblePanel;
    public Image progressImage;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;
    public ResourceValue FinishResourceCost;
    public int rewardCost;
    public int rewardProgress;
    public Transform CompletePanel;
    public Transform InCompletePanel;
    public CompleteAdRewardBonusButton finishButton;
    public PriceData finishPrice;
   

    public void SetData(string rewardText, int _rewardCost, int _rewardProgress) {
        rewardCost = _rewardCost;
        rewardProgress = _rewardProgress;
        // Example: a cost of 5 with progress 2 leaves 3, priced at 300 gold; the bar fills to 0.4
        // and the counter reads "2 / 5". rewardCost should be non-zero because the fill divides by
        // it.
        int amtLeft = rewardCost - rewardProgress;
        SetFinishPrice(amtLeft * 100);
        finishButton.SetData(finishPrice, amtLeft);
        titleText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue("permAdReward_" + rewardText + "_title");
        descriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue("permAdReward_" + rewardText + "_description");
        progressImage.fillAmount = (float)rewardProgress / (float)rewardCost;
        progressText.text = rewardProgress + " / " + rewardCost;
    }

    public void SetFinishPrice(int amount) {
        // Each call builds a fresh PriceData. Its four lists run in parallel, so each gets one
        // entry at index 0, with no exponent or per-level growth. The displayed cost shows the
        // same gold amount.
        finishPrice = ScriptableObject.CreateInstance<PriceData>();
        finishPrice.Resources.Add(ResourceType.Gold);
        finishPrice.Prices.Add(amount);
        finishPrice.PriceExponents.Add(0f);
        finishPrice.PricesPerLevel.Add(0);
        FinishResourceCost.SetResource(ResourceType.Gold, amount);
    }

    public void SetVisible(bool visible) {
        if(visible) {
            VisiblePanel.gameObject.SetActive(true);
            LockedPanel.gameObject.SetActive(false);
        }
        else {
            VisiblePanel.gameObject.SetActive(false);
            LockedPanel.gameObject.SetActive(true);
        }
    }

    public void SetComplete(bool complete) {
        if (complete) {
            CompletePanel.gameObject.SetActive(true);
            InCompletePanel.gameObject.SetActive(false);
        }
        else {
            CompletePanel.gameObject.SetActive(false);
            InCompletePanel.gameObject.SetActive(true);
        }
    }
}
