/*
 * Treasure chest event: init copies amounts and thresholds from its template, and triggering
 * grants exactly one resource chosen by a single random roll.
 */
using UnityEngine;

[CreateAssetMenu]
public class Event_TreasureChest : EventSpawnData
{
    public int GoldAmt;
    public int WoodAmt;
    public int OreAmt;
    public int GemAmt;

    public float GoldChance = .5f;
    public float WoodChance = .75f;
    public float OreChance = .99f;
    readonly float GemChance = 1;

    public override void init(EventSpawnData s)
    {
        base.init(s);
        Event_TreasureChest tSpawn = (Event_TreasureChest)s;
        this.GoldAmt = tSpawn.GoldAmt;
        this.WoodAmt = tSpawn.WoodAmt;
        this.OreAmt = tSpawn.OreAmt;
        this.GemAmt = tSpawn.GemAmt;

        this.GoldChance = tSpawn.GoldChance;
        this.WoodChance = tSpawn.WoodChance;
        this.OreChance = tSpawn.OreChance;
        this.eventDelegate = ReceiveTreasure;
    }

    public void ReceiveTreasure()
    {
        // Seeding with the frame count gives every chest opened in the same frame the same roll.
        UnityEngine.Random.InitState(Time.frameCount);
        float chance = Random.value;
        // The thresholds are cumulative. With the defaults, rolls below 0.5 give gold, 0.5–0.75
        // wood, 0.75–0.99 ore and the rest gems: 50%, 25%, 24% and 1%.
        if (chance < this.GoldChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, this.GoldAmt);
        }
        else if(chance < this.WoodChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Wood, this.WoodAmt);
        }
        else if(chance < this.OreChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, this.OreAmt);
        }
        else
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gem, this.GemAmt);
        }
    }
}
