/*
 * Turns screen taps into healing, mana and tap damage for the party while the player is
 * adventuring. Update opens a tap window every tapPeriod seconds and Tap uses it up, so taps that
 * come faster than the period are dropped; with the AUTO tap type, Update calls Tap itself.
 * SetTapType runs when the LoadedPurchases event fires and picks the tap type and the repeat count
 * tapBonus from owned purchases. Each repeat uses the current god hand ability. For every
 * character that isn't resting, it adds health or mana while below the total and adds tap damage
 * while not walking, each with a pooled particle that flies to the character's party slot.
 */
using UnityEngine;

public class TapManager : MonoBehaviour
{
    public Transform effectParent;

    public GameObject healthParticlePrefab;
    public GameObject manaParticlePrefab;
    public GameObject damageParticlePrefab;

    private float timer;
    /// <summary>
    /// Set true by Update each period and cleared only by a successful Tap, so one pending tap
    /// carries over until it is used.
    /// </summary>
    private bool canTap;

    public float tapPeriod = 0.2f;
    /// <summary>
    /// Used as a float loop bound: a value of 2 runs i = 0 and 1 (two repeats), and a value of 1.5
    /// would also run two repeats.
    /// </summary>
    public float tapBonus = 1;

    public int healthPerTap = 1;
    public int manaPerTap = 1;
    public int damagePerTap = 1;
    
    public AudioData TapSound;
    public AudioData HoldSound;
    
    /// <summary>
    /// Stays at its default value until SetTapType runs on LoadedPurchases.
    /// </summary>
    private TapType tapType;

    // Start is called before the first frame update
    void Start()
    {
        // Tap type and bonus depend on owned purchases, so they can only be set once those have
        // loaded.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, SetTapType);
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The comparison is strict, so with 0.2 the timer must pass 0.2; it is then set to zero,
        // not reduced, so any time beyond the period is lost.
        if (timer > tapPeriod)
        {
            canTap = true;
            timer = 0;
            // Auto taps go through the same guards in Tap, so they stop when the player is not
            // adventuring.
            if (tapType == TapType.AUTO)
            {
                Tap();
            }
        }
    }

    /// <summary>
    /// Checks run in order, so owning turbo sets tapBonus to 3 even when swipe is also owned.
    /// </summary>
    public void SetTapType()
    {
        tapType = TapType.CLICK;
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_auto))
        {
            tapType = TapType.AUTO;
        }
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_swipe))
        {
            tapBonus = 2;
        }
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.hand_turbo))
        {
            tapBonus = 3;
        }
    }

    public void Tap()
    {
        // When not adventuring or no window is open, nothing happens: no event, no gains and no
        // sound.
        if (!ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            return;
        }

        if (!canTap)
        {
            return;
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ScreenTap, null);

        var characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        int manaDisplay = 0;
        int healthDisplay = 0;
        int damageDisplay = 0;

        // Each repeat uses the god ability once and applies every gain again, so a tapBonus of 3
        // means three abilities and up to three of each gain per character.
        for (int i = 0; i < tapBonus; i++)
        {
            manaDisplay += manaPerTap;
            healthDisplay += healthPerTap;
            damageDisplay += damagePerTap;

            ApplicationManager.instance.gameManager.abilityManager.UseGodAbility(ApplicationManager.instance.gameManager.playerManager.currentGodHand);
            foreach (var item in characters)
            {
                if (!item.resting)
                {
                    // Checked again on each repeat, so a character that reaches its total in an
                    // earlier repeat gets no more particles or gain from later ones.
                    if (item.characterData.Health < item.characterData.TotalHealth)
                    {
                        SpawnParticle(healthParticlePrefab, item);
                        // The gain is the shared healthPerTap plus the character's own
                        // HealthPerTap, for example 1 + 2 = 3 per repeat.
                        item.AddHealth(healthPerTap + item.characterData.HealthPerTap);
                    }
                    if (item.characterData.Mana < item.characterData.TotalMana)
                    {
                        SpawnParticle(manaParticlePrefab, item);
                        item.AddMana(manaPerTap + item.characterData.ManaPerTap);
                    }
                    // Tap damage builds only while the party is stopped. Only the character's own
                    // DamagePerTap is added here.
                    if (!ApplicationManager.instance.gameManager.locationManager.IsWalking)
                    {
                        SpawnParticle(damageParticlePrefab, item);
                        item.characterData.CurrentTapDamage += item.characterData.DamagePerTap;
                    }
                }
            }
        }

        // Plays once per Tap whatever the tapBonus, and only for click taps, so auto taps are
        // silent.
        if (tapType == TapType.CLICK)
        {
            ApplicationManager.instance.audioManager.PlaySound(TapSound);
        }

        // Closes the window until Update opens it again.
        canTap = false;
    }

    void SpawnParticle(GameObject particle, Character character)
    {
        GameObject particleObject = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(particle);
        particleObject.transform.SetParent(effectParent);

        Vector3 pos = new Vector3();
        // The world point under the pointer is doubled and then assigned as a localPosition under
        // effectParent, not as a world position.
        pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * 2;

        // Random.value lies in [0, 1], so each axis is shifted by between -0.5 and 0.5.
        pos += new Vector3(Random.value - 0.5f, Random.value - 0.5f);

        particleObject.transform.localPosition = pos;
        MoveToPosition move = particleObject.GetComponent<MoveToPosition>();
        move.pooled = true;
        // The target is the character's party slot, taken by fightIndex, moved 5 units down.
        move.SetTargetLocation(ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex] + new Vector2(0, -5));
    }
}
