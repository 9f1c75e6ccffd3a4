/*
 * Runs the five-second walk between encounters. The first Behave resets the location's scenery
 * position and the characters' visuals, starts walking animations, marks the previous encounter
 * complete, clears leftovers and announces StartedWalking. Halfway through, it spawns the next
 * encounter once, either an event or creatures. Every frame it updates the remaining walk time and
 * refills resting characters' Health. On completion it stops the animations, announces
 * StoppedWalking, and may open a bandit conversation or the merchant screen.
 */
using System;
using System.Collections.Generic; 

using UnityEngine.UI;
using UnityEngine;

public class AdventureState_Walking : TimedState
{
    bool began;
    /// <summary>
    /// Set when the next encounter is spawned, so spawning happens only once per walk until Reset.
    /// </summary>
    bool spawnedEncounter;

    public AdventureState_Walking() {
        // how long does this state last
        timeToFinish = 5f;
    }

    public override string StateText {
        get {
            return "Walking";
        }
    }

    public override void Behave()
    {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        if (!began) {
            // Marks start-up as done first. The setup below snaps LocationWrap to x 0 and y 18.7
            // while keeping its current z.
            began = true;
            // The things we need to do when this first begins.
            ApplicationManager.instance.gameManager.locationManager.LocationWrap.localPosition = 
                new Vector3(
                    0f, 
                    18.7f,
                    ApplicationManager.instance.gameManager.locationManager.LocationWrap.localPosition.z
                );
            // Resetting direction when walking again
            foreach (Character character in characters)
            {
                character.CharacterSpriteTransform.rotation = Quaternion.identity;
                character.CharacterTrail.gameObject.SetActive(false);
                // Resting characters do not wiggle during the walk.
                if (!character.resting) {
                    Wiggle wiggle = character.CharacterSpriteTransform.gameObject.GetComponent<Wiggle>();
                    wiggle.BeginAnimation(0.3f, true);
                }

                // Sits inside the character loop, so the pet's wiggle is restarted once per
                // character.
                if (ApplicationManager.instance.gameManager.petManager.petObj != null) {
                    Wiggle wiggle = ApplicationManager.instance.gameManager.petManager.petObj.GetComponent<Pet>().wiggle;
                    wiggle.BeginAnimation(0.3f, true);
                }
            }
            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
            if (locationState.farmingState.currentEncounters > 0) {
                // Passes currentEncounters - 1, so with 3 encounters counted, 2 is passed; with
                // none counted, nothing is marked.
                ApplicationManager.instance.gameManager.locationManager.SetEncounterComplete(locationState.farmingState.currentEncounters - 1);
            }
            // Removes creatures and any event left from the previous encounter before the next one
            // is spawned.
            ApplicationManager.instance.gameManager.creatureManager.ClearCreatures();
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();
            ApplicationManager.instance.gameManager.locationManager.IsWalking = true;
            ApplicationManager.instance.gameManager.locationManager.walkTimeLeft = this.timeToFinish;
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedWalking, null);
        }

        // If we havent found our encounter yet, and we are are well into this state,
        // it's time to find an encounter
        if (!spawnedEncounter && timer > timeToFinish/2f) {
            // Reached once the timer passes half of timeToFinish, which is 2.5 of the 5 seconds.
            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
            spawnedEncounter = true;
            bool encounterIsEvent = false;
            List<EventSpawnData> locationEvents = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationEvents();
            // An event needs the location to have some events, at least one counted encounter, and
            // currentEncounters below encountersToFinish - 5. With 20 to finish, encounters 1
            // through 14 can roll for an event.
            if (locationEvents.Count > 0 &&
                 locationState.farmingState.currentEncounters > 0 &&
                 locationState.farmingState.currentEncounters < locationState.farmingState.encountersToFinish - 5) {
                // Reseeds Unity's global random generator from the frame count, which also affects
                // any later Random calls elsewhere.
                UnityEngine.Random.InitState(Time.frameCount);
                float roll = UnityEngine.Random.value;
                // The event spawns when the roll, between 0 and 1, falls below eventProbability; a
                // probability of 0.2 gives about one chance in five.
                if (roll < locationState.locationData.baseLocationData.eventProbability) {
                    ApplicationManager.instance.gameManager.eventManager.SpawnEvent();         
                    encounterIsEvent = true;
                }
                
            }
            // Creatures are spawned whenever no event was.
            if (!encounterIsEvent) {
                ApplicationManager.instance.gameManager.creatureManager.SpawnCreatures();
            }
        }

        // Do BaseState Behave
        base.Behave();

        // Recomputed every frame, after the base step, as timeToFinish minus timer.
        ApplicationManager.instance.gameManager.locationManager.walkTimeLeft = this.timeToFinish - timer;

        foreach (Character character in characters)
        {
            if (character.resting)
            {
                // restedAmt counts seconds of rest: 15 seconds gives 15 / 30, half of TotalHealth,
                // and 30 seconds gives full Health.
                character.characterData.Health = character.restedAmt / 30f * character.characterData.TotalHealth;
                character.restedAmt += Time.deltaTime;
            }
            
            if (isComplete)
            {
                // Only walking characters had a wiggle started, so only they are stopped.
                if (!character.resting) {
                    Wiggle wiggle = character.CharacterSpriteTransform.gameObject.GetComponent<Wiggle>();
                    wiggle.Stop(true);
                }
                ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
            }
        }

        if (isComplete)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StoppedWalking, null);
            // Only the first entry of currentCreatureData is checked against the name "Southern
            // Bandit". The shownBanditConversation flag on the creature manager means the
            // conversation is shown at most once.
            if (ApplicationManager.instance.gameManager.creatureManager.currentCreatureData[0].Name == "Southern Bandit")
            {
                if (!ApplicationManager.instance.gameManager.creatureManager.shownBanditConversation)
                {
                    ApplicationManager.instance.gameManager.creatureManager.shownBanditConversation = true;
                    ApplicationManager.instance.gameManager.uiManager.SetAdventureConversationData(ApplicationManager.instance.gameManager.creatureManager.banditConversationData);
                }
            }

            // Trade post locations open the merchant screen when the walk ends.
            if (ApplicationManager.instance.gameManager.locationManager.CurrentLocation.data.baseLocationData.type == LocationType.TradePost) {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowMerchantScreen, null);
            }
        }
    }

    public void ScreenTap()
    {
       
    }

    public override void Reset()
    {
        // Clearing both flags makes the next walk redo its start-up and spawn a new encounter.
        base.Reset();
        spawnedEncounter = false;
        began = false;
    }
} 
