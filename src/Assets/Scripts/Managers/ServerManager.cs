/*
 * Acts as the game's client for GameSparks cloud events. Nearly every method builds a
 * LogEventRequest with an event key and attributes and sends it; on success it passes the
 * LogEventResponse to a callback or an On... reader, which writes values into managers reached
 * through ApplicationManager.instance, and on failure it logs the errors. ReadSaveFromServer
 * fetches one startup payload, and OnGetStartupPlayerSaveData spreads it across every reader.
 * Character data waits in DownloadedCharacters until Update turns it into live characters. Update
 * also drives one timer for periodic full saves and one for flushing batched currency changes.
 * Start must run before any currency call, because it fills the code maps those calls index.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Linq;

public class ServerManager : MonoBehaviour
{
    /// <summary>
    /// Reverse of ServerResourceCodes, turning a two-letter server currency code back into a
    /// ResourceType. Readers index it directly, so a code not added in Start throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, ResourceType> ServerResourceCodeToType = new Dictionary<string, ResourceType>();
    /// <summary>
    /// Two-letter code sent as CurrencyCode for each resource type; filled once in Start.
    /// </summary>
    private Dictionary<ResourceType, string> ServerResourceCodes = new Dictionary<ResourceType, string>();

    /// <summary>
    /// Mirrors the availability flag reported to GsServiceHandler.
    /// </summary>
    public bool isConnected;
    /// <summary>
    /// Set from the authentication response in OnLoginSuccess; it stays empty until a login
    /// succeeds.
    /// </summary>
    public string currentLoggedInUserId = string.Empty;
    public string TitleId = "YOUR_TITLE_ID";
    /// <summary>
    /// Per-resource amounts earned but not yet sent; DoSendResources sends and zeroes them every
    /// SaveCurrencyRate seconds. UnsentSpentCurrency plays the same role for amounts spent.
    /// </summary>
    private Dictionary<ResourceType, int> UnsentCurrency = new Dictionary<ResourceType, int>();
    private Dictionary<ResourceType, int> UnsentSpentCurrency = new Dictionary<ResourceType, int>();
    /// <summary>
    /// Seconds between currency flushes and between full saves, measured by the timers below, which
    /// Update advances more slowly during catch-up.
    /// </summary>
    public float SaveCurrencyRate = 5f;
    public float SaveGameRate = 60f;

    private float saveGameTimer;
    private float saveCurrencyTimer;

    /// <summary>
    /// Character loading state. charactersLoaded counts entries staged from the startup data,
    /// totalCharacterCount is the size of that list, and loadedCharacters becomes true once the
    /// staged data has become characters or there was none. Reset returns all three to their start.
    /// </summary>
    private int charactersLoaded;
    private bool loadedCharacters;
    private int totalCharacterCount;
    /// <summary>
    /// Save data staged by OnReadUserCharacters until Update calls LoadCharacters; only Reset
    /// clears it.
    /// </summary>
    private List<CharacterSaveData> DownloadedCharacters = new List<CharacterSaveData>();

    /// <summary>
    /// Zone used when characters finish loading. OnGetCurrentZone overwrites it, and it keeps this
    /// default when the server sends no CurrentZone.
    /// </summary>
    private int currentZoneIndex = 22;

    /// <summary>
    /// Parameters shared by the item move methods. isRing2 and isSwap are sent as ints, and the
    /// warehouse moves read only itemInstanceId.
    /// </summary>
    public class MoveItemRequest
    {
        public string itemId;
        public string characterId;
        public string itemInstanceId;
        public int isRing2;
        public int isSwap;
    }

    /// <summary>
    /// Builds both currency maps, zeroes the batching counters, then subscribes to the availability
    /// event. Dictionary.Add throws on a key that is already present, so this must run only once
    /// per component.
    /// </summary>
    public void Start()
	{
        ServerResourceCodes.Add(ResourceType.Gold, "GD");
        ServerResourceCodes.Add(ResourceType.Food, "FD");
        ServerResourceCodes.Add(ResourceType.Wood, "WD");
        ServerResourceCodes.Add(ResourceType.Ore, "OR");
        ServerResourceCodes.Add(ResourceType.Gem, "GM");
        ServerResourceCodes.Add(ResourceType.Crystal, "CR");
		// The reverse map is built from the forward map's values, so the two maps cannot disagree
		// on a code.
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Gold], ResourceType.Gold);
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Food], ResourceType.Food);
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Wood], ResourceType.Wood);
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Ore], ResourceType.Ore);
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Gem], ResourceType.Gem);
		ServerResourceCodeToType.Add(ServerResourceCodes[ResourceType.Crystal], ResourceType.Crystal);
        // Casting the loop index to ResourceType assumes the enum values run from 0 to N-1 without
        // gaps; DoSendResources makes the same assumption.
        for (int i = 0; i < Enum.GetValues(typeof(ResourceType)).GetLength(0); i++) {
            UnsentCurrency.Add((ResourceType)i, 0);
            UnsentSpentCurrency.Add((ResourceType)i, 0);
        }
        GS.GameSparksAvailable += GsServiceHandler;
    }

    /// <summary>
    /// Clears the character loading state so a later startup read can stage characters again and
    /// trigger LoadCharacters. Without it, charactersLoaded would keep counting from the earlier
    /// load and would not equal the new total.
    /// </summary>
    public void Reset()
    {
        charactersLoaded = 0;
        totalCharacterCount = 0;
        loadedCharacters = false;
        DownloadedCharacters.Clear();
    }

    /// <summary>
    /// Sends ResetPlayer with isPrestige 1 and, on success, asks ApplicationManager to reload the
    /// game. ClearAllSaveData sends the same event with isPrestige 0.
    /// </summary>
    public void Prestige()
    {
        var request = new LogEventRequest();
        request.SetEventKey("ResetPlayer");
        request.SetEventAttribute("isPrestige", 1);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                ApplicationManager.instance.ReLoadGame();
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Requests the combined startup payload; on success OnGetStartupPlayerSaveData hands each part
    /// to its reader.
    /// </summary>
    public void ReadSaveFromServer()
    {
        RunServerScript("GetStartupPlayerSaveData", OnGetStartupPlayerSaveData);
    }

    void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Runs each frame once a gameManager exists. It advances the save timers, fires saves when
    /// they pass their rates, and finishes the character load.
    /// </summary>
    public void Update()
    {
        if (ApplicationManager.instance.gameManager == null) { return; }
        // During catch-up the timers advance by frame time divided by catchUpSpeed. For example, a
        // 0.02 second frame at speed 4 adds 0.005 to each timer.
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            saveGameTimer += Time.deltaTime / ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpSpeed;
            saveCurrencyTimer += Time.deltaTime / ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpSpeed;
        }
        else
        {
            saveGameTimer += Time.deltaTime;
            saveCurrencyTimer += Time.deltaTime;
        }
        // Full saves wait for loadedCharacters, so a party that has not finished loading is not
        // saved by this timer. The timer is zeroed before the save is sent.
        if (loadedCharacters && saveGameTimer > SaveGameRate)
        {
            saveGameTimer = 0;
            SaveGame();
        }
        // The currency flush runs whether or not characters have loaded.
        if (saveCurrencyTimer > SaveCurrencyRate)
        {
            DoSendResources();
            saveCurrencyTimer = 0;
        }

        // Fires once, on the first frame after OnReadUserCharacters has staged every character:
        // the counts match, and loadedCharacters then blocks repeats. With no characters
        // totalCharacterCount is 0, so this branch is skipped and OnReadUserCharacters sets
        // loadedCharacters itself.
        if(totalCharacterCount > 0 && charactersLoaded == totalCharacterCount && !loadedCharacters) {
            loadedCharacters = true;
            LoadCharacters();
            // The saved zone is mapped to its location level. The location manager is reset with a
            // level two below that and the zone index, then the route manager is reset with -1.
            int levelIndex = ApplicationManager.instance.gameManager.locationManager.LocationLevelFromLocationIndex(currentZoneIndex);
            ApplicationManager.instance.gameManager.locationManager.Reset(levelIndex - 2, currentZoneIndex);
            ApplicationManager.instance.gameManager.routeManager.Reset(-1);
        }
    }

    /// <summary>
    /// Handler for GS.GameSparksAvailable, subscribed in Start. Only losing the connection shows an
    /// error; regaining it just sets the flag.
    /// </summary>
    private void GsServiceHandler(bool available)
    {
        if (!available) {
            isConnected = false;
            ApplicationManager.instance.gameManager.uiManager.ShowError("Server Connection Lost!");
        }
        else {
            isConnected = true;
        }
    }

    /// <summary>
    /// Writes the response's error JSON to the Unity console; most request failures in this class
    /// end here.
    /// </summary>
    private void LogError(LogEventResponse response)
    {
        Debug.LogError("Error.");
        Debug.LogError(response.Errors.JSON);
    }

    /// <summary>
    /// Same ResetPlayer event as Prestige, but with isPrestige 0. On success it reloads the active
    /// scene in Single mode, which replaces all loaded scenes, instead of calling ReLoadGame.
    /// </summary>
    public void ClearAllSaveData()
    {
        var request = new LogEventRequest();
        request.SetEventKey("ResetPlayer");
        request.SetEventAttribute("isPrestige", 0);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 
                    UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
            else
            {
                LogError(response);
            }
        });
    }

    public void ClearedAllDataCallback(LogEventResponse response)
    {
        if (response != null && !response.HasErrors)
        {
        }
    }

    /// <summary>
    /// Sends an event with no attributes under the given key. The callback runs only on success; a
    /// failed response is only logged and the callback never runs, so callers get no failure
    /// signal.
    /// </summary>
    public void RunServerScript(string key, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey(key);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Success callback that ignores the response; SaveGame passes it, so each character save needs
    /// no follow-up.
    /// </summary>
    public void StandardCallback(LogEventResponse response)
    {
    }

    /// <summary>
    /// The login methods share one pattern. On success they set isAuthenticated and continue
    /// through OnLoginSuccess; on failure they raise LoginFailure with no payload.
    /// </summary>
    public void AuthenticateDevice(string displayName) {
        var request = new DeviceAuthenticationRequest();
        request.SetDisplayName(displayName);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Player Device Authenticated");
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure, null);
                Debug.Log("Error Authenticating Device");
            }
        });
    }
    /// <summary>
    /// Same flow as AuthenticateDevice, but signs in with a Facebook access token.
    /// </summary>
    public void AuthenticateFacebook(string accessToken)
    {
        var request = new FacebookConnectRequest();
        request.SetAccessToken(accessToken);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Facebook Player Authenticated" );
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure, null);
                Debug.Log("Error Authenticating Facebook Player" );
            }
        });
    }

    /// <summary>
    /// Same flow with a Google server auth code; on failure it also logs the DETAILS entry of the
    /// error data.
    /// </summary>
    public void AuthenticateGoogle(string serverAuthCode)
    {
        Debug.Log("Authenticating Request with serverAuthCode");
        var request = new GooglePlusConnectRequest();
        request.SetCode(serverAuthCode);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Google Player Authenticated");
                ApplicationManager.instance.isAuthenticated = true;
                OnLoginSuccess(response);
            }
            else
            {
                Debug.Log(response.Errors.GetString("DETAILS"));
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure, null);
                Debug.Log("Error Authenticating Google Player");
            }
        });
    }

    /// <summary>
    /// Only creates the account. No callback, event or login follows, so a caller must call
    /// Authenticate separately to sign in.
    /// </summary>
    public void Register(string displayName, string userName, string password)
    {
        var request = new RegistrationRequest();
        request.SetDisplayName(displayName)
            .SetPassword(password)
            .SetUserName(userName);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Player Registered");
            }
            else
            {
                Debug.Log("Error Registering Player");
            }
        });
    }

    /// <summary>
    /// Username and password login, with the same success and failure handling as the other login
    /// methods.
    /// </summary>
    public void Authenticate(string userName, string password)
    {
        var request = new AuthenticationRequest();
        request.SetUserName(userName)
            .SetPassword(password);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Player Authenticated...");
                ApplicationManager.instance.isAuthenticated = true;
                Debug.Log(ApplicationManager.instance.isAuthenticated.ToString());
                OnLoginSuccess(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginFailure, null);
                Debug.Log("Error Authenticating Player...");
            }
        });
    }

    /// <summary>
    /// Shared continuation after any login: it records the user id, requests options and raises
    /// LoginSuccess. Catch-up time and server timers are requested here only when a gameManager
    /// exists and its player manager reports GameStarted; the startup payload also carries both.
    /// </summary>
    private void OnLoginSuccess(AuthenticationResponse response)
    {
        currentLoggedInUserId = response.UserId;
        // The options request is sent without waiting, so LoginSuccess is raised before
        // OnGetOptions runs.
        RunServerScript("GetOptions", OnGetOptions);
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginSuccess, null);
        if(ApplicationManager.instance.gameManager != null && ApplicationManager.instance.gameManager.playerManager.GameStarted) {
            RunServerScript("GetCatchUpTime", OnGetCatchUpTime);
            RunServerScript("GetServerTimers", OnGetServerTimers);
        }
    }

    /// <summary>
    /// Copies each character's save data into an array and sends one SaveCharacter request per
    /// character, then the catch-up time. Requests are not batched, so three characters mean four
    /// requests.
    /// </summary>
    public void SaveGame()
    {
        List<Character> charObjs = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        CharacterSaveData[] cObjs = new CharacterSaveData[charObjs.Count];
        int i = 0;
        foreach(Character o in charObjs) {
            cObjs[i] = o.characterData.GetSaveData();
            i++;
        }
        SaveCharacters(cObjs, StandardCallback);
        SaveCatchUpTime(ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime);
    }

    /// <summary>
    /// Each character goes out as its own request, and callback runs once per successful one.
    /// </summary>
    public void SaveCharacters(CharacterSaveData[] cObjs, Action<LogEventResponse> callback) {
        foreach(CharacterSaveData cObj in cObjs) {
            SaveCharacter(cObj, callback);
        }
    }

    /// <summary>
    /// The int arrays are sent as JSON strings built by JsonHelper, and
    /// GetCharacterSaveDataFromServerData reads them back as int lists under the same names. A
    /// field added here needs a matching read there.
    /// </summary>
    public void SaveCharacter(CharacterSaveData saveData, Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveCharacter");
        request.SetEventAttribute("characterId", saveData.characterId);
        request.SetEventAttribute("characterName", saveData.characterName);
        request.SetEventAttribute("level", saveData.level);
        request.SetEventAttribute("portraitIndex", saveData.portraitIndex);
        request.SetEventAttribute("attributeLevels", JsonHelper.arrayToJson<int>(saveData.attributeLevels));
        request.SetEventAttribute("talentLevels", JsonHelper.arrayToJson<int>(saveData.talentLevels));
        request.SetEventAttribute("abilityLevels", JsonHelper.arrayToJson<int>(saveData.abilityLevels));
        request.SetEventAttribute("abilityExperience", JsonHelper.arrayToJson<int>(saveData.abilityExperience));
        request.SetEventAttribute("cottageLevels", JsonHelper.arrayToJson<int>(saveData.cottageLevels));
        request.SetEventAttribute("fightIndex", saveData.fightIndex);
        request.SetEventAttribute("gotFreeItem", saveData.gotFreeItem);
        request.SetEventAttribute("cottageLocation", saveData.cottageLocation);
        request.SetEventAttribute("characterClass", saveData.characterClass);
        request.SetEventAttribute("birthDate", saveData.birthDate);
        request.SetEventAttribute("equippedAbilityIndex", saveData.equippedAbilityIndex);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Tells the server to remove the character; nothing local changes on success.
    /// </summary>
    public void DismissCharacter(string characterId) {
        var request = new LogEventRequest();
        request.SetEventKey("DismissCharacter");
        request.SetEventAttribute("characterId", characterId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends the item's affixes and implicits as JSON arrays keyed by item instance, along with its
    /// tiered slot index and its slot as an int.
    /// </summary>
    public void SaveItemAffixes(ItemData item, AffixSaveData[] affixes, AffixSaveData[] implicits) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveItemAffixes");
        request.SetEventAttribute("itemInstanceId", item.itemInstanceId);
        request.SetEventAttribute("itemTierIndex", item.tieredSlotIndex);
        request.SetEventAttribute("itemSlot", (int)item.slot);
        request.SetEventAttribute("affixList", JsonHelper.arrayToJson<AffixSaveData>(affixes));
        request.SetEventAttribute("implicitList", JsonHelper.arrayToJson<AffixSaveData>(implicits));
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The two mule and character moves share MoveItem; only the event key differs.
    /// </summary>
    public void MoveItemFromMuleToCharacter(MoveItemRequest req, Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("MoveItemFromMuleToCharacter");
        MoveItem(request, req, callback);
    }

    public void MoveItemFromCharacterToMule(MoveItemRequest req, Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("MoveItemFromCharacterToMule");
        MoveItem(request, req, callback);
    }

    /// <summary>
    /// Warehouse moves send only the item instance id. A failure raises CompletedItemSwap before
    /// logging; success raises nothing here and only runs callback.
    /// </summary>
    public void MoveItemFromMuleToWarehouse(MoveItemRequest req, Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("MoveItemFromMuleToWarehouse");
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap, null);
                LogError(response);
            }
        });
    }

    public void MoveItemFromWarehouseToMule(MoveItemRequest req, Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("MoveItemFromWarehouseToMule");
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap, null);
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Adds the five move fields to the prepared request and sends it. On failure it logs and
    /// raises CompletedItemSwap with no payload; on success it only runs callback.
    /// </summary>
    private void MoveItem(LogEventRequest request, MoveItemRequest req, Action<LogEventResponse> callback) {
        request.SetEventAttribute("characterId", req.characterId);
        request.SetEventAttribute("itemId", req.itemId);
        request.SetEventAttribute("itemInstanceId", req.itemInstanceId);
        request.SetEventAttribute("isRing2", req.isRing2);
        request.SetEventAttribute("isSwap", req.isSwap);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap, null);
            }
        });
    }

    /// <summary>
    /// Asks the server to raise the quality of one item instance; nothing in the response is used
    /// locally.
    /// </summary>
    public void IncreaseItemQuality(ItemData item) {
        var request = new LogEventRequest();
        request.SetEventKey("IncreaseItemQuality");
        request.SetEventAttribute("itemInstanceId", item.itemInstanceId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// All ids go out in one request as a JSON array, so an empty array still sends a request.
    /// </summary>
    public void DestroyItems(string[] itemInstanceIds) {
        var request = new LogEventRequest();
        request.SetEventKey("DestroyItems");
        request.SetEventAttribute("itemInstanceIds", JsonHelper.arrayToJson<string>(itemInstanceIds));
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// One startup response feeds every reader in this order. A reader that throws, for example
    /// when it casts a missing field without a null check, stops every reader after it.
    /// OnReadUserCharacters only stages characters; they become live later in Update.
    /// </summary>
    private void OnGetStartupPlayerSaveData(LogEventResponse response) {
        OnGetCurrency(response);
        OnGetHighestLevelReached(response);
        OnReadIncrementorLevels(response);
        OnGetAchievements(response);
        OnReadUserCharacters(response);
        OnGetCompletedTasks(response);
        OnReadBuildingCounts(response);
        OnReadBuildingLocations(response);
        OnGetCatchUpTime(response);
        OnGetServerTimers(response);
        OnGetNumKeys(response);
        OnGetAdsWatched(response);
        OnGetPurchases(response);
        OnGetPotions(response);
        OnGetCurrentZone(response);
    }

    /// <summary>
    /// Stages and counts each downloaded character, then records the list size as the total so
    /// Update can tell when staging is complete.
    /// </summary>
    private void OnReadUserCharacters(LogEventResponse result)
    {
        List<GSData> data = result.ScriptData.GetGSDataList("Characters");

        if (data != null) {
            foreach(GSData d in data) {
                DownloadedCharacters.Add(GetCharacterSaveDataFromServerData(d));
                charactersLoaded += 1;
            }
            totalCharacterCount = data.Count;
        }
        // When nothing was staged, whether from an empty list or a missing Characters key, the
        // tutorial starts.
        if(charactersLoaded == 0) {
            ApplicationManager.instance.gameManager.tutorialManager.StartTutorial();
        }

        // With a total of zero the load branch in Update cannot fire, so the flag is set here.
        // That also lets the periodic full save start.
        if(totalCharacterCount == 0) {
            loadedCharacters = true;
        }
    }

    /// <summary>
    /// Converts one server character document to CharacterSaveData. The id is the string in the
    /// nested _id object's $oid field. Scalar fields are cast from GetInt without a null check, so
    /// each must be present; missing arrays fall back to zero-filled arrays sized by their enum.
    /// </summary>
    public CharacterSaveData GetCharacterSaveDataFromServerData(GSData character)
    {
        CharacterSaveData saveData = new CharacterSaveData();
        saveData.characterId = character.GetGSData("_id").GetString("$oid");
        saveData.level = (int)character.GetInt("level");
        saveData.characterName = character.GetString("characterName");
        saveData.fightIndex = (int)character.GetInt("fightIndex");
        saveData.equippedAbilityIndex = (int)character.GetInt("equippedAbilityIndex");
        saveData.portraitIndex = (int)character.GetInt("portraitIndex");
        saveData.gotFreeItem = (int)character.GetInt("gotFreeItem");
        saveData.cottageLocation = (int)character.GetInt("cottageLocation");
        saveData.characterClass = (int)character.GetInt("characterClass");
        saveData.birthDate = character.GetString("birthDate");
        // A missing talentLevels gives one zero per Talent value; a Talent enum with 6 values
        // would give new int[6].
        if (character.GetIntList("talentLevels") != null) {
            saveData.talentLevels = character.GetIntList("talentLevels").ToArray();
        }
        else {
            var size = Enum.GetValues(typeof(Talent)).GetLength(0);
            saveData.talentLevels = new int[size];
        }
        if (character.GetIntList("attributeLevels") != null) {
            saveData.attributeLevels = character.GetIntList("attributeLevels").ToArray();
        }
        else {
            var size = Enum.GetValues(typeof(CharacterAttribute)).GetLength(0);
            saveData.attributeLevels = new int[size];
        }
        {
            // Ability levels and experience share one fallback size, so missing lists come back
            // with equal lengths. A list that is present keeps the server's length, which is not
            // checked against the enum count.
            var size = Enum.GetValues(typeof(Ability)).GetLength(0);
            if (character.GetIntList("abilityLevels") != null) {
                saveData.abilityLevels = character.GetIntList("abilityLevels").ToArray();
            }
            else {
                saveData.abilityLevels = new int[size];
            }
            if (character.GetIntList("abilityExperience") != null) {
                saveData.abilityExperience = character.GetIntList("abilityExperience").ToArray();
            }
            else {
                saveData.abilityExperience = new int[size];
            }
        }
        {
            var size = Enum.GetValues(typeof(UpgradeType)).GetLength(0);
            if (character.GetIntList("cottageLevels") != null) {
                saveData.cottageLevels = character.GetIntList("cottageLevels").ToArray();
            }
            else {
                saveData.cottageLevels = new int[size];
            }
        }
        return saveData;
    }

    /// <summary>
    /// Builds the mule, requests the mule and warehouse inventories, then adds staged characters in
    /// ascending fightIndex order; fight indices 2, 0, 1 are added as 0, 1, 2. Each inventory
    /// request is sent after its character is added, so OnReadCharacterInventory can find that
    /// character by id.
    /// </summary>
    private void LoadCharacters()
    {
        ApplicationManager.instance.gameManager.playerManager.BuildMule();
        GetPlayerInventory();
        GetWarehouseInventory();
        DownloadedCharacters.Sort((CharacterSaveData x, CharacterSaveData y) => x.fightIndex.CompareTo(y.fightIndex));
        foreach(CharacterSaveData saveData in DownloadedCharacters) {
            CharacterData cData = new CharacterData();
            cData.LoadSaveData(saveData);
            ApplicationManager.instance.gameManager.playerManager.AddCharacter(cData);
            GetCharacterInventory(cData.characterId);
        }
    }

    private void GetPlayerInventory() {
        var request = new LogEventRequest();
        request.SetEventKey("GetPlayerInventory");
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnGetPlayerInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Each server item instance is converted by the item manager and added to the mule with null
    /// and false as the other arguments. The list is used without a null check, so the response
    /// must contain PlayerInventory.
    /// </summary>
    private void OnGetPlayerInventory(LogEventResponse result)
    {
        List<GSData> data = result.ScriptData.GetGSDataList("PlayerInventory");
        Debug.Log("Got Player inventory " + data.Count);
        foreach(GSData d in data) {
            ItemData itemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(d);
            ApplicationManager.instance.gameManager.playerManager.AddItemToMule(itemData, null, false);
        }
    }

    private void GetWarehouseInventory() {
        var request = new LogEventRequest();
        request.SetEventKey("GetWarehouseInventory");
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnGetWarehouseInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Warehouse counterpart of OnGetPlayerInventory, reading WarehouseInventory.
    /// </summary>
    private void OnGetWarehouseInventory(LogEventResponse result)
    {
        List<GSData> data = result.ScriptData.GetGSDataList("WarehouseInventory");
        Debug.Log("Got Warehouse " + data.Count);
        foreach(GSData d in data) {
            ItemData itemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(d);
            ApplicationManager.instance.gameManager.playerManager.AddItemToWarehouse(itemData, null, false);
        }
    }

    /// <summary>
    /// Fetches one character's equipped items. The response names its character, so responses can
    /// be matched whatever order they arrive in.
    /// </summary>
    private void GetCharacterInventory(string characterId) {
        var request = new LogEventRequest();
        request.SetEventKey("GetCharacterInventory");
        request.SetEventAttribute("characterId", characterId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnReadCharacterInventory(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Finds the live character whose id matches the response, equips every item with the flag
    /// true, and stops at the first match. An id with no match equips nothing, but HealParty still
    /// runs after every response.
    /// </summary>
    private void OnReadCharacterInventory(LogEventResponse result)
    {
        GSData inventoryData = result.ScriptData.GetGSData("CharacterInventory");

        string characterId = inventoryData.GetString("characterId");
        List<GSData> data = inventoryData.GetGSDataList("Inventory");
        foreach(Character c in ApplicationManager.instance.gameManager.playerManager.GetCharacters()) {
            if(c.characterData.characterId == characterId) {
                foreach(GSData d in data) {
                    ItemData itemData = ApplicationManager.instance.gameManager.itemManager.GetItemDataFromServerInstance(d);
                    c.EquipItem(itemData, true);
                }
                break;
            }
        }
        ApplicationManager.instance.gameManager.playerManager.HealParty();
    }

    /// <summary>
    /// CraftItem, DropSpecificTierItem, DropItem and DropStarterWeapon all send the DropItem event
    /// with different attributes. Crafting names the slot and tier and sets isRandom and isStatic
    /// to 0.
    /// </summary>
    public void CraftItem(int itemTier, ItemSlot itemSlot, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("itemSlot", (int)itemSlot);
        request.SetEventAttribute("itemTier", itemTier);
        request.SetEventAttribute("isRandom", 0);
        request.SetEventAttribute("isStatic", 0);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Same as CraftItem, but the slot comes from Random.Range(0, 8). Its int form excludes the
    /// upper bound, giving slots 0 through 7.
    /// </summary>
    public void DropSpecificTierItem(int itemTier, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("itemSlot", UnityEngine.Random.Range(0,8));
        request.SetEventAttribute("itemTier", itemTier);
        request.SetEventAttribute("isRandom", 0);
        request.SetEventAttribute("isStatic", 0);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Level-based drop that sends only the drop level and the party luck from the player manager.
    /// </summary>
    public void DropItem(int level, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("dropLevel", level);
        request.SetEventAttribute("luck", ApplicationManager.instance.gameManager.playerManager.GetPartyLuck());
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends three independent DropItem requests for the character: a Weapon1 item whose tier index
    /// is the character class as an int, then chest and boot items at tier index 0. All three use
    /// the same fixed item id. Callback runs once per successful request, up to three times, in
    /// whatever order the responses return.
    /// </summary>
    public void DropStarterWeapon(CharacterData characterData, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("itemId", "T1Q1Item");
        request.SetEventAttribute("itemTierIndex", (int)characterData.characterClass);
        request.SetEventAttribute("itemSlot", (int)ItemSlot.Weapon1);
        request.SetEventAttribute("isRandom", 0);
        request.SetEventAttribute("isStatic", 0);
        request.SetEventAttribute("characterId", characterData.characterId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
        // The request variable is reused for a new request; the previous one has already been
        // sent.
        request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("itemId", "T1Q1Item");
        request.SetEventAttribute("itemTierIndex", 0);
        request.SetEventAttribute("itemSlot", (int)ItemSlot.Chest);
        request.SetEventAttribute("isRandom", 0);
        request.SetEventAttribute("isStatic", 0);
        request.SetEventAttribute("characterId", characterData.characterId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
        request = new LogEventRequest();
        request.SetEventKey("DropItem");
        request.SetEventAttribute("itemId", "T1Q1Item");
        request.SetEventAttribute("itemTierIndex", 0);
        request.SetEventAttribute("itemSlot", (int)ItemSlot.Boot);
        request.SetEventAttribute("isRandom", 0);
        request.SetEventAttribute("isStatic", 0);
        request.SetEventAttribute("characterId", characterData.characterId);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Only failures are handled; on success nothing local changes.
    /// </summary>
    public void DestroyBuilding(int location, BuildingType type) {
        var request = new LogEventRequest();
        request.SetEventKey("DestroyBuilding");
        request.SetEventAttribute("BuildingType", (int)type);
        request.SetEventAttribute("SlotIndex", location);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends the building's name, type and slot; the caller's callback handles the successful
    /// response.
    /// </summary>
    public void ConstructBuilding(ConstructBuildingRequest data, Action<LogEventResponse> callback)
    {
        Debug.Log("ServerManager.ConstructBuilding");
        var request = new LogEventRequest();
        request.SetEventKey("ConstructBuilding");
        request.SetEventAttribute("Name", data.Name);
        request.SetEventAttribute("BuildingType", data.BuildingType);
        request.SetEventAttribute("SlotIndex", data.SlotIndex);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The list index is the building slot and the value is its BuildingType; a negative value
    /// marks an empty slot. For example, [2, -1, 0] gives slot 0 type 2 and slot 2 type 0, leaving
    /// slot 1 out. The map is cleared first so earlier slots do not linger, then LoadBuildings
    /// builds from it.
    /// </summary>
    private void OnReadBuildingLocations(LogEventResponse result)
    {
        List<int> data = result.ScriptData.GetIntList("BuildingLocations");

        if (data != null)
        {
            int i = 0;
            ApplicationManager.instance.gameManager.buildingManager.BuildingLocations.Clear();
            foreach (int buildingType in data)
            {
                if (buildingType >= 0)
                {
                    ApplicationManager.instance.gameManager.buildingManager.BuildingLocations.Add(i, (BuildingType)buildingType);
                }
                // The slot counter also advances for skipped entries, which keeps indices aligned
                // with slots.
                i++;
            }
            ApplicationManager.instance.gameManager.buildingManager.LoadBuildings();
        }
    }

    /// <summary>
    /// The list index is the BuildingType and the value its count. For each non-negative count the
    /// building manager is initialized, and the count becomes the level of that type's incrementor
    /// if one exists. A missing BuildingCounts key changes nothing.
    /// </summary>
    private void OnReadBuildingCounts(LogEventResponse result)
    {
        List<int> data = result.ScriptData.GetIntList("BuildingCounts");

        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                int buildingCount = data[i];
                if (buildingCount >= 0)
                {
                    ApplicationManager.instance.gameManager.buildingManager.Init();
                    if (ApplicationManager.instance.gameManager.buildingManager.IncrementorDict.ContainsKey((BuildingType)i))
                    {
                        ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[(BuildingType)i].SetLevel(buildingCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the upgrade type as an int; the callback receives the successful response.
    /// </summary>
    public void UpgradeIncrementor(UpgradeType type, Action<LogEventResponse> callback)
    {
        var request = new LogEventRequest();
        request.SetEventKey("UpgradeIncrementor");
        request.SetEventAttribute("type", (int)type);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The index is the UpgradeType and the value its level. Negative entries are skipped and leave
    /// the current level, so [3, -1, 5] sets types 0 and 2 to 3 and 5.
    /// </summary>
    private void OnReadIncrementorLevels(LogEventResponse result)
    {
        List<int> data = result.ScriptData.GetIntList("IncrementorLevels");

        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                int level = data[i];
                if (level >= 0)
                {
                    ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[(UpgradeType)i] = level;
                }
            }
        }
    }

    /// <summary>
    /// For each resource, sends AddCurrency with the unsent earned amount and SubtractCurrency with
    /// the unsent spent amount, skipping zero or negative amounts. Both counters are zeroed right
    /// after sending, not on success, so an amount whose request fails is not resent.
    /// </summary>
    private void DoSendResources()
    {
        for (int i = 0; i < Enum.GetValues(typeof(ResourceType)).GetLength(0); i++)
        {
            ResourceType resource = (ResourceType)i;
            int amt = UnsentCurrency[resource];
            if (amt > 0)
            {
                var request = new LogEventRequest();
                request.SetEventKey("AddCurrency");
                request.SetEventAttribute("CurrencyCode", ServerResourceCodes[resource]);
                request.SetEventAttribute("Amount", amt);
                request.Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        // Each response carries the new balance, which OnVirtualResourcesModified
                        // writes over the local value.
                        OnVirtualResourcesModified(response);
                    }
                    else
                    {
                        LogError(response);
                    }
                });
            }
            UnsentCurrency[resource] = 0;
            amt = UnsentSpentCurrency[resource];
            if (amt > 0)
            {
                var request = new LogEventRequest();
                request.SetEventKey("SubtractCurrency");
                request.SetEventAttribute("CurrencyCode", ServerResourceCodes[resource]);
                request.SetEventAttribute("Amount", amt);
                request.Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        OnVirtualResourcesModified(response);
                    }
                    else
                    {
                        LogError(response);
                    }
                });
            }
            UnsentSpentCurrency[resource] = 0;
        }
    }

    /// <summary>
    /// Unbatched add: the change goes out at once instead of waiting for the currency timer.
    /// </summary>
    public void AddResources(ResourceType type, int amt) {
        var request = new LogEventRequest();
        request.SetEventKey("AddCurrency");
        request.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
        request.SetEventAttribute("Amount", amt);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnVirtualResourcesModified(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Unbatched subtract, handled the same way as AddResources.
    /// </summary>
    public void RemoveResources(ResourceType type, int amt) {
        var request = new LogEventRequest();
        request.SetEventKey("SubtractCurrency");
        request.SetEventAttribute("CurrencyCode", ServerResourceCodes[type]);
        request.SetEventAttribute("Amount", amt);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnVirtualResourcesModified(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Reads the Balance object, maps its CurrencyCode back to a ResourceType and stores Amount as
    /// the new balance; code GD with Amount 540 sets Gold to 540 whatever it was. It then raises
    /// ReceivedResources with the type name, such as Gold. Without a gameManager the response is
    /// dropped.
    /// </summary>
    private void OnVirtualResourcesModified(LogEventResponse result)
    {
        GSData data = result.ScriptData.GetGSData("Balance");
        if (ApplicationManager.instance.gameManager != null) {
            ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ServerResourceCodeToType[data.GetString("CurrencyCode")]] = (int)data.GetInt("Amount");
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedResources, ServerResourceCodeToType[data.GetString("CurrencyCode")].ToString());
        }
    }

     /// <summary>
     /// Reads all balances again from the server through OnGetCurrency.
     /// </summary>
     public void RefreshCurrency() {
        RunServerScript("GetCurrency", OnGetCurrency);
     }

    /// <summary>
    /// Each entry's code and amount replace the local balance for that resource, and a code missing
    /// from ServerResourceCodeToType throws KeyNotFoundException. Resources absent from the list
    /// keep their local value.
    /// </summary>
    private void OnGetCurrency(LogEventResponse result)
    {
        List<GSData> data = result.ScriptData.GetGSDataList("Currency");
        if (data != null)
        {
            foreach(GSData currencyData in data) {
                string code = currencyData.GetString("code");
                int amt = (int)currencyData.GetInt("amt");
                ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ServerResourceCodeToType[code]] = amt;
            }
        }
    }

    /// <summary>
    /// Passes each timer that has both a timerKey and a duration to the server timer manager,
    /// together with its secondsSince value as a float; other entries are skipped. ShowIdleReward
    /// runs even when there is no timer list.
    /// </summary>
    public void OnGetServerTimers(LogEventResponse response) {
        Debug.Log("OnGetCatchUpTime");
        List<GSData> serverTimerData = response.ScriptData.GetGSDataList("ServerTimers");
        if (serverTimerData != null)
        {
            foreach (GSData data in serverTimerData)
            {
                if (data.GetString("timerKey") != null)
                {
                    if (data.GetInt("duration") != null)
                    {
                        ApplicationManager.instance.gameManager.serverTimerManager.SetServerTime(
                            data.GetString("timerKey"), 
                            (float)data.GetFloat("secondsSince"), 
                            (int)data.GetInt("duration"));
                    }
                }
            }
        }
        ApplicationManager.instance.gameManager.uiManager.ShowIdleReward();
    }

    /// <summary>
    /// The catch-up time is truncated to an int, so 125.9 is sent as 125.
    /// </summary>
    public void SaveCatchUpTime(float amt) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveCatchUpTime");
        request.SetEventAttribute("amount", (int)amt);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }
    /// <summary>
    /// The value is cast without a null check, so a response lacking CatchUpTime throws.
    /// </summary>
    public void OnGetCatchUpTime(LogEventResponse response) {
        float time = (float)response.ScriptData.GetFloat("CatchUpTime");
        ApplicationManager.instance.gameManager.catchUpTimeManager.SetTime(time);
    }

    /// <summary>
    /// Stores the highest level reached and resets routes. A value above 1 raises HasLeftVillage; a
    /// value of 1 or less raises nothing.
    /// </summary>
    public void OnGetHighestLevelReached(LogEventResponse response) {
        ApplicationManager.instance.gameManager.locationManager.highestLevelReached = (int)response.ScriptData.GetInt("HighestLevelReached");
        ApplicationManager.instance.gameManager.routeManager.Reset(-1);
        if(ApplicationManager.instance.gameManager.locationManager.highestLevelReached > 1) {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.HasLeftVillage, null);
        }
    }

    public void SetHighestLevelReached(int level) {
        var request = new LogEventRequest();
        request.SetEventKey("SetHighestLevelReached");
        request.SetEventAttribute("level", level);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends the earned achievement ids as one JSON int array.
    /// </summary>
    public void SaveAchievements(int[] EarnedAchievements) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveAchievements");
        request.SetEventAttribute("earnedAchievements", JsonHelper.arrayToJson<int>(EarnedAchievements));
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Loads achievements only when the list is present; otherwise the achievement manager is left
    /// untouched.
    /// </summary>
    public void OnGetAchievements(LogEventResponse response)
    {
        List<int> d = response.ScriptData.GetIntList("EarnedAchievements");
        if (d != null)
        {
            ApplicationManager.instance.gameManager.achievementManager.LoadAchievements(d);
        }
    }

    /// <summary>
    /// Skips the request when the task is already recorded locally. The task is recorded only after
    /// the server confirms, so each call made before that response sends its own request; the
    /// second Contains check keeps duplicates out of the local list.
    /// </summary>
    public void CompleteTask(string taskName) {
        Debug.Log("Running Script CompleteTask " + taskName);
        if(!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(taskName)) {
            Debug.Log("Sendering Event CompleteTask " + taskName);
            var request = new LogEventRequest();
            request.SetEventKey("CompleteTask");
            request.SetEventAttribute("taskName", taskName);
            request.Send((response) =>
            {
                if (response.HasErrors)
                {
                    LogError(response);
                }
                else
                {
                    if (!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(taskName))
                    {
                        ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Add(taskName);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Hands the completed task names to the progress manager only when the list is present.
    /// </summary>
    public void OnGetCompletedTasks(LogEventResponse response)
    {
        List<string> d = response.ScriptData.GetStringList("CompletedTasks");
        if (d != null)
        {
            ApplicationManager.instance.gameManager.progressManager.LoadCompletedTasks(d);
        }
    }

    /// <summary>
    /// Sends the key count under SaveNumKeys; OnGetNumKeys reads it back as NumKeys.
    /// </summary>
    public void SaveKeys(int numKeys) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveNumKeys");
        request.SetEventAttribute("numKeys", numKeys);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// AgreedToPrivacyPolicy is raised only after the server accepts the agreement.
    /// </summary>
    public void AgreeToPrivacyPolicy() {
        var request = new LogEventRequest();
        request.SetEventKey("AgreeToPrivacyPolicy");
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
            else {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AgreedToPrivacyPolicy, null);
            }
        });
    }

    /// <summary>
    /// The callback gets the raw response; reading the agreement value from it is up to the caller.
    /// </summary>
    public void GetAgreeToPrivacyPolicy(Action<LogEventResponse> callback) {
        var request = new LogEventRequest();
        request.SetEventKey("GetAgreeToPrivacyPolicy");
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                callback(response);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The value is cast without a null check, so NumKeys must be in the startup payload.
    /// </summary>
    public void OnGetNumKeys(LogEventResponse response) {
        ApplicationManager.instance.gameManager.keyManager.SetNumKeys((int)response.ScriptData.GetInt("NumKeys"));
    }

    /// <summary>
    /// Reads the watch times list and the total count from the AdsWatched object and passes both
    /// on. The object and TotalWatched are used without null checks.
    /// </summary>
    public void OnGetAdsWatched(LogEventResponse response) {
        GSData adsWatchedData = response.ScriptData.GetGSData("AdsWatched");

        List<int> timesWatched = adsWatchedData.GetIntList("AdWatchTimes");
        int totalWatched = (int)adsWatchedData.GetInt("TotalWatched");

        ApplicationManager.instance.gameManager.adManager.SetAdsWatched(timesWatched, totalWatched);
    }

    /// <summary>
    /// Starts a named timer on the server with a duration; OnGetServerTimers later receives its
    /// key, duration and secondsSince.
    /// </summary>
    public void StartServerTimer(string timerKey, int duration) {
        var request = new LogEventRequest();
        request.SetEventKey("StartServerTimer");
        request.SetEventAttribute("timerKey", timerKey);
        request.SetEventAttribute("duration", duration);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// The ad manager is told about the watched ad only after the server has saved it.
    /// </summary>
    public void SaveWatchedAds(int amount) {
        var request = new LogEventRequest();
        request.SetEventKey("SaveWatchedAds");
        request.SetEventAttribute("amount", amount);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
            else {
                ApplicationManager.instance.gameManager.adManager.SavedWatchedAd(amount);
            }
        });
    }

    /// <summary>
    /// Tells the server the named timer is done; nothing local changes.
    /// </summary>
    public void CompleteServerTimer(string timerKey) {
        var request = new LogEventRequest();
        Debug.Log("Completing Server Timer " + timerKey);
        request.SetEventKey("CompleteServerTimer");
        request.SetEventAttribute("timerKey", timerKey);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Sends the health and mana potion counts; both keys must exist in potionCounts.
    /// </summary>
    public void SavePotions() {
        var request = new LogEventRequest();
        request.SetEventKey("SavePotions");
        request.SetEventAttribute("numHealthPotions", ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Health]);
        request.SetEventAttribute("numManaPotions", ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Mana]);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Each potion count is written only when present. UpdatePotionCount runs whenever the response
    /// is not null, even without a Potions object.
    /// </summary>
    public void OnGetPotions(LogEventResponse response) {
        if (response != null) {
            GSData potionData = response.ScriptData.GetGSData("Potions");
            if (potionData != null)
            {
                if (potionData.GetInt("numHealthPotions") != null) {
                    ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Health] = (int)potionData.GetInt("numHealthPotions");
                }
                if (potionData.GetInt("numManaPotions") != null) {
                    ApplicationManager.instance.gameManager.potionManager.potionCounts[PotionType.Mana] = (int)potionData.GetInt("numManaPotions");
                }
            }
            ApplicationManager.instance.gameManager.potionManager.UpdatePotionCount();
        }
    }

    /// <summary>
    /// Slider values are scaled by 100 and truncated, so 0.756 becomes 75; mute flags go out as 1
    /// or 0 through boolToInt.
    /// </summary>
    public void SaveOptions() {
        var request = new LogEventRequest();
        request.SetEventKey("SaveOptions");
        request.SetEventAttribute("volumeMaster", (int)(ApplicationManager.instance.audioManager.masterVolumeSlider.value * 100));
        request.SetEventAttribute("volumeMusic", (int)(ApplicationManager.instance.audioManager.musicVolumeSlider.value * 100));
        request.SetEventAttribute("volumeSFX", (int)(ApplicationManager.instance.audioManager.sfxVolumeSlider.value * 100));
        request.SetEventAttribute("muteMaster", boolToInt(ApplicationManager.instance.audioManager.muteMaster));
        request.SetEventAttribute("muteMusic", boolToInt(ApplicationManager.instance.audioManager.muteMusicToggle.isOn));
        request.SetEventAttribute("muteSFX", boolToInt(ApplicationManager.instance.audioManager.muteSFXToggle.isOn));
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Reverses SaveOptions: 75 becomes 0.75 on the slider, and any nonzero mute value turns its
    /// toggle on. The six values are cast without null checks, so all must be present whenever
    /// Options is.
    /// </summary>
    public void OnGetOptions(LogEventResponse response) {
        GSData optionsData = response.ScriptData.GetGSData("Options");
        if (optionsData != null)
        {
            ApplicationManager.instance.audioManager.masterVolumeSlider.value = (int)optionsData.GetInt("volumeMaster") / 100f;
            ApplicationManager.instance.audioManager.musicVolumeSlider.value = (int)optionsData.GetInt("volumeMusic") / 100f;
            ApplicationManager.instance.audioManager.sfxVolumeSlider.value = (int)optionsData.GetInt("volumeSFX") / 100f;
            ApplicationManager.instance.audioManager.muteMasterToggle.isOn = intToBool((int)optionsData.GetInt("muteMaster"));
            ApplicationManager.instance.audioManager.muteMusicToggle.isOn = intToBool((int)optionsData.GetInt("muteMusic"));
            ApplicationManager.instance.audioManager.muteSFXToggle.isOn = intToBool((int)optionsData.GetInt("muteSFX"));
        }
    }

    /// <summary>
    /// The purchase is granted locally only after the server records it; a failed save grants
    /// nothing.
    /// </summary>
    public void SavePurchase(string purchaseId) {
        var request = new LogEventRequest();
        request.SetEventKey("SavePurchase");
        request.SetEventAttribute("purchaseId", purchaseId);
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                LogError(response);
            }
            else
            {
                ApplicationManager.instance.gameManager.iaPurchasingManager.GrantPurchase(purchaseId);
            }
        });
    }

    /// <summary>
    /// Replaces the owned purchase list with the server's and raises LoadedPurchases; without a
    /// list, neither happens.
    /// </summary>
    public void OnGetPurchases(LogEventResponse response) {
        List<string> d = response.ScriptData.GetStringList("Purchases");
        if (d != null)
        {
            ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases = d;
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedPurchases, null);
        }
    }

    /// <summary>
    /// Stores the zone index on the server; the startup payload returns it to OnGetCurrentZone.
    /// </summary>
    public void SaveCurrentZone(int zoneIndex) {
        Debug.Log("SaveCurrentZone");
        var request = new LogEventRequest();
        request.SetEventKey("SaveCurrentZone");
        request.SetEventAttribute("zoneIndex", zoneIndex);
        request.Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("zoneIndex saved." + zoneIndex);
            }
            else
            {
                LogError(response);
            }
        });
    }

    /// <summary>
    /// Keeps the current value when the response or CurrentZone is missing. Update uses this value
    /// when characters finish loading.
    /// </summary>
    public void OnGetCurrentZone(LogEventResponse response) {
        if (response != null) {
            if (response.ScriptData.GetInt("CurrentZone") != null) {
                currentZoneIndex = (int)response.ScriptData.GetInt("CurrentZone");
            }
        }
    }

    private int boolToInt(bool input) {
        return input ? 1 : 0;
    }

    /// <summary>
    /// Any nonzero value counts as true, so 2 reads the same as 1.
    /// </summary>
    private bool intToBool(int input) {
        return input == 0 ? false : true;
    }
}
