using System.Collections.Generic;

// The road's content: the loot tappables (a zone's random pickups and a boss's gold and item drops) and the road events
// (a treasure chest, a shortcut) every zone of the act offers.
public static partial class GameContent
{
    public static TappableObjectData GoldLoot, ItemLoot;
    public static Event_TreasureChest TreasureChest;
    public static Event_ShortCut ShortCut;

    static void Adventure()
    {
        GoldLoot = Loot("GoldLoot", ResourceType.Gold, 5);
        ItemLoot = Loot("ItemLoot", ResourceType.Item, 0);
        TreasureChest = SceneBuilder.Asset<Event_TreasureChest>("TreasureChest");
        TreasureChest.sprite = Blank;
        TreasureChest.GoldAmt = TreasureChest.WoodAmt = TreasureChest.OreAmt = TreasureChest.GemAmt = 10;
        ShortCut = SceneBuilder.Asset<Event_ShortCut>("ShortCut");
        ShortCut.sprite = Blank;
        foreach (BaseActData act in Acts)
        {
            List<BaseLocationData> zones = new List<BaseLocationData>(act.baseLocationDataList) { act.castleData, act.fortData, act.tradePostData };
            foreach (BaseLocationData zone in zones)
            {
                zone.eventPool = new List<EventSpawnData> { TreasureChest, ShortCut };
                zone.tappableObjectPool = new List<TappableObjectData> { GoldLoot, ItemLoot };
            }
        }
    }

    static TappableObjectData Loot(string name, ResourceType type, int amount)
    {
        TappableObjectData loot = SceneBuilder.Asset<TappableObjectData>(name);
        loot.sprite = Blank;
        loot.resourceType = type;
        loot.rewardAmt = amount;
        return loot;
    }
}
