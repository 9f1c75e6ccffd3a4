/*
 * Holds one player character's progression (level, talent, attribute, ability and cottage levels),
 * equipped items and active buffs, converts it to and from a CharacterSaveData of enum-indexed int
 * arrays, and derives combat stats from it. The get-prefixed properties compute each stat live
 * from attributes, talents, the rolled affix values of equippedItems and ActiveBuffs, and
 * CalculateStats caches them into the matching public fields. Several getters and GetWeaponStrike
 * read those cached fields (TotalHealth, Agility, Dexterity, Intelligence, Strength, Offense,
 * CritChance) instead of recomputing, so CalculateStats has to run after any change. Its
 * assignment order sets each field before the getters that read it. The level-changing methods and
 * AddStateModifier call CalculateStats themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class CharacterData
{
    /// <summary>
    /// Applied in getOffense as a (1 + 0.1) factor, so the unlocked ad reward raises physical
    /// offense by 10%.
    /// </summary>
    private const float AD_DAMAGE_INCREASE = .1f;
    public string characterId;
    public int Level;
    private string myCharName;
    public int experience;
    public int talentPoints;
    public int attributePoints;
    public CharacterClass characterClass;
    public Dictionary<ItemSlot, ItemData> equippedBySlot = new Dictionary<ItemSlot, ItemData>();
    public int rests;
    /// <summary>
    /// Every equipment getter iterates this list, so it must be non-null before CalculateStats
    /// runs; LoadSaveData replaces it with an empty list.
    /// </summary>
    public List<ItemData> equippedItems;
    public List<SaveLocationData> locationData;
    /// <summary>
    /// Talent, attribute and ability lookups in the getters use the indexer, so each enum value
    /// they read must already be a key; LoadSaveData fills every Talent and Ability key.
    /// </summary>
    public Dictionary<Talent, int> talents;
    public Dictionary<CharacterAttribute, int> attributes;
    public Dictionary<Ability, int> abilityLevels;
    public Dictionary<Ability, int> abilityExperience;
    public Dictionary<CottageCharacterIncrementor.CottageIncrementorType, int> cottageLevels;
    public string birthDate;
    public int currentLocation;

    //Character Save Data
    public int fightIndex;
    public Ability CurrentAbility;
    public int portraitIndex;
    public int gotFreeItem;
    public int cottageLocation;
    public int equippedAbilityIndex;

    public bool AutoCast = false;

    //Character Progression
    public float CurrentTapDamage;
    /// <summary>
    /// Exponent on (Level - 1) in getTotalHealth: at level 11 base health is 100 + 10^2 = 200.
    /// </summary>
    private int levelingScale = 2;
    public int TotalHealth;
    public int TotalMana;
    public int Strength;
    public int Endurance;
    public int Dexterity;
    public int Agility;
    public int Intelligence;
    public int Wisdom;
    public float Offense;
    public float Defense;
    public float ManaPerTap;
    public float ManaRegen;
    public float HealthPerTap;
    public float HealthRegen;
    public float HealthSteal;
    public float DamagePerTap;
    public float Speed;
    public float DodgeChance;
    public float BlockChance;
    public float CritChance;
    public float CritDamage;

    public List<CharacterModifier> stateModifiers = new List<CharacterModifier>();
    /// <summary>
    /// Values are fractional increases that callers combine as (1 + value); a stat with no entry
    /// counts as 0.
    /// </summary>
    public Dictionary<AffixStat, float> ActiveBuffs = new Dictionary<AffixStat, float>();
    public float Health = 100;
    public float Mana = 100;

    public CharacterData()
    {
    }

    /// <summary>
    /// Flattens each dictionary into an array indexed by the enum's ordinal, casting i back to the
    /// enum, so it relies on the enums being numbered 0..n-1 with no gaps.
    /// </summary>
    public CharacterSaveData GetSaveData()
    {
        CharacterSaveData data = new CharacterSaveData();
        data.characterId = characterId;
        data.characterName = characterName;
        data.level = Level;
        data.fightIndex = fightIndex;
        data.portraitIndex = portraitIndex;
        data.gotFreeItem = gotFreeItem;
        data.cottageLocation = cottageLocation;
        data.characterClass = (int)characterClass;
        data.equippedAbilityIndex = equippedAbilityIndex;

        // GetValues(...).GetLength(0) is the number of declared Talent members, which sets the
        // saved array length.
        int totTalents = Enum.GetValues(typeof(Talent)).GetLength(0);
        data.talentLevels = new int[totTalents];
        for (int i = 0; i < totTalents; i++)
        {
            // The indexer requires every Talent to be present in talents; LoadSaveData guarantees
            // this by padding with 0.
            data.talentLevels[i] = talents[(Talent)i];
        }

        int totAttributes = Enum.GetValues(typeof(CharacterAttribute)).GetLength(0);
        data.attributeLevels = new int[totAttributes];
        for (int i = 0; i < totAttributes; i++)
        {
            data.attributeLevels[i] = attributes[(CharacterAttribute)i];
        }

        int totAbilities = Enum.GetValues(typeof(Ability)).GetLength(0);
        data.abilityLevels = new int[totAbilities];
        for (int i = 0; i < totAbilities; i++)
        {
            data.abilityLevels[i] = abilityLevels[(Ability)i];
        }

        data.abilityExperience = new int[totAbilities];
        for (int i = 0; i < totAbilities; i++)
        {
            data.abilityExperience[i] = abilityExperience[(Ability)i];
        }

        // The cottage array length comes from the UpgradeType count, while the keys are
        // CottageIncrementorType values cast from the same ordinal.
        int totUpgradeTypes = Enum.GetValues(typeof(UpgradeType)).GetLength(0);
        data.cottageLevels = new int[totUpgradeTypes];
        for (int i = 0; i < totUpgradeTypes; i++)
        {
            // Cottage levels that were never recorded are saved as 0 instead of failing the
            // lookup.
            if (cottageLevels.ContainsKey((CottageCharacterIncrementor.CottageIncrementorType)i))
            {
                data.cottageLevels[i] = cottageLevels[(CottageCharacterIncrementor.CottageIncrementorType)i];
            }
            else
            {
                data.cottageLevels[i] = 0;
            }
        }

        data.birthDate = birthDate;
        return data;
    }

    /// <summary>
    /// Rebuilds the dictionaries from the save arrays. Talents and abilities are padded with 0 for
    /// enum members beyond the saved array length, so saves written before new members were added
    /// still load. Attributes and cottage levels get only as many keys as the array holds.
    /// </summary>
    public void LoadSaveData(CharacterSaveData data)
    {
        characterId = data.characterId;
        Level = data.level;
        fightIndex = data.fightIndex;
        portraitIndex = data.portraitIndex;
        characterName = data.characterName;
        gotFreeItem = data.gotFreeItem;
        cottageLocation = data.cottageLocation;
        birthDate = data.birthDate;
        equippedAbilityIndex = data.equippedAbilityIndex;
        characterClass = (CharacterClass)data.characterClass;
        // Equipment is not part of CharacterSaveData here; the list starts empty and the caller
        // must refill it before stats are calculated.
        equippedItems = new List<ItemData>();

        talents = new Dictionary<Talent, int>();
        int totTalents = Enum.GetValues(typeof(Talent)).GetLength(0);
        for (int i = 0; i < totTalents; i++)
        {
            // A save with 3 talent entries and a 5-member enum yields talents 3 and 4 at level 0.
            talents[(Talent)i] = i < data.talentLevels.Length ? data.talentLevels[i] : 0;
        }

        attributes = new Dictionary<CharacterAttribute, int>();
        for (int i = 0; i < data.attributeLevels.Length; i++)
        {
            attributes[(CharacterAttribute)i] = data.attributeLevels[i];
        }

        abilityLevels = new Dictionary<Ability, int>();
        int totAbilities = Enum.GetValues(typeof(Ability)).GetLength(0);
        for (int i = 0; i < totAbilities; i++)
        {
            abilityLevels[(Ability)i] = i < data.abilityLevels.Length ? data.abilityLevels[i] : 0;
        }

        abilityExperience = new Dictionary<Ability, int>();
        for (int i = 0; i < totAbilities; i++)
        {
            abilityExperience[(Ability)i] = i < data.abilityExperience.Length ? data.abilityExperience[i] : 0;
        }

        cottageLevels = new Dictionary<CottageCharacterIncrementor.CottageIncrementorType, int>();
        for (int i = 0; i < data.cottageLevels.Length; i++)
        {
            if (data.cottageLevels.Length > i)
            {
                cottageLevels[(CottageCharacterIncrementor.CottageIncrementorType)i] = data.cottageLevels[i];
            }
            else
            {
                cottageLevels[(CottageCharacterIncrementor.CottageIncrementorType)i] = 0;
            }
        }
    }

    /// <summary>
    /// Caches each computed stat in its public field. TotalHealth, Agility and Dexterity are
    /// assigned before HealthPerTap, Speed and CritChance, because those getters read the cached
    /// fields.
    /// </summary>
    public void CalculateStats()
    {
        TotalHealth = getTotalHealth;
        TotalMana = getTotalMana;
        Strength = getStrength;
        Endurance = getEndurance;
        Wisdom = getWisdom;
        Intelligence = getIntelligence;
        Dexterity = getDexterity;
        Agility = getAgility;
        Offense = getOffense;
        Defense = getDefense;
        HealthPerTap = getHealthPerTap;
        ManaPerTap = getManaPerTap;
        DamagePerTap = getDamagePerTap;
        HealthSteal = getHealthSteal;
        Speed = getSpeed;
        BlockChance = getBlockChance;
        DodgeChance = getDodgeChance;
        CritChance = getCritChance;
        CritDamage = getCritDamage;
        // Unspent points are recomputed from Level and the spent totals, so they follow the level
        // without separate bookkeeping.
        attributePoints = getAttributePoints;
        talentPoints = getTalentPoints;
    }

    public string characterName
    {
        get
        {
            if (!string.IsNullOrEmpty(myCharName))
            {
                return myCharName;
            }
            // Falls back to a 1-based label from fightIndex when no name is set: fightIndex 0
            // gives "Character 1".
            return string.Format("Character {0}", (fightIndex + 1).ToString());
        }
        set
        {
            myCharName = value;
        }
    }

    public int getTalentPoints
    {
        get
        {
            // One talent point per full 10 levels, minus every level already spent: level 25 with
            // 1 point spent leaves 2 - 1 = 1. The result is negative if more was spent than
            // earned.
            int totalTalentPoints = Level / 10;
            foreach (Talent t in this.talents.Keys)
            {
                totalTalentPoints -= this.talents[t];
            }
            return totalTalentPoints;
        }
    }

    public int getAttributePoints
    {
        get
        {
            // 5 points at level 1 plus one per later level, minus the sum of all attribute levels:
            // level 10 with 8 spent leaves 14 - 8 = 6.
            int result = (Level - 1) + 5;
            foreach (CharacterAttribute a in this.attributes.Keys)
            {
                result -= this.attributes[a];
            }
            return result;
        }
    }

    public int MaxLevel
    {
        get
        {
            // Each Bed upgrade adds 15 levels of cap: Bed 0 gives 15, Bed 2 gives 45. The Bed key
            // must exist in cottageLevels.
            return ( cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Bed] + 1 ) * 15;
        }
    }

    public int getTotalHealth
    {
        get
        {
            // Base health grows with the square of the levels gained: level 1 gives 100, level 6
            // gives 125. Equipment then adds flat and percent health.
            float BaseHealth = 100 + Mathf.Pow(Level - 1, levelingScale);
            return (int)CalculateStatFromEquipment(BaseHealth, AffixStat.health, AffixStat.incHealth);
        }
    }

    public int getTotalMana
    {
        get
        {
            float BaseMana = 100;
            return (int)CalculateStatFromEquipment(BaseMana, AffixStat.mana, AffixStat.incMana);
        }
    }

    public int getStrength
    {
        get
        {
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Strength], AffixStat.strength, AffixStat.incStrength);
        }
    }

    public int getEndurance
    {
        get
        {
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Endurance], AffixStat.endurance, AffixStat.incEndurance);
        }
    }



    public int getDexterity
    {
        get
        {
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Dexterity], AffixStat.dexterity, AffixStat.incDexterity);
        }
    }

    public int getAgility
    {
        get
        {
            // Each Speed talent level adds 50 agility after equipment scaling, so percent-agility
            // affixes do not multiply it.
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Agility], AffixStat.agility, AffixStat.incAgility) + talents[Talent.Speed] * 50;
        }
    }

    public int getIntelligence
    {
        get
        {
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Intelligence], AffixStat.intelligence, AffixStat.incIntelligence);
        }
    }

    public int getWisdom
    {
        get
        {
            return (int)CalculateStatFromEquipment(attributes[CharacterAttribute.Wisdom], AffixStat.wisdom, AffixStat.incWisdom);
        }
    }

    public float getOffense
    {
        get
        {
            float BaseOffense = 1;

            //Calculate base from equipment
            foreach(ItemData item in equippedItems)
            {
                BaseOffense += item.Offense;
            }

            float flatDamage = GetFlatStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.FlatDamageStatAffixByElement[ElementType.Physical]);
            float damageIncrease = GetIncreasedStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement[ElementType.Physical]);

            // The integer talent level enters as (1 + level), so each level adds a full 100%.
            float dmgIncreaseFromTalents = this.talents[Talent.PhysicalDamage];

            float dmgIncreaseFromBuffs = GetIncreaseFromBuff(AffixStat.incGlobalDmg);

            float globalDamageIncrease = 0;
            if (ApplicationManager.instance.gameManager.adManager.unlockedAdRewards[PermanentAdRewards.damageIncrease1])
            {
                globalDamageIncrease = AD_DAMAGE_INCREASE;
            }

            // All sources multiply. For example, base 1 plus item offense 9, plus flat 5, with 20%
            // increased damage, no talent, no buff and the ad reward unlocked: 15 * 1.2 * 1.1 =
            // 19.8.
            return (BaseOffense + flatDamage) * (1 + damageIncrease) * (1 + dmgIncreaseFromTalents) * (1 + dmgIncreaseFromBuffs) * (1 + globalDamageIncrease);
        }
    }

    public float getDefense
    {
        get
        {
            float BaseDefense = 0;
            // Defense comes only from item Defense values plus a buff multiplier; no flat or
            // percent defense affix is read.
            foreach (ItemData item in equippedItems)
            {
                BaseDefense += item.Defense;
            }
            float dmgIncreaseFromBuffs = GetIncreaseFromBuff(AffixStat.incDefense);
            return BaseDefense * (1 + dmgIncreaseFromBuffs);
        }
    }

    public float getManaPerTap
    {
        get
        {
            float BaseMP = 1;
            float equipmentBonus = CalculateStatFromEquipment(BaseMP, AffixStat.manaPerTap, AffixStat.incManaPerTap);
            float talentbonus = talents[Talent.ManaPerTap];
            float buffBonus = GetIncreaseFromBuff(AffixStat.manaPerTap);
            // Unlike offense, talent and buff are added inside a single factor: equipment 2,
            // talent 1, buff 0.5 gives 2 * 2.5 = 5.
            return equipmentBonus * (1 + talentbonus + buffBonus);
        }
    }

    public float getManaRegen
    {
        get
        {
            // Reads the cached TotalMana, so it reflects the last CalculateStats: 100 mana gives a
            // base of 1 per regen.
            float baseMana = TotalMana * .01f;
            float equipmentBonus = CalculateStatFromEquipment(baseMana, AffixStat.manaRegen, AffixStat.incManaRegen);
            float buffBonus = GetIncreaseFromBuff(AffixStat.manaRegen);

            return equipmentBonus * (1 + buffBonus);
        }
    }

    public float getHealthPerTap
    {
        get
        {
            // One percent of cached TotalHealth: 500 health gives a base of 5 per tap before
            // bonuses.
            float BaseHP = 1f * .01f * TotalHealth;
            float equipmentBonus = CalculateStatFromEquipment(BaseHP, AffixStat.healthPerTap, AffixStat.incHealthPerTap);
            float talentbonus = talents[Talent.HealthPerTap];
            float buffBonus = GetIncreaseFromBuff(AffixStat.healthPerTap);
            return equipmentBonus * (1 + talentbonus + buffBonus);
        }
    }

    public float getHealthRegen
    {
        get
        {
            float baseHealEffect = 1;
            float equipmentBonus = CalculateStatFromEquipment(baseHealEffect, AffixStat.healthRegen, AffixStat.incHealthRegen);
            float buffBonus = GetIncreaseFromBuff(AffixStat.healthRegen);
            return equipmentBonus * (1 + buffBonus);
        }
    }

    public float getHealthSteal
    {
        get
        {
            return 0;
        }
    }

    public float getDamagePerTap
    {
        get
        {
            float BaseDPT = 1;
            float talentBonus = talents[Talent.DamagePerTap];
            float buffBonus = GetIncreaseFromBuff(AffixStat.incGlobalDmg);
            return BaseDPT * (1 + talentBonus) * (1 + buffBonus);
        }
    }

    public float getSpeed
    {
        get
        {
            float equipmentBonus = GetIncreasedStatFromEquipment(AffixStat.incSpeed);
            float buffBonus = GetIncreaseFromBuff(AffixStat.incSpeed);
            // Reads the cached Agility. With Agility 20 and 10% total increase: (1 + 2) * 1.1 / 2
            // = 1.65.
            return (1 + Agility / 10f) * (1 + equipmentBonus + buffBonus) / 2;
        }
    }

    public float getDodgeChance
    {
        get
        {
            // Dodge affixes are percentage points, divided by 100, and each talent level adds 0.5.
            // One talent level plus a 10-point affix gives 0.6, and the result is capped at 0.75.
            float equipmentBonus = CalculateStatFromEquipment(0, AffixStat.dodgeChance, AffixStat.incDodgeChance) / 100;
            float talentbonus = talents[Talent.DodgeChance] * .5f;
            float buffBonus = GetIncreaseFromBuff(AffixStat.incDodgeChance);
            return Mathf.Min(.75f, (equipmentBonus + talentbonus) * (1 + buffBonus));
        }
    }

    public float getBlockChance
    {
        get
        {
            float buffBonus = GetIncreaseFromBuff(AffixStat.incBlockChance);
            // Like dodge, but with no talent term: a 20-point block affix gives 0.2 before the
            // buff, capped at 0.75.
            return Mathf.Min(.75f, CalculateStatFromEquipment(0, AffixStat.blockChance, AffixStat.incBlockChance) / 100 * (1 + buffBonus));
        }
    } 

    public float getCritChance
    {
        get
        {
            float buffBonus = GetIncreaseFromBuff(AffixStat.incCritChance);
            float equipmentBonus = GetIncreasedStatFromEquipment(AffixStat.incCritChance);
            float attributeBonus = Dexterity * .15f;
            // A 5% base scaled by Dexterity (0.15 per point) plus equipment and buff increases:
            // Dexterity 10 gives 0.05 * 2.5 = 0.125.
            return .05f * (1f + attributeBonus + equipmentBonus + buffBonus);
        }
    }

    public float getCritDamage
    {
        get
        {
            float equipmentBonus = GetFlatStatFromEquipment(AffixStat.critDmg) / 100;
            float buffBonus = GetIncreaseFromBuff(AffixStat.incCritDmg);
            float talentbonus = talents[Talent.CritDamage];
            // Starts at a 1.5x multiplier, adds the critDmg affix as percent/100 and the buff,
            // then multiplies by (1 + talent level): a 50-point affix and 1 talent level give 2.0
            // * 2 = 4.0.
            return (1.5f + equipmentBonus + buffBonus) * ( 1 + talentbonus);
        }
    }

    /// <summary>
    /// Ability damage is based on the cached Intelligence: Intelligence 10 gives 10 * 5 + 20 = 70
    /// before multipliers.
    /// </summary>
    public float ElementalAbilityDamage(ElementType element)
    {
        float baseDmg = (Intelligence * 5) + 20;

        float equipmentBonus = GetIncreasedStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement[element]);

        float talentBonus = 0;
        // Toxic uses its own talent; every other element, including Physical, uses the
        // ElementalDamage talent.
        if (element == ElementType.Toxic)
        {
            talentBonus = talents[Talent.ToxicDamage];
        }
        else
        {
            talentBonus = talents[Talent.ElementalDamage];
        }
        float buffBonus = GetIncreaseFromBuff(AffixStat.incGlobalDmg);
        return baseDmg * (1 + equipmentBonus) * (1 + talentBonus) * (1 + buffBonus);
    }

    /// <summary>
    /// Item elemental damage has no base value, so with no flat affix and no buff for an element it
    /// returns 0.
    /// </summary>
    public float ElementalItemDamage(ElementType element)
    {
        float flatDamage = GetFlatStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.FlatDamageStatAffixByElement[element]);
        float equipmentBonus = GetIncreasedStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement[element]);
        
        float talentBonus = 0;
        float buffBonus = 0;
        if (element == ElementType.Toxic)
        {
            talentBonus = talents[Talent.ToxicDamage];
            // Only Toxic and Fire read a buff here; for Water and Electric the buff term stays 0.
            buffBonus = GetIncreaseFromBuff(AffixStat.toxicDmg);
        }
        else
        {
            talentBonus = talents[Talent.ElementalDamage];
            if (element == ElementType.Fire)
            {
                buffBonus = GetIncreaseFromBuff(AffixStat.fireDmg);
            }
        }

        // The buff adds flat damage before the multipliers: flat 10, buff 5, 50% increase, talent
        // 0 gives 15 * 1.5 = 22.5.
        return (flatDamage + buffBonus) * (1 + equipmentBonus) * (1 + talentBonus);
    }

    public float ElementalResistance(ElementType element)
    {
        float equipmentBonus = GetIncreasedStatFromEquipment(ApplicationManager.instance.gameManager.itemManager.ResistanceStatAffixByElement[element]);

        float talentBonus = 0;

        // Physical and Toxic get only their own resist affix. The other elements also add the
        // general elemental-resist affix and the ElementalResist talent at 0.5 per level.
        switch (element)
        {
            case ElementType.Physical:
            case ElementType.Toxic:
                break;
            default:
                equipmentBonus += GetIncreasedStatFromEquipment(AffixStat.elementalResist);
                talentBonus = talents[Talent.ElementalResist] * .5f;
                break;
        }

        if(element == ElementType.Physical)
        {
            // Physical gets its talent here, after the switch, at 0.5 per level, so two levels
            // already reach the 0.75 cap.
            talentBonus = talents[Talent.PhysicalResist] * .5f;
        }

        return Mathf.Min(.75f, equipmentBonus + talentBonus);
    }


    

    /// <summary>
    /// No check against getTalentPoints happens here; the unspent count simply changes on the
    /// recalculation that follows.
    /// </summary>
    public void IncreaseTalentLevel(Talent talent)
    {
        talents[talent] = talents[talent] + 1;
        CalculateStats();
    }

    public void DecreaseTalentLevel(Talent talent)
    {
        talents[talent] = talents[talent] - 1;
        CalculateStats();
    }

    public void IncreaseAttributeLevel(CharacterAttribute attribute)
    {
        attributes[attribute] = attributes[attribute] + 1;
        CalculateStats();
    }

    public void IncreaseAbilityLevel(Ability ability)
    {
        // The level-up sound plays before the level changes.
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.levelUpSound);
        abilityLevels[ability] = abilityLevels[ability] + 1;
        CalculateStats();
    }

    /// <summary>
    /// Flat bonuses add to the base before the percent increase multiplies: base 100, flat 20, 50%
    /// increased gives 120 * 1.5 = 180.
    /// </summary>
    public float CalculateStatFromEquipment(float baseVal, AffixStat flatStat, AffixStat incStat)
    {
        float increased = GetIncreasedStatFromEquipment(incStat);
        float flat = GetFlatStatFromEquipment(flatStat);
        return (baseVal + flat) * (1 + increased);
    }

    /// <summary>
    /// Sums the rolled values of matching implicits and affixes across all equipped items as whole
    /// percentages, then scales by 0.01: rolls of 10 and 15 give 0.25.
    /// </summary>
    private float GetIncreasedStatFromEquipment(AffixStat stat)
    {
        float increased = 0;
        foreach (ItemData item in equippedItems)
        {
            if(item.implicits.ContainsKey(stat))
            {
                increased += item.implicits[stat].rolledMaxValue;
            }

            if(item.affixes.ContainsKey(stat))
            {
                increased += item.affixes[stat].rolledMaxValue;
            }
        }
        return increased * .01f;
    }

    /// <summary>
    /// Same summation as the increased variant, but the raw total is returned unscaled as a flat
    /// amount.
    /// </summary>
    private float GetFlatStatFromEquipment(AffixStat stat)
    {
        float flat = 0;
        foreach (ItemData item in equippedItems)
        {
            if (item.implicits.ContainsKey(stat))
            {
                flat += item.implicits[stat].rolledMaxValue;
            }

            if (item.affixes.ContainsKey(stat))
            {
                flat += item.affixes[stat].rolledMaxValue;
            }
        }
        return flat;
    }

    public float GetIncreaseFromBuff(AffixStat stat)
    {
        float increase = 0;
        if (ActiveBuffs.ContainsKey(stat))
        {
            increase += ActiveBuffs[stat];
        }
        return increase;
    }

    public DamagingHit GetWeaponStrike(bool includeTapDamage = true)
    {
        // Strength adds 1% damage per point to every element: Strength 50 gives a 1.5 multiplier.
        float strengthMultiplier = 1 + (Strength * .01f);
        float tapDamage = 0;
        if (includeTapDamage)
        {
            tapDamage = CurrentTapDamage;
        }
        Dictionary<ElementType, float> damageByElement = new Dictionary<ElementType, float>();
        // Physical uses the cached Offense plus the current tap damage, unless the caller excludes
        // tap damage. The elemental entries are computed live.
        damageByElement.Add(ElementType.Physical, (Offense + tapDamage) * strengthMultiplier);
        damageByElement.Add(ElementType.Fire, ElementalItemDamage(ElementType.Fire) * strengthMultiplier);
        damageByElement.Add(ElementType.Water, ElementalItemDamage(ElementType.Water) * strengthMultiplier);
        damageByElement.Add(ElementType.Electric, ElementalItemDamage(ElementType.Electric) * strengthMultiplier);
        damageByElement.Add(ElementType.Toxic, ElementalItemDamage(ElementType.Toxic) * strengthMultiplier);
        return new DamagingHit(damageByElement);
    }

    public bool GetIsCrit()
    {
        // UnityEngine.Random.value lies in [0, 1], so a cached CritChance of 0.125 crits about
        // 12.5% of the time.
        return UnityEngine.Random.value < this.CritChance;
    }

    public void ToggleAutoCast()
    {
        this.AutoCast = !this.AutoCast;
    }

    public void AddStateModifier(CharacterModifier mod)
    {
        stateModifiers.Add(mod);
        CalculateStats();
    }
}
