/*
 * Holds a one-hour cooldownPeriod; Start and Update do nothing.
 */
using UnityEngine;

public class UnityAdCooldown : MonoBehaviour
{
    public System.TimeSpan cooldownPeriod = new System.TimeSpan(1, 0, 0);

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
