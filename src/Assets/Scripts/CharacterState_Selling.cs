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
		int num = 0;
		foreach (ItemData item in ApplicationManager.instance.gameManager.playerManager.InventoryItems)
		{
			if (!character.EquippedItems.ContainsKey(item.slot) || item.Quality > character.EquippedItems[item.slot].Quality)
			{
				if (character.EquippedItems.ContainsKey(item.slot) && !character.EquippedItems[item.slot].wasCrafted)
				{
					num += character.EquippedItems[item.slot].Quality * 2;
				}
				character.EquipItem(item, saveToCharacterData: true);
			}
			else if (character.EquippedItems.ContainsKey(item.slot) && !item.wasCrafted)
			{
				num += item.Quality * 2;
			}
		}
		ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, num, false, default(Vector3));
		ApplicationManager.instance.gameManager.playerManager.InventoryItems.Clear();
		int num2 = ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList").childCount;
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			Object.Destroy(ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList").GetChild(num3).gameObject);
		}
	}
}
