using UnityEngine;

// A channelled spell: every tickRate seconds it spends the hero's mana and drops its payload on the creature,
// until the fight, the hero, the creature or the mana runs out. The first tick was paid by AbilityManager.UseAbility.
public class ChannelingAbility : MonoBehaviour
{
    public Character character;
    public Creature creature;
    public int manaCost;
    public GameObject payLoad;
    public float tickRate;

    float timer;
    /// <summary>
    /// The first pass skips the mana check and charge, because AbilityManager.UseAbility already
    /// paid for that tick.
    /// </summary>
    bool firstTick = true;

    void Update()
    {
        if (!ApplicationManager.instance.gameManager.playerManager.adventuring || character.characterData.Health <= 0 || character.resting ||
            creature == null || creature.creatureData.Health <= 0)
        {
            Stop();
            return;
        }

        // The timer starts at 0, so the first Update that gets past the checks above fires at
        // once.
        timer -= Time.deltaTime;
        if (timer > 0f)
        {
            return;
        }
        if (!firstTick)
        {
            // The channel ends instead of ticking when the hero cannot afford the reduced cost.
            if (character.characterData.Mana < character.ManaCostReduced(manaCost))
            {
                Stop();
                return;
            }
            character.RemoveMana(manaCost);
        }
        firstTick = false;
        timer = tickRate;

        if (payLoad != null)
        {
            GameObject payloadInstance = Instantiate(payLoad, ApplicationManager.instance.gameManager.abilityManager.AbilityPayloadParentTransform);
            payloadInstance.transform.localPosition = transform.localPosition;
            // The payload prefab must carry an AbilityAction, because the next lines use it
            // without a null check.
            AbilityAction action = payloadInstance.GetComponent<AbilityAction>();
            action.character = character;
            action.creature = creature;
            action.TapDmg = character.characterData.CurrentTapDamage;
            action.Init();
        }
    }

    void Stop()
    {
        PlaySfxrSound sound = GetComponent<PlaySfxrSound>();
        if (sound != null)
        {
            sound.Play();
        }
        Destroy(gameObject);
        // Destroy only takes effect after this frame, and disabling keeps Update from running
        // again in the meantime.
        enabled = false;
    }
}
