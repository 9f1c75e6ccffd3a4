/*
 * Keeps the player's six resource totals in memory, applies production modifiers, party income
 * buffs and purchased doublers to every gain, and mirrors each change to the server manager. Awake
 * builds per-type lookup tables from the inspector-assigned labels, icons, effects and sounds, and
 * the other members index those tables, so Awake must run before anything else is used. Start
 * subscribes to the LoadedPurchases event, whose handler turns on the gold, wood and crystal
 * doublers for owned purchases. Update rewrites the six on-screen labels every frame from the
 * current totals.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ResourcePackage
{
    public int goldAmt;
    public int foodAmt;
    public int woodAmt;
    public int oreAmt;
    public int gemAmt;
    public int runeAmt;
}

public class ResourceManager : MonoBehaviour
{
    public TextMeshProUGUI GoldText;
    public TextMeshProUGUI FoodText;
    public TextMeshProUGUI WoodText;
    public TextMeshProUGUI OreText;
    public TextMeshProUGUI GemText;
    public TextMeshProUGUI CrystalText;

    public Sprite GoldIcon;
    public Sprite FoodIcon;
    public Sprite WoodIcon;
    public Sprite OreIcon;
    public Sprite GemIcon;
    public Sprite CrystalIcon;

    public GameObject ResourceValuePrefab;

    /// <summary>
    /// Awake fills keys for all six types, and lookups by ResourceType in this class rely on that.
    /// </summary>
    public Dictionary<ResourceType, int> CurrentResources = new Dictionary<ResourceType, int>();
    public Dictionary<ResourceType, Sprite> ResourceSprites = new Dictionary<ResourceType, Sprite>();
    /// <summary>
    /// Fractional bonuses per type, starting at 0; a value of 0.5 makes gains 1.5 times larger in
    /// AddResources.
    /// </summary>
    public Dictionary<ResourceType, float> ResourceProductionModifiers = new Dictionary<ResourceType, float>();

    public GameObject GoldExplosion;
    public GameObject FoodExplosion;
    public GameObject WoodExplosion;
    public GameObject OreExplosion;
    public GameObject GemExplosion;
    public GameObject CrystalExplosion;
    public Dictionary<ResourceType, GameObject> ResourceExplosions = new Dictionary<ResourceType, GameObject>();

    public AudioData GoldSound;
    public AudioData FoodSound;
    public AudioData WoodSound;
    public AudioData OreSound;
    public AudioData GemSound;
    public AudioData CrystalSound;
    public Dictionary<ResourceType, AudioData> ResourceSounds = new Dictionary<ResourceType, AudioData>();

    /// <summary>
    /// Set only by CheckPurchase and never cleared here; each one doubles gains of its type.
    /// </summary>
    private bool crystalMultiplier;
    private bool woodMultiplier;
    private bool goldMultiplier;

    // Use this for initialization
    void Awake()
    {
        // Dictionary.Add throws on a duplicate key, so Awake must run only once per instance.
        CurrentResources.Add(ResourceType.Gold, 0);
        CurrentResources.Add(ResourceType.Food, 0);
        CurrentResources.Add(ResourceType.Wood, 0);
        CurrentResources.Add(ResourceType.Ore, 0);
        CurrentResources.Add(ResourceType.Gem, 0);
        CurrentResources.Add(ResourceType.Crystal, 0);

        ResourceSprites.Add(ResourceType.Gold, GoldIcon);
        ResourceSprites.Add(ResourceType.Food, FoodIcon);
        ResourceSprites.Add(ResourceType.Wood, WoodIcon);
        ResourceSprites.Add(ResourceType.Ore, OreIcon);
        ResourceSprites.Add(ResourceType.Gem, GemIcon);
        ResourceSprites.Add(ResourceType.Crystal, CrystalIcon);

        ResourceProductionModifiers.Add(ResourceType.Gold, 0f);
        ResourceProductionModifiers.Add(ResourceType.Food, 0f);
        ResourceProductionModifiers.Add(ResourceType.Wood, 0f);
        ResourceProductionModifiers.Add(ResourceType.Ore, 0f);
        ResourceProductionModifiers.Add(ResourceType.Gem, 0f);
        ResourceProductionModifiers.Add(ResourceType.Crystal, 0f);

        ResourceExplosions.Add(ResourceType.Gold, GoldExplosion);
        ResourceExplosions.Add(ResourceType.Food, FoodExplosion);
        ResourceExplosions.Add(ResourceType.Wood, WoodExplosion);
        ResourceExplosions.Add(ResourceType.Ore, OreExplosion);
        ResourceExplosions.Add(ResourceType.Gem, GemExplosion);
        ResourceExplosions.Add(ResourceType.Crystal, CrystalExplosion);

        ResourceSounds.Add(ResourceType.Gold, GoldSound);
        ResourceSounds.Add(ResourceType.Food, FoodSound);
        ResourceSounds.Add(ResourceType.Wood, WoodSound);
        ResourceSounds.Add(ResourceType.Ore, OreSound);
        ResourceSounds.Add(ResourceType.Gem, GemSound);
        ResourceSounds.Add(ResourceType.Crystal, CrystalSound);
    }

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, CheckPurchase);
    }

    /// <summary>
    /// A flag turns on only when the owned purchase list contains the matching product ID;
    /// otherwise the flag keeps its current value.
    /// </summary>
    void CheckPurchase()
    {      
            if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_crystal))
        {
            crystalMultiplier = true;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_gold))
        {
            goldMultiplier = true;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_wood))
        {
            woodMultiplier = true;
        }      
    }

    /// <summary>
    /// Only food, gold and wood map to an income buff. For other types hasIncomeBuff stays false
    /// and the initial GemIncome value is never looked up, so the result is 0. With a matching
    /// active buff, its value is returned as a fraction that AddResources adds to 1.
    /// </summary>
    public float GetIncreaseFromBuff(ResourceType type)
    {
        float increase = 0;
        PartyBuff buffType = PartyBuff.GemIncome;
        bool hasIncomeBuff = false;

        if (type == ResourceType.Food)
        {
            buffType = PartyBuff.FoodIncome;
            hasIncomeBuff = true;
        }
        else if(type == ResourceType.Gold)
        {
            buffType = PartyBuff.GoldIncome;
            hasIncomeBuff = true;
        }
        else if(type == ResourceType.Wood)
        {
            buffType = PartyBuff.WoodIncome;
            hasIncomeBuff = true;
        }

        if (hasIncomeBuff &&  ApplicationManager.instance.gameManager.playerManager.ActiveBuffs.ContainsKey(buffType))
        {
            increase += ApplicationManager.instance.gameManager.playerManager.ActiveBuffs[buffType];
        }

        return increase;
    }

    public void AddResources(ResourceType type, int amt, bool spawnExplosion = false, Vector3 explosionPosition = default(Vector3))
    {
        // The modifier and buff factors multiply, then the cast truncates toward zero. Example: 7
        // gold with modifier 0.5 and no buff gives 7 * 1.5 * 1 = 10.5, stored as 10, and an owned
        // gold doubler makes it 20.
        amt = (int)(amt * (1 + ResourceProductionModifiers[type]) * (1 + GetIncreaseFromBuff(type)));

        // At most one doubler applies, since each type matches only one branch.
        if (type == ResourceType.Gold && goldMultiplier)
        {
            amt *= 2;       
        }
        else if (type == ResourceType.Crystal && crystalMultiplier)
        {
            amt *= 2;
        }
        else if(type == ResourceType.Wood && woodMultiplier)
        {
            amt *= 2;
        }
        
        // The server receives the final adjusted amount, so it matches the local total.
        CurrentResources[type] += amt;
        ApplicationManager.instance.serverManager.AddResources(type, amt);

        if (spawnExplosion)
        {
            // The effect prefab comes from the table built in Awake; the position defaults to the
            // origin.
            ApplicationManager.instance.gameManager.uiManager.SpawnResourceExplosion(ResourceExplosions[type], explosionPosition, null);
        }
    }

    /// <summary>
    /// Subtracts the raw amount, with no modifiers or buffs, and sends the same amount to the
    /// server.
    /// </summary>
    public void RemoveResources(ResourceType type, int amt)
    {
        CurrentResources[type] -= amt;
        ApplicationManager.instance.serverManager.RemoveResources(type, amt);
    }

    /// <summary>
    /// Returns false at the first resource whose total is below the price for that level; an empty
    /// price list counts as affordable.
    /// </summary>
    public bool CanAfford(PriceData price, int level)
    {
        Dictionary<ResourceType, int> prices = price.GetPrices(level);

        foreach (ResourceType type in prices.Keys)
        {
            if (CurrentResources[type] < prices[type])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Labels are refreshed every frame, so totals changed anywhere appear without an explicit UI
    /// call.
    /// </summary>
    void Update()
    {
        GoldText.text = UIManager.abbreviate(CurrentResources[ResourceType.Gold]);
        FoodText.text = UIManager.abbreviate(CurrentResources[ResourceType.Food]);
        WoodText.text = UIManager.abbreviate(CurrentResources[ResourceType.Wood]);
        OreText.text = UIManager.abbreviate(CurrentResources[ResourceType.Ore]);
        GemText.text = UIManager.abbreviate(CurrentResources[ResourceType.Gem]);
        CrystalText.text = UIManager.abbreviate(CurrentResources[ResourceType.Crystal]);
    }
}
