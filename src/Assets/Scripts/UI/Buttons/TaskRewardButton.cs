/*
 * Grants a fixed amount of gold when clicked and shows that amount on its label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TaskRewardButton : MonoBehaviour
{
    public Button btn;
    public int amount;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(AcceptReward);
    }

    private void AcceptReward()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // Gold is granted again on every click; the button itself does not limit it to one claim.
        ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, amount, false);
    }

    public void SetAmount(int amt)
    {
        amount = amt;
        // Needs a direct child named "Text" with a TextMeshProUGUI, or Find returns null and this
        // throws.
        transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Receive " + amount + " gold.";
    }
}
