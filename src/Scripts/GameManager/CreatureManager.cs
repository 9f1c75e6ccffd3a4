/*
 * Builds each fight's group of creatures for the current location, places them in a fixed
 * five-slot formation under CreatureParent, and applies player hits to them. SpawnCreatures drives
 * the flow: GetCreatures fills currentCreatureData from a randomly chosen spawn template,
 * ClearCreatures destroys the previous GameObjects, and one prefab instance is made per data
 * entry. CreatureTakeHit and CreatureAttack find objects by index into creatures, so a creature's
 * fightIndex has to equal its spawn order. Start must run before any spawning, since it fills the
 * formation and attack-offset tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CreatureManager : MonoBehaviour
{
    public GameObject CreaturePrefab;
    public GameObject BloodPrefab;
    public GameObject StrikePrefab;
    public Transform CreatureParent;
    public CreatureInfoPanel creatureInfoPanel;
    public List<GameObject> creatures = new List<GameObject>();
    public List<Creature> currentCreatures = new List<Creature>();
    public List<CreatureData> currentCreatureData = new List<CreatureData>();
    /// <summary>
    /// Maps slot index 0 to 4 to a local position; read for placement, loot drops and reward
    /// pop-ups.
    /// </summary>
    public Dictionary<int, Vector2> creatureFormation = new Dictionary<int, Vector2>();

	/// <summary>
	/// Per attacking slot, the horizontal distance to each target slot, used by CreatureAttack.
	/// </summary>
	private Dictionary<int, float[]> xMultiplierMap = new Dictionary<int, float[]>();

    public ConversationData banditConversationData;
    public bool shownBanditConversation = false;

	void Awake()
	{

    }

	// Start is called before the first frame update
	void Start()
    {
        float xMulti = 1.5f;

        // Slot 0 is centred, slots 1 and 2 sit one unit higher at plus or minus 1.5, and slots 3
        // and 4 flank on the base row at plus or minus 3.
        creatureFormation.Add(0, new Vector2(0, 0));
        creatureFormation.Add(1, new Vector2(xMulti * 1, 1));
        creatureFormation.Add(2, new Vector2(-xMulti * 1, 1));
        creatureFormation.Add(3, new Vector2(xMulti * 2, 0));
        creatureFormation.Add(4, new Vector2(-xMulti * 2, 0));

        // Each row is target x minus attacker x from the formation above; for example attacker 1
        // (x 1.5) against target 4 (x -3) gives -4.5, the entry at row 1, column 4.
        this.xMultiplierMap.Add(0, new float[] { 0, 1.5f, -1.5f, 3, -3 });
        this.xMultiplierMap.Add(1, new float[] { -1.5f, 0, -3, 1.5f, -4.5f });
        this.xMultiplierMap.Add(2, new float[] { 1.5f, 3, 0, 4.5f, -1.5f });
        this.xMultiplierMap.Add(3, new float[] { -3, -1.5f, -4.5f, 0, -6 });
        this.xMultiplierMap.Add(4, new float[] { 3, 4.5f, 1.5f, 6, 0 });
    }

	private void GetCreatures ()
    {

        //seed the random operator
        UnityEngine.Random.InitState(Time.frameCount);
        List<CreatureSpawnData> validCreatureSpawnData = new List<CreatureSpawnData>();
        bool isBoss = false;

        LocationState locState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;

        // The boss fight is the last encounter of the run: with encountersToFinish 5 it triggers
        // when currentEncounters is 4. Only castles switch to the boss list; elsewhere the regular
        // pool is used, but its creatures are still flagged as boss.
        if (locState.farmingState.currentEncounters == locState.farmingState.encountersToFinish - 1)
        {
            isBoss = true;

            if(locState.locationData.baseLocationData.type == LocationType.Castle)
            {
                validCreatureSpawnData = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationBoss();
            }
            else
            {
                validCreatureSpawnData = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationCreatures();
            }
        }
        else
        {
            validCreatureSpawnData = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationCreatures();
        }

        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // be picked; an empty list fails here.
        CreatureSpawnData template = validCreatureSpawnData[UnityEngine.Random.Range(0, validCreatureSpawnData.Count)];

        // A new instance of the template's concrete type is created and filled by init, so the
        // flags set below land on this instance rather than on the template.
        CreatureSpawnData _creatureSpawnData = (CreatureSpawnData)ScriptableObject.CreateInstance(template.GetType());

        _creatureSpawnData.isBoss = isBoss;
        _creatureSpawnData.isFort = ApplicationManager.instance.gameManager.locationManager.isFort(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex);
        _creatureSpawnData.isCastle = ApplicationManager.instance.gameManager.locationManager.isCastle(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex);

		_creatureSpawnData.init(template);

		//pass the creature data
		currentCreatureData = _creatureSpawnData.creatures;
	}

	/// <summary>
	/// Points the attack animation toward the target by setting the horizontal offset from
	/// xMultiplierMap; both indices must be 0 to 4.
	/// </summary>
	public void CreatureAttack(int creatureIndex, int targetIndex, float attackTime)
    {
        CharacterAnimator anim = creatures[creatureIndex].GetComponent<CharacterAnimator>();
        anim.xMultiplier = xMultiplierMap[creatureIndex][targetIndex];
        anim.BeginAnimation(attackTime);
	}

	public void CreatureTakeHit(DamagingHit hit)
    {
        // Ignores hits on a creature whose fightIndex has no spawned GameObject, such as after
        // ClearCreatures has emptied the list.
        if(creatures.Count <= hit.creature.creatureData.fightIndex)
        {
            return;
        }

        ApplicationManager.instance.gameManager.uiManager.ShakeScreen();

        // Damage is computed once and reused for health loss, life steal and the damage number, so
        // all three agree.
        int totalDamage = hit.TotalDamage(true);
        hit.creature.creatureData.Health -= totalDamage;

        if(hit.character != null)
        {
            // Life steal heals by HealthSteal times the damage dealt, then caps at TotalHealth;
            // HealthSteal 2 with 10 damage adds 20 before the cap.
            hit.character.characterData.Health += hit.character.characterData.HealthSteal * totalDamage;
            if(hit.character.characterData.Health > hit.character.characterData.TotalHealth)
            {
                hit.character.characterData.Health = hit.character.characterData.TotalHealth;
            }
        }

        GameObject blood = Instantiate(BloodPrefab);
        GameObject strike = Instantiate(StrikePrefab);

        // Passing false keeps the effects at their prefab local position relative to the hit
        // creature.
        blood.transform.SetParent(creatures[hit.creature.creatureData.fightIndex].transform, false);
        strike.transform.SetParent(creatures[hit.creature.creatureData.fightIndex].transform, false);

        blood.GetComponent<SpriteRenderer>().sprite = hit.creature.creatureData.BloodSprite;

        if (!hit.creature.creatureData.isAttacking)
        {
			creatures[hit.creature.creatureData.fightIndex].GetComponent<Wiggle>().BeginAnimation(0.1f, false);
		}

        // On death the GameObject stays in creatures, so the indices of the other creatures do not
        // shift; only its sprite and first child are hidden, and the blood splat stays because its
        // decay timer is turned off.
        if (hit.creature.creatureData.Health <= 0)
        {
            blood.GetComponent<TimedLife>().enabled = false; //disable decay
            creatures[hit.creature.creatureData.fightIndex].GetComponent<SpriteRenderer>().enabled = false; //remove sprites
            creatures[hit.creature.creatureData.fightIndex].transform.GetChild(0).gameObject.SetActive(false);

            GameObject creatureClone = CreatureParent.GetChild(hit.creature.creatureData.fightIndex).gameObject;

            //update the listeners
			ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.KilledCreature, hit.creature.creatureData.Name);

			// Food equal to the creature's Experience is granted and shown 5 units above its
			// formation slot.
			ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, hit.creature.creatureData.Experience, true, 
                ApplicationManager.instance.gameManager.creatureManager.creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5));

            if (hit.creature.creatureData.isBoss)
            {
                // Boss loot is 5 gold and 5 item drops at forts and castles, otherwise 2 of each,
                // plus one random item either way.
                if (ApplicationManager.instance.gameManager.locationManager.isFort(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex) ||
                ApplicationManager.instance.gameManager.locationManager.isCastle(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex))
                {
                    ApplicationManager.instance.gameManager.tapObjectManager.QueueSpecificLoot(
                    ApplicationManager.instance.gameManager.tapObjectManager.goldTapObjectData,
                    creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5), 5);

                    ApplicationManager.instance.gameManager.tapObjectManager.QueueSpecificLoot(
                    ApplicationManager.instance.gameManager.tapObjectManager.itemTapObjectData,
                    creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5), 5);
                }
                else
                {
                    ApplicationManager.instance.gameManager.tapObjectManager.QueueSpecificLoot(
                    ApplicationManager.instance.gameManager.tapObjectManager.goldTapObjectData,
                    creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5), 2);

                    ApplicationManager.instance.gameManager.tapObjectManager.QueueSpecificLoot(
                    ApplicationManager.instance.gameManager.tapObjectManager.itemTapObjectData,
                    creatureFormation[hit.creature.creatureData.fightIndex] + new Vector2(0, 5), 2);
                }

                ApplicationManager.instance.gameManager.itemManager.GetRandomItem();
            }
        }

        //spawn damage number
        ApplicationManager.instance.gameManager.uiManager.SpawnDamageNumber(hit, totalDamage, true);
	}

	/// <summary>
	/// The loop index doubles as the formation slot, so more than five entries throw on the
	/// creatureFormation lookup, and an empty list throws at the info panel step.
	/// </summary>
	public void SpawnCreatures()
    {
        GetCreatures();

        List<Creature> newCreatures = new List<Creature>();
        ClearCreatures();

        float xMulti = 1.5f;
        for (int i = 0; i < currentCreatureData.Count; i++)
        {
            GameObject c = Instantiate(CreaturePrefab);

            c.transform.Find("HealthPanel").GetComponent<HealthBar>().cdata = currentCreatureData[i];

            c.transform.SetParent(CreatureParent);
            creatures.Add(c);

            c.GetComponent<SpriteRenderer>().sprite = currentCreatureData[i].Sprite;
            c.GetComponent<CharacterAnimator>().SetPosition(creatureFormation[i]);
            c.GetComponent<Wiggle>().SetPosition(creatureFormation[i]);

            Creature creature = c.GetComponent<Creature>();
            newCreatures.Add(creature);
            creature.SetCreatureData(currentCreatureData[i]);

            if (currentCreatureData[i].isBoss)
            {
                c.transform.localScale = new Vector2(2, 2);
            }
            else
            {
                c.transform.localScale = new Vector2(1, 1);
            }

            xMulti = -xMulti;
        }

        creatureInfoPanel.SetCreatureData(currentCreatureData[0]);

        currentCreatures = newCreatures;
    }

	public void ClearCreatures()
    {
        // Walks backwards so RemoveAt never shifts an entry not yet visited; Destroy takes effect
        // at the end of the frame, while the list entries go at once.
        for(int i = creatures.Count - 1; i >= 0; i--)
        {
            Destroy(creatures[i]);
            creatures.RemoveAt(i);
        }

        creatures.Clear();
    }

    public void ShowCreatureInfo()
    {
        creatureInfoPanel.gameObject.SetActive(true);
        // Reads the first creature, so SpawnCreatures must have run at least once.
        creatureInfoPanel.SetCreatureData(currentCreatures[0].creatureData);
    }
}
