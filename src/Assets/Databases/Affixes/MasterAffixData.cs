/*
 * Asset grouping per-slot affix lists and indexing them by item slot.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class MasterAffixData : ScriptableObject
{
	public List<AffixDataItemSlot> headItemDataSlot;

	public List<AffixDataItemSlot> capeItemDataSlot;

	public List<AffixDataItemSlot> chestItemDataSlot;

	public List<AffixDataItemSlot> bootItemDataSlot;

	public List<AffixDataItemSlot> weaponItemDataSlot;

	public List<AffixDataItemSlot> amuletItemDataSlot;

	public List<AffixDataItemSlot> ringItemDataSlot;

	public List<AffixDataItemSlot> shieldItemDataSlot;

	public List<AffixDataItemSlot> gloveItemDataSlot;

	public Dictionary<ItemSlot, List<AffixDataItemSlot>> itemDictionary;

	/// <summary>
	/// Must be called before itemDictionary is read, because Unity does not serialize a Dictionary
	/// and the field starts out null. The dictionary holds the same list references as the fields.
	/// </summary>
	public void init()
	{
		// Ring1 and Ring2 share the ring list; Weapon1 maps to the weapon list and Weapon2 to the
		// shield list.
		itemDictionary = new Dictionary<ItemSlot, List<AffixDataItemSlot>>
		{
			{
				ItemSlot.Head,
				headItemDataSlot
			},
			{
				ItemSlot.Cape,
				capeItemDataSlot
			},
			{
				ItemSlot.Chest,
				chestItemDataSlot
			},
			{
				ItemSlot.Glove,
				gloveItemDataSlot
			},
			{
				ItemSlot.Boot,
				bootItemDataSlot
			},
			{
				ItemSlot.Amulet,
				amuletItemDataSlot
			},
			{
				ItemSlot.Ring1,
				ringItemDataSlot
			},
			{
				ItemSlot.Ring2,
				ringItemDataSlot
			},
			{
				ItemSlot.Weapon1,
				weaponItemDataSlot
			},
			{
				ItemSlot.Weapon2,
				shieldItemDataSlot
			}
		};
	}
}
