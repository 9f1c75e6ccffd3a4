/// <summary>
/// Kinds of offhand item: a shield or a quiver.
/// </summary>
public enum OffhandType
{
    Shield,
    Quiver
}
