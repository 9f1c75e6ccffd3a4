/*
 * Abstract base component holding an ability's character, creature, tap damage and data; each
 * subclass implements Init.
 */
using UnityEngine;

public abstract class AbilityAction : MonoBehaviour
{
    public Character character;
    public Creature creature;
    public float TapDmg;
    public AbilityObjectData abilityObjectData;

    public abstract void Init();
}
