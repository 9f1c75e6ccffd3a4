/// <summary>
/// Ways a spell is cast; GameContent's Skill gives each AbilityData one.
/// </summary>
public enum CastType
{
    Projectile,
    Target,
    Channel,
    Trigger
}
