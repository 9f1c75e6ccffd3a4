/*
 * Map noise settings; GameContent.Noise fills every field except offset.
 */
using UnityEngine;

[CreateAssetMenu]
public class NoiseData : ScriptableObject
{
    public float noiseScale;
    public int octaves;
    public float persistance;
    public float lacunarity;
    public Vector2 offset;
}
