/*
 * Keeps a level per UpgradeType; every level is set to 0 in Start and reset to 0 by Prestige.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IncrementorManager : MonoBehaviour
{
    public Dictionary<UpgradeType, int> UpgradeLevels = new Dictionary<UpgradeType, int>();

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        AddUpgrades();
    }

    public void Prestige()
    {
        UpgradeLevels.Clear();
        AddUpgrades();
    }

    private void AddUpgrades()
    {
        // Casts 0 to Length - 1, so UpgradeType values must run from 0 without gaps; Prestige
        // clears first because Add throws on an existing key.
        int length = Enum.GetValues(typeof(UpgradeType)).Length;
        for (int i = 0; i < length; i++)
        {
            UpgradeLevels.Add((UpgradeType)i, 0);
        }
    }
}
