/*
 * Editor-creatable asset linking a talent to string keys and a format string.
 */
using UnityEngine;

[CreateAssetMenu]
public class TalentData : ScriptableObject
{
    public Talent talent;
    public string TalentNameKey;
    public string[] TalentDescriptionKeys;
    public string descriptionFormat;
}
