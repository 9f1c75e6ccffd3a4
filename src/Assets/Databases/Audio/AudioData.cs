/*
 * Asset holding volume and pitch range bounds plus a comma-separated numeric sound string.
 */
using UnityEngine;

[CreateAssetMenu]
public class AudioData : ScriptableObject
{
	public float volLowRange = 0.5f;

	public float volHighRange = 1f;

	public float lowPitchRange = 0.75f;

	public float highPitchRange = 1.5f;

	public string sound = "1,.5,,.1281,,.247,.3,.6289,.3595,-.3439,,,,,,,,,,,.3437,.0479,,,,1,,,,,,";
}
