/// <summary>
/// A serializable string pair, so Unity's serializer can read and write both fields.
/// </summary>
[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
