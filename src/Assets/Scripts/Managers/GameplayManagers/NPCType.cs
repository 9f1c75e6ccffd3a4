/// <summary>
/// A single NPC kind, Maester, which is also the enum's default value.
/// </summary>
public enum NPCType
{
    Maester
}
