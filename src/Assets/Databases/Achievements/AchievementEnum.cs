/// <summary>
/// Names the two achievements: FullyEquipped and FullParty.
/// </summary>
public enum AchievementEnum
{
    FullyEquipped,
    FullParty
}
