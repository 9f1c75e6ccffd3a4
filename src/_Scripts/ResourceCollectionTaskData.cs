/// <summary>
/// Serializable goal for gathering a resource: type, target amount and two text fields.
/// </summary>
[System.Serializable]
public class ResourceCollectionTaskData
{
    public ResourceType resourceType;
    public int GoalAmount;
    public string WhereToFind;
    public string resourceInfo;
}
