using UnityEngine;

/// <summary>
/// Builds a layered Perlin noise map; the same seed and arguments give the same map.
/// </summary>
public class NoiseUtil
{
    public enum NormalizeMode { Local, Global }; 

    public static float[,] GenerateNoiseMap(int mapWidth, int mapHeight, int seed, float scale, int octaves, float persistance, float lacunarity, Vector2 offset, NormalizeMode normalizeMode)
    {
        float[,] noiseMap = new float[mapWidth, mapHeight]; //accessed as noiseMap[x,y]

        Vector2[] octaveOffsets = new Vector2[octaves];
        float maxPossibleHeight = 0; 
        float amplitude = 1; //height or strenght of the noise
        float frequency = 1; //how far from each other to sample points are from eachother

        // A seeded generator makes each octave's random offset repeatable.
        System.Random prng = new System.Random(seed); 

        for(int i = 0; i < octaves; i++)
        {
            float offsetX = prng.Next(-100000, 100000) + offset.x ;
            // offset.x is added but offset.y is subtracted.
            float offsetY = prng.Next(-100000, 100000) - offset.y ;

            octaveOffsets[i] = new Vector2(offsetX, offsetY);

            // Sum of all octave amplitudes. Example: persistance 0.5 and 3 octaves give 1 + 0.5 +
            // 0.25 = 1.75.
            maxPossibleHeight += amplitude;
            amplitude *= persistance;
        }    

        if (scale <= 0)
            scale = 0.0001f; //can't have a 0 scale (divide by 0)

        float maxNoiseHeight = float.MinValue;
        float minNoiseHeight = float.MaxValue;

        // Sampling around the map center makes scale zoom about the center, not the corner.
        float halfWidth = mapWidth / 2f;
        float halfHeight = mapHeight / 2f;

        for(int y = 0; y < mapHeight; y ++)
        {
            for(int x = 0; x < mapWidth; x ++)
            {
                amplitude = 1;
                frequency = 1;
                float noiseHeight = 0; 

                for(int i = 0; i < octaves; i ++)
                {
                    //inc sample frequency based based on loop value
                    float sampleX = (x - halfWidth + octaveOffsets[i].x) / scale * frequency; //octave offset allows us to displace noisy values
                    float sampleY = (y - halfHeight + octaveOffsets[i].y) / scale * frequency; //adding offset along with freq causes noise to be displaced


                    // Maps PerlinNoise's 0..1 to -1..1 so octaves can cancel each other.
                    float perlinValue = Mathf.PerlinNoise(sampleX, sampleY) * 2 - 1; 
                    noiseHeight += perlinValue * amplitude; 


                    // each further octave has less amplitude and a higher frequency
                    amplitude *= persistance;
                    frequency *= lacunarity; 
                }

                if (noiseHeight > maxNoiseHeight)
                    maxNoiseHeight = noiseHeight;
                if (noiseHeight < minNoiseHeight)
                    minNoiseHeight = noiseHeight; 

                noiseMap[x, y] = noiseHeight; 
               
            }
        }

        for(int y = 0; y < mapHeight; y ++)
        {
            for(int x = 0; x < mapWidth; x ++)
            {
                // Local stretches this map's own min and max to 0 and 1, so separate maps need not
                // match at their edges. Global divides by the fixed maxPossibleHeight instead.
                if(normalizeMode == NormalizeMode.Local)
                    noiseMap[x, y] = Mathf.InverseLerp(minNoiseHeight, maxNoiseHeight, noiseMap[x, y]);
                else
                {
                    // Example: noise 0.75 with maxPossibleHeight 1.75 gives 1. The clamp only
                    // removes negatives.
                    float normalizedHeight = (noiseMap[x, y] + 1) / (maxPossibleHeight);
                    noiseMap[x, y] = Mathf.Clamp(normalizedHeight, 0, int.MaxValue);
                }
            }
        }

        return noiseMap; 
    }
}
