/*
 * Counts health and mana potions, buys them at potionPrice's level-0 cost, and spends them when
 * the UsedHealthPotion and UsedManaPotion events fire. Every change to a count goes through
 * ChangePotionCount, which saves the potions through ServerManager and refreshes each potion
 * button. This keeps the counts, the save and the display in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class PotionManager : MonoBehaviour
{
    /// <summary>
    /// Both types start at zero, so UpdatePotionCount's lookup succeeds for any button of these two
    /// types.
    /// </summary>
    public Dictionary<PotionType, int> potionCounts = new Dictionary<PotionType, int>() { { PotionType.Health, 0 }, { PotionType.Mana, 0 } };
    public PriceData potionPrice;
    public List<PotionButton> potionButtons = new List<PotionButton>();

    void Start()
    {
        // Listening starts in Start, so potion events raised before then are not seen.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedHealthPotion, UsedHealthPotion);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedManaPotion, UsedManaPotion);
        UpdatePotionCount();
    }

    public void PurchasePotion(PotionType type)
    {
        // At level 0 the growth term is 1 and the per-level term is 0, so each resource costs
        // exactly its base Prices entry.
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(potionPrice, 0))
        {
            potionPrice.ChargePrice(0);
            GainedPotion(type);
        }
    }

    public void GainedPotion(PotionType type)
    {
        ChangePotionCount(type, 1);
    }

    public void UpdatePotionCount()
    {
        foreach (PotionButton button in potionButtons)
        {
            button.UpdatePotionCount(potionCounts[button.type]);
        }
    }

    // A potion restores the whole party: health or mana back to full.
    void UsedHealthPotion()
    {
        // With no potions left, the event does nothing.
        if (potionCounts[PotionType.Health] >= 1)
        {
            ChangePotionCount(PotionType.Health, -1);
            foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
            {
                character.AddHealth(character.characterData.TotalHealth);
            }
        }
    }

    void UsedManaPotion()
    {
        if (potionCounts[PotionType.Mana] >= 1)
        {
            ChangePotionCount(PotionType.Mana, -1);
            foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
            {
                character.AddMana(character.characterData.TotalMana);
            }
        }
    }

    void ChangePotionCount(PotionType type, int amount)
    {
        potionCounts[type] += amount;
        ApplicationManager.instance.serverManager.SavePotions();
        UpdatePotionCount();
    }
}
