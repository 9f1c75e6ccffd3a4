/*
 * Timed state that, when complete, auto-equips better backpack items, sells the rest for gold and
 * empties the backpack.
 */
using UnityEngine;

public class CharacterState_Selling : TimedState
{
	private Character character;

	public override string StateText => "Selling";

	public CharacterState_Selling(Character c)
	{
		character = c;
	}

	public override void Behave()
	{
		base.Behave();
		if (!isComplete)
		{
			return;
		}
		int goldEarned = 0;
		foreach (ItemData item in ApplicationManager.instance.gameManager.playerManager.InventoryItems)
		{
			// Equips when the slot is empty or the item has higher Quality; an uncrafted item it
			// replaces sells for Quality × 2, so Quality 5 earns 10 gold.
			if (!character.EquippedItems.ContainsKey(item.slot) || item.Quality > character.EquippedItems[item.slot].Quality)
			{
				if (character.EquippedItems.ContainsKey(item.slot) && !character.EquippedItems[item.slot].wasCrafted)
				{
					goldEarned += character.EquippedItems[item.slot].Quality * 2;
				}
				// Equipping updates EquippedItems, so later items in the loop are compared against
				// the new item.
				character.EquipItem(item, saveToCharacterData: true);
			}
			else if (character.EquippedItems.ContainsKey(item.slot) && !item.wasCrafted)
			{
				goldEarned += item.Quality * 2;
			}
		}
		ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, goldEarned, false, default(Vector3));
		// The whole inventory is cleared, including items just equipped.
		ApplicationManager.instance.gameManager.playerManager.InventoryItems.Clear();
		int itemCount = ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList").childCount;
		// Destroys the backpack UI entries from the last child to the first.
		for (int i = itemCount - 1; i >= 0; i--)
		{
			Object.Destroy(ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList").GetChild(i).gameObject);
		}
	}
}
