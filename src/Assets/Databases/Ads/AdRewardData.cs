/*
 * Asset holding an ad reward type with description words and a format string.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class AdRewardData : ScriptableObject
{
	public AdReward type;

	public List<string> descriptionWords;

	public string descriptionFormat;
}
