/*
 * Asset for one act: terrain noise and texture, its name, castle, fort and trade-post locations,
 * and further locations.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class BaseActData : ScriptableObject
{
	public NoiseData noiseData;

	public TextureData textureData;

	public string actName = string.Empty;

	public BaseLocationData castleData;

	public BaseLocationData fortData;

	public BaseLocationData tradePostData;

	public List<BaseLocationData> baseLocationDataList = new List<BaseLocationData>();
}
