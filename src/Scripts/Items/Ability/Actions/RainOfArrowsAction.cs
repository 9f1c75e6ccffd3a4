/*
 * Places itself at a random point near the top of the field. After delay seconds it plays a sound
 * and hits every living creature once with a boosted weapon strike plus tap damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class RainOfArrowsAction : AbilityAction {
    /// <summary>
    /// Keeps Explode to a single run, because Update keeps counting time after the explosion.
    /// </summary>
    bool exploded;
    float timer;

    public float delay;
    public AudioData ExplodeSound;

    public override void Init()
    {
        // Random.value lies between 0 and 1, so each offset is between -1 and 1, which puts the
        // object at x -1 to 1 and y 5.5 to 7.5.
        float offsetX = UnityEngine.Random.value * 2f - 1f;
        float offsetY = UnityEngine.Random.value * 2f - 1f;
        this.transform.position = new Vector3(offsetX, 6.5f + offsetY, 0f);
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= delay && !exploded) {
            Explode();
        }
    }

    void Explode() {
        exploded = true;
        // Reads the creature manager's list of GameObjects rather than currentCreatures, and takes
        // the Creature component from each one.
        List<GameObject> creatureObjects = ApplicationManager.instance.gameManager.creatureManager.creatures;
        ApplicationManager.instance.audioManager.PlaySound(ExplodeSound);
        foreach (GameObject creatureObject in creatureObjects) {
            Creature target = creatureObject.GetComponent<Creature>();
            if (target.creatureData.Health > 0) {
                DamagingHit hit = character.characterData.GetWeaponStrike(false);
                // Scaling happens before tap damage is added, so tap damage is not boosted: 30
                // physical at level 5 with 4 tap damage gives 45 + 4 = 49.
                hit.damage[ElementType.Physical] *= 1f + 0.1f * character.characterData.abilityLevels[Ability.RainOfArrows];
                hit.damage[ElementType.Physical] += TapDmg;
                hit.creature = target;
                hit.character = character;
                hit.isCrit = character.characterData.GetIsCrit();
                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
            }
        }
    }
}
