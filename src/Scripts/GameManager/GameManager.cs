/*
 * Registers itself on ApplicationManager so that other scripts have one place to reach every
 * manager component. Awake caches the managers from the same GameObject, while gameData,
 * agentPanel and the screen objects are left as set in the Inspector. Start then asks the server
 * manager to load the save.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public GameData gameData;

	public AgentPanel agentPanel;
	public UIManager uiManager;
	public CreatureManager creatureManager;
	public ItemManager itemManager;
	public CharacterManager characterManager;
	public LocationManager locationManager;
	public PlayerManager playerManager;
	public RouteManager routeManager;
	public ResourceManager resourceManager;
	public RewardManager rewardManager;
	public BuildingManager buildingManager;
	public IncrementorManager incrementorManager;
	public IAPurchasingManager iaPurchasingManager;
	public CatchUpTimeManager catchUpTimeManager;
	public PetManager petManager;
	public ServerTimerManager serverTimerManager;
	public EventManager eventManager;
	public AbilityManager abilityManager;
	public TalentManager talentManager;
	public ProgressManager progressManager;
	public AchievementManager achievementManager;
	public TutorialManager tutorialManager;
	public KeyManager keyManager;
	public TapManager tapManager;
	public AdManager adManager;
	public PotionManager potionManager;
	public TapObjectManager tapObjectManager;
	public ObjectPoolManager objectPoolManager;
	public LocalizationManager localizationManager;

	public GameObject MainGameScreen;
	public GameObject MainMenuScreen;
	public GameObject CharacterSelectScreen;
	public GameObject CreateCharacterScreen;
	public GameObject CharacterDetailScreen;
	public GameObject TaskDetailScreen;

    public float timeScale = 1f;

    void Awake()
    {
        // Unity runs Awake on scene objects before any Start, so other scripts' Start methods can
        // already reach gameManager and its managers.
        ApplicationManager.instance.gameManager = this;

        // GetComponent returns null when the component is missing from this GameObject, so every
        // manager has to be attached beside GameManager.
        uiManager = GetComponent<UIManager>();
        itemManager = GetComponent<ItemManager>();
        characterManager = GetComponent<CharacterManager>();
        creatureManager = GetComponent<CreatureManager>();
        locationManager = GetComponent<LocationManager>();
        playerManager = GetComponent<PlayerManager>();
        routeManager = GetComponent<RouteManager>();
        resourceManager = GetComponent<ResourceManager>();
        rewardManager = GetComponent<RewardManager>();
        buildingManager = GetComponent<BuildingManager>();
        incrementorManager = GetComponent<IncrementorManager>();
        iaPurchasingManager = GetComponent<IAPurchasingManager>();
        catchUpTimeManager = GetComponent<CatchUpTimeManager>();
        serverTimerManager = GetComponent<ServerTimerManager>();
        eventManager = GetComponent<EventManager>();
        abilityManager = GetComponent<AbilityManager>();
        talentManager = GetComponent<TalentManager>();
        achievementManager = GetComponent<AchievementManager>();
        tutorialManager = GetComponent<TutorialManager>();
        keyManager = GetComponent<KeyManager>();
        tapManager = GetComponent<TapManager>();
        adManager = GetComponent<AdManager>();
        potionManager = GetComponent<PotionManager>();
        tapObjectManager = GetComponent<TapObjectManager>();
        progressManager = GetComponent<ProgressManager>();
        localizationManager = GetComponent<LocalizationManager>();
        petManager = GetComponent<PetManager>();
        objectPoolManager = GetComponent<ObjectPoolManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Loading the save waits until Start, after every manager has finished its own Awake
        // setup.
        ApplicationManager.instance.serverManager.ReadSaveFromServer();
    }

	/// <summary>
	/// Application.Quit does nothing inside the Unity editor.
	/// </summary>
	public void Quit()
    {
        Application.Quit();
    }
}
