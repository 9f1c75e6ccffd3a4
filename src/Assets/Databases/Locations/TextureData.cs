/*
 * Height thresholds for an act; GameContent gives Act 1 four ascending values.
 */
using UnityEngine;

[CreateAssetMenu]
public class TextureData : ScriptableObject
{
    public float[] baseStartHeights;
}
