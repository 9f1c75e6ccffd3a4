/// <summary>
/// Music kinds, in the order of AudioManager's MusicTracks names.
/// </summary>
public enum MusicType
{
    Village,
    Adventuring,
    Boss
}
