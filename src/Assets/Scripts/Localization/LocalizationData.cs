/// <summary>
/// Serializable wrapper holding an array of LocalizationItem entries.
/// </summary>
[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}
