/*
 * Turns a per-element damage map into one integer hit amount in either direction: against a
 * creature (crit, fire stacks, creature resists and defense) or against the character (dodge,
 * block, elemental resistance, defense and DamageReduced). Each element is reduced on its own,
 * then electric and toxic rules apply, and the element with the largest reduced amount becomes
 * primaryElement, which also gains one ailment stack on a creature target. TotalDamage reads both
 * character and creature, so callers set them first.
 */
using System.Collections.Generic;
using UnityEngine;


public class DamagingHit {
    public Dictionary<ElementType, float> damage = new Dictionary<ElementType, float>();
    public ElementType primaryElement;
    public bool isCrit;

    public Character character;
    public Creature creature;

    /// <summary>
    /// Stores the caller's dictionary reference; primaryElement and isCrit are set separately.
    /// </summary>
    public DamagingHit(Dictionary<ElementType, float> _damage)
    {
        damage = _damage;
    }

    /// <summary>
    /// Dodge and block are the only ways to get 0; every other result is at least 1.
    /// </summary>
    public int TotalDamage(bool targetCreature)
    {
        if (!targetCreature) // being hit by creature
        {
            if (Random.value < character.characterData.DodgeChance)
            {
                ApplicationManager.instance.gameManager.uiManager.SpawnWord(character, ApplicationManager.instance.gameManager.uiManager.DodgeSprite);
                return 0;
            }
            if (Random.value < character.characterData.BlockChance)
            {
                ApplicationManager.instance.gameManager.uiManager.SpawnWord(character, ApplicationManager.instance.gameManager.uiManager.BlockSprite);
                return 0;
            }
        }

        int totalDamage = 0;
        float primaryStrength = 0;
        ElementType primaryElement = ElementType.Physical;
        // apply def and res
        foreach (ElementType element in damage.Keys)
        {
            float damageAmt = damage[element];
            if (targetCreature)
            {
                // Crit scales only hits on creatures, using the character's CritDamage.
                if (isCrit)
                    damageAmt *= character.characterData.CritDamage;
                
                switch (element)
                {
                    case ElementType.Physical:
                        break;
                    case ElementType.Toxic:
                        break;
                    case ElementType.Fire:
                        if (creature.creatureData.AilmentStacks[ElementType.Fire] > 0)
                        {
                            // Each fire stack adds 10%: 3 stacks give damageAmt * 1.3.
                            damageAmt *= 1.0f + creature.creatureData.AilmentStacks[ElementType.Fire] * 0.1f;
                        }
                        break;
                    case ElementType.Water:
                        break;
                    case ElementType.Electric:
                        break;
                }
            }

            float delta = damageAmt;
            if (targetCreature)
            {
                if (element != ElementType.Physical)
                {
                    // Each resist point removes 10% of the damage, capped at 95%: resist 4 leaves
                    // 60%, and resist 12 still leaves 5%.
                    delta = damageAmt - (damageAmt * Mathf.Min(creature.creatureData.Resists[element]/10.0f, 0.95f));
                }
                else
                {
                    // Defense reduces with diminishing effect: 100 defense halves the hit, and 300
                    // leaves a quarter.
                    delta = damageAmt / (1.0f + 0.01f * creature.creatureData.CurrentDefense);
                }
            }
            else
            {
                if (element != ElementType.Physical)
                {
                    delta = damageAmt - (damageAmt * character.characterData.ElementalResistance(element));
                }
                else
                {
                    delta = damageAmt / (1.0f + 0.01f * character.characterData.Defense);
                    delta = character.DamageReduced(delta);
                }
            }

            // Electric gains the health fraction above half: at 90% health the multiplier is 1.4,
            // and at or below half nothing changes.
            if (element == ElementType.Electric)
            {
                if (targetCreature)
                {
                    float healthPercent = (creature.creatureData.Health / creature.creatureData.TotalHealth);
                    if (healthPercent > 0.50f)
                    {
                        delta *= (1.0f + (healthPercent - 0.50f));
                    }
                }
                else
                {
                    float healthPercent = (character.characterData.Health / character.characterData.TotalHealth);
                    if (healthPercent > 0.50f)
                    {
                        delta *= (1.0f + (healthPercent - 0.50f));
                    }
                }
            }
            // Toxic lowers the creature's current defense by its reduced amount, floored at 0, in
            // both directions, so creature must be set even when the character is hit.
            if (element == ElementType.Toxic)
            {
                creature.creatureData.CurrentDefense -= delta;
                if (creature.creatureData.CurrentDefense < 0)
                {
                    creature.creatureData.CurrentDefense = 0;
                }
            }

            if (delta > 0)
            {
                // A positive hit deals at least 5% of its pre-reduction amount: delta 0.8 from
                // damageAmt 40 adds 2 instead of 0.
                totalDamage += (int)Mathf.Max((int)delta, damageAmt * 0.05f);
            }
            // If no element reduces above 0, the primary element stays Physical.
            if (delta > primaryStrength)
            {
                primaryElement = element;
                primaryStrength = delta;
            }

        }

        this.primaryElement = primaryElement;
        if (targetCreature)
        {
            creature.creatureData.AilmentStacks[this.primaryElement]++;
            if (ApplicationManager.instance.gameManager.playerManager.damageMultiplier)
            {
                // Adds half, truncated: 21 becomes 31.
                totalDamage += (int)(totalDamage * 0.5f);
            }
        }

        totalDamage = Mathf.Max(totalDamage, 1);
        return totalDamage;
    }
}
