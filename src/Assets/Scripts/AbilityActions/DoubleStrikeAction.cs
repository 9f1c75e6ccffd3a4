/*
 * Strikes the targeted creature twice: once in Init and once in the first Update after the 0.2 s
 * delay, after which the object destroys itself. Each strike checks that the creature is alive. It
 * then sends a scaled physical hit, spawns a strike effect, plays a sound, and picks a new random
 * offset. Between strikes, Update slides the character's sprite from where it stood toward the
 * creature plus that offset.
 */
using UnityEngine;

public class DoubleStrikeAction : AbilityAction
{
    float timer;
    float delay = 0.2f;
    public GameObject StrikePrefab;
    Vector2 lastPosition;
    Vector3 offset;
    public AudioData strikeSound;

    public override void Init()
    {
        // The sprite's position is captured before the first strike, so the slide starts from
        // where the character actually stood.
        lastPosition = character.CharacterSpriteTransform.position;
        DoAction();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= delay)
        {
            DoAction();
            // Destroy takes effect after this frame, so the sprite move below still runs once
            // more.
            Destroy(gameObject);
        }
        if (creature != null)
        {
            // With t = timer × 4, the sprite is 80% of the way to the target when the second
            // strike fires at 0.2 s.
            character.CharacterSpriteTransform.position = Vector3.Lerp(lastPosition, creature.transform.position + new Vector3(0, -1) + offset, timer * 4f);
        }
    }

    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            Random.InitState(Time.frameCount);
            DamagingHit dmgValue = character.characterData.GetWeaponStrike(false);
            dmgValue.damage[ElementType.Physical] *= (1 + 0.1f * character.characterData.abilityLevels[Ability.DoubleStrike]);
            dmgValue.damage[ElementType.Physical] += TapDmg;
            dmgValue.creature = creature;
            dmgValue.character = character;
            dmgValue.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(dmgValue);
            GameObject hit = Instantiate(StrikePrefab, ApplicationManager.instance.gameManager.abilityManager.ProjectileParentTransform);
            hit.transform.position = creature.transform.position;
            offset = new Vector3((Random.value - 0.5f), (Random.value - 0.5f), 0);
            ApplicationManager.instance.audioManager.PlaySound(strikeSound);
        }
    }
}
