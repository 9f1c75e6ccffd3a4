/*
 * Drives a location as a sequence of states: a farming phase that counts encounters, then a short
 * timed travel phase. SetLocationData reads the current level from the location manager and queues
 * the farming and travelling states; Reset rebuilds fresh copies from the stored values. The
 * farming state resets zone progress on its first Behave and reports progress on each call. On
 * reaching its encounter target it grants location rewards, rests the party, and either pauses at
 * the zone-complete screen or raises CompletedZone. The ready, replenishing and travelling states
 * are small variants that supply text or toggle the travelling flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationState : StateList
{
    public LocationState_Farming farmingState;
    public LocationState_Travelling travellingState;
    public LocationType locationType;

    /// <summary>
    /// level and difficulty stay 0 until SetLocationData runs. travelTime is the timeToFinish given
    /// to each travelling state.
    /// </summary>
    private int level, difficulty,
                travelTime = 1;
    public LocationData locationData;

    public LocationState() : base()
    {
        // Starts complete, so an instance with no location data has nothing to run.
        isComplete = true;
    }

    public void SetLocationData(LocationData data)
    {
        this.locationData = data;
        level = ApplicationManager.instance.gameManager.locationManager.currentLevel;
        difficulty = data.baseLocationData.difficulty;
        locationType = data.baseLocationData.type;

        farmingState = new LocationState_Farming(locationType, level, difficulty);
        travellingState = new LocationState_Travelling(travelTime);
        // Farming is added before travelling, so the list holds them in that order.
        stateList.Add(farmingState);
        stateList.Add(travellingState);

        isComplete = false;
    }

    public override void Behave()
    {
        base.Behave();

        if (isComplete)
        {
        }
    }

    public override void Reset()
    {
        isComplete = false;
        travellingState.Reset();
        farmingState.Reset();

        RebuildList();

        // New state objects are built from the stored level and difficulty, not from the fields of
        // the old objects.
        farmingState = new LocationState_Farming(locationType, level, difficulty);
        travellingState = new LocationState_Travelling(travelTime);
        stateList.Add(farmingState);
        stateList.Add(travellingState);
    }
}

public class LocationState_Farming : State
{
    public LocationType locationType;
    public int currentEncounters;
    public int level, difficulty;

    private bool init;

    public Dictionary<ResourceType, int> Reward = new Dictionary<ResourceType, int>();

    public LocationState_Farming(LocationType locType, int _level, int _difficulty) : base()
    {
        level = _level;
        difficulty = _difficulty;
        locationType = locType;
    }

    public override string StateText 
    {
        get
        {
            if(isComplete == false)
                return string.Format("{0}/{1}", currentEncounters.ToString(), encountersToFinish.ToString());
            else
                return "Completed";
        }
    }

    public override float StateProgress
    {
        get
        {
            return (float)currentEncounters / (float)encountersToFinish;
        }
    }

    /// <summary>
    /// TradePost needs 1 encounter, Cave needs 20, and every other type needs 10.
    /// </summary>
    public int encountersToFinish
    {
        get
        {
            if (locationType == LocationType.TradePost)
            {
                return 1;
            }
            else if (locationType == LocationType.Cave)
            {
                return 20;
            }

            return 10;
        }
    }

    public override void Behave()
    {
        // The first Behave after construction or Reset clears zone progress, and a Cave also
        // starts a zone timer of 3 * 60 = 180.
        if (init == false)
        {
            ApplicationManager.instance.gameManager.locationManager.ResetZoneProgress();

            if (locationType == LocationType.Cave)
            {
                ApplicationManager.instance.gameManager.locationManager.StartZoneTimer(3 * 60f);
            }
            init = true;
        }

        base.Behave();

        ApplicationManager.instance.gameManager.routeManager.zoneProgress = (float)currentEncounters / (float)encountersToFinish;

        if (this.currentEncounters >= this.encountersToFinish)
        {
            isComplete = true;
            bool canGiveRewards = true;
            if (locationType == LocationType.Castle)
            {
                // The Castle index is shifted by half the column count using integer division; for
                // example, 5 columns add 2. If that index maps to a camp whose task is already
                // completed, no rewards are given.
                int locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(this.level) + 
                                            ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;

                if(ApplicationManager.instance.gameManager.progressManager.LocationToCampName.ContainsKey(locationIndex) &&
                    ApplicationManager.instance.gameManager.progressManager.CompletedTasks.Contains(ApplicationManager.instance.gameManager.progressManager.LocationToCampName[locationIndex]))
                {
                    canGiveRewards = false;
                }
            }

            if(canGiveRewards && ApplicationManager.instance.gameManager.rewardManager.LocationRewards.ContainsKey(this.locationType))
            {
                var rewards = ApplicationManager.instance.gameManager.rewardManager.LocationRewards[this.locationType];
                foreach (var r in rewards.Keys)
                {
                    // blank position for now
                    ApplicationManager.instance.gameManager.resourceManager.AddResources(r, rewards[r]);
                }
            }

            // Only this farming state's own level rises; LocationState keeps its stored level.
            this.level++;

            ApplicationManager.instance.gameManager.playerManager.Rest();

            // Without a selected route, the party pauses on the zone-complete screen, whose
            // continue button carries the current location index. With a selected route,
            // CompletedZone is raised with that index instead. KilledZoneBoss is raised in both
            // cases.
            if (ApplicationManager.instance.gameManager.routeManager.HasSelectedRoute() == false)
            {
                ApplicationManager.instance.gameManager.uiManager.ShowZoneCompleteScreen(true);
                ApplicationManager.instance.gameManager.uiManager.ContinueToNextZoneButton.eventParam = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString();
                ApplicationManager.instance.gameManager.playerManager.PauseAdventure();
            }
            else
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedZone, 
                    ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString());
            }
            
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.KilledZoneBoss);
        }
    }

    public override void Reset()
    {
        base.Reset();

        currentEncounters = 0;
        // Clearing init makes the next Behave reset zone progress again.
        init = false;
    }
}

public class LocationState_Ready : State
{
    public LocationType locationType;
    public LocationState parentState;

    public LocationState_Ready(LocationType locType, LocationState p) : base()
    {
        locationType = locType;
        parentState = p;
    }

    public override string StateText
    {
        get
        {
            // Shows 0 over the parent's farming target, so parentState and its farmingState must
            // be set.
            if (isComplete == false)
                return string.Format("0/{0}", parentState.farmingState.encountersToFinish.ToString());
            else
                return string.Empty;
        }
    }

    public override void Behave()
    {
        base.Behave();
        // Completes on its first Behave.
        isComplete = true;
    }
}

public class LocationState_Replenishing : TimedState
{
    public LocationType locationType;

    public LocationState_Replenishing(LocationType locType) : base()
    {
        locationType = locType;
        // Uses a fixed timeToFinish of 30 whatever the location type.
        timeToFinish = 30f;
    }

    public override string StateText
    {
        get
        {
            return "Replenishing " + locationType.ToString() + "...";
        }
    }

    public override void Behave()
    {
        base.Behave();
        if(isComplete)
        { 
        }
    }
}

public class LocationState_Travelling : TimedState
{
    bool init;

    public LocationState_Travelling(float time) : base()
    {
        timeToFinish = time;
    }
    public override string StateText
    {
        get
        {
            return "Travelling...";
        }
        set
        {
            base.StateText = value;
        }
    }

    public override void Behave()
    {
        // isTravelling is raised once at the start and cleared when the timed state completes.
        // Reset clears init, so the next run raises it again.
        if (init == false)
        {
            init = true;
            ApplicationManager.instance.gameManager.locationManager.isTravelling = true;
        }

        base.Behave();
        if (isComplete)
        { 
            ApplicationManager.instance.gameManager.locationManager.isTravelling = false;
        }
    }

    public override void Reset()
    {
        base.Reset();

        init = false;
    }
}
