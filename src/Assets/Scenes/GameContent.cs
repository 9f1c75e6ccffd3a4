/*
 * Build fills the shared lists in an order its steps rely on: camp is set before any Location call
 * copies it, Abilities before SpellPrices prices them, Prefixes and Suffixes before the items
 * store them, and the first act before Map reads Acts[0] and Adventure walks every act. Each
 * helper makes one asset through SceneBuilder.Asset, sets its fields and returns it, and every
 * sprite set here is Blank. Village reads Buildings[0] and so needs Build to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The ScriptableObject assets the game scene's managers read: the fewest entries that let the start, the save read
// and the map generation run. Missing art is one blank sprite.
public static partial class GameContent
{
    public static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    public static List<ClassCharacter> Classes;
    public static List<AbilityData> Abilities;
    public static List<ItemData> Items;
    public static List<AffixStatData> Prefixes, Suffixes, Implicits;
    public static List<BaseActData> Acts;
    public static List<BuildingData> Buildings;
    public static ConversationData Welcome;

    // The object a fort, castle or trade post tile shows (an Image the location's detail sprite goes on).
    static GameObject camp;

    /// <summary>
    /// Static field initializers run before this body, so Blank already exists here and is named
    /// before any helper hands it out.
    /// </summary>
    static GameContent()
    {
        Blank.name = "Blank";
    }

    public static void Build(GameObject campPrefab, GameObject buildingPrefab, GameObject purchasePrefab, GameObject cottagePurchasePrefab, GameObject panelPrefab)
    {
        // Location copies camp into eventPrefab, so this assignment must come before the first
        // Location call below.
        camp = campPrefab;

        // One class per CharacterClass, in its order: class i fights with WeaponType i + 1 (PlayerManager.AddNewCharacter).
        Classes = new List<ClassCharacter>
        {
            Class("Warrior", CharacterClass.Warrior, CharacterAttribute.Strength),
            Class("Archer", CharacterClass.Archer, CharacterAttribute.Dexterity),
            Class("Mage", CharacterClass.Mage, CharacterAttribute.Intelligence),
        };
        // Each skill's weapon requirement matches the weapon of the class at the same index: Stab
        // with Sword, FireArrow with Bow, SnowBall with Staff.
        Abilities = new List<AbilityData>
        {
            Skill(Ability.Stab, WeaponType.Sword, CastType.Target, ElementType.Physical),
            Skill(Ability.FireArrow, WeaponType.Bow, CastType.Projectile, ElementType.Fire),
            Skill(Ability.SnowBall, WeaponType.Staff, CastType.Projectile, ElementType.Water),
        };
        // Needs Abilities filled, since it adds a crystal upgrade price to each spell listed
        // above.
        SpellPrices();

        // Item stores these list objects themselves, so they must exist before the item loop, and
        // the affixes ItemContent adds later reach every item already built.
        Prefixes = new List<AffixStatData> { Affix(AffixStat.physicalDmg, PrefixOrSuffix.Prefix, "damage"), Affix(AffixStat.fireDmg, PrefixOrSuffix.Prefix, "fire") };
        Suffixes = new List<AffixStatData> { Affix(AffixStat.health, PrefixOrSuffix.Suffix, "health"), Affix(AffixStat.strength, PrefixOrSuffix.Suffix, "strength") };
        Implicits = new List<AffixStatData> { Affix(AffixStat.incDefense, PrefixOrSuffix.Implicit, "defense") };

        // One item per tier (1-4) and droppable slot (every ItemSlot but Ring2, which the game reads as Ring1, and None);
        // Weapon1 has one per class, in class order: the starter weapon is T1 Weapon1 at index characterClass.
        Items = new List<ItemData>();
        // Eleven items per tier, so tier t's block starts at index 11·(t−1) and the list ends with
        // 44 entries.
        for (int tier = 1; tier <= 4; tier++)
        {
            // Item multiplies offense and defense by tier: a tier 3 helm has Defense 6, and a tier
            // 4 sword has Offense 20.
            Items.Add(Item(tier, ItemSlot.Head, "helm", 0, 2));
            Items.Add(Item(tier, ItemSlot.Cape, "cape", 0, 1));
            Items.Add(Item(tier, ItemSlot.Chest, "armor", 0, 3));
            Items.Add(Item(tier, ItemSlot.Glove, "gloves", 0, 1));
            Items.Add(Item(tier, ItemSlot.Boot, "boots", 0, 1));
            Items.Add(Item(tier, ItemSlot.Amulet, "amulet", 1, 0));
            Items.Add(Item(tier, ItemSlot.Ring1, "ring", 1, 0));
            Items.Add(Item(tier, ItemSlot.Weapon1, "sword", 5, 0, WeaponType.Sword));
            Items.Add(Item(tier, ItemSlot.Weapon1, "bow", 5, 0, WeaponType.Bow));
            Items.Add(Item(tier, ItemSlot.Weapon1, "staff", 5, 0, WeaponType.Staff));
            Items.Add(Item(tier, ItemSlot.Weapon2, "shield", 0, 3));
        }

        // One act: its heights (TextureData) index the location list; heights 1 and 2 are cliffs with 7 ground sprites
        // (LocationManager.GetSpriteByLocationIndex), height 0 is what the forts avoid.
        CreatureData bandit = SceneBuilder.Asset<CreatureData>("Bandit");
        bandit.Name = "Bandit";
        bandit.Level = 1;
        bandit.BaseHealth = 20;
        bandit.BaseDamage = 2;
        bandit.BaseDefense = 1;
        bandit.BaseSpeed = 1f;
        bandit.BaseDifficulty = 1;
        bandit.Sprite = Blank;
        bandit.BloodSprite = Blank;
        // This one spawn group becomes the creature pool and the boss pool of every location built
        // in this file.
        CreatureSpawnData bandits = SceneBuilder.Asset<CreatureSpawnData>("Bandits");
        bandits.creatures = new List<CreatureData> { bandit };

        BaseActData act = SceneBuilder.Asset<BaseActData>("Act1");
        act.actName = "Act 1";
        // Scale 8 here and 2 for the cave; the other noise settings come from Noise.
        act.noiseData = Noise(8f);
        act.textureData = SceneBuilder.Asset<TextureData>("Act1Heights");
        // Four heights, one per location below, in ascending order.
        act.textureData.baseStartHeights = new[] { 0.45f, 0.55f, 0.65f, 10f };
        act.baseLocationDataList = new List<BaseLocationData>
        {
            Location(LocationType.ShallowWater, bandits, new Color(0.2f, 0.5f, 0.9f)),
            Location(LocationType.Grass, bandits, new Color(0.4f, 0.8f, 0.3f)),
            Location(LocationType.Forest, bandits, new Color(0.1f, 0.5f, 0.1f)),
            Location(LocationType.Mountain, bandits, new Color(0.5f, 0.5f, 0.5f)),
        };
        // The castle, fort and trade post sit outside baseLocationDataList, so Adventure adds them
        // to each act's zone list by hand.
        act.castleData = Location(LocationType.Castle, bandits, new Color(0.5f, 0.5f, 0.5f));
        act.fortData = Location(LocationType.Fort, bandits, new Color(0.5f, 0.5f, 0.5f));
        act.tradePostData = Location(LocationType.TradePost, bandits, Color.yellow);
        // Acts holds only this act until Map appends Acts[0] again, leaving two entries that are
        // the same asset.
        Acts = new List<BaseActData> { act };
        Map();

        // Indexed by BuildingType: the Cottage (1) houses a hero; the first costs the starter wood (Backend.StarterWood).
        Buildings = new List<BuildingData>
        {
            Building(BuildingType.HuntingLodge, 1, ResourceType.Gold, 100, 1f, buildingPrefab, purchasePrefab, panelPrefab),
            Building(BuildingType.Cottage, 5, ResourceType.Wood, 100, 1.5f, buildingPrefab, cottagePurchasePrefab, panelPrefab),
        };

        // Runs after the items exist; the prefix and suffix it adds go into the lists every item
        // shares, bringing each list to three entries.
        ItemContent();

        Welcome = SceneBuilder.Asset<ConversationData>("Welcome");
        Welcome.characterName = "Claire";
        Welcome.textKey = "tutorial_welcome";
        Welcome.playerResponseKey = "tutorial_welcome_response";
        Welcome.Portrait = Blank;
        // Adventure walks every act, including Map's repeated entry, and overwrites each zone's
        // event and loot pools, so it runs after Map.
        Adventure();
    }

    /// <summary>
    /// The asset name doubles as display name and key stem: Warrior gives the descriptionKey
    /// warrior_description.
    /// </summary>
    static ClassCharacter Class(string name, CharacterClass characterClass, CharacterAttribute baseStat)
    {
        ClassCharacter c = SceneBuilder.Asset<ClassCharacter>(name);
        c.Name = name;
        c.characterClass = characterClass;
        c.BaseStat = baseStat;
        c.descriptionKey = name.ToLower() + "_description";
        c.Portrait = Blank;
        return c;
    }

    static AbilityData Skill(Ability ability, WeaponType weapon, CastType castType, ElementType element)
    {
        // FireArrow gives nameKey firearrow and description key firearrow_description; every skill
        // costs 10 mana.
        AbilityData a = SceneBuilder.Asset<AbilityData>(ability.ToString());
        a.Name = ability.ToString();
        a.nameKey = ability.ToString().ToLower();
        a.localizedDescriptionKey = a.nameKey + "_description";
        a.ability = ability;
        a.weaponRequirement = weapon;
        a.castType = castType;
        a.elementType = element;
        a.manaCost = 10;
        a.icon = Blank;
        return a;
    }

    static AffixStatData Affix(AffixStat stat, PrefixOrSuffix kind, string word)
    {
        // Each affix asset is named after its stat; the low roll range 1–3 and the high range 3–6
        // meet at 3.
        AffixStatData a = SceneBuilder.Asset<AffixStatData>(stat.ToString());
        a.affixName = stat.ToString();
        a.affixStat = stat;
        a.prefixSuffix = kind;
        a.words = new[] { word };
        a.lowRangeMin = 1;
        a.lowRangeMax = 3;
        a.highRangeMin = 3;
        a.highRangeMax = 6;
        a.displayFormat = "+{0} {1}";
        return a;
    }

    static ItemData Item(int tier, ItemSlot slot, string word, int offense, int defense, WeaponType weapon = WeaponType.None)
    {
        // Asset names join tier and word, so a tier 2 helm is T2helm; weapons of one tier differ
        // only by word.
        ItemData item = SceneBuilder.Asset<ItemData>(string.Format("T{0}{1}", tier, word));
        item.itemTier = tier;
        item.Quality = 1;
        item.slot = slot;
        item.weaponType = weapon;
        item.offhandType = OffhandType.Shield;
        item.icon = Blank;
        item.sprite = Blank;
        item.itemNameFormat = "{0}";
        item.itemNameWords = new[] { word };
        item.prefix = string.Empty;
        item.suffix = string.Empty;
        item.Offense = offense * tier;
        item.Defense = defense * tier;
        // Tier 1 needs level 0 and tier 4 needs level 30.
        item.LevelRequirement = (tier - 1) * 10;
        item.possiblePrefixes = Prefixes;
        item.possibleSuffixes = Suffixes;
        item.implicitMods = Implicits;
        return item;
    }

    static NoiseData Noise(float scale)
    {
        // Every call makes a new asset with the same name, Noise; offset keeps its default.
        NoiseData n = SceneBuilder.Asset<NoiseData>("Noise");
        n.noiseScale = scale;
        n.octaves = 3;
        n.persistance = 0.5f;
        n.lacunarity = 2f;
        return n;
    }

    static BaseLocationData Location(LocationType type, CreatureSpawnData creatures, Color color)
    {
        // Creature and boss pools hold the same spawn group; the event and loot pools start empty
        // until Adventure fills them.
        BaseLocationData l = SceneBuilder.Asset<BaseLocationData>(type.ToString());
        l.type = type;
        l.difficulty = 1;
        l.level = 1;
        l.tileBGColor = color;
        l.LocationBackground = Blank;
        l.groundSprites = Enumerable.Repeat(Blank, 7).ToList();
        l.detailSprites = new List<Sprite> { Blank };
        l.creaturePool = new List<CreatureSpawnData> { creatures };
        l.bossPool = new List<CreatureSpawnData> { creatures };
        l.eventPool = new List<EventSpawnData>();
        l.tappableObjectPool = new List<TappableObjectData>();
        l.eventPrefab = camp;
        return l;
    }

    /// <summary>
    /// The exponent drives growth: under PriceData's formula a Cottage at level 2 costs 100·1.5² =
    /// 225 wood, while the lodge's exponent of 1 keeps it at 100 gold.
    /// </summary>
    static BuildingData Building(BuildingType type, int limit, ResourceType currency, int price, float exponent, GameObject prefab, GameObject purchase, GameObject panel)
    {
        BuildingData b = SceneBuilder.Asset<BuildingData>(type.ToString());
        b.limit = limit;
        b.prefab = prefab;
        b.incrementorPrefab = purchase;
        b.panelPrefab = panel;
        // The incrementor and price assets take the type's name plus a suffix, such as
        // CottageIncrementor and CottagePrice.
        b.incrementor = SceneBuilder.Asset<IncrementorData>(type + "Incrementor");
        b.incrementor.priceData = SceneBuilder.Asset<PriceData>(type + "Price");
        b.incrementor.priceData.Resources.Add(currency);
        b.incrementor.priceData.Prices.Add(price);
        b.incrementor.priceData.PriceExponents.Add(exponent);
        b.incrementor.priceData.PricesPerLevel.Add(0);
        return b;
    }
}
