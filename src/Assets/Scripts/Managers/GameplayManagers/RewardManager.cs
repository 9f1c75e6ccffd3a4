/*
 * Builds a fixed lookup of base resource rewards per location type. Awake fills one table for each
 * of the nine location types: every type yields 5 gold, forests also yield 5 wood, and mountains
 * and caves also yield 5 ore. A location type not added here would throw KeyNotFoundException if
 * LocationRewards were indexed with it directly. Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager : MonoBehaviour
{
    /// <summary>
    /// The outer key is the location type; the inner map gives the reward amount per resource type.
    /// </summary>
    public Dictionary<LocationType, Dictionary<ResourceType, int>> LocationRewards = new Dictionary<LocationType, Dictionary<ResourceType, int>>();
 
    void Awake()
    {
        Dictionary<ResourceType, int> deepwaterResources = new Dictionary<ResourceType, int>();
        deepwaterResources.Add(ResourceType.Gold, 5);

        Dictionary<ResourceType, int> shallowwaterResources = new Dictionary<ResourceType, int>();
        shallowwaterResources.Add(ResourceType.Gold, 5);

        Dictionary<ResourceType, int> sandResources = new Dictionary<ResourceType, int>();
        sandResources.Add(ResourceType.Gold, 5);

        Dictionary<ResourceType, int> grassResources = new Dictionary<ResourceType, int>();
        grassResources.Add(ResourceType.Gold, 5);

        Dictionary<ResourceType, int> forestResources = new Dictionary<ResourceType, int>();
        forestResources.Add(ResourceType.Gold, 5);
        forestResources.Add(ResourceType.Wood, 5);

        Dictionary<ResourceType, int> mountainResources = new Dictionary<ResourceType, int>();
        mountainResources.Add(ResourceType.Gold, 5);
        mountainResources.Add(ResourceType.Ore, 5);

        Dictionary<ResourceType, int> caveResources = new Dictionary<ResourceType, int>();
        caveResources.Add(ResourceType.Gold, 5);
        caveResources.Add(ResourceType.Ore, 5);

        Dictionary<ResourceType, int> castleResources = new Dictionary<ResourceType, int>();
        castleResources.Add(ResourceType.Gold, 5);

        Dictionary<ResourceType, int> fortResources = new Dictionary<ResourceType, int>();
        fortResources.Add(ResourceType.Gold, 5);

        LocationRewards.Add(LocationType.DeepWater, deepwaterResources);
        LocationRewards.Add(LocationType.ShallowWater, shallowwaterResources);
        LocationRewards.Add(LocationType.Sand, sandResources);
        LocationRewards.Add(LocationType.Grass, grassResources);
        LocationRewards.Add(LocationType.Forest, forestResources);
        LocationRewards.Add(LocationType.Mountain, mountainResources);
        LocationRewards.Add(LocationType.Cave, caveResources);
        LocationRewards.Add(LocationType.Castle, castleResources);
        LocationRewards.Add(LocationType.Fort, fortResources);
    }

    void Start()
    {
       
    }
}
