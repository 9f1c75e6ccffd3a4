/*
 * A location asset that adds a prefix, a suffix and an event flag to BaseLocationData.
 */
using UnityEngine;

[CreateAssetMenu]
public class LocationData : ScriptableObject
{
    public BaseLocationData baseLocationData;
    public bool hasEvent;
    public string prefix;
    public string suffix;
}
