/*
 * Asset pairing x and y animation curves with per-axis multipliers.
 */
using UnityEngine;

[CreateAssetMenu]
public class MovementData : ScriptableObject
{
	public AnimationCurve xMovement;

	public AnimationCurve yMovement;

	public float xMultiplier;

	public float yMultiplier;
}
