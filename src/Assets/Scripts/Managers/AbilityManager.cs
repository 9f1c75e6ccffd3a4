/*
 * Turns a character's selected ability into an in-scene effect, and builds the lookup tables that
 * effect creation relies on. Start indexes the inspector-filled ProjectileList and AbilityList
 * into per-weapon and per-ability dictionaries, so the Get helpers only work after it has run.
 * UseAbility checks and spends mana, then routes by cast type to one of four effects: a channeling
 * object, a flying projectile, a projectile placed on the target, or a melee payload. Projectiles
 * and channeling objects are instantiated from shared prefabs under ProjectileParentTransform and
 * filled from AbilityObjectData. Melee and god payloads go under AbilityPayloadParentTransform.
 */
using System.Collections.Generic;
using UnityEngine;

    public class AbilityManager : MonoBehaviour
    {
        public Transform AbilityPayloadParentTransform;
        public Transform ProjectileParentTransform;
        public GameObject projectilePrefab;
        public GameObject channelingPrefab;
        public List<AbilityObjectData> ProjectileList = new List<AbilityObjectData>();
        public List<AbilityData> AbilityList = new List<AbilityData>();
        /// <summary>
        /// Built in Start with one list per WeaponType value, so a lookup by any listed enum value
        /// finds a list. Each list holds the abilities whose weaponRequirement is that weapon.
        /// </summary>
        public Dictionary<WeaponType, List<Ability>> WeaponToAbilityListDict = new Dictionary<WeaponType, List<Ability>>();
        /// <summary>
        /// Maps weapon type to element to projectile data. Only the first ProjectileList entry for
        /// each weapon and element pair is kept, and entries with WeaponType.None are left out.
        /// </summary>
        public Dictionary<WeaponType, Dictionary<ElementType, AbilityObjectData>> weaponTypeProjectiles = new Dictionary<WeaponType, Dictionary<ElementType, AbilityObjectData>>();
        /// <summary>
        /// Maps each ability id to its data and is filled in Start. GetAbilityProjectile and
        /// GetChannelingAbility index it directly, so an ability missing from AbilityList throws
        /// KeyNotFoundException there.
        /// </summary>
        public Dictionary<Ability, AbilityData> abilityDict = new Dictionary<Ability, AbilityData>();
        public UpgradeAbilityButton upgradeAbilityButton;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            foreach (var pr in this.ProjectileList)
            {
                if(pr.weaponType != WeaponType.None)
                {
                    if(weaponTypeProjectiles.ContainsKey(pr.weaponType) == false)
                    {
                        weaponTypeProjectiles.Add(pr.weaponType, new Dictionary<ElementType, AbilityObjectData>());
                    }
                    // A later ProjectileList entry with the same weapon and element is skipped, so
                    // list order decides which data wins.
                    if(weaponTypeProjectiles[pr.weaponType].ContainsKey(pr.elementType) == false)
                    {
                        weaponTypeProjectiles[pr.weaponType].Add(pr.elementType, pr);
                    }
                }
            }
            // Keys are made by casting 0 to count-1, which matches the enum's members only while
            // their values run from zero without gaps. For example, four members give keys 0, 1, 2
            // and 3.
            int weaponTypeCount = System.Enum.GetValues(typeof(WeaponType)).GetLength(0);
            for (int i = 0; i < weaponTypeCount; i++)
            {
                WeaponToAbilityListDict.Add((WeaponType)i, new List<Ability>());
            }
            foreach (var data in this.AbilityList)
            {
                // Dictionary.Add throws ArgumentException if two AbilityList entries share the
                // same ability.
                this.abilityDict.Add(data.ability, data);
                // Abilities with no weapon requirement are reachable through abilityDict but
                // appear in no weapon list.
                if(data.weaponRequirement != WeaponType.None)
                {
                    WeaponToAbilityListDict[data.weaponRequirement].Add(data.ability);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Returns false with no side effects when characterIndex is past the end of the party, the
        /// character has no current ability, or its mana is below the reduced cost. Otherwise it
        /// takes mana, spawns the effect and returns true.
        /// </summary>
        public bool UseAbility(int characterIndex, Creature targetCreature)
        {
            List<Character> charList = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
            if (charList.Count > characterIndex)
            {
                AbilityData ability = charList[characterIndex].currentAbility;
                if (ability != null && charList[characterIndex].characterData.Mana >= charList[characterIndex].ManaCostReduced(ability.manaCost))
                {
                    charList[characterIndex].RemoveMana(ability.manaCost);
                    // Channel is chosen by cast type alone, while Projectile and Target also need
                    // an abilityObject. Any case that fails its check, such as a Projectile with
                    // no abilityObject, falls through to the melee branch.
                    if (ability.castType == CastType.Channel)
                    {
                        SpawnChannelingObject(charList[characterIndex], targetCreature, GetChannelingAbility(ability.ability), ability);
                    }
                    else if (ability.castType == CastType.Projectile && ability.abilityObject != null)
                    {
                        AimAndFireProjectile(charList[characterIndex], targetCreature, GetAbilityProjectile(ability.ability), ability.abilityObject);
                    }
                    else if (ability.castType == CastType.Target && ability.abilityObject != null)
                    {
                        FireOnTarget(charList[characterIndex], targetCreature, GetAbilityProjectile(ability.ability), ability.abilityObject);
                    }
                    else
                    {
                        DoMeleeAbility(charList[characterIndex], targetCreature, ability);
                    }
                    // Runs for every branch, including a melee ability whose payLoad is null and
                    // so spawned nothing.
                    charList[characterIndex].SetIsAbilityEnabled();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fires a god ability from the first party slot. With an abilityObject it launches a
        /// projectile toward the fixed point (0, 10) at speed 35. Otherwise it spawns the payload
        /// 10 units above the first creature formation slot, acting as the first character. A null
        /// ability does nothing.
        /// </summary>
        public void UseGodAbility(AbilityData ability)
        {
            if (ability != null)
            {
                if (ability.abilityObject != null)
                {
                    GameObject projectile = ApplicationManager.instance.gameManager.abilityManager.GetProjectile(ability.abilityObject);
                    Vector2 startPosition = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[0];
                    Vector2 endPosition = new Vector2(0, 10);
                    Projectile projectileComponent = projectile.GetComponent<Projectile>();
                    projectileComponent.payLoad = ability.abilityObject.payLoad;
                    projectile.transform.localPosition = new Vector3(startPosition.x, startPosition.y, 0);
                    // Normalizing the direction makes the speed 35 whatever the distance; for
                    // example, from (0, -10) the velocity is (0, 35).
                    projectile.GetComponent<Rigidbody2D>().velocity = (endPosition - startPosition).normalized * 35;
                    ApplicationManager.instance.audioManager.PlaySound(ability.abilityObject.shootAudioData);
                    if (ability.abilityObject.trailPrefab != null)
                    {
                        Instantiate(ability.abilityObject.trailPrefab, projectile.transform);
                    }
                }
                else
                {
                    var payload = Instantiate(ability.payLoad, ApplicationManager.instance.gameManager.abilityManager.AbilityPayloadParentTransform);
                    Vector2 targetPosition = ApplicationManager.instance.gameManager.creatureManager.creatureFormation[0] + new Vector2(0, 10);
                    AbilityAction abilityActionComponent = payload.GetComponent<AbilityAction>();
                    // The payload gets character 0 but no creature, so at least one party member
                    // must exist. Init runs after the character is set.
                    abilityActionComponent.character = ApplicationManager.instance.gameManager.playerManager.GetCharacters()[0];
                    abilityActionComponent.Init();
                    payload.transform.localPosition = new Vector2(targetPosition.x, targetPosition.y);
                    if (ability.useSound != null)
                    {
                        ApplicationManager.instance.audioManager.PlaySound(ability.useSound);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the ChannelingAbility on an object made by GetChannelingAbility with caster,
        /// target, mana cost, payload and tick rate, all taken from abilityData. A null object is
        /// ignored.
        /// </summary>
        public void SpawnChannelingObject(Character character, Creature creature, GameObject o, AbilityData abilityData)
        {
            if (o != null)
            {
                Vector2 startPosition = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex];
                Vector2 endPosition;
                if (ApplicationManager.instance.gameManager.creatureManager.creatures.Count > creature.creatureData.fightIndex)
                {
                    endPosition = ApplicationManager.instance.gameManager.creatureManager.creatures[creature.creatureData.fightIndex].
                    GetComponent<CharacterAnimator>().startPos + new Vector2(0, 10);
                }
                else
                {
                    endPosition = new Vector2(0, 10);
                }
                ChannelingAbility channelingComponent = o.GetComponent<ChannelingAbility>();
                channelingComponent.character = character;
                channelingComponent.creature = creature;
                channelingComponent.manaCost = abilityData.manaCost;
                // abilityData.abilityObject must be set here, since its payLoad is read.
                channelingComponent.payLoad = abilityData.abilityObject.payLoad;
                channelingComponent.tickRate = abilityData.channelInterval;
            }
        }

        /// <summary>
        /// Sends the projectile object from the caster's party slot toward a point 10 units above
        /// the target creature's start position. It arms the projectile with caster, target,
        /// payload and the caster's tap damage.
        /// </summary>
        public void AimAndFireProjectile(Character character, Creature creature, GameObject o, AbilityObjectData projectileData)
        {
            if (o != null)
            {
                Vector2 startPosition = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex];
                Vector2 endPosition;
                // If the target's fightIndex is not a valid index into the creatures list, the
                // fixed point (0, 10) is used instead.
                if (ApplicationManager.instance.gameManager.creatureManager.creatures.Count > creature.creatureData.fightIndex)
                {
                    endPosition = ApplicationManager.instance.gameManager.creatureManager.creatures[creature.creatureData.fightIndex].
                    GetComponent<CharacterAnimator>().startPos + new Vector2(0, 10);
                }
                else
                {
                    endPosition = new Vector2(0, 10);
                }
                Projectile projectileComponent = o.GetComponent<Projectile>();
                projectileComponent.character = character;
                projectileComponent.creature = creature;
                projectileComponent.payLoad = projectileData.payLoad;
                projectileComponent.tapDamage = character.characterData.CurrentTapDamage;
                // The speed check keeps the division below from dividing by zero. A zero speed
                // also leaves the velocity at zero.
                if (projectileData.projectileSpeed > 0)
                {
                    // Time to explode is the distance from the caster's sprite world position to
                    // the aim point, less 2, divided by twice the speed. For example, a distance
                    // of 22 at speed 5 gives (22 - 2) / 10 = 2.
                    projectileComponent.explodeAfter = (((Vector2)character.CharacterSpriteTransform.transform.position - endPosition).magnitude - 2) / (projectileData.projectileSpeed * 2);
                }
                else
                {
                    projectileComponent.explodeAfter = 0;
                }
                projectileComponent.abilityObjectData = projectileData;
                o.transform.localPosition = new Vector3(startPosition.x, startPosition.y, 0);
                // The velocity follows the normalized start-to-end direction, so its length equals
                // projectileSpeed.
                o.GetComponent<Rigidbody2D>().velocity = (endPosition - startPosition).normalized * projectileData.projectileSpeed;
                ApplicationManager.instance.audioManager.PlaySound(projectileData.shootAudioData);
                if (projectileData.trailPrefab != null)
                {
                    Instantiate(projectileData.trailPrefab, o.transform);
                }
            }
        }

        /// <summary>
        /// Places the projectile directly at the aim point above the target instead of moving it:
        /// no velocity is set and explodeAfter is 0.
        /// </summary>
        public void FireOnTarget(Character character, Creature creature, GameObject o, AbilityObjectData projectileData)
        {
            if (o != null)
            {
                Vector2 endPosition;
                if (ApplicationManager.instance.gameManager.creatureManager.creatures.Count > creature.creatureData.fightIndex)
                {
                    endPosition = ApplicationManager.instance.gameManager.creatureManager.creatures[creature.creatureData.fightIndex].
                    GetComponent<CharacterAnimator>().startPos + new Vector2(0, 10);
                }
                else
                {
                    endPosition = new Vector2(0, 10);
                }
                Projectile projectileComponent = o.GetComponent<Projectile>();
                projectileComponent.character = character;
                projectileComponent.creature = creature;
                projectileComponent.payLoad = projectileData.payLoad;
                projectileComponent.tapDamage = character.characterData.CurrentTapDamage;
                projectileComponent.explodeAfter = 0;
                projectileComponent.abilityObjectData = projectileData;
                o.transform.localPosition = new Vector3(endPosition.x, endPosition.y, 0);
                ApplicationManager.instance.audioManager.PlaySound(projectileData.shootAudioData);
                if (projectileData.trailPrefab != null)
                {
                    Instantiate(projectileData.trailPrefab, o.transform);
                }
            }
        }

        /// <summary>
        /// Spawns the melee payload at the caster's own party slot, not at the target. Does nothing
        /// when abilityData.payLoad is null.
        /// </summary>
        public void DoMeleeAbility(Character character, Creature creature, AbilityData abilityData)
        {
            if (abilityData.payLoad != null)
            {
                GameObject payload = Instantiate(abilityData.payLoad, ApplicationManager.instance.gameManager.abilityManager.AbilityPayloadParentTransform);
                Vector2 targetPosition = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[character.characterData.fightIndex];
                AbilityAction abilityActionComponent = payload.GetComponent<AbilityAction>();
                abilityActionComponent.character = character;
                abilityActionComponent.creature = creature;
                abilityActionComponent.TapDmg = character.characterData.CurrentTapDamage;
                // Init runs after character, creature and TapDmg are assigned, so those values are
                // in place when it executes.
                abilityActionComponent.Init();
                payload.transform.localPosition = new Vector2(targetPosition.x, targetPosition.y);
                if (abilityData.useSound != null)
                {
                    ApplicationManager.instance.audioManager.PlaySound(abilityData.useSound);
                }
            }
        }

        public GameObject GetAbilityProjectile(Ability ability)
        {
            // Both ability lookups throw KeyNotFoundException for abilities not in AbilityList, so
            // they depend on Start having run.
            AbilityData data = this.abilityDict[ability];
            return GetProjectile(data.abilityObject);
        }

        public GameObject GetChannelingAbility(Ability ability)
        {
            AbilityData data = this.abilityDict[ability];
            return GetChannelingObject(data.abilityObject);
        }

        /// <summary>
        /// Returns null for an unknown weapon type. For a known one it instantiates a projectile
        /// from the data chosen by GetWeaponTypeAbilityObjectData.
        /// </summary>
        public GameObject GetWeaponTypeProjectile(WeaponType type, ElementType element)
        {
            if (weaponTypeProjectiles.ContainsKey(type))
            {
                return GetProjectile(GetWeaponTypeAbilityObjectData(type, element));
            }
            return null;
        }

        /// <summary>
        /// Falls back to Physical when the weapon has no entry for the requested element; if
        /// Physical is missing too, the indexer throws KeyNotFoundException. Returns null for a
        /// weapon type with no projectiles.
        /// </summary>
        public AbilityObjectData GetWeaponTypeAbilityObjectData(WeaponType type, ElementType element)
        {
            if (weaponTypeProjectiles.ContainsKey(type))
            {
                if (!weaponTypeProjectiles[type].ContainsKey(element))
                {
                    element = ElementType.Physical;
                }
                return weaponTypeProjectiles[type][element];
            }
            return null;
        }

        /// <summary>
        /// Instantiates projectilePrefab and copies sprite, movement settings and destroy sound
        /// from p. The prefab must have a SpriteRenderer and a CharacterAnimator on its first child
        /// and a PlaySfxrSound on its root.
        /// </summary>
        public GameObject GetProjectile(AbilityObjectData p)
        {
            GameObject o = Instantiate(this.projectilePrefab, ProjectileParentTransform);
            GameObject sprite = o.transform.GetChild(0).gameObject;
            sprite.GetComponent<SpriteRenderer>().sprite = p.sprite;
            CharacterAnimator charAnim = sprite.GetComponent<CharacterAnimator>();
            charAnim.xMovement = p.moveData.xMovement;
            charAnim.yMovement = p.moveData.yMovement;
            charAnim.xMultiplier = p.moveData.xMultiplier;
            charAnim.yMultiplier = p.moveData.yMultiplier;
            PlaySfxrSound sound = o.GetComponent<PlaySfxrSound>();
            sound.sound = p.destroyAudioData;
            return o;
        }

        /// <summary>
        /// Same setup as GetProjectile but from channelingPrefab, without the movement settings.
        /// </summary>
        public GameObject GetChannelingObject(AbilityObjectData p)
        {
            GameObject o = Instantiate(this.channelingPrefab, ProjectileParentTransform);
            GameObject sprite = o.transform.GetChild(0).gameObject;
            sprite.GetComponent<SpriteRenderer>().sprite = p.sprite;
            PlaySfxrSound sound = o.GetComponent<PlaySfxrSound>();
            sound.sound = p.destroyAudioData;
            return o;
        }
    }
