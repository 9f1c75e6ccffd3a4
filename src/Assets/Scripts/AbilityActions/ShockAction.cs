/*
 * Shoots one lightning bolt from the character to a single creature. Init drops the object if
 * there is no creature, then SetChainLocations records the character's party point and one target
 * point. The target is the passed creature when its fightIndex is a valid slot in
 * currentCreatures. Otherwise it is the first living creature among slots 1 to 4. After one delay,
 * Update draws the bolt with CreateBolt, Explode deals electric damage, and chainCount moves past
 * the last target, which ends the action.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShockAction : AbilityAction
{
    private List<Vector2> chainLocations = new List<Vector2>();
    private List<Creature> chainTargets = new List<Creature>();
    private int chainCount = 0;
    public GameObject BoltPrefab;
    private float timer;
    /// <summary>
    /// This is the time in seconds before the bolt fires. The timer starts at 0, so the first leg
    /// waits one full delay.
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
    }

    private void CreateBolt()
    {
        GameObject bolt = Instantiate(BoltPrefab, transform);
        // dir points from the target back to the start point. The bolt is rotated along the leg
        // using this angle plus 90 degrees.
        Vector3 dir = chainLocations[chainCount] - chainLocations[chainCount + 1];
        dir = dir.normalized;
        bolt.transform.position = new Vector2(chainLocations[chainCount].x * 0.5f, chainLocations[chainCount].y * 0.5f - 1);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // The bolt's height is stretched to 0.4 × the leg length. For example, a 10-unit leg
        // multiplies its y scale by 4.
        float boltScale = (chainLocations[chainCount] - chainLocations[chainCount + 1]).magnitude * 0.4f;
        bolt.transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        bolt.transform.localScale = new Vector3(bolt.transform.localScale.x, bolt.transform.localScale.y * boltScale, bolt.transform.localScale.z);
    }

    void Update()
    {
        // Once chainCount passes the last target, Update does nothing, so the bolt and damage
        // happen only once.
        if (chainCount > chainTargets.Count - 1)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= delay)
        {
            CreateBolt();
            Explode();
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
        // When fightIndex is out of range, firstTargetIndex stays 0, so the scan below skips slot
        // 0 and takes the next living creature.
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
                // A target without a CharacterAnimator has no start position, so the action is
                // dropped.
                Destroy(gameObject);
                return;
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (i > creatures.Count - 1)
            {
                break;
            }

            // The scan stops as soon as one target is listed, so the first-target branch above
            // always wins when it ran.
            if(chainTargets.Count >= 1)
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

    private void Explode()
    {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        Random.InitState(Time.frameCount);

        int hits = 0;
        int maxHits = 1;

        {

            Creature creature = chainTargets[chainCount];
            // A target that died during the delay takes no damage, but the sound below still
            // plays.
            if (creature.creatureData.Health > 0 && hits < maxHits)
            {
                hits++;
                Dictionary<ElementType, float> dmgValue = new Dictionary<ElementType, float>();
                // The damage is full electric ability damage × (1 + 0.1 × level), with TapDmg
                // added after scaling.
                dmgValue.Add(ElementType.Electric, character.characterData.ElementalAbilityDamage(ElementType.Electric) * (1 + 0.1f * character.characterData.abilityLevels[Ability.Shock]));

                DamagingHit damagingHit = new DamagingHit(dmgValue);
                damagingHit.damage[ElementType.Electric] += TapDmg;
                damagingHit.creature = creature;
                damagingHit.character = character;
                damagingHit.isCrit = character.characterData.GetIsCrit();

                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(damagingHit);
            }
        }


        ApplicationManager.instance.audioManager.PlaySound(sound);

    }
}
