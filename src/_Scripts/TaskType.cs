/// <summary>
/// Names four task kinds; declared order sets each integer value, Cottage 0.
/// </summary>
public enum TaskType
{
    Cottage,
    CollectResource,
    KillCreatureType,
    AttackCastle
}
