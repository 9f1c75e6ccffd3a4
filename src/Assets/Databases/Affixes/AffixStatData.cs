/*
 * Asset defining one affix stat's roll ranges, naming text and tier scaling.
 */
using UnityEngine;

[CreateAssetMenu]
public class AffixStatData : ScriptableObject
{
	public int affixIndex;

	public string affixName;

	public AffixStat affixStat;

	public int lowRangeMin;

	public int lowRangeMax;

	public int highRangeMin;

	public int highRangeMax;

	public PrefixOrSuffix prefixSuffix;

	public string[] words;

	public float tierExponent = 1f;

	public float tierMultiplier = 1f;

	public string nameFormat = "{0}";

	public string displayFormat = "{0} {1}";

	public bool scaleWithItemTier = true;

	public int GetLowRoll(int itemTier)
	{
		// Random.Range with ints excludes its upper bound, so the +1 makes the max inclusive.
		int roll = Random.Range(lowRangeMin, lowRangeMax + 1);
		if (scaleWithItemTier)
		{
			// The tier factor is truncated to an int before multiplying: tier 3, exponent 1,
			// multiplier 1.5 gives 4.5, so 4, and a base roll of 5 becomes 20.
			roll *= (int)(Mathf.Pow(itemTier, tierExponent) * tierMultiplier);
		}
		return roll;
	}

	public int GetHighRoll(int itemTier)
	{
		int roll = Random.Range(highRangeMin, highRangeMax + 1);
		if (scaleWithItemTier)
		{
			roll *= (int)(Mathf.Pow(itemTier, tierExponent) * tierMultiplier);
		}
		return roll;
	}
}
