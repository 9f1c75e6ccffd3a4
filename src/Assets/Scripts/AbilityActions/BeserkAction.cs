/*
 * Performs one scaled melee hit on the targeted creature and animates the character's sprite
 * toward it. Init runs DoAction once. If the creature still has health, DoAction picks a random
 * offset and tilt for the sprite, spawns a strike effect that may be mirrored, and sends a
 * physical weapon hit to the creature manager. Update then moves the sprite from just below the
 * creature toward that point plus the offset.
 */
using UnityEngine;

public class BeserkAction : AbilityAction
{
    Vector3 lastPosition;
    Vector3 offset;
    public GameObject StrikePrefab;
    float jumpTimer;

    void Update()
    {
        // Update keeps moving the sprite even after the creature dies, as long as the reference is
        // not null.
        if (creature != null)
        {
            jumpTimer += Time.deltaTime;
            {
                // Lerp clamps t at 1, so with the factor 4 the sprite reaches the offset point
                // after 0.25 s and then holds there.
                character.CharacterSpriteTransform.position = Vector3.Lerp(lastPosition, creature.transform.position + new Vector3(0, -1) + offset, jumpTimer * 4f);
            }
        }
    }

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            // Seeding with the frame count means two actions started on the same frame get the
            // same offset, tilt and flip.
            Random.InitState(Time.frameCount);
            jumpTimer = 0;
            lastPosition = creature.transform.position + new Vector3(0, -1);
            // Each axis gets a value between -0.5 and 0.5.
            offset = new Vector3((Random.value - 0.5f), (Random.value - 0.5f), 0);

            character.CharacterSpriteTransform.rotation = Quaternion.identity;
            // The tilt is reset first, so it stays within -45 to 45 degrees rather than adding to
            // an earlier tilt.
            character.CharacterSpriteTransform.Rotate(new Vector3(0, 0, Random.value * 90 - 45));

            GameObject strike = Instantiate(StrikePrefab, ApplicationManager.instance.gameManager.abilityManager.ProjectileParentTransform);
            strike.transform.position = creature.transform.position;
            if(Random.value > 0.5f)
            {
                strike.transform.localScale = new Vector3(-1, 1, 1);
            }

            DamagingHit dmgValue = character.characterData.GetWeaponStrike(false);
            // For example, at ability level 3 the physical damage is multiplied by 1.3. TapDmg is
            // added afterwards, so it is not scaled.
            dmgValue.damage[ElementType.Physical] *= (1 + 0.1f * character.characterData.abilityLevels[Ability.Beserk]);
            dmgValue.damage[ElementType.Physical] += TapDmg;
            dmgValue.creature = creature;
            dmgValue.character = character;
            dmgValue.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);
        }
    }
}
