/// <summary>
/// Two character state modifier kinds: a buff or a stun.
/// </summary>
public enum CharacterStateModifierType
{
    BUFF,
    STUN
}
