/*
 * Asset describing a location type: spawn pools, sprites, colors, noise and spawn settings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class BaseLocationData : ScriptableObject
{
	public List<Sprite> detailSprites;

	public List<Sprite> groundSprites;

	public List<CreatureSpawnData> bossPool;

	public List<CreatureSpawnData> creaturePool;

	public List<EventSpawnData> eventPool;

	public List<TappableObjectData> tappableObjectPool;

	public GameObject eventPrefab;

	public LocationType type;

	public int difficulty;

	public int level;

	public Color tileBGColor;

	public Sprite LocationBackground;

	public NoiseData noiseData;

	public float spawnThreshold;

	public float eventProbability = 0.1f;

	public bool UseMyLocationType = true;

	/// <summary>
	/// Copies settings from a template asset; each list is shared by reference, not cloned, so
	/// editing a pool here changes the template's pool too. The level is reset to 1 rather than
	/// copied. eventProbability and level are not taken from the template.
	/// </summary>
	public void init(BaseLocationData _data)
	{
		tileBGColor = _data.tileBGColor;
		difficulty = _data.difficulty;
		type = _data.type;
		UseMyLocationType = _data.UseMyLocationType;
		creaturePool = _data.creaturePool;
		bossPool = _data.bossPool;
		eventPool = _data.eventPool;
		tappableObjectPool = _data.tappableObjectPool;
		LocationBackground = _data.LocationBackground;
		detailSprites = _data.detailSprites;
		groundSprites = _data.groundSprites;
		eventPrefab = _data.eventPrefab;
		noiseData = _data.noiseData;
		spawnThreshold = _data.spawnThreshold;
		level = 1;
	}
}
