/*
 * Asset listing the prefix and suffix stat assets for one item slot.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class AffixDataItemSlot : ScriptableObject
{
	public ItemSlot itemSlot;

	public List<AffixStatData> prefixes;

	public List<AffixStatData> suffixes;
}
