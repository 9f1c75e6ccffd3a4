/*
 * Throws a shield that bounces from the character through up to three enemies. Init first drops
 * the object if there is no creature, then SetChainLocations builds two parallel lists.
 * chainLocations holds the start point and each target's point, and chainTargets holds the
 * creatures. Every delay seconds, Update runs one leg. CreateShield launches a moving shield from
 * point chainCount toward point chainCount + 1, Trigger hits chainTargets[chainCount], and then
 * chainCount advances. Because chainLocations always holds one more entry than chainTargets, point
 * chainCount + 1 is the location of the creature being hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BouncingShieldAction : AbilityAction
{
    public GameObject ShieldPrefab;
    private List<Vector2> chainLocations = new List<Vector2>();
    private List<Creature> chainTargets = new List<Creature>();
    private int chainCount = 0;
    private float timer;
    /// <summary>
    /// This is the time in seconds between legs of the bounce.
    /// </summary>
    public float delay = 0.18f;
    public AudioData sound;

    public override void Init()
    {
        if (creature == null)
        {
            Destroy(gameObject);
            return;
        }

        SetChainLocations();
        // Starting the timer above the delay makes the first Update throw the first shield at once
        // instead of waiting one delay.
        timer = delay + 1;
    }

    private void CreateShield()
    {
        GameObject shield = Instantiate(ShieldPrefab, transform);
        // dir points from the next point back to the current one, so the velocity below uses -dir
        // to send the shield toward the next target.
        Vector3 dir = chainLocations[chainCount] - chainLocations[chainCount + 1];
        dir = dir.normalized;
        shield.transform.position = new Vector2(chainLocations[chainCount].x * 0.5f, chainLocations[chainCount].y * 0.5f - 1);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        float shieldScale = (chainLocations[chainCount] - chainLocations[chainCount + 1]).magnitude * 0.4f;
        shield.transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

        shield.GetComponent<Rigidbody2D>().velocity = -dir * abilityObjectData.projectileSpeed;
        // Lifetime shrinks as speed grows. For example, at projectileSpeed 3 the shield lives 4.5
        // / 12 = 0.375 s.
        shield.GetComponent<TimedLife>().lifeTime = 4.5f / (abilityObjectData.projectileSpeed * 4f);

        GameObject shieldSprite = shield.transform.GetChild(0).gameObject;
        shieldSprite.transform.localPosition = new Vector2(shieldSprite.transform.localPosition.x - 0.3f, shieldSprite.transform.localPosition.y + 0.2f);
        // The visible sprite comes from the ability's data, so one prefab serves every shield
        // look.
        shieldSprite.GetComponent<SpriteRenderer>().sprite = abilityObjectData.sprite;

        if(abilityObjectData.trailPrefab != null)
        {
            GameObject trailFX = Instantiate(abilityObjectData.trailPrefab, shield.transform);
        }
    }

    void Update()
    {
        // The chain ends once chainCount reaches the number of targets. An empty target list means
        // nothing is ever thrown.
        if (chainCount > chainTargets.Count - 1)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer >= delay)
        {
            CreateShield();
            Trigger();
            timer = 0;

            chainCount++;
        }
    }

    private void SetChainLocations()
    {
        int index = creature.creatureData.fightIndex;
        int chainTargetCount = 0;
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

        // The start point is the character's party slot moved 2.5 units down. It has no matching
        // target, which keeps chainLocations one entry ahead of chainTargets.
        chainLocations.Add(ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex] + new Vector2(0, -2.5f));

        int firstTargetIndex = 0;
        // The targeted creature leads the chain only when its fightIndex is a valid slot in
        // currentCreatures. Otherwise firstTargetIndex stays 0, so slot 0 is skipped and the chain
        // starts at the next living creature.
        if (creatures.Count > creature.creatureData.fightIndex)
        {
            firstTargetIndex = creature.creatureData.fightIndex;
            CharacterAnimator anim = creature.GetComponent<CharacterAnimator>();

            if (anim != null)
            {
                chainLocations.Add(anim.startPos + new Vector2(0, 5f - transform.position.y));
                chainTargets.Add(creature);
                chainTargetCount++;
            }
            else
            {
                // A first target without a CharacterAnimator has no start position, so the whole
                // action is dropped before any leg runs.
                Destroy(gameObject);
                return;
            }
        }

        // The scan covers at most the first five slots, skipping the first target's slot and dead
        // creatures, and stops at three targets. For example, targeting slot 2 with slots 0, 1 and
        // 3 alive gives targets 2, 0 and 1.
        for (int i = 0; i < 5; i++)
        {
            if (i > creatures.Count - 1)
            {
                break;
            }

            if (chainTargets.Count >= 3)
            {
                break;
            }

            if (i == firstTargetIndex)
            {
                continue;
            }

            if (creatures[i].creatureData.Health <= 0)
            {
                continue;
            }

            chainLocations.Add(creatures[i].GetComponent<CharacterAnimator>().startPos + new Vector2(0, 5f - transform.position.y));
            chainTargets.Add(creatures[i]);
        }
    }

    private void Trigger()
    {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        Random.InitState(Time.frameCount);

        int hits = 0;
        int maxHits = 3;

        {
            Creature creature = chainTargets[chainCount];
            // The target may have died since the chain was built. In that case this leg deals no
            // damage, but the sound still plays.
            if (creature.creatureData.Health > 0 && hits < maxHits)
            {
                hits++;
                DamagingHit dmgValue = character.characterData.GetWeaponStrike(false);
                // Each bounce deals a full weapon strike times (1 + 0.1 × level), plus TapDmg.
                dmgValue.damage[ElementType.Physical] *= (1 + 0.1f * character.characterData.abilityLevels[Ability.BouncingShield]);
                dmgValue.damage[ElementType.Physical] += TapDmg;
                dmgValue.creature = creature;
                dmgValue.character = character;
                dmgValue.isCrit = character.characterData.GetIsCrit();

                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);
            }
        }


        ApplicationManager.instance.audioManager.PlaySound(sound);

    }
}
