/*
 * Holds one rolled affix on an item and converts it to save data.
 */
using UnityEngine;

[CreateAssetMenu]
public class AffixData : ScriptableObject
{
	public AffixStat affixStat;

	public AffixStatData statData;

	public int rolledMinValue;

	public int rolledMaxValue;

	public int itemTier;

	/// <summary>
	/// A savedMaxValue of -1 means no saved roll, so both bounds are rolled fresh from statData for
	/// the tier; any other value restores both saved bounds as given. statData must be assigned
	/// first.
	/// </summary>
	public void init(int _tier, int savedMaxValue = -1, int savedMinValue = -1)
	{
		itemTier = _tier;
		affixStat = statData.affixStat;
		if (savedMaxValue == -1)
		{
			rolledMinValue = statData.GetLowRoll(itemTier);
			rolledMaxValue = statData.GetHighRoll(itemTier);
		}
		else
		{
			rolledMinValue = savedMinValue;
			rolledMaxValue = savedMaxValue;
		}
	}

	/// <summary>
	/// The prefix/suffix flag and index come from statData, so the same stat asset must be found
	/// again when loading.
	/// </summary>
	public AffixSaveData GetAffixSaveData()
	{
		AffixSaveData affixSaveData = new AffixSaveData();
		affixSaveData.affixStat = affixStat;
		affixSaveData.minRoll = rolledMinValue;
		affixSaveData.maxRoll = rolledMaxValue;
		affixSaveData.prefixSuffix = statData.prefixSuffix;
		affixSaveData.affixIndex = statData.affixIndex;
		return affixSaveData;
	}
}
