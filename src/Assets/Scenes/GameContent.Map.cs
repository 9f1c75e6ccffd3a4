using System.Collections.Generic;
using UnityEngine;

// The map's content beyond the first act's lands: the next act (the rows past the castle on level 29, which the map
// generates 15 rows ahead), the cave the map scatters as an event tile, and the portal's upgrade price.
public static partial class GameContent
{
    public static BaseLocationData Cave;
    public static IncrementorData PortalUpgrade;

    static void Map()
    {
        Acts.Add(Acts[0]);
        Cave = Location(LocationType.Cave, Acts[0].baseLocationDataList[0].creaturePool[0], new Color(0.3f, 0.2f, 0.1f));
        Cave.noiseData = Noise(2f);
        Cave.spawnThreshold = 0.08f;

        PortalUpgrade = SceneBuilder.Asset<IncrementorData>("PortalIncrementor");
        PortalUpgrade.priceData = SceneBuilder.Asset<PriceData>("PortalPrice");
        PortalUpgrade.priceData.Resources.Add(ResourceType.Gold);
        PortalUpgrade.priceData.Prices.Add(100);
        PortalUpgrade.priceData.PriceExponents.Add(2f);
        PortalUpgrade.priceData.PricesPerLevel.Add(0);
    }
}
