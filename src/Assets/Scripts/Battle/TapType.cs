/// <summary>
/// The two tap kinds, CLICK and AUTO, valued 0 and 1.
/// </summary>
public enum TapType
{
    CLICK,
    AUTO
}
