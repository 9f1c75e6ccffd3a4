/*
 * Top-level player state holding the party's characters; it starts complete and swaps in an
 * adventuring state or clears its states for resting.
 */
using System.Collections.Generic;

public class PlayerState : StateList
{
	public List<Character> characters = new List<Character>();

	public PlayerState()
	{
		isComplete = true;
	}

	public void Adventure()
	{
		// Reset clears any prior states before the single adventuring state is added.
		Reset();
		CharacterState_Adventuring adventuring = new CharacterState_Adventuring();
		stateList.Add(adventuring);
	}

	public void HealParty()
	{
		for (int i = 0; i < characters.Count; i++)
		{
			characters[i].resting = false;
			characters[i].restedAmt = 0f;
			// Stats are recalculated first so Health and Mana are filled to up-to-date totals.
			characters[i].characterData.CalculateStats();
			characters[i].characterData.Health = characters[i].characterData.TotalHealth;
			characters[i].characterData.Mana = characters[i].characterData.TotalMana;
		}
	}

	public void Rest()
	{
		Reset();
	}
}
