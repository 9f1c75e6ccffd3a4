/*
 * Plain asset holding a location's saved level, type, kills, replenish time and state.
 */
using UnityEngine;

public class SaveLocationData : ScriptableObject
{
	public int level;

	public int type;

	public int kills;

	public float replenishTime;

	public int currentState;
}
