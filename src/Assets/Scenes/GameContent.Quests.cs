/*
 * BuildQuests fills two public lists for other code to read once it has run: one ore task with a
 * goal of 50, and two achievements, each paired with a ListenerName.
 */
using System.Collections.Generic;

// The Maester's resource task (offered after the wood task) and the two achievements the code checks.
public static partial class GameContent
{
    public static List<ResourceCollectionTaskData> ResourceTasks;
    public static List<AchievementData> Achievements;

    public static void BuildQuests()
    {
        ResourceTasks = new List<ResourceCollectionTaskData>
        {
            new ResourceCollectionTaskData { resourceType = ResourceType.Ore, GoalAmount = 50, WhereToFind = "Mountain zones", resourceInfo = "Ore is used to craft items." },
        };
        Achievements = new List<AchievementData> { Achievement(AchievementEnum.FullParty, ListenerName.AddedCharacter), Achievement(AchievementEnum.FullyEquipped, ListenerName.EquippedItem) };
    }

    /// <summary>
    /// Each achievement asset is named after its enum value, so the two assets get distinct names.
    /// </summary>
    static AchievementData Achievement(AchievementEnum type, ListenerName listener)
    {
        AchievementData a = SceneBuilder.Asset<AchievementData>(type.ToString());
        a.type = type;
        a.listener = listener;
        return a;
    }
}
