/*
 * Spawn template whose init clones each listed creature into a fresh initialized CreatureData;
 * only the first becomes a boss.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CreatureSpawnData : ScriptableObject
{
    public bool isBoss;
    public bool isCastle;
    public bool isFort;
    public List<CreatureData> creatures;

    public void init(CreatureSpawnData s)
    {
        creatures = new List<CreatureData>();
        for (int i = 0; i < s.creatures.Count; i++)
        {
            CreatureData c = (CreatureData)CreateInstance(s.creatures[i].GetType());
            // The position is written onto the source template, so init copies it into the clone.
            s.creatures[i].fightIndex = i;
            c.init(s.creatures[i], isBoss && i == 0, isFort, isCastle);
            creatures.Add(c);
        }
    }
}
