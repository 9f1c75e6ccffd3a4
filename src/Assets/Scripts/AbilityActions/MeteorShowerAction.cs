/*
 * Drops one meteor that hits all creatures. Init places the object at a random point near the top
 * of the field. Update waits delay seconds and then calls Explode once; the exploded flag stops
 * later frames from repeating it. Explode plays the sound and sends a fire hit to every creature
 * in creatureManager.creatures that still has health.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeteorShowerAction : AbilityAction
{
    void Update()
    {
        if (!exploded)
        {
            currentDelay += Time.deltaTime;
            // With the default delay of 0, the meteor explodes on the first Update after Init.
            if (currentDelay >= delay)
            {
                Explode();
            }
        }
    }

    bool exploded;
    float currentDelay;
    public float delay = 0.0f;
    public AudioData ExplodeSound;

    public override void Init()
    {
        Random.InitState(Time.frameCount);
        float xRand = Random.value * 3 - 1.5f;
        float yRand = Random.value * 3 - 1.5f;
        // x falls between -1.5 and 1.5, and y falls between 5 and 8.
        transform.position = new Vector3(xRand, 6.5f + yRand,0);
    }

    private void Explode()
    {
        exploded = true;
        List<GameObject> creaturesAlive = ApplicationManager.instance.gameManager.creatureManager.creatures;
        List<Character> charactersAlive = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        ApplicationManager.instance.audioManager.PlaySound(ExplodeSound);

        foreach (GameObject g in creaturesAlive)
        {
            // Creatures are reached through their GameObjects here, so each one must carry a
            // Creature component.
            Creature creature = g.GetComponent<Creature>();
            if (creature.creatureData.Health > 0)
            {
                Dictionary<ElementType, float> dmgValue = new Dictionary<ElementType, float>();
                // The hit is half the fire ability damage scaled by level. For example, 80 fire
                // damage at level 1 gives 40 × 1.1 = 44 per creature.
                dmgValue.Add(ElementType.Fire, character.characterData.ElementalAbilityDamage(ElementType.Fire) / 2 * (1 + 0.1f * character.characterData.abilityLevels[Ability.MeteorShower]));

                DamagingHit damagingHit = new DamagingHit(dmgValue);
                damagingHit.creature = creature;
                damagingHit.character = character;
                damagingHit.isCrit = character.characterData.GetIsCrit();
                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(damagingHit);
            }
        }
    }
}
