/*
 * Asset holding one conversation line's text keys, portrait and speaker name.
 */
using UnityEngine;

[CreateAssetMenu]
public class ConversationData : ScriptableObject
{
    public string textKey;
    public string playerResponseKey;
    public Sprite Portrait;
    public string characterName;
}
