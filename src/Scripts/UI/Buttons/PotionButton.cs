/*
 * Shows how many potions of one type the player holds and, on click, announces that a potion of
 * that type was used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PotionButton : MonoBehaviour
{
    public Button btn;
    public PotionType type;
    public TextMeshProUGUI potionCountText;
    public Sprite FullSprite;
    public Sprite EmptySprite;
    public Image potionIcon;

    void Start()
    {
        btn = GetComponent<Button> ();
        btn.onClick.AddListener (Clicked);
    }

    /// <summary>
    /// Fetches the Button again so this works even if it runs before Start. A count of 1 or more
    /// shows the full sprite and enables the button; 0 or below shows the empty sprite and disables
    /// it.
    /// </summary>
    public void UpdatePotionCount(int count)
    {
        btn = GetComponent<Button>();
        if (count >= 1)
        {
            potionIcon.sprite = FullSprite;
            btn.interactable = true;
        } else
        {
            potionIcon.sprite = EmptySprite;
            btn.interactable = false;
        }
        potionCountText.text = count.ToString();
    }

    /// <summary>
    /// Re-reads the live count from the potion manager rather than the shown text. Only Health and
    /// Mana raise an event; the count is not changed here.
    /// </summary>
    void Clicked()
    {
        if (ApplicationManager.instance.gameManager.potionManager.potionCounts[type] >= 1)
        {
            if (type == PotionType.Health)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedHealthPotion, null);
            }
            else if (type == PotionType.Mana)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedManaPotion, null);
            }
        }
        
    }
}
