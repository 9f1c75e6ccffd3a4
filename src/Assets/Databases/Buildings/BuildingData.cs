/*
 * Asset holding a building's count limit, its prefabs and its incrementor settings.
 */
using UnityEngine;

[CreateAssetMenu]
public class BuildingData : ScriptableObject
{
	public int limit;

	public GameObject prefab;

	public GameObject incrementorPrefab;

	public GameObject panelPrefab;

	public IncrementorData incrementor;
}
