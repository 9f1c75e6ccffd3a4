using System;
using System.Collections.Generic;

// The party's content: one TalentData per Talent (TalentButton indexes its select buttons by the enum, three per tier)
// and the price of each cottage room (CottageCharacterIncrementor), indexed by CottageIncrementorType.
public static partial class GameContent
{
    public static List<TalentData> Talents;
    public static List<IncrementorData> CottageRooms;

    public static void Party()
    {
        Talents = new List<TalentData>();
        foreach (Talent talent in Enum.GetValues(typeof(Talent)))
        {
            TalentData t = SceneBuilder.Asset<TalentData>(talent.ToString());
            t.talent = talent;
            t.TalentNameKey = "talent_" + talent.ToString().ToLower();
            t.TalentDescriptionKeys = new[] { t.TalentNameKey };
            // CharacterData adds a chosen talent's level (1) to its stat's multiplier; resistances, dodge and speed take half or +50.
            t.descriptionFormat = talent == Talent.Speed ? "+50 {0}" : talent == Talent.PhysicalResist || talent == Talent.ElementalResist || talent == Talent.DodgeChance ? "+50% {0}" : "+100% {0}";
            Talents.Add(t);
        }
        CottageRooms = new List<IncrementorData>();
        foreach (CottageCharacterIncrementor.CottageIncrementorType room in Enum.GetValues(typeof(CottageCharacterIncrementor.CottageIncrementorType)))
        {
            IncrementorData data = SceneBuilder.Asset<IncrementorData>(room + "Incrementor");
            data.priceData = SceneBuilder.Asset<PriceData>(room + "Price");
            data.priceData.Resources.Add(ResourceType.Gold);
            data.priceData.Prices.Add(100);
            data.priceData.PriceExponents.Add(2f);
            data.priceData.PricesPerLevel.Add(0);
            CottageRooms.Add(data);
        }
    }
}
