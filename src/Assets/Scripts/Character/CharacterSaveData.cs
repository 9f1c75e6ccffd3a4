/*
 * Serializable record of one character's saved fields; per-entry levels are stored as int arrays.
 */
using System;

[Serializable]
public class CharacterSaveData
{
	public string characterId;

	public string characterName;

	public string birthDate;

	public int level;

	public int portraitIndex;

	public int fightIndex;

	public int[] talentLevels;

	public int[] attributeLevels;

	public int[] abilityLevels;

	public int[] abilityExperience;

	public int[] cottageLevels;

	public int gotFreeItem;

	public int cottageLocation;

	public int characterClass;

	public int equippedAbilityIndex;
}
