/*
 * Logistic S-curve centered at t 0.5: t 0 gives about 0.0067 and t 1 gives about 0.9933.
 */
using UnityEngine;

public class Curves
{
    public static float SCurve(float t)
    {
        return 1 / (1 + Mathf.Pow(Mathf.Exp(1), -1 * (t * 10 - 5)));
    }
}
