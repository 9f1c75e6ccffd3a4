/*
 * Asset describing a projectile: its sprite, movement curves, element and weapon type, shoot and
 * destroy sounds, payload, trail prefab and speed.
 */
using UnityEngine;

[CreateAssetMenu]
public class AbilityObjectData : ScriptableObject
{
	public Sprite sprite;

	public MovementData moveData;

	public ElementType elementType;

	public WeaponType weaponType;

	public AudioData shootAudioData;

	public AudioData destroyAudioData;

	public GameObject payLoad;

	public GameObject trailPrefab;

	public float projectileSpeed;
}
