/*
 * Describes a creature: designer-set base values (1–10 ranges) on a template asset, plus live
 * combat state on a runtime copy. init copies a template and derives Level and difficulty from the
 * current location and Rank from the player's level, then sets Health, Mana and CurrentDefense
 * from the computed properties. The computed properties scale with Level, using separate formulas
 * at or below 30, at or below 60, and above 60, and apply boss, rage, insane and buff multipliers.
 * AilmentStacks and ActiveBuffs feed back into Speed and Defense. CharacterModifier pairs a buff
 * or state change with an optional behaviour that runs only while the player is adventuring.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CreatureData : ScriptableObject
{
    public string Name;
    [Range(1, 10)]
    public int BaseHealth;
    [Range(1, 10)]
    public int BaseMana;
    public float Health;
    public float Mana;
    public int Level;
    [Range(1, 10)]
    public int BaseDamage;
    public ElementType AttackElement;
    [Range(0, 10)]
    public int BaseDefense;
    [Range(1, 10)]
    public int BaseDifficulty;
    [Range(1, 10)]
    public float BaseSpeed;
    [Range(0, 10)]
    public int BaseFireResist;
    [Range(0, 10)]
    public int BaseWaterResist;
    [Range(0, 10)]
    public int BaseElectricResist;
    [Range(0, 10)]
    public int BaseToxicResist;
    public float CurrentDefense;
    public bool isBoss;
    public bool isFort;
    public bool isCastle;
    public int fightIndex;
    public Sprite Sprite;
    public Sprite BloodSprite;
    public AnimatorOverrideController AnimationOverride;
    [Range(1, 100)]
    public int Rank;

    public bool isAttacking = false;
    

    public float bornFrame;
    public bool isRage = false;
    public bool isInsane = false;

    public int TotalHealth
    {
        get
        {
            // The first formula applies only above level 60; its exponent grows with (Level - 60)
            // * Difficulty, so high levels scale faster on harder locations.
            float th = Mathf.Max(25 + BaseHealth * Difficulty + (int)Mathf.Pow(Level, 1.3f + .01f * (Level - 60) * Difficulty), 1);
            if (Level <= 30)
            {
                // Levels up to 30 are linear: level 10 gives 25 + 50 = 75 health.
                th = 25 + Level * 5;
            }
            else if (Level <= 60)
            {
                // Level 40: 40^1.3 ≈ 120.98 truncates to 120, so with BaseHealth 5 the result is
                // 25 + 5 + 1200 = 1230.
                th = 25 + BaseHealth + (int)Mathf.Pow(Level, 1.3f) * 10;
            }
            
            // Fort is checked before castle, so a boss flagged as both gets x15. A non-boss gets
            // no multiplier.
            if(isFort && isBoss)
            {
                th *= 15;
            }
            else if(isCastle && isBoss)
            {
                th *= 50;
            }
            else if(isBoss)
            {
                th *= 5;
            }
            return (int)th;
        }
    }

    public int TotalMana
    {
        get
        {
            return BaseMana;
        }
    }

    public Dictionary<ElementType, float> Resists = new Dictionary<ElementType, float>();
    public List<CharacterModifier> stateModifiers = new List<CharacterModifier>();
    public Dictionary<AffixStat, float> ActiveBuffs = new Dictionary<AffixStat, float>();
    public Dictionary<ElementType, int> AilmentStacks = new Dictionary<ElementType, int>();

    public float FireResist
    {
        get
        {
            if(Level <= 30)
            {
                return 0;
            }
            // Resists are 0 up to level 30. Above that, base 0–10 maps onto 0–0.75: base 10 gives
            // 0.75, base 4 gives 0.3.
            return BaseFireResist/10f *.75f;
        }
    }

    public float WaterResist
    {
        get
        {
            if (Level <= 30)
            {
                return 0;
            }
            return BaseWaterResist / 10f * .75f;
        }
    }

    public float ElectricResist
    {
        get
        {
            if (Level <= 30)
            {
                return 0;
            }
            return BaseElectricResist / 10f * .75f;
        }
    }

    public float ToxicResist
    {
        get
        {
            if (Level <= 30)
            {
                return 0;
            }
            return BaseToxicResist / 10f * .75f;
        }
    }

    public float Speed
    {
        get
        {
            float buffBonus = GetIncreaseFromBuff(AffixStat.incSpeed);
            float newSpeed = this.BaseSpeed + this.Level * .1f;
            if(Level <= 30)
            {
                // Base speed 2 at level 20 gives (2 + 2) * 0.75 = 3. Without buffs this is divided
                // by 3 and again by 3, giving about 0.33.
                newSpeed *= .75f;
            }
            else if(Level <=60)
            {
                newSpeed *= .9f;
            }
            if (this.isInsane)
            {
                newSpeed *= 5f;
            }
            else if (this.isRage)
            {
                newSpeed *= 3f;
            }

            float result = newSpeed * (1 + buffBonus) / 3;

            // The Water key must be present, which init ensures. Each Water stack slows the
            // creature by a further 5% of the divisor: 4 stacks divide speed by 1.2.
            if(this.AilmentStacks[ElementType.Water] > 0)
            {
                result /= (1 + .05f * this.AilmentStacks[ElementType.Water]);
            }

            return result / 3;
        }
    }

    public float Difficulty
    {
        get
        {
            return this.BaseDifficulty;
        }
    }

    public float Offense
    {
        get
        {
            // Above level 30, for example difficulty 2, base damage 3 and level 40: 2 * 3 * 40 *
            // 0.75 + 5 = 185.
            float offense = Mathf.Max(this.Difficulty * this.BaseDamage * this.Level * .75f, 1) + 5;
            if(Level <= 30)
            {
                // Up to level 30 the scaled formula is replaced outright: level 20 gives 30.
                offense = 10 + Level;
            }

            if (this.isInsane)
            {
                offense *= 10f;
            }
            else if (this.isRage)
            {
                offense *= 3f;
            }

            if(AttackElement == ElementType.Toxic)
            {
                // Toxic attackers deal half offense, applied after the rage and insane
                // multipliers.
                offense *= .5f;
            }
            return offense;
        }
    }

    public float Defense
    {
        get
        {
            // Defense grows with the square of BaseDefense: difficulty 1, base 2, level 10 gives
            // 40, then 8 after the division by 5 for level 30 or below.
            float newDefense = this.Difficulty * this.BaseDefense * this.BaseDefense * this.Level;
            float buffBonus = GetIncreaseFromBuff(AffixStat.incDefense);
            float defense = newDefense * (1 + buffBonus);

            if (Level <= 30)
            {
                defense /= 5;
            }
            else if (Level <= 60)
            {
                defense /= 3;
            }

            return defense;
        }
    }

    public int Experience
    {
        get
        {
            // Experience is 1 plus one per full 10 levels: level 25 gives 3.
            return Level / 10 + 1;
        }
    }

    /// <summary>
    /// The flags are set first because TotalHealth reads them later in this method. Likewise Level,
    /// BaseDifficulty and BaseHealth are assigned before Health, and BaseDefense before
    /// CurrentDefense.
    /// </summary>
    public void init(CreatureData c, bool _isBoss, bool _isFort, bool _isCastle)
    {
        this.isBoss = _isBoss;
        this.isFort = _isFort;
        this.isCastle = _isCastle;
        // Seeds Unity's shared random generator with this instance's ID, which fixes the Rank roll
        // below for a given instance ID.
        Random.InitState(GetInstanceID());
        this.Name = c.Name;
        this.BaseDefense = c.BaseDefense;
        this.BaseDamage = c.BaseDamage;
        // Level is the location's row in the grid, counted from startRow: index 23 with 5 columns
        // and startRow 2 gives 4 - 2 + 1 = 3.
        this.Level = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex / ApplicationManager.instance.gameManager.locationManager.NumColumns
                     - ApplicationManager.instance.gameManager.locationManager.startRow + 1;
        this.BaseDifficulty = ApplicationManager.instance.gameManager.locationManager.Locations[ApplicationManager.instance.gameManager.locationManager.currentLocationIndex].data.baseLocationData.difficulty;
        if (isBoss)
        {
            // Bosses fight one difficulty step above the location.
            this.BaseDifficulty++;
        }
        this.BaseHealth = c.BaseHealth;
        this.BaseMana = c.BaseMana;
        this.BaseSpeed = c.BaseSpeed;
        // The int Random.Range excludes its upper bound, so at player level 20 Rank falls in
        // 11..23 after the +1.
        this.Rank = Random.Range(Mathf.Max(0, ApplicationManager.instance.gameManager.playerManager.level - 10), ApplicationManager.instance.gameManager.playerManager.level + 3) + 1;

        this.Health = TotalHealth;
        this.Mana = TotalMana;
        
        this.AnimationOverride = c.AnimationOverride;
        this.Sprite = c.Sprite;
        this.BloodSprite = c.BloodSprite;
        this.fightIndex = c.fightIndex;
        this.bornFrame = Time.frameCount;

        this.AttackElement = c.AttackElement;
        this.BaseFireResist = c.BaseFireResist;
        this.BaseWaterResist = c.BaseWaterResist;
        this.BaseElectricResist = c.BaseElectricResist;
        this.BaseToxicResist = c.BaseToxicResist;

        // Resists holds the raw 0–10 base values, not the scaled values the FireResist-style
        // properties return.
        this.Resists[ElementType.Fire] = this.BaseFireResist;
        this.Resists[ElementType.Water] = this.BaseWaterResist;
        this.Resists[ElementType.Electric] = this.BaseElectricResist;
        this.Resists[ElementType.Toxic] = this.BaseToxicResist;

        // Every element starts at zero stacks so that indexer lookups such as the one in Speed
        // succeed.
        this.AilmentStacks[ElementType.Fire] = 0;
        this.AilmentStacks[ElementType.Water] = 0;
        this.AilmentStacks[ElementType.Electric] = 0;
        this.AilmentStacks[ElementType.Toxic] = 0;
        this.AilmentStacks[ElementType.Physical] = 0;
        this.CurrentDefense = this.Defense;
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

    public void AddStateModifier(CharacterModifier mod)
    {
        stateModifiers.Add(mod);
    }
}

public class CharacterModifier
{
    public CharacterStateModifierType type;
    public AffixStat buffStat;
    public CharacterStatus buff;
    public float buffAmt;
    public bool preventsAction;
    public State behaviour;

    public void DoBehaviour()
    {
        // The behaviour runs only when one is set and the player is currently adventuring;
        // otherwise the call does nothing.
        if(behaviour != null && ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            behaviour.Behave();
        }
    }
}
