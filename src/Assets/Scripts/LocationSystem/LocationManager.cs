/*
 * Builds and scrolls a tile map of locations laid out as rows of NumColumns cells, where a
 * location index is row * NumColumns + column and a row's level is row - startRow + 1. Reset or
 * Prestige fixes the start index and row offset, then LoadLocations rebuilds the per-act location
 * data and terrain layers, generates NumRows rows, and calls SetLocation. Each row gets
 * noise-based height indices in MapHeights, a tile button and graphics per column from AddTile,
 * and castles, forts, trade posts, random events and stored map objects from GenerateEventRow.
 * Every SetLocation call applies the castle key check, updates music and backgrounds, generates
 * one more row and scrolls existing graphics down one cell. Registered listeners restore a tile's
 * pre-event data when its event zone is completed, and Update runs an optional zone countdown that
 * forces a retreat when it expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class LocationManager : MonoBehaviour
{
    public bool isTravelling = false;
    public bool IsWalking = false;
    public float walkTimeLeft;
    public Transform LocationWrap;
    /// <summary>
    /// Keyed by act index; each list holds one fresh LocationData per entry of that act's
    /// baseLocationDataList, so a height index from MapHeights selects the matching entry.
    /// </summary>
    public Dictionary<int, List<LocationData>> LocationDataDict = new Dictionary<int, List<LocationData>>();
    /// <summary>
    /// Copies of a tile's data taken just before an event or trade post overwrites it, keyed by
    /// location index; CompletedZone puts them back.
    /// </summary>
    public Dictionary<int, LocationData> CleanLocations = new Dictionary<int, LocationData>();
    /// <summary>
    /// Live location for every generated tile, keyed by location index; entries are added by
    /// AddTile and dropped when GenerateRow trims the oldest row.
    /// </summary>
    public Dictionary<int, Location> Locations = new Dictionary<int, Location>();
    /// <summary>
    /// Times an event at each location index was completed; ClearLocations leaves it alone, so
    /// across reloads a completed index never receives a new random event.
    /// </summary>
    public Dictionary<int, int> EventCompletionCounts = new Dictionary<int, int>();
    /// <summary>
    /// Tile button objects keyed by location index; the event, castle, fort and trade post helpers
    /// all look tiles up here and expect the index to be present.
    /// </summary>
    public Dictionary<int, GameObject> LocationTiles = new Dictionary<int, GameObject>();
    /// <summary>
    /// Prefabs attached to tiles, keyed by location index; these persist through ClearLocations and
    /// are instantiated again whenever GenerateEventRow builds that row.
    /// </summary>
    public Dictionary<int, GameObject> MapObjects = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> MapObjectInstances = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> EventInstances = new Dictionary<int, GameObject>();
    /// <summary>
    /// Height index per location index. The key of a row's first cell also marks that the whole row
    /// already has heights, which GenerateMapHeights checks.
    /// </summary>
    public Dictionary<int, int> MapHeights = new Dictionary<int, int>();
    public List<GameObject> TerrainGroundLayers = new List<GameObject>();
    public List<GameObject> TerrainDetailLayers = new List<GameObject>();
    /// <summary>
    /// Every ground, detail, castle and fort graphic; SetLocation moves each down 32 units per step
    /// and destroys it once its local y drops below zero.
    /// </summary>
    public List<GameObject> LocationGraphics = new List<GameObject>();
    /// <summary>
    /// Only y is used: it holds the row number most recently generated, and GenerateRow increments
    /// it before building the next row.
    /// </summary>
    Vector2 offset = new Vector2(0, 0);
    public int NumColumns = 10;
    public int NumRows = 18;
    public int LocationCellSize = 32;
    /// <summary>
    /// Row at which level 1 begins; with startRow 5 and 10 columns, index 55 lies in row 5, level
    /// 1.
    /// </summary>
    public int startRow = 5;
    public int currentLocationIndex = 10;
    public StateContext locationStateContext;
    public GameObject mapIconPrefab;
    public GameObject MapIconWrapper;
    /// <summary>
    /// Result of comparing one tile's height with its four edge neighbours and four corners.
    /// Because higher column numbers are drawn further left, AnalyzeTile sets rightLess for the
    /// index - 1 neighbour and leftLess for index + 1, so left and right here refer to the screen.
    /// </summary>
    private struct TileAnalysis
    {
        public int neighborLowerCount;  //how many neighbors are at a lower elevation
        public int cornerLowerCount; //how many corners are at aless elevation
        public bool topLess;    // top neighbor less
        public bool leftLess;   //  left neighbor less
        public bool rightLess;  //  right neighbor less
        public bool botLess;    // bot neighbor less
        public bool c1Less;    // corner 1 less
        public bool c2Less;    // corner 2 less
        public bool c3Less;    // corner 3 less
        public bool c4Less;    // corner 4 less
        public bool c1Less2;    // corner 1 less by 2
        public bool c2Less2;    // corner 2 less by 2
        public bool c3Less2;    // corner 3 less by 2
        public bool c4Less2;    // corner 4 less by 2
    }
    /// <summary>
    /// Reads the current location's pools straight from Locations, so the current index must
    /// already have a generated tile or the dictionary lookup throws.
    /// </summary>
    public List<CreatureSpawnData> GetCurrentLocationCreatures()
    {
        return Locations[currentLocationIndex].data.baseLocationData.creaturePool;
    }
    public List<CreatureSpawnData> GetCurrentLocationBoss()
    {
        return Locations[currentLocationIndex].data.baseLocationData.bossPool;
    }
    public List<EventSpawnData> GetCurrentLocationEvents()
    {
        return Locations[currentLocationIndex].data.baseLocationData.eventPool;
    }

    public Location CurrentLocation
    {
        get {
            return Locations[currentLocationIndex];
        }
    }
    /// <summary>
    /// Level of the current tile; AddTile and the castle and fort helpers use it to place new
    /// graphics relative to the player's row.
    /// </summary>
    public int currentLevel
    {
        get {
            return LocationLevelFromLocationIndex(currentLocationIndex);
        }
    }

    //returns offset.y in terms of level
    private int levelByOffset(Vector2 offset)
    {
        // With startRow 5, an offset.y of 7 gives level 3; offsetByLevel below is the exact
        // inverse.
        return (int)offset.y - startRow + 1;
    }
    //returns offset.y by level
    private int offsetByLevel(int level)
    {
        return (level + startRow - 1);
    }
    void Awake()
    {

    }
    // Start is called before the first frame update
    void Start()
    {
        // A fresh LocationState is set before the listeners are registered, so event handlers
        // never see an empty state.
        locationStateContext.state = new LocationState();
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedEncounter, StartedEncounter);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedCombatButton, ClickedCombat);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ScreenTap, ScreenTap);
    }
    private void Update()
    {
        // The countdown advances only while the player is adventuring, so time outside that mode
        // does not count against the zone.
        if(zoneTimerStarted && ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            zoneTimer += Time.deltaTime;
            //display timer
            string seconds = ((zoneTimerMax - zoneTimer) % 60).ToString("00");
            string minutes = Mathf.Floor((zoneTimerMax - zoneTimer)/60).ToString("00");
            // Fixes that rounding case: with 119.7 seconds left, minutes is floor(1.995) = 1 and
            // seconds "60", which becomes 02:00 instead of 01:60.
            if(seconds == "60"){
                seconds = "00";
                minutes = (Mathf.Floor((zoneTimerMax - zoneTimer)/60)+1).ToString("00");
            }
            ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.text = string.Format("{0}:{1}", minutes, seconds);
            // When time runs out, the timer is cleared and hidden before the player is sent back
            // with the retreat message.
            if(zoneTimer >= zoneTimerMax)
            {
                zoneTimerStarted = false;
                zoneTimer = 0;
                ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(false);
                ApplicationManager.instance.gameManager.playerManager.Retreat("retreat_text");
            }
        }
        
    }

    private void ScreenTap()
    {
    }
    private void ClickedCombat(){
        ResetZoneBorder();
    }
    /// <summary>
    /// Shows the zone border and replays its animation from local position (0, -10); called on
    /// combat clicks and when SetLocation enters a new zone after a background already exists.
    /// </summary>
    private void ResetZoneBorder(){
        locationBorder.gameObject.SetActive(true);
        locationBorder.SetPosition(new Vector2(0, -10f));
        locationBorder.BeginAnimation();
    }
    /// <summary>
    /// Levels repeat every 120 in four 30-level acts: level 75 gives 75 % 120 = 75, which is act 2,
    /// and level 130 gives 10, which is act 0. A negative level leaves a negative remainder and
    /// falls through to act 0.
    /// </summary>
    public int GetActByLevel(int _level){
        int fixedLevel = _level % 120;
        int actIndex = 0;
        if(fixedLevel>=30 && fixedLevel< 60)
        {
            actIndex = 1;
        }else if(fixedLevel>=60 && fixedLevel<90){
            actIndex = 2;
        }else if(fixedLevel>=90 && fixedLevel<120){
            actIndex = 3;
        }
        return actIndex;
    }
    
    /// <summary>
    /// Clears the best level before Reset, so Reset's highestLevelReached test takes the low-level
    /// branch.
    /// </summary>
    public void Prestige(){
        highestLevelReached = 0;
        Reset();
    }
    /// <summary>
    /// With startLoc -1, the start comes from chosenStartLoc or from the default middle cell;
    /// otherwise startLoc picks a row (or zoneIndex an exact tile) and is remembered in
    /// chosenStartLoc for later resets.
    /// </summary>
    public void Reset(int startLoc = -1, int zoneIndex = -1){
        IsWalking = false;
        int normalTimeHighestLvl = 10;
        // Middle column of the startRow row: with 10 columns and startRow 5 this is 10 * 5 + 5 =
        // 55, the middle tile of level 1.
        int startLocLocation = ApplicationManager.instance.gameManager.locationManager.NumColumns * startRow + ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
        Debug.Log("Reset LocationManager");

        if(startLoc == -1){
            // A chosen start of N moves the start N - 1 rows up: chosenStartLoc 4 gives (4 - 1) *
            // 10 + 55 = 85, which is level 4.
            if(chosenStartLoc>0){
                //get row by starting loc then set it
                int rowStartIndex = (chosenStartLoc -1) * NumColumns;
                currentLocationIndex = rowStartIndex + startLocLocation;
                offset = new Vector2(0.0f, chosenStartLoc);
            }else{
                // Both branches here start at the default middle tile; only how offset is reset
                // differs.
                if(highestLevelReached > normalTimeHighestLvl){
                    int baseStartLoc = 0;
                    if(baseStartLoc < 0){
                        baseStartLoc = 0;
                    }
                    currentLocationIndex = baseStartLoc + startLocLocation;
                    offset.y = 0;
                }else{
                    currentLocationIndex = startLocLocation;
                    offset = new Vector2(0.0f, 0.0f);
                }
            }
        }else{
             // select this zone
            if(zoneIndex > -1){
                // An explicit zone index wins over the row computed from startLoc, but startLoc
                // still sets the row offset and chosenStartLoc.
                currentLocationIndex = zoneIndex;
            }else{
                int rowStartIndex = startLoc * NumColumns;
                currentLocationIndex = rowStartIndex + startLocLocation;
            }
            // Stored as startLoc + 1 so that a later Reset() with no arguments computes
            // (chosenStartLoc - 1) * NumColumns and lands on the same row index again.
            chosenStartLoc = startLoc + 1;
            offset = new Vector2(0.0f, startLoc);
            // set the offset
            
        }
        // The state is replaced before LoadLocations so that SetLocation at its end fills the new
        // state rather than the old one.
        locationStateContext.state = new LocationState();
        LoadLocations();
    }
    /// <summary>
    /// Wipes the generated map: the location dictionaries, terrain children and graphics lists.
    /// MapObjects, MapObjectInstances and EventCompletionCounts are kept, so attached objects and
    /// completed events survive a reload.
    /// </summary>
    private void ClearLocations(){
        LocationDataDict.Clear();
        Locations.Clear();
        List<SaveLocationData> saveLocations = new List<SaveLocationData>();              
        // Children are walked from the last index down so that each GetChild index stays valid
        // while the loop runs.
        for(int i = TerrainButtonWrapper.childCount -1; i>=0;i--){
            GameObject.Destroy(TerrainButtonWrapper.GetChild(i).gameObject);
        }
        for(int i = TerrainGroundContainer.childCount -1; i>=0;i--){
            GameObject.Destroy(TerrainGroundContainer.GetChild(i).gameObject);
        }
        for(int i = TerrainDetailContainer.childCount -1; i>=0;i--){
            GameObject.Destroy(TerrainDetailContainer.GetChild(i).gameObject);
        }
        LocationGraphics.Clear();
        LocationTiles.Clear();
        TerrainGroundLayers.Clear();
        TerrainDetailLayers.Clear();
        EventLocationData.Clear();
        MapHeights.Clear();
        CleanLocations.Clear();
        EventInstances.Clear();
    }
    /// <summary>
    /// Order matters: location data and terrain layers must exist before GenerateRow, because
    /// AddTile reads LocationDataDict and parents graphics to TerrainGroundLayers.
    /// </summary>
    public void LoadLocations()
    {
        //clear old locations
        ClearLocations();
        // Each act gets its own initialized copies of its base data, so changes made at runtime do
        // not touch the source assets in ActList.
        for(int i=0;i<ActList.Count;i++)
        {
            LocationDataDict.Add(i, new List<LocationData>());
            for(int j=0;j<ActList[i].baseLocationDataList.Count;j++)
            {
                BaseLocationData b = ScriptableObject.CreateInstance<BaseLocationData>();
                b.init(ActList[i].baseLocationDataList[j]);
                LocationData l = ScriptableObject.CreateInstance<LocationData>();
                l.baseLocationData = b;
                LocationDataDict[i].Add(l);
            }
            
        }

        //setup terrain layers

        int layerCount = Enum.GetValues(typeof(LocationType)).GetLength(0);
        // One ground layer and one detail layer per LocationType value, in enum order, so layer
        // index i matches (LocationType)i in AddTile.
        for(int j=0;j<layerCount;j++)
        {
            GameObject g = GameObject.Instantiate(TerrainLayerPrefab);
            g.name = ((LocationType)j).ToString();
            TerrainGroundLayers.Add(g);
            g.transform.SetParent(TerrainGroundContainer, false);
            
            // Snow layers go first among their siblings, so they are drawn beneath every other
            // terrain type; all other layers follow in enum order.
            if((LocationType)j == LocationType.Snow)
            {
                g.transform.SetAsFirstSibling();    
            }else{
                g.transform.SetAsLastSibling();
            }
            g = GameObject.Instantiate(TerrainLayerPrefab);
            g.name = ((LocationType)j).ToString();
            TerrainDetailLayers.Add(g);
            g.transform.SetParent(TerrainDetailContainer, false);
            if((LocationType)j == LocationType.Snow)
            {
                g.transform.SetAsFirstSibling();    
            }else{
                g.transform.SetAsLastSibling();
            }
            
        }
        

        // One LocationData per event template; the order of this list fixes event priority and the
        // noise seed each event uses in GenerateEventRow.
        for(int i=0;i<BaseEventLocationDataList.Count;i++)
        {
            BaseLocationData b = ScriptableObject.CreateInstance<BaseLocationData>();
            b.init(BaseEventLocationDataList[i]);
            LocationData l = ScriptableObject.CreateInstance<LocationData>();
            l.baseLocationData = b;
            EventLocationData.Add(l);
        }

        // Fills the visible window with NumRows rows, advancing offset.y once per row from the
        // value Reset set.
        for(int i= 0; i<NumRows;i++)
        {
            GenerateRow();
        }
        // SetLocation generates one more row, so a load ends with NumRows + 1 rows built.
        SetLocation(currentLocationIndex);
    }
    /// <summary>
    /// Integer division yields the row, which is then shifted so that startRow is level 1: index 65
    /// with 10 columns and startRow 5 gives 6 - 5 + 1 = 2.
    /// </summary>
    public int LocationLevelFromLocationIndex(int locIndex)
    {
        return locIndex / ApplicationManager.instance.gameManager.locationManager.NumColumns - startRow + 1;
    }
    /// <summary>
    /// Returns the first index of the level's row, for example level 2 gives (2 + 4) * 10 = 60, not
    /// a middle tile.
    /// </summary>
    public int LocationIndexFromLocationLevel(int locLevel)
    {
        return (locLevel + startRow-1) * ApplicationManager.instance.gameManager.locationManager.NumColumns;
    }
    private void StartedEncounter(){
        // Copies the current zone background into the second renderer when an encounter starts;
        // SetLocation uses an empty second renderer to tell a first entry apart.
        LocationBackground2SpriteRenderer.sprite = LocationBackgroundSpriteRenderer.sprite;  
    }
    private void CompletedZone(string sLocationIndex)
    {
        // The zone timer stops on completion whatever the location is.
        StopZoneTimer();
        int locIndex = currentLocationIndex;
        // A null argument means the current location; otherwise the string must parse as an int,
        // or int.Parse throws.
        if(sLocationIndex != null){
            locIndex = int.Parse(sLocationIndex);
        }
        // Only event tiles change here: the completion is counted, the copy saved in
        // CleanLocations is put back onto both the button and the Location, and the event graphic
        // is destroyed.
        if(Locations[locIndex].data.hasEvent)
        {
            if(!EventCompletionCounts.ContainsKey(locIndex))
            {
                EventCompletionCounts.Add(locIndex, 1);
            }else
            {
                EventCompletionCounts[locIndex]++;
            }
            // Both the button and Locations point to the same restored object, so later reads
            // through either agree.
            LocationButton b = LocationTiles[locIndex].GetComponent<LocationButton>();
            b.data=CleanLocations[locIndex];
            Locations[locIndex].data = b.data;
            // The entry is removed before Destroy so that EventInstances never holds a destroyed
            // object.
            GameObject evInst = EventInstances[locIndex];
            EventInstances.Remove(locIndex);
            Destroy(evInst);
            //remove graphic from tile
            
        }
    }
    //set location with reset
    public void SetLocation(int index)
    {
        // Persists the target index before any checks, so it is saved even when the castle gate
        // below makes the player retreat.
        Debug.Log("Current Location: " + index);
        ApplicationManager.instance.serverManager.SaveCurrentZone(index);
        int lvl = LocationLevelFromLocationIndex(index);
        //if can progress, and you havent finished msg and is a castle
        if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(index))
        {
            // Castle gate: a castle whose camp task and unlock task for this level are both
            // incomplete needs at least 3 keys. With fewer, the player retreats and the method
            // returns before currentLocationIndex changes; otherwise the key-use and castle-unlock
            // events fire.
            if(!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[index]))
            {
                if(isCastle(index)){
                    if(!ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains("CastleUnlock" + lvl))
                    {
                        if(ApplicationManager.instance.gameManager.keyManager.numKeys < 3)
                        {
                            ApplicationManager.instance.gameManager.playerManager.Retreat("way_is_locked_text");
                            return;
                        }else{
                            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedKey, null);
                            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UnlockedCastle, lvl.ToString());
                        }
                    }
                }
            }
        }
        
        locationBorderZoneText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("zone"),false) + ": " + lvl.ToString();
        // Assigned before the music choice and the tile lookup below, both of which read the new
        // index.
        currentLocationIndex = index;
        if(isCastle(currentLocationIndex) || isFort(currentLocationIndex))
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Boss);
        }else{
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Adventuring);
        }
        // The tile's button data, which event or castle code may have replaced, drives the state,
        // the background and the water overlay.
        LocationButton b = LocationTiles[index].GetComponent<LocationButton>();
        ((LocationState)locationStateContext.state).SetLocationData(b.data);
        LocationBackgroundSpriteRenderer.sprite = b.data.baseLocationData.LocationBackground;
        

        // On the first zone after a load the second background just copies the first; after that,
        // entering a zone replays the border animation.
        if(LocationBackground2SpriteRenderer.sprite == null){
            LocationBackground2SpriteRenderer.sprite = LocationBackgroundSpriteRenderer.sprite;
        }else{
            ResetZoneBorder();
        }
        if(b.data.baseLocationData.type == LocationType.DeepWater || b.data.baseLocationData.type == LocationType.ShallowWater)
        {
            WaterForeground.gameObject.SetActive(true);
        }else{
            WaterForeground.gameObject.SetActive(false);
        }
        if(isBloodMoon){
            BloodMoonForeground.gameObject.SetActive(true);
        }else{
            BloodMoonForeground.gameObject.SetActive(false);
        }
        // Each step adds exactly one row at the top whichever tile was chosen, and then every
        // graphic moves down one 32-unit cell.
        GenerateRow();
        // The loop runs backwards so RemoveAt does not skip entries. The null check uses Unity's
        // overloaded equality, which also skips objects already destroyed elsewhere.
        for(int i = LocationGraphics.Count-1;i>= 0;i--)
        {
            GameObject go = LocationGraphics[i];
            if(go != null)
            {
                go.transform.localPosition = new Vector2(go.transform.localPosition.x, go.transform.localPosition.y - 32);
                if(go.transform.localPosition.y < 0)
                {
                    GameObject.Destroy(go);
                    LocationGraphics.RemoveAt(i);
                }
            }
        }
        ApplicationManager.instance.gameManager.routeManager.DrawState();
        // The best level is only raised, never lowered, and it is sent to the server only when it
        // changes.
        if(lvl > highestLevelReached)
        {
            highestLevelReached = lvl;
            ApplicationManager.instance.serverManager.SetHighestLevelReached(highestLevelReached);
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EnteredZone,currentLocationIndex.ToString());
    }
    /// <summary>
    /// Advances one row, makes sure heights exist for the rows below, at and above it (AnalyzeTile
    /// reads all three), builds that row's tiles and specials, then trims the oldest row once the
    /// wrapper is full.
    /// </summary>
    public void GenerateRow()
    {
        offset.y+=1;
        int level = levelByOffset(offset);
        int actIndex = GetActByLevel(level);
        // Heights for the neighbouring rows are generated ahead of time; GenerateMapHeights skips
        // any row it has already done, so repeated calls are cheap.
        GenerateMapHeights(actIndex, (int)offset.y-1);
        GenerateMapHeights(actIndex, (int)offset.y);
        GenerateMapHeights(actIndex, (int)offset.y+1);
        
        for(int i = 0;i<NumColumns;i++)
        {
            // Row-major index: with 10 columns, row 7 covers indices 70 to 79.
            int locIndex = ((int)offset.y) * NumColumns + i;
            AddTile(actIndex, locIndex);
        }
        GenerateEventRow();
        // AddTile inserts each new button as the first sibling, so the oldest row ends up at the
        // end; with 18 rows and 10 columns, reaching 190 children removes children 180 to 189.
        if(TerrainButtonWrapper.childCount >= (NumRows +1) * NumColumns)
        {
            for(int i = 0;i<NumColumns;i++)
            {
                // Destroy takes effect at the end of the frame, so the child indices do not shift
                // while this loop runs.
                GameObject go = TerrainButtonWrapper.GetChild(NumRows*NumColumns+i).gameObject;
                int removeInd = go.GetComponent<LocationButton>().locationIndex;
                Destroy(go);
                // The dictionaries are cleared only if the object being destroyed is the one
                // registered for that index, which leaves a newer tile with the same index
                // untouched.
                if(LocationTiles.ContainsKey(removeInd) && LocationTiles[removeInd] == go)
                {
                    LocationTiles.Remove(removeInd);
                    Locations.Remove(removeInd);
                    MapHeights.Remove(removeInd);
                }
            }
        }
    }
    
    /// <summary>
    /// Heights come from a single noise row sampled per column. The row's first index serves as the
    /// marker, so a partly filled row is never filled twice.
    /// </summary>
    private void GenerateMapHeights(int actIndex, int row)
    {
        int locIndex = row * NumColumns;
        if(!MapHeights.ContainsKey(locIndex))
        {
            float[,] tmpHeightMap = GetNoiseMap(actIndex, row);
            for(int i = 0; i<NumColumns; i++)
            {
                locIndex = row * NumColumns + i;
                int heightIndex = GetHeightIndexByAltitude(tmpHeightMap[i, 0], actIndex);
                // On a castle row, or the row just before one, the lowest height index 0 is raised
                // to 1.
                if(isCastleLevel(LocationLevelFromLocationIndex(locIndex)) || isCastleLevel(LocationLevelFromLocationIndex(locIndex + NumColumns)))
                {
                        //make row below higher height
                    if(heightIndex ==0){
                        heightIndex ++;
                    }
                }
                // Existing heights are never overwritten, which keeps heights stable once a
                // neighbour has been drawn using them.
                if(!MapHeights.ContainsKey(locIndex))
                {
                    MapHeights.Add(locIndex, heightIndex);
                }
            }
        }
    }
    public float[,] GetNoiseMap(int actIndex, int row)
    {
        // Samples NumColumns by 1 values with the act's noise settings, shifted by the row number
        // plus the act's own offset, using global normalization.
        return NoiseUtil.GenerateNoiseMap(NumColumns,1,baseSeed,ActList[actIndex].noiseData.noiseScale,ActList[actIndex].noiseData.octaves,ActList[actIndex].noiseData.persistance,ActList[actIndex].noiseData.lacunarity, new Vector2(0,row) + ActList[actIndex].noiseData.offset, NoiseUtil.NormalizeMode.Global);
    }
    /// <summary>
    /// Recomputes a height index from noise rather than reading MapHeights, so it works for rows
    /// that are not loaded. It skips the castle-row raise, so for those rows it can return 0 where
    /// MapHeights holds 1.
    /// </summary>
    public int GetTerrainIndexByLocationIndex (int locIndex)
    {
        int level = LocationLevelFromLocationIndex(locIndex);
        int actIndex = GetActByLevel(level);
        float[,] tmpHeightMap = GetNoiseMap(actIndex, offsetByLevel(level));
        int pos = locIndex % NumColumns;
        return GetHeightIndexByAltitude(tmpHeightMap[pos, 0], actIndex);
    }
    public void GenerateEventRow()
    {
        
        //need threshold for the row
        if(offset.y <= startRow){
            return;
        }
        
        List<float[,]> eventMaps = new List<float[,]>();
        // Each event template uses its own seed (baseSeed + 1000, + 1001, ...) and local
        // normalization, so different events fall on different columns.
        int seedOffset = 1000;
        //set event positions
        foreach(LocationData data in EventLocationData)
        {
            NoiseData nData = data.baseLocationData.noiseData;
            eventMaps.Add(NoiseUtil.GenerateNoiseMap(NumColumns,1,baseSeed + seedOffset,nData.noiseScale,nData.octaves,nData.persistance,nData.lacunarity, offset + nData.offset, NoiseUtil.NormalizeMode.Local) );
            seedOffset++;
        }
        bool validRow = true;
        int level = levelByOffset(offset);
        
        // With 10 columns this is 6: levels where (level + 1) % 30 is 0 to 5, that is 29 to 34, 59
        // to 64 and so on, get no random events.
        int rowsUntilStart = NumColumns/2 + 1;
        if( (level+1) % 30 < rowsUntilStart){
            validRow = false; //don't generate events in the rows right before a castle
        }
        for(int j=0;j<NumColumns;j++)
        {
            int locIndex = ((int)offset.y) * NumColumns + j;
            bool isMiddle=false;
            // Castles are placed only in the middle column; forts and trade posts can be at any
            // column named in the camp map.
            if(j == (NumColumns/2))
            {
                isMiddle = true;
            }
            // The specials are checked in a fixed order: fort, then castle, then trade post, then
            // random events. A tile gets at most one of them.
            if(isFort(locIndex))
            {
                AddFortTile(locIndex);
            }else if(isCastle(locIndex) && isMiddle != false)
            {
                AddCastleTile(locIndex);
            }else if(isTradePost(locIndex))
            {
                AddTradePostTile(locIndex);
            }
            else if(validRow){
                int eventIndex = 0;
                foreach(float[,] eventMap in eventMaps)
                {
                    // An event spawns when its noise value lies strictly between 0 and its
                    // spawnThreshold. The first template in list order that matches wins, and
                    // indices already in EventCompletionCounts are skipped for every template.
                    if(Locations[locIndex].data.hasEvent == false && eventMap[j,0] > 0.0f && eventMap[j,0] < EventLocationData[eventIndex].baseLocationData.spawnThreshold)
                    {
                        if(EventCompletionCounts.ContainsKey(locIndex))
                        {
                                continue;
                        }else{
                            AddEventTile(locIndex,eventIndex);
                            break;
                        }
                        
                    }
                    eventIndex++;
                }
            }
            // A stored map object is instantiated again on the freshly built tile, and any older
            // instance for that index is destroyed first, so at most one copy exists.
            if(MapObjects.ContainsKey(locIndex))
            {
                if(MapObjectInstances.ContainsKey(locIndex)){
                    GameObject instance = MapObjectInstances[locIndex];
                    if(instance != null){
                        Destroy(instance);
                    }
                    MapObjectInstances.Remove(locIndex);

                }
                GameObject newObj = GameObject.Instantiate(MapObjects[locIndex]);
                newObj.transform.SetParent(LocationTiles[locIndex].transform, false);
                MapObjectInstances.Add(locIndex, newObj);
            }
        }
    }
    /// <summary>
    /// True when the camp name mapped to this index contains "TradePost"; isFort and isCastle below
    /// do the same test with their own substrings.
    /// </summary>
    public bool isTradePost(int locIndex)
    {
        if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("TradePost"))
            {
                return true;
            }
        }
        return false;
    }
    public bool isFort(int locIndex)
    {
        if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("Fort"))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Levels 29, 59, 89 and so on are castle levels, because (level - 29) is a multiple of 30.
    /// </summary>
    public bool isCastleLevel(int level)
    {
        return (level-29) % 30 == 0;
    }
    public bool isCastle(int locIndex)
    {
        if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locIndex))
        {
            if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locIndex].Contains("Castle"))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds one tile: heights are analysed, sprites chosen, the button created, and a ground
    /// graphic (plus a detail graphic when one was chosen) placed in the layer for the tile's
    /// LocationType. Both dictionaries use Add, so building the same index twice throws.
    /// </summary>
    public void AddTile(int actIndex, int locationIndex)
    {
        LocationManager.TileAnalysis tileAnalysis;
        // Needs MapHeights for index ± 1 and ± NumColumns; GenerateRow creates the rows above and
        // below first.
        AnalyzeTile(locationIndex, out tileAnalysis);
        Sprite[] sprites = GetSpriteByLocationIndex(actIndex, locationIndex, tileAnalysis);
        int heightIndex = MapHeights[locationIndex];
        GameObject newObj = GameObject.Instantiate(TileButtonPrefab);
        // The height index selects both the location data and, through its type, which terrain
        // layer receives the graphic.
        LocationType locationType = LocationDataDict[actIndex][heightIndex].baseLocationData.type;
        
        newObj.transform.SetParent(TerrainButtonWrapper, false);
        // Putting new buttons first keeps older rows at the end of the wrapper, where GenerateRow
        // trims them.
        newObj.transform.SetAsFirstSibling();
        
        //set parent to the right terrain layer
        for(int i = 0;i<TerrainGroundLayers.Count;i++)
        {
            LocationType layerLocationType = (LocationType)i;
            if(layerLocationType == locationType)
            {
                GameObject go = GameObject.Instantiate(TileGraphicPrefab);
                go.GetComponent<Image>().color = LocationDataDict[actIndex][heightIndex].baseLocationData.tileBGColor;
                go.transform.GetChild(0).GetComponent<Image>().sprite = sprites[0];
                go.transform.SetParent(TerrainGroundLayers[i].transform, false);
                go.transform.SetAsFirstSibling();
                // x falls as the column rises, so with 10 columns column 0 sits at 304 and column
                // 9 at 16. y is the row's distance from the current level in 32-unit cells, plus
                // one cell.
                go.transform.localPosition = new Vector2(-((locationIndex % NumColumns) * 32) + (NumColumns * 32) - 16, (offset.y * 32) - (currentLevel*32) + 32);
                TransformTile(go.transform.GetChild(0), tileAnalysis);
                // Only cliff heights 1 and 2 get corner pieces, matching the cliff sprite
                // selection in GetSpriteByLocationIndex.
                if(heightIndex == 1 || heightIndex == 2)
                {
                    AddCornerGraphics(go, tileAnalysis, actIndex, heightIndex);
                }
                LocationGraphics.Add(go);
                // A detail graphic is added only when the height's data has detail sprites; it
                // shares the ground graphic's position and scrolls with it.
                if(sprites[1] != null)
                {
                    //do the same for the detail
                    //set parent to the right terrain layer
                    GameObject godet = GameObject.Instantiate(TileDetailPrefab);
                    godet.transform.GetChild(0).GetComponent<Image>().sprite = sprites[1];
                    godet.transform.SetParent(TerrainDetailLayers[i].transform, false);
                    godet.transform.SetAsFirstSibling();
                    godet.transform.localPosition = new Vector2(-((locationIndex % NumColumns) * 32) + (NumColumns * 32) - 16, (offset.y * 32) - (currentLevel*32) + 32);
                    LocationGraphics.Add(godet);
                }
                break;
            }
        }

        // The button and the Location get the same shared LocationData from LocationDataDict;
        // event helpers later swap in their own copies.
        LocationButton tmpLocation = newObj.GetComponent<LocationButton>();
        tmpLocation.SetLocationData(LocationDataDict[actIndex][heightIndex]);
        tmpLocation.locationIndex = locationIndex;
        LocationTiles.Add(locationIndex, newObj);
        Locations.Add(locationIndex, new Location(LocationDataDict[actIndex][heightIndex]));
    }
    /// <summary>
    /// Counts edge neighbours and corners whose height index is lower than this tile's. Edge
    /// lookups expect all four neighbours to exist, while corners are checked with ContainsKey
    /// first.
    /// </summary>
    private void AnalyzeTile(int locationIndex, out TileAnalysis tileAnalysis)
    {
        int heightIndex = MapHeights[locationIndex];
        tileAnalysis = new TileAnalysis();
        // index + NumColumns is the row above (the next level up).
        if(MapHeights[locationIndex + NumColumns] < heightIndex)//top neighbor is lower than current tile
        {
            tileAnalysis.topLess = true;
            tileAnalysis.neighborLowerCount ++;
        }
        // index - 1 is drawn one cell to the right on screen, so it sets rightLess; index + 1
        // likewise sets leftLess.
        if(MapHeights[locationIndex - 1] < heightIndex)//left neighbor is lower than current tile
        {
            tileAnalysis.rightLess = true;
            tileAnalysis.neighborLowerCount ++;
        }
        if(MapHeights[locationIndex + 1] < heightIndex)//right neighbor is lower than current tile
        {
            tileAnalysis.leftLess = true;
            tileAnalysis.neighborLowerCount ++;
        }
        if(MapHeights[locationIndex - NumColumns] < heightIndex)//bot neighbor is lower than current tile
        {
            tileAnalysis.botLess = true;
            tileAnalysis.neighborLowerCount ++;
        }
        // Each corner also records whether it is at least two heights lower, which
        // AddCornerGraphics uses to draw a lower-height piece.
        if(MapHeights.ContainsKey(locationIndex + NumColumns + 1) && MapHeights[locationIndex + NumColumns + 1] < heightIndex)//top right corner is lower than current tile
        {
            tileAnalysis.c1Less = true;
            tileAnalysis.cornerLowerCount ++;
            if(MapHeights[locationIndex + NumColumns + 1] < heightIndex - 1){
                tileAnalysis.c1Less2 = true;
            }
        }
        if(MapHeights.ContainsKey(locationIndex + NumColumns -1) && MapHeights[locationIndex + NumColumns - 1] < heightIndex)//top left corner is lower than current tile
        {
            tileAnalysis.c2Less = true;
            tileAnalysis.cornerLowerCount ++;
            if(MapHeights[locationIndex + NumColumns - 1] < heightIndex - 1){
                tileAnalysis.c2Less2 = true;
            }
        }
        if(MapHeights.ContainsKey(locationIndex - NumColumns +1) && MapHeights[locationIndex - NumColumns + 1] < heightIndex)//bottom right corner is lower than current tile
        {
            tileAnalysis.c3Less = true;
            tileAnalysis.cornerLowerCount ++;
             if(MapHeights[locationIndex - NumColumns + 1] < heightIndex - 1){
                tileAnalysis.c3Less2 = true;
            }
        }
        if(MapHeights.ContainsKey(locationIndex - NumColumns -1) && MapHeights[locationIndex - NumColumns - 1] < heightIndex)//bottom left corner is lower than current tile
        {
            tileAnalysis.c4Less = true;
            tileAnalysis.cornerLowerCount ++;
            if(MapHeights[locationIndex - NumColumns - 1] < heightIndex - 1){
                tileAnalysis.c4Less2 = true;
            }
        }
    }
    /// <summary>
    /// Orients the cliff image picked by GetSpriteByLocationIndex with rotations and mirror scales.
    /// The untransformed sprite fits the top-lower case for one side, top-and-right for an adjacent
    /// pair, and top-left-right for three sides.
    /// </summary>
    private void TransformTile(Transform go, TileAnalysis tileAnalysis)
    {
        switch(tileAnalysis.neighborLowerCount)
        {
            case 0:
                //rotate normally and no modification
            break;
            // A single lower side: top needs nothing, and left, right or bottom rotate the
            // top-facing art by 90, -90 or 180 degrees.
            case 1:
                
                if(tileAnalysis.leftLess)
                {
                    go.Rotate(new Vector3(0,0,90));
                }else if(tileAnalysis.rightLess)
                {
                    go.Rotate(new Vector3(0,0,-90));
                }else if(tileAnalysis.botLess)
                {
                    go.Rotate(new Vector3(0,0,180));
                }
            break;
            // Adjacent pairs mirror the top-right art on x, on both axes or on y. Left-and-right
            // rotates the top-and-bottom art by -90. Top-and-right and top-and-bottom stay as
            // drawn.
            case 2:
                if(tileAnalysis.topLess && tileAnalysis.leftLess)
                {
                    go.localScale = new Vector3(-1,1,1);
                }else if(tileAnalysis.botLess && tileAnalysis.leftLess)
                {
                    go.localScale = new Vector3(-1,-1,1);
                }else if(tileAnalysis.botLess && tileAnalysis.rightLess)
                {
                    go.localScale = new Vector3(1,-1,1);
                }else if(tileAnalysis.leftLess && tileAnalysis.rightLess)
                {
                    go.Rotate(new Vector3(0,0,-90));
                }
            break;
            // Three lower sides: a higher top flips the art vertically, a higher left or right
            // rotates it, and a higher bottom leaves it as drawn.
            case 3:
                if(!tileAnalysis.topLess)
                {
                    go.localScale = new Vector3(1,-1,1);
                }else{
                    if(!tileAnalysis.leftLess)
                    {
                        go.Rotate(new Vector3(0,0,-90));
                    }
                    else if(!tileAnalysis.rightLess)
                    {
                        go.Rotate(new Vector3(0,0,90));
                    }
                }
            break;
            case 4:
            break;
        }
    }
    /// <summary>
    /// Adds a quarter-size corner piece for each lower corner whose two adjacent edges are both not
    /// lower, or whose corner is two or more heights lower. Pieces are mirrored into place through
    /// negative scales.
    /// </summary>
    private void AddCornerGraphics(GameObject parentTile, TileAnalysis tileAnalysis, int actIndex, int heightIndex)
    {
        if(tileAnalysis.cornerLowerCount > 0)
        {
            if(tileAnalysis.c1Less)     
            {
                // Corner 1 is index + NumColumns + 1, which touches the top and leftLess sides, so
                // those are the edges checked here.
                if((!tileAnalysis.topLess && !tileAnalysis.leftLess) || tileAnalysis.c1Less2)
                {
                    GameObject go = GameObject.Instantiate(TileCornerPrefab, parentTile.transform);
                    // A drop of two uses the corner sprite of the height below and goes behind the
                    // tile's own image, because earlier UI siblings are drawn first.
                    if(tileAnalysis.c1Less2){
                        go.transform.SetAsFirstSibling();
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex -1].groundSprites[1];
                    }
                    else{
                        go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                    }
                    // 16/2 is integer 8, which puts the piece in a quadrant of the tile.
                    go.transform.localPosition = new Vector2(-16/2, 16/2);//ne
                    go.transform.localScale = new Vector2(-1, 1);
                }
            }
            if(tileAnalysis.c2Less)
            {
                if((!tileAnalysis.topLess && !tileAnalysis.rightLess) || tileAnalysis.c2Less2)
                {
                        GameObject go = GameObject.Instantiate(TileCornerPrefab, parentTile.transform);
                        if(tileAnalysis.c2Less2){
                            go.transform.SetAsFirstSibling();
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex -1].groundSprites[1];
                        }else{
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                        }
                        go.transform.localPosition = new Vector2(16/2, 16/2);//nw
                }
            }
            if(tileAnalysis.c3Less)
            {
                if((!tileAnalysis.botLess && !tileAnalysis.leftLess) || tileAnalysis.c3Less2)
                {
                        GameObject go = GameObject.Instantiate(TileCornerPrefab, parentTile.transform);
                        if(tileAnalysis.c3Less2){
                            go.transform.SetAsFirstSibling();
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex -1].groundSprites[1];
                        }
                        else{
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                        }
                        go.transform.localPosition = new Vector2(-16/2, -16/2); //se
                        go.transform.localScale = new Vector2(-1, -1);
                }
            }
            if(tileAnalysis.c4Less)
            {
                if((!tileAnalysis.botLess && !tileAnalysis.rightLess) || tileAnalysis.c4Less2)
                {
                        GameObject go = GameObject.Instantiate(TileCornerPrefab, parentTile.transform);
                        if(tileAnalysis.c4Less2){
                            go.transform.SetAsFirstSibling();
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex -1].groundSprites[1];
                        }
                        else{
                            go.GetComponent<Image>().sprite = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[1];
                        }
                        go.transform.localPosition = new Vector2(16/2, -16/2);
                        go.transform.localScale = new Vector2(1, -1);
                }
            }
        }
        
    }
    /// <summary>
    /// Turns a generated tile into an event tile. A copy of its current data is stored first in
    /// CleanLocations for CompletedZone to restore; a second event at the same index in one load
    /// would throw on that Add.
    /// </summary>
    public void AddEventTile(int locationIndex, int eventIndex)
    {
        GameObject newObj = GameObject.Instantiate(EventLocationData[eventIndex].baseLocationData.eventPrefab);

        LocationButton tmpLocation = LocationTiles[locationIndex].GetComponent<LocationButton>();
        // The copy carries prefix, suffix and a freshly initialized BaseLocationData, so later
        // changes to the event data do not reach it.
        LocationData cleanCopy = ScriptableObject.CreateInstance<LocationData>();
        cleanCopy.prefix = tmpLocation.data.prefix;
        cleanCopy.suffix = tmpLocation.data.suffix;
        cleanCopy.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        cleanCopy.baseLocationData.init(tmpLocation.data.baseLocationData);
        CleanLocations.Add(locationIndex, cleanCopy);
        tmpLocation.SetEventLocationData(EventLocationData[eventIndex]);
        Locations[locationIndex].data = tmpLocation.data;

        //once event is done, if you beat it again it should no longer be an event
        newObj.transform.SetParent(LocationTiles[locationIndex].transform, false);
        // The event graphic is a child of the tile button, so it moves with the button rather than
        // with LocationGraphics, and it is tracked in EventInstances for removal.
        newObj.GetComponent<Image>().sprite = tmpLocation.data.baseLocationData.detailSprites[0];
        EventInstances.Add(locationIndex, newObj);
    }
    /// <summary>
    /// Records the prefab even if its tile is not built yet; GenerateEventRow instantiates it when
    /// that row is generated.
    /// </summary>
    public void AddObjectToMapTile(int locationIndex, GameObject obj)
    {
        this.RemoveObjectAtMapTile(locationIndex);
        MapObjects.Add(locationIndex, obj);
        
        if(LocationTiles.ContainsKey(locationIndex))
        {
            if(LocationTiles[locationIndex] != null){
                GameObject newObj = GameObject.Instantiate(obj);
                newObj.transform.SetParent(LocationTiles[locationIndex].transform, false);
                MapObjectInstances.Add(locationIndex, newObj);
            }
        }
    }
    /// <summary>
    /// An instance is destroyed only when a prefab is also recorded for the index.
    /// </summary>
    public void RemoveObjectAtMapTile(int locationIndex)
    {
        if(MapObjects.ContainsKey(locationIndex))
        {
            MapObjects.Remove(locationIndex);
            if(MapObjectInstances.ContainsKey(locationIndex)){
                GameObject instance = MapObjectInstances[locationIndex];
                MapObjectInstances.Remove(locationIndex);
                Destroy(instance);
            }
        }
    }
    /// <summary>
    /// Swaps the tile's data for the act's castleData asset itself, not a copy, and saves no clean
    /// copy, so CompletedZone has nothing to restore for it.
    /// </summary>
    public void AddCastleTile(int locationIndex)
    {
        // replace the normal tile data with the castle tile
        LocationButton tmpLocation = LocationTiles[locationIndex].GetComponent<LocationButton>();
        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));
        LocationData cleanCopy = ScriptableObject.CreateInstance<LocationData>();
        cleanCopy.baseLocationData = ActList[actIndex].castleData;
        tmpLocation.SetLocationData(cleanCopy);

        Locations[locationIndex].data = cleanCopy;

        GameObject newObj = GameObject.Instantiate(ActList[actIndex].castleData.eventPrefab);

        // Castle and fort art goes into the detail layer at index 9, placed with the same formula
        // as the ground tiles and added to LocationGraphics so it scrolls and is culled with them.
        newObj.transform.SetParent(TerrainDetailLayers[9].transform, false);
        newObj.transform.localPosition = new Vector2(-((locationIndex % NumColumns) * 32) + (NumColumns * 32) - 16, (offset.y * 32) - (currentLevel*32) + 32);
        newObj.GetComponent<Image>().sprite = ActList[actIndex].castleData.detailSprites[0];
        LocationGraphics.Add(newObj);
    }
    /// <summary>
    /// Same steps as AddCastleTile, but with the act's fortData.
    /// </summary>
    public void AddFortTile(int locationIndex)
    {
        // replace the normal tile data with the fort tile
        LocationButton tmpLocation = LocationTiles[locationIndex].GetComponent<LocationButton>();
        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));
        LocationData cleanCopy = ScriptableObject.CreateInstance<LocationData>();
        cleanCopy.baseLocationData = ActList[actIndex].fortData;
        tmpLocation.SetLocationData(cleanCopy);

        Locations[locationIndex].data = cleanCopy;

        GameObject newObj = GameObject.Instantiate(ActList[actIndex].fortData.eventPrefab);

        newObj.transform.SetParent(TerrainDetailLayers[9].transform, false);
        newObj.transform.localPosition = new Vector2(-((locationIndex % NumColumns) * 32) + (NumColumns * 32) - 16, (offset.y * 32) - (currentLevel*32) + 32);
        newObj.GetComponent<Image>().sprite = ActList[actIndex].fortData.detailSprites[0];
        LocationGraphics.Add(newObj);
    }
    /// <summary>
    /// Combines both patterns: a restorable clean copy like AddEventTile, plus a fresh copy of the
    /// act's tradePostData set as the tile's event data, with the graphic parented to the tile.
    /// </summary>
    public void AddTradePostTile(int locationIndex)
    {
        int actIndex = GetActByLevel(LocationLevelFromLocationIndex(locationIndex));
        
        GameObject newObj = GameObject.Instantiate(ActList[actIndex].tradePostData.eventPrefab);
        
        LocationButton tmpLocation = LocationTiles[locationIndex].GetComponent<LocationButton>();
        LocationData cleanCopy = ScriptableObject.CreateInstance<LocationData>();
        cleanCopy.prefix = tmpLocation.data.prefix;
        cleanCopy.suffix = tmpLocation.data.suffix;
        cleanCopy.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        cleanCopy.baseLocationData.init(tmpLocation.data.baseLocationData);
        CleanLocations.Add(locationIndex, cleanCopy);

        BaseLocationData b = ScriptableObject.CreateInstance<BaseLocationData>();
        b.init(ActList[actIndex].tradePostData);
        LocationData l = ScriptableObject.CreateInstance<LocationData>();
        l.baseLocationData = b;

        tmpLocation.SetEventLocationData(l);
        Locations[locationIndex].data = tmpLocation.data;
        
        newObj.transform.SetParent(LocationTiles[locationIndex].transform, false);
        newObj.GetComponent<Image>().sprite = tmpLocation.data.baseLocationData.detailSprites[0];
        EventInstances.Add(locationIndex, newObj);
    }
    //gets the corresponding height index based on the height in a seed map array
    private int GetHeightIndexByAltitude(float altitude, int actIndex)
    {
        // Returns the first height band whose start value exceeds the altitude: with thresholds
        // 0.3, 0.5 and 0.8, an altitude of 0.4 gives 1. An altitude at or above every threshold
        // gives 0.
        for(int i=0;i<ActList[actIndex].textureData.baseStartHeights.Length;i++)
        {
            if(altitude < ActList[actIndex].textureData.baseStartHeights[i])
            {
                return i;
            }
        }
        return 0;
    }
    //gets the corresponding sprite based on analysis
    private Sprite[] GetSpriteByLocationIndex(int actIndex, int locationIndex, TileAnalysis tileAnalysis)
    {
        // Chooses the ground sprite and an optional detail sprite for a tile; slot 1 of the result
        // stays null when the height has no detail sprites.
        int heightIndex = MapHeights[locationIndex];
        // Castle rows borrow the next act's sprites, clamped to the last act, while AddTile still
        // takes the location data from the row's own act.
        if(isCastleLevel(LocationLevelFromLocationIndex(locationIndex)))
        {
            actIndex ++;
            if(ActList.Count <= actIndex )
            {
                actIndex = ActList.Count -1;
            }
        }
        // Ground sprite lists for cliff heights must cover index 6, because four lower sides
        // select 4 + 2.
        int groundSpriteCount = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites.Count;
        int detailSpriteCount = ActList[actIndex].baseLocationDataList[heightIndex].detailSprites.Count;
        Sprite[] sprites = new Sprite[]{null,null};
        //if its a cliff, use cliff sprites
        if(heightIndex ==1|| heightIndex == 2){
            int spriteIndex = 0;
            // Cliff sprite slots: 0 for none lower, 2 for one side, 3 for an opposite pair, 4 for
            // an adjacent pair, 5 and 6 for three and four sides. Slot 1 is left for corner
            // pieces.
            switch(tileAnalysis.neighborLowerCount)
            {
                case 0:
                    spriteIndex = 0;
                break;
                case 1: //assumes the specific order of cliff sprites
                    spriteIndex = 2;
                    
                break;
                case 2:
                    //if neighbors are top and bottom or left and right it will mean these are a single corner cut
                    if((tileAnalysis.topLess && tileAnalysis.botLess) || (tileAnalysis.leftLess && tileAnalysis.rightLess))
                    {
                        
                        spriteIndex = 3;
                        
                    }else{//any other combination means the cliff is doing a inward wiggle
                        
                        spriteIndex = 4;
                    }
                    
                break;
                default:
                    spriteIndex = tileAnalysis.neighborLowerCount + 2;//if there are 3 or more than use the fully enclosed tile
                break;
            }
            
            sprites[0] = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[spriteIndex];
        }else
        {
            // Non-cliff heights pick a random ground sprite; Random.Range with int bounds excludes
            // the upper bound, so every index is valid.
            sprites[0] = ActList[actIndex].baseLocationDataList[heightIndex].groundSprites[UnityEngine.Random.Range(0,groundSpriteCount)];
        }
        if(detailSpriteCount > 0)
        {
            sprites[1] = ActList[actIndex].baseLocationDataList[heightIndex].detailSprites[UnityEngine.Random.Range(0,detailSpriteCount)];
        }
        return sprites;
    }
    /// <summary>
    /// Shows the current level with encounter 1; SetEncounterComplete advances the second number.
    /// </summary>
    public void ResetZoneProgress(){
        ApplicationManager.instance.gameManager.uiManager.CurrentLevelText.text = string.Format("Zone: {0} - 1", ApplicationManager.instance.gameManager.locationManager.currentLevel.ToString());
    }
    /// <summary>
    /// Countdown state: zoneTimer counts up toward zoneTimerMax, and Update acts only while
    /// zoneTimerStarted is true.
    /// </summary>
    private float zoneTimer;
    private float zoneTimerMax = 0;
    bool zoneTimerStarted = false;
    /// <summary>
    /// Restarts the countdown from zero with a new length in seconds and shows the timer text.
    /// </summary>
    public void StartZoneTimer(float time)
    {
        zoneTimerMax = time;
        zoneTimer = 0;
        zoneTimerStarted = true;
        ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(true);
        Debug.Log("Starting Zone Timer");
    }
    /// <summary>
    /// Clears and hides the countdown without triggering a retreat, unlike expiry in Update.
    /// </summary>
    public void StopZoneTimer()
    {
        zoneTimer = 0;
        zoneTimerStarted = false;
        ApplicationManager.instance.gameManager.uiManager.ZoneTimerText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Start row chosen for resets; 0 or less makes Reset fall back to the default middle tile.
    /// </summary>
    public int chosenStartLoc = 1;
    /// <summary>
    /// Seed for terrain noise; event noise adds 1000 and more to it per event template.
    /// </summary>
    public int baseSeed = 0;
    public GameObject LocationRowPrefab;
    public GameObject LocationsPanel;
    public Transform TerrainGroundContainer;
    public Transform TerrainDetailContainer;
    public GameObject TerrainLayerPrefab;
    public Camera MapCamera;
    public int highestLevelReached = 0;
    public Transform WaterForeground;
    public Transform BloodMoonForeground;
    public bool isBloodMoon = false;
    public Transform TerrainButtonWrapper;
    public GameObject TileButtonPrefab;
    public GameObject TileGraphicPrefab;
    public GameObject TileDetailPrefab;
    public GameObject EmptyTilePrefab;
    public GameObject TileCornerPrefab;
    public GameObject TaskMarkerPrefab;
    /// <summary>
    /// One entry per act; GetActByLevel yields 0 to 3, so at least four acts are expected.
    /// </summary>
    public List<BaseActData> ActList;
    public List<BaseLocationData> BaseEventLocationDataList;
    /// <summary>
    /// Built from BaseEventLocationDataList on each load; its index matches the order of the event
    /// noise maps.
    /// </summary>
    public List<LocationData> EventLocationData;
    public CharacterAnimator locationBorder;
    public TextMeshProUGUI locationBorderZoneText;
    public SpriteRenderer LocationBackgroundSpriteRenderer;
    public SpriteRenderer LocationBackground2SpriteRenderer;

    public Transform ZoneProgressParent;

    public GameObject EncounterBossPrefab;
    public GameObject EncounterLocationPrefab;
    public GameObject EncounterProgressPrefab;
    private GameObject EncounterLocation;
    private GameObject EncounterBoss;
    public Color EncounterIncompleteColor;
    public Color EncounterCompleteColor;
    public TextMeshProUGUI progressText;

    /// <summary>
    /// An encounter index of 0 shows "2/10", so the displayed count is always two ahead of the
    /// index passed in.
    /// </summary>
    public void SetEncounterComplete(int index){
        progressText.text = (index+ 2).ToString() + "/10";
        ApplicationManager.instance.gameManager.uiManager.CurrentLevelText.text = string.Format("Zone: {0} - {1}", ApplicationManager.instance.gameManager.locationManager.currentLevel.ToString(), (index+ 2).ToString());
    }

}
