/// <summary>
/// Wraps one LocationData, held by reference in the public data field.
/// </summary>
public class Location
{
    public LocationData data;

    public Location(LocationData _data)
    {
        data = _data;
    }
}
