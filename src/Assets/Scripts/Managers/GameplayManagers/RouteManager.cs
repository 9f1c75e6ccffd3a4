/*
 * Tracks the party's chosen path through a grid of location tiles, stored as a map from level to
 * tile index, and draws it on the map UI. Tiles are indexed row by row, so the tile straight ahead
 * of index i is i + NumColumns and its diagonals are one to either side. AddLocationToRoute
 * extends the route and RemoveFromChosenRoute trims it, and each one redraws highlights and
 * selectable tiles through DrawState. When a zone is completed, either directly or by closing the
 * map with a route chosen and full progress, Update waits nextZoneWaitTime seconds and then either
 * moves to the next routed location or replays the zone.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RouteManager : MonoBehaviour
{
    public GameObject CanSelectHighlightPrefab;
    public GameObject SelectedHighlightPrefab;
    public GameObject RouteHighlightPrefab;
    public GameObject PartyLocationPrefab;
    public GameObject CompletedLocationPrefab;
    /// <summary>
    /// Created once by Reset and reparented to the current tile in DrawState; Update offsets it
    /// within that tile.
    /// </summary>
    public GameObject partyLocationObj;
    public List<GameObject> routeHighlightList = new List<GameObject>();
    public List<GameObject> completedLocationList = new List<GameObject>();
    /// <summary>
    /// Fraction of the current zone done; the indicator moves only while this is below 1, and
    /// OnClosedMap requires it to be 1 or more.
    /// </summary>
    public float zoneProgress = 0;

    /// <summary>
    /// Maps a level to the chosen tile index for that level.
    /// </summary>
    public Dictionary<int, int> route = new Dictionary<int, int>();

    public int currentPartyColumn = 4;

    public bool isProgressing = true;
    /// <summary>
    /// Number of levels between checkpoints, used by GetRetreatOptions and Reset.
    /// </summary>
    public int checkPointDistance = 10;

    public float nextZoneTimer = 0;
    public float nextZoneWaitTime = 0;
    public bool nextZoneTimerActive = false;


    void Start()
    {        
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClosedMap, OnClosedMap);
    }

    private void OnClosedMap()
    {
        // All four conditions must hold for closing the map to count as finishing the zone; the
        // current location index is passed as the event argument.
        if (!ApplicationManager.instance.gameManager.playerManager.adventuring && ApplicationManager.instance.gameManager.playerManager.isInWilds && HasSelectedRoute() && zoneProgress >= 1)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedZone, ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString());
        }
    }

    //event response
    private void CompletedZone(string sLocationIndex)
    {
        // Only starts the timer; Update performs the move after the wait.
        nextZoneTimerActive = true;
    }

    /// <summary>
    /// Creates the party indicator if needed and works out a checkpoint index. It is 0 while the
    /// highest level reached is at most checkPointDistance; otherwise it is the tile index for the
    /// requested level (level 1 when no level is given), clamped to be non-negative.
    /// </summary>
    public void Reset(int _level = -1)
    {     
        if (partyLocationObj == null)
        {
            partyLocationObj = Instantiate(PartyLocationPrefab);
        }

        int checkPoint = 0;
        int defaultLoc = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(1);
        int currentLevel = 1;

        if (_level > -1)
        {
            currentLevel = _level;
        }

        //Get the checkpoints for the temp route
        if (ApplicationManager.instance.gameManager.locationManager.highestLevelReached > checkPointDistance)
        {
            checkPoint = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(currentLevel);        
        }

        if (checkPoint < 0)
        {
            checkPoint = 0;
        }
       
    }

    public void ClearRoute()
    {
        route.Clear();
    }

    /// <summary>
    /// Lists the rows the party can retreat to, each a checkpoint level minus one. Example with
    /// checkPointDistance 10: level 5 gives {0}, 15 gives {0, 9}, 25 gives {0, 9, 19}, and 47
    /// rounds down to 40 and gives {19, 29, 39}, the last three checkpoints below.
    /// </summary>
    public int[] GetRetreatOptions()
    {
        int[] checkPointRows;

        if (ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance)
        {
            checkPointRows = new int[1];
            checkPointRows[0] = 0;
            return checkPointRows;
        }
        else if (ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance * 2)
        {
            checkPointRows = new int[2];
            checkPointRows[0] = 0;
            checkPointRows[1] = checkPointDistance - 1;
            return checkPointRows;
        }
        else if (ApplicationManager.instance.gameManager.locationManager.currentLevel < checkPointDistance * 3)
        {
            checkPointRows = new int[3];
            checkPointRows[0] = 0;
            checkPointRows[1] = checkPointDistance - 1;
            checkPointRows[2] = checkPointDistance * 2 - 1;
            return checkPointRows;
        }
        else if (ApplicationManager.instance.gameManager.locationManager.currentLevel >= checkPointDistance * 3)
        {
            int curLevel = ApplicationManager.instance.gameManager.locationManager.currentLevel;
            // Rounds down to the nearest multiple of checkPointDistance, e.g. 47 - 7 = 40.
            int lowerCheckpointLevel = curLevel - curLevel % checkPointDistance;

            checkPointRows = new int[3];
            checkPointRows[0] = lowerCheckpointLevel - checkPointDistance * 2 - 1;
            checkPointRows[1] = lowerCheckpointLevel - checkPointDistance - 1;
            checkPointRows[2] = lowerCheckpointLevel - 1;
            return checkPointRows;
        }

        checkPointRows = new int[0];
        return checkPointRows;
    }

    public bool HasSelectedRoute()
    {
        // True when a tile has been chosen for the level right after the current one.
        return route.ContainsKey(ApplicationManager.instance.gameManager.locationManager.currentLevel + 1);
    }

    // Update is called once per frame
    void Update()
    {
        //Moves the party indicator along the route
        if(route.Count > 0 && HasSelectedRoute())
        {

            // The sign compares the chosen tile with the straight-ahead index, current +
            // NumColumns: a smaller index gives +1, a larger one gives -1, and an equal one keeps
            // 0 so the indicator moves straight.
            int routeDir = 0;

            if(route[ApplicationManager.instance.gameManager.locationManager.currentLevel + 1 ] < ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns)
            {
                routeDir = 1;
            }
            else if(route[ApplicationManager.instance.gameManager.locationManager.currentLevel + 1] > ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns)
            {
                routeDir = -1;
            }

            if (zoneProgress < 1 && partyLocationObj != null)
            {
                // The offset is relative to the current tile, where DrawState placed the indicator
                // at zero. Example: zoneProgress 0.5 and routeDir -1 give (-20, 20).
                partyLocationObj.GetComponent<RectTransform>().localPosition = new Vector3(zoneProgress * 40f * routeDir, zoneProgress * 40f, 0f);
            }        
        }

        if(nextZoneTimerActive)
        {
            nextZoneTimer += Time.deltaTime;
            // Example: with nextZoneWaitTime 2, the action fires on the first frame where
            // accumulated time reaches 2 seconds, and the timer resets for the next zone.
            if(nextZoneTimer >= nextZoneWaitTime)
            {
                nextZoneTimerActive = false;
                nextZoneTimer = 0;

                // isProgressing, set through SetProgressMode, decides between moving on and
                // replaying the same zone.
                if (ApplicationManager.instance.gameManager.routeManager.isProgressing)
                {
                    ApplicationManager.instance.gameManager.routeManager.GoToNextLocationInRoute();
                }
                else
                {
                    ApplicationManager.instance.gameManager.playerManager.ReplayZone();
                }
            }
        }
    }

    public void SetProgressMode(bool shouldProgress)
    {
        isProgressing = shouldProgress;
    }

    public void GoToNextLocationInRoute()
    {
        int nextLevel = ApplicationManager.instance.gameManager.locationManager.currentLevel + 1;

        // With no chosen tile, the default is straight ahead, or the middle column of the row for
        // a castle level. Example: with NumColumns 9, a castle is placed at its row's first index
        // + 4.
        if (!route.ContainsKey(nextLevel))
        {
            int nextRowLocation = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex + ApplicationManager.instance.gameManager.locationManager.NumColumns;

            if (ApplicationManager.instance.gameManager.locationManager.isCastleLevel(nextLevel))
            {
                nextRowLocation = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(nextLevel) + ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
            }

            route.Add(nextLevel, nextRowLocation);
        }

        // The location changes before its state is reset and adventuring starts, so both apply to
        // the new tile.
        ApplicationManager.instance.gameManager.locationManager.SetLocation(route[nextLevel]);
        
        ApplicationManager.instance.gameManager.locationManager.locationStateContext.state.Reset();
        ApplicationManager.instance.gameManager.playerManager.Adventure();
    }

    public void RemoveFromChosenRoute(int locationIndex)
    {
        int level = ApplicationManager.instance.gameManager.locationManager.LocationLevelFromLocationIndex(locationIndex);

        // Finds the first level holding this tile and deletes it along with every consecutive
        // later level. Example: route {5:40, 6:50, 7:59} minus tile 50 leaves {5:40}.
        foreach (int key in route.Keys)
        {
            int val = route[key];

            if (val == locationIndex)
            {
                for (int i = key; route.ContainsKey(i); i++)
                {
                    route.Remove(i);
                }

                // Breaking right away matters, because continuing to enumerate route.Keys after
                // removing entries would throw an InvalidOperationException.
                break;
            }
        }

        DrawState();
    }

    public void AddLocationToRoute(int locationIndex)
    {
        int level = ApplicationManager.instance.gameManager.locationManager.LocationLevelFromLocationIndex(locationIndex);

        // Castle levels snap to the middle column whatever tile was picked, matching the default
        // in GoToNextLocationInRoute.
        if (ApplicationManager.instance.gameManager.locationManager.isCastleLevel(level))
        {
            locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(level) +
                            ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
        }

        // Overwrites an existing choice for the level, so each level keeps one tile; later levels
        // are left untouched.
        if (!route.ContainsKey(level))
        {
            route.Add(level, locationIndex);
        }
        else
        {
            route[level] = locationIndex;
        }

        DrawState();
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AddedRouteTile, null);
    }

    /// <summary>
    /// Rebuilds the map overlay from scratch. It clears old highlights, marks chosen tiles, clears
    /// every tile's canAdd flag, places the party indicator, then re-enables canAdd and adds
    /// highlights on up to three tiles in the row after the last chosen tile. Every highlight it
    /// creates goes into routeHighlightList, so the next call destroys them all.
    /// </summary>
    public void DrawState()
    {
        //Remove old highlights
        for (int i = 0; i < routeHighlightList.Count; i ++)
        {
            Destroy(routeHighlightList[i]);
        }
        routeHighlightList.Clear();

        //Loop over route and add objects to show 
        for(int i = ApplicationManager.instance.gameManager.locationManager.currentLevel + 1; i < ApplicationManager.instance.gameManager.locationManager.currentLevel + ApplicationManager.instance.gameManager.locationManager.NumRows; i++)
        {
            GameObject highlightPrefab = RouteHighlightPrefab;

            if (route.ContainsKey(i) && ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(route[i]))
            {
                highlightPrefab = SelectedHighlightPrefab;
                GameObject highlightRect = Instantiate(highlightPrefab);
                GameObject tileRect = ApplicationManager.instance.gameManager.locationManager.LocationTiles[route[i]];
                highlightRect.transform.SetParent(tileRect.transform, false);
                routeHighlightList.Add(highlightRect);
            }
        }

        //Reset tiles

        foreach (int key in ApplicationManager.instance.gameManager.locationManager.LocationTiles.Keys)
        {
            GameObject locObj = ApplicationManager.instance.gameManager.locationManager.LocationTiles[key];

            if (locObj != null)
            {
                LocationButton button = locObj.GetComponent<LocationButton>();
                button.canAdd = false;
            }
        }

        //draw party indicator location
        int drawColumn = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;

        partyLocationObj.transform.SetParent(ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn].transform, false);
        partyLocationObj.GetComponent<RectTransform>().localPosition = new Vector2();

        if (route.Count > 0)
        {
            // Picks the deepest chosen level: keys are compared starting from 0, so the largest
            // level wins.
            int chosenLevel = 0;
           
            foreach (int key in route.Keys)
            {
                if(key > chosenLevel)
                {
                    chosenLevel = key;
                }
            }

            drawColumn = route[chosenLevel];

            // A chosen tile index below the current one falls back to the current tile as the
            // base.
            if (drawColumn < ApplicationManager.instance.gameManager.locationManager.currentLocationIndex)
                drawColumn = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;
        }

        // Nothing becomes selectable when the straight-ahead tile after the base does not exist.
        if (ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns))
        {
            //subtract one tile since that is the one currently selected
            if (drawColumn % ApplicationManager.instance.gameManager.locationManager.NumColumns != 0)
            {
                ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns - 1].GetComponent<LocationButton>().canAdd = true;
                GameObject highLightLeftRect = Instantiate(CanSelectHighlightPrefab);
                GameObject tileRectLeft = ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns - 1];
                highLightLeftRect.transform.SetParent(tileRectLeft.transform, false);
                routeHighlightList.Add(highLightLeftRect);
            }

            ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns].GetComponent<LocationButton>().canAdd = true;
            GameObject highLightRect = Instantiate(CanSelectHighlightPrefab);
            GameObject tileRect = ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns];
            highLightRect.transform.SetParent(tileRect.transform, false);
            routeHighlightList.Add(highLightRect);

            // A base in the last column has no right diagonal: with NumColumns 9, base 26 gives 27
            // % 9 = 0. The right tile must also exist in LocationTiles.
            if ((drawColumn + 1) % ApplicationManager.instance.gameManager.locationManager.NumColumns != 0 && ApplicationManager.instance.gameManager.locationManager.LocationTiles.ContainsKey(drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns + 1))
            {
                ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns + 1].GetComponent<LocationButton>().canAdd = true;
                GameObject highLightRightRect = Instantiate(CanSelectHighlightPrefab);
                GameObject tileRightRect = ApplicationManager.instance.gameManager.locationManager.LocationTiles[drawColumn + ApplicationManager.instance.gameManager.locationManager.NumColumns + 1];
                highLightRightRect.transform.SetParent(tileRightRect.transform, false);
                routeHighlightList.Add(highLightRightRect);
            }           
        }
    }
}
