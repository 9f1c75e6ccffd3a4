/// <summary>
/// Five upgrade kinds; declared order fixes each one's integer value, Bed 0.
/// </summary>
public enum UpgradeType
{
    Bed,
    Kitchen,
    Study,
    Portal,
    Research
}
