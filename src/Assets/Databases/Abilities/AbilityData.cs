/*
 * Asset holding one ability's settings: mana cost, cast type, weapon requirement, projectile
 * asset, payload, icon, sound, element, upgrade price, and a reference to another ability with a
 * level number.
 */
using UnityEngine;

[CreateAssetMenu]
public class AbilityData : ScriptableObject
{
	public string Name;

	public string nameKey;

	public string localizedDescriptionKey;

	public Ability ability;

	public CastType castType;

	public int manaCost;

	public float channelInterval;

	public WeaponType weaponRequirement;

	public AbilityObjectData abilityObject;

	public GameObject payLoad;

	public Sprite icon;

	public AudioData useSound;

	public string description;

	public ElementType elementType;

	public PriceData upgradePrice;

	public AbilityData abilityDependedOn;

	public int dependedLevel;
}
