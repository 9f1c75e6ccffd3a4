/*
 * Asset describing a playable class; init copies every field from another ClassCharacter so this
 * instance mirrors it.
 */
using UnityEngine;

[CreateAssetMenu]
public class ClassCharacter : ScriptableObject
{
    public Sprite Portrait;
    public string Name;
    public CharacterClass characterClass;
    public string descriptionKey;
    public CharacterAttribute BaseStat;

    public void init(ClassCharacter c)
    {
        Portrait = c.Portrait;
        Name = c.Name;
        characterClass = c.characterClass;
        descriptionKey = c.descriptionKey;
        BaseStat = c.BaseStat;
    }
}
