/*
 * Asset, creatable from the editor's Create menu, pairing a sprite with a resource reward.
 */
using UnityEngine;

[CreateAssetMenu]
public class TappableObjectData : ScriptableObject
{
    public Sprite sprite;
    public ResourceType resourceType;
    public int rewardAmt;
}
