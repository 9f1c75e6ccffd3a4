using System.Collections.Generic;

// The rewarded ads' data (SetAdButtonDataButton): the reward type and its description ("ad_<type>").
public static partial class GameContent
{
    public static AdRewardData AdRewardData(AdReward type)
    {
        AdRewardData data = SceneBuilder.Asset<AdRewardData>(type.ToString());
        data.type = type;
        data.descriptionWords = new List<string> { "ad_" + type };
        data.descriptionFormat = "{0}";
        return data;
    }
}
