/*
 * Runs the Maester NPC's quest line. It builds tasks as chains of dialog statements, each with
 * player replies, requirements and completion callbacks. It keeps the list of active tasks and
 * places fort, trade post and castle markers on the map. Start must run first: it registers the
 * Maester, the display names and the event listeners, and lays out the camp tiles that
 * LoadCompletedTasks reads when the completed-task list arrives. Most builders return null for a
 * task already in CompletedTasks, and AddNewTask drops null. Completion callbacks report task keys
 * to the server manager, grant gold and queue the next task.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using GameSparks;
using TMPro;
using Random = UnityEngine.Random;

public class ProgressManager : MonoBehaviour {
	
	// GUI

	public string dialogHintColor;
	public GameObject PartyButton, CombatButton, MapButton;
	public TextMeshProUGUI DialogText1, DialogText2, DialogText3, DialogText4;
	public GameObject TaskMarkerPrefab, SurrenderedPrefab;
	
	// Datastore

	public List<string> CompletedTasks;
	/// <summary>
	/// Building types the player has built; HasBuiltBuilding reads it for the cottage requirement,
	/// and Prestige clears it.
	/// </summary>
	public List<BuildingType> built = new List<BuildingType>();
	public List<int> UnlockedCastles = new List<int>();

	// Members

	public Dictionary<NPCType, NPC> NPCs = new Dictionary<NPCType, NPC>();
	/// <summary>
	/// resourceCollectionIndex points into ResourceCollectionTasks and killCreatureIndex into
	/// CreatureNames; each advances only in its task's final completion callback.
	/// currentCreatureKills counts matching kills for the current kill task.
	/// </summary>
	private int resourceCollectionIndex = 0, killCreatureIndex = 0, currentCreatureKills = 0;
	/// <summary>
	/// Kill target for every kill-creature task; both the requirement and the progress line compare
	/// against it.
	/// </summary>
	private int creatureKillGoal = 25;
	
	public List<NextStatementButton> ConversationButtons = new List<NextStatementButton>();
	public List<ResourceCollectionTaskData> ResourceCollectionTasks = new List<ResourceCollectionTaskData>();
	public List<string> CreatureNames = new List<string>();
	public List<NPCTask> ActiveTasks = new List<NPCTask>();
	/// <summary>
	/// Two-way map between a map tile's location index and a camp key such as "Act1Fort2".
	/// GenerateCampLocations fills both directions together, so they stay in step.
	/// </summary>
	public Dictionary<int, string> LocationToCampName = new Dictionary<int, string>();
	public Dictionary<string, int> CampNameToLocation = new Dictionary<string, int>();
	/// <summary>
	/// Task key to the name shown to the player. Every builder indexes it directly, so a missing
	/// key throws instead of giving a blank name.
	/// </summary>
	public Dictionary<string, string> TaskKeysToNames = new Dictionary<string, string>();

	private int GetCreatureKills { get { return currentCreatureKills; } }

	public bool TutorialComplete;
	public bool CompletedFirstZone;
	private void Awake() { }

	/// <summary>
	/// Order matters here: the Maester must be in NPCs before any builder runs, and the camp maps
	/// must be filled before LoadCompletedTasks looks fort names up in CampNameToLocation.
	/// </summary>
	public void Start() {
		
		NPC maester = new NPC(NPCType.Maester);
		NPCs.Add(NPCType.Maester, maester);
		
		TaskKeysToNames.Add("TutorialBuildCottage", "Build a Cottage");
		TaskKeysToNames.Add("TutorialLevelUp", "Hunt for Food");
		TaskKeysToNames.Add("TutorialMap", "Navigate with the Map");
		TaskKeysToNames.Add("Act1Castle", "Attack the Castle");
		// These keys come from the same helper the resource builders use, so the display-name
		// lookups in those builders find them.
		TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Wood), "Collect Wood");
		TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Ore), "Collect Ore");
		TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Crystal), "Collect Crystals");
		TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Gem), "Collect Gems");
		
		// Each listener ties a game event to a handler below. UnlockedCastle and CompletedZone
		// receive a string argument; the other three take none.
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.UnlockedCastle, UnlockedCastle);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.TutorialComplete, TutorialCompleted);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.FinishedFoodTutorial, FoodTutorialComplete);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledZoneBoss, OnCompletedFirstZone);
		
		GenerateCampLocations();
		
	}
	
	public void Reset() {
		// Besides resetting the Maester, rebuilding the cottage task sets the Combat, Map and
		// Party buttons from CompletedTasks. When the cottage task is completed it shows Combat
		// and Party and returns null. Otherwise it hides all three.
		Prestige();
	}
	
	private void TutorialCompleted() { TutorialComplete = true; }
	
	/// <summary>
	/// After the food tutorial, the wood, resource and castle tasks are queued together. AddNewTask
	/// skips any that come back null or are already completed.
	/// </summary>
	private void FoodTutorialComplete() {
		AddNewTask(BuildCollectWoodTask());
		AddNewTask(BuildCollectResourcesTask());
		AddNewTask(BuildAttackCastleTask());
	}
	
	public void Prestige() {
		
		NPCs[NPCType.Maester].Reset();
		built.Clear();
		BuildMaesterCottageTask();
		
	}
	
	private void CreatureKill(string creatureName) {
		// Counts a kill only when the creature matches the current kill target. Other creatures
		// are ignored, so kills of earlier or later targets never carry over.
		if(creatureName == CreatureNames[killCreatureIndex]) { currentCreatureKills++; }
	}
	
	/// <summary>
	/// The server task key is the literal prefix plus the level string as received; for example "3"
	/// gives "CastleUnlock3".
	/// </summary>
	private void UnlockedCastle(string sLevel) { ApplicationManager.instance.serverManager.CompleteTask("CastleUnlock" + sLevel); }
	
	/// <summary>
	/// Expects Start to have run, because CampNameToLocation must already hold every "ActNFortM"
	/// key or the indexer throws.
	/// </summary>
	public void LoadCompletedTasks(List<string> completed) {

		CompletedTasks = completed;
		
		int currentAct = 0;
		foreach(BaseActData baseActData in ApplicationManager.instance.gameManager.locationManager.ActList) {
			
			List<string> newKillTasks = new List<string>();

			foreach(BaseLocationData data in baseActData.baseLocationDataList) {
				foreach(CreatureSpawnData creatureSpawnData in data.creaturePool) {
					// Takes only the first creature of each spawn pool. A name is skipped if an
					// earlier act already added it or its "Kill <name>" task is completed. The
					// check looks at CreatureNames, not newKillTasks, so it does not filter within
					// the current act.
					if(!CreatureNames.Contains(creatureSpawnData.creatures[0].Name) && !CompletedTasks.Contains(GetKillTaskName(creatureSpawnData.creatures[0].Name)))
						newKillTasks.Add(creatureSpawnData.creatures[0].Name);
				}
			}
			
			// Shuffling happens per act before appending, so targets from act 1 always come before
			// those of act 2 in the kill order.
			newKillTasks.Shuffle();
			CreatureNames.AddRange(newKillTasks);
			// Kill tasks use their own key as the display name, such as "Kill Wolf" for both.
			foreach(string creatureName in newKillTasks) { TaskKeysToNames[GetKillTaskName(creatureName)] = GetKillTaskName(creatureName); }
			
			// Three forts per act, matching the three fort keys made in GenerateCampLocations. An
			// unfinished fort gets the task marker, a completed one the surrendered marker.
			for(int i = 0; i < 3; i++) {
				
				string locationName = string.Format("Act{0}Fort{1}", currentAct + 1, (i + 1).ToString());
				
				if(!CompletedTasks.Contains(locationName))
					ApplicationManager.instance.gameManager.locationManager.AddObjectToMapTile(CampNameToLocation[locationName], TaskMarkerPrefab);
				else
					ApplicationManager.instance.gameManager.locationManager.AddObjectToMapTile(CampNameToLocation[locationName], SurrenderedPrefab);

			}
			
			currentAct++;
		}
		
		List<ResourceCollectionTaskData> newResourceTasks = new List<ResourceCollectionTaskData>();
		foreach(ResourceCollectionTaskData data in ResourceCollectionTasks) {
			// The string must match GetCollectResourceTaskName's format ("Collect " + type) so
			// completed resource tasks are removed before resourceCollectionIndex starts at them.
			if(!CompletedTasks.Contains("Collect " + data.resourceType.ToString())) {
				newResourceTasks.Add(data);
			}
		}
		ResourceCollectionTasks = newResourceTasks;
		
		// The cottage task is queued last. If it is already completed, the builder returns null
		// and only updates the buttons.
		AddNewTask(BuildMaesterCottageTask());
		
		Debug.Log("Loaded Tasks");
		ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedCompletedTasks);
		
	}

	private void AddNewTask(NPCTask task) {
		
		// Builders return null for finished or exhausted tasks, so null is a normal input here.
		if(task == null) return; 
		if(CompletedTasks.Contains(task.taskKey)) return;
		if(ActiveTasks.Contains(task)) return;
			
		// The first task queued into an empty list also becomes the Maester's current task. Later
		// tasks wait until GetTaskByNPCType or GetNPCCurrentDialogChain picks ActiveTasks[0].
		if(ActiveTasks.Count == 0) NPCs[NPCType.Maester].SetTask(task);
		Debug.Log("Added Task " + task.taskName);
		ActiveTasks.Add(task);
		
	}
	
	/// <summary>
	/// Lays out the camps for every act along its stretch of location levels, 30 levels per act.
	/// Each roll is seeded from the act and attempt number, so every run gives the same layout. It
	/// also leaves Unity's global Random in a seeded state. Dictionary.Add throws if two camps land
	/// on the same tile or if this runs twice.
	/// </summary>
	private void GenerateCampLocations() {
		
		for(int act = 0; act < ApplicationManager.instance.gameManager.locationManager.ActList.Count; act++) {
			
			// Forts, 3 per act
			
			int reps = 0, nLevel = 0;
			// nLevel is not reset between forts, so each attempt uses a fresh seed. It counts
			// attempts and seeds the roll; it does not pick the level.
			while(reps < 3) {
			
				nLevel++;
				UnityEngine.Random.InitState(act * 1000 + nLevel + 1);
				// Fort levels step by 7 from 8 within an act. Act 0 gives 8, 15, 22; act 1 gives
				// 38, 45, 52.
				int fortLevelLocation = 8 + 7 * reps + act * 30;
				
				// The column is Random.value scaled by NumColumns - 2, plus one, which keeps the
				// first column out of reach. For example, NumColumns 7 and value 0.5 give (int)2.5
				// + 1 = 3.
				int fortRowLocation = (int) (Random.value * (ApplicationManager.instance.gameManager.locationManager.NumColumns - 2)) + 1;
				int locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(fortLevelLocation) + fortRowLocation;
				int index = ApplicationManager.instance.gameManager.locationManager.GetTerrainIndexByLocationIndex(locationIndex);
				
				// Terrain index 0 means a reroll with the next seed. After 99 attempts the tile is
				// taken whatever its terrain, so the loop always ends.
				if(index == 0 && nLevel < 100) continue;
				
				string locationName = string.Format("Act{0}Fort{1}", act + 1, reps + 1);
				LocationToCampName.Add(locationIndex, locationName);
				CampNameToLocation.Add(locationName, locationIndex);
				
				reps++;

			}

			nLevel = 0;
			reps = 0;
			while(reps < 2) {
				
				nLevel++;
				UnityEngine.Random.InitState(act * 2000 + nLevel + 1);
				// Two trade posts per act at levels 18 and 25 (48 and 55 in act 1), placed with
				// the same reroll rule as the forts.
				int fortLevelLocation = 18 + 7 * reps + act * 30;
				
				int fortRowLocation = (int) (Random.value * (ApplicationManager.instance.gameManager.locationManager.NumColumns - 2)) + 1;
				int locationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(fortLevelLocation) + fortRowLocation;
				int index = ApplicationManager.instance.gameManager.locationManager.GetTerrainIndexByLocationIndex(locationIndex);
				
				if(index == 0 && nLevel < 100) continue;
				
				string locationName = string.Format("Act{0}TradePost{1}", act + 1, reps + 1);
				LocationToCampName.Add(locationIndex, locationName);
				CampNameToLocation.Add(locationName, locationIndex);
				
				reps++;

			}
			
			// The castle takes no roll: it sits at level 29 + 30 × act in the middle column,
			// NumColumns / 2 (3 for 7 columns).
			int castleLocation = 29 + act * 30;
			int castleRowLocation = ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
			int castleLocationIndex = ApplicationManager.instance.gameManager.locationManager.LocationIndexFromLocationLevel(castleLocation) + castleRowLocation;
			string castleName = string.Format("Act{0}Castle", act + 1);
			LocationToCampName.Add(castleLocationIndex, castleName);
			CampNameToLocation.Add(castleName, castleLocationIndex);
			
		}
		
	}

	// TASKS
	
	public NPCTask BuildMaesterCottageTask() {
		
		string taskKey = "TutorialBuildCottage";

		// The task and its first chain are created before the completed check, so the null return
		// still leaves the button changes above as the only effect.
		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.Cottage, taskKey);
		task.taskName = TaskKeysToNames[taskKey];

		NPCDialogChain dialogChain = new NPCDialogChain(task);

		if(CompletedTasks.Contains(taskKey)) {
			CombatButton.SetActive(true);
			PartyButton.SetActive(true);
			return null;
		}

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("Safe for now?");
		responses.Add(response);
		// Statement text is built by lambdas, so dialogHintColor is read each time a line is
		// shown, not when the task is built.
		NPCStatement statement = new NPCStatement(dialogChain, () => { return "Welcome to the village.  It's not much, but it's safe for now."; }, responses);
		responses = new List<DialogChoice>();

		response = new DialogChoice("Bandits?");
		responses.Add(response);
		NPCStatement statement2 = new NPCStatement(dialogChain, () => { return $"Ever since <color={dialogHintColor}>the Prince</color> became King our control of the land has weakened.  <color={dialogHintColor}>Bandits</color> are growing more bold by the day, and I am beginning to feel uncomfortable."; }, responses);
		responses = new List<DialogChoice>();

		response = new DialogChoice("What should we do?");
		responses.Add(response);
		NPCStatement statement3 = new NPCStatement(dialogChain, () => { return $"They're vile scum that want nothing more than to <color={dialogHintColor}>poison</color> this land, and steal everything we've earned."; }, responses);
		responses = new List<DialogChoice>();

		response = new DialogChoice("A cottage sounds nice.");
		responses.Add(response);
		NPCStatement statement4 = new NPCStatement(dialogChain, () => { return $"Let's build <color={dialogHintColor}>a cottage</color> well suited for an adventurer like yourself."; }, responses);
		responses = new List<DialogChoice>();

		response = new DialogChoice("Thank you, I'll build a cottage.");
		responses.Add(response);
		NPCStatement statement5 = new NPCStatement(dialogChain, () => { return $"Construction of the village requires <color={dialogHintColor}>wood</color>.  I've got enough spare to build your first <color={dialogHintColor}>cottage</color>."; }, responses);
		// Finishing the fifth line grants the starter resources through the server script below.
		statement5.doOnComplete = GiveStarterResources;

		dialogChain.statements.Add(statement);
		dialogChain.statements.Add(statement2);
		dialogChain.statements.Add(statement3);
		dialogChain.statements.Add(statement4);
		dialogChain.statements.Add(statement5);

		task.dialogs.Add(dialogChain);

		NPCDialogChain dialogChain2 = new NPCDialogChain(task);

		responses = new List<DialogChoice>();

		// The reply offered here and the statement's requirement use the same HasBuiltBuilding
		// check, so they agree on when the cottage is done.
		response = new DialogChoice("[Point to your cottage]", null, () => { return HasBuiltBuilding(BuildingType.Cottage); });
		responses.Add(response);
		NPCStatement statement6 = new NPCStatement(dialogChain2, () => { return $"Have you built a Cottage yet?"; }, responses);

		DialogRequirement requirement = new DialogRequirement(() => { return HasBuiltBuilding(BuildingType.Cottage); });
		statement6.requirements.Add(requirement);
		// The same requirement object goes on both the statement and the task, so the task's
		// completion follows the cottage check too.
		task.AddRequirement(requirement);

		responses = new List<DialogChoice>();

		response = new DialogChoice("What's next?");
		responses.Add(response);
		NPCStatement statement7 = new NPCStatement(dialogChain2, () => { return $"Good job!\r\n\r\nBut there is still more work to be done!"; }, responses);

		// Closing the second chain is what queues the food task. Nothing else in this class adds
		// it.
		statement7.doOnComplete = () => { AddNewTask(BuildCollectFoodTask()); };

		dialogChain2.statements.Add(statement6);
		dialogChain2.statements.Add(statement7);

		task.dialogs.Add(dialogChain2);
		
		// Until the cottage tutorial is done, combat, map and party are hidden. Later callbacks
		// turn them back on one at a time.
		CombatButton.SetActive(false);
		MapButton.SetActive(false);
		PartyButton.SetActive(false);
		
		return task;

	}

	public NPCTask BuildCollectFoodTask() {
		
		string taskKey = "TutorialLevelUp";

		if(CompletedTasks.Contains(taskKey)) { return null; }

		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.CollectResource, taskKey);
		task.taskName = TaskKeysToNames[taskKey];

		NPCDialogChain dialogChain = new NPCDialogChain(task);

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("How do I hunt?");
		responses.Add(response);

		NPCStatement statement = new NPCStatement(dialogChain, () => { return $"Next thing you will need is <color={dialogHintColor}>food</color>.  <color={dialogHintColor}>Food</color> is earned by hunting creatures in the wild, and is used to level up your characters."; }, responses);
		// Combat and Party come back when the player reads the first food line. Map waits for the
		// level check in the second chain.
		statement.doOnComplete = () => { CombatButton.SetActive(true); PartyButton.SetActive(true); };
		
		responses = new List<DialogChoice>();

		response = new DialogChoice("Got it.");
		responses.Add(response);
		NPCStatement statement2 = new NPCStatement(dialogChain, () => { return $"Use the bottom menu to begin hunting in the wilds."; }, responses);
		statement2.doOnComplete = () => {  ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.TalkedToMaesterAfterBuilding);};

		NPCDialogChain dialogChain2 = new NPCDialogChain(task);

		responses = new List<DialogChoice>();
		// Progress is judged by the first character's level only: the reply opens once that
		// character is above level 1.
		response = new DialogChoice("It went well.", null, () => { return ApplicationManager.instance.gameManager.playerManager.GetCharacters()[0].characterData.Level > 1; });
		responses.Add(response);
		NPCStatement statement3 = new NPCStatement(dialogChain2, () => { return "Have you had a successful hunt yet?"; }, responses);
		
		DialogRequirement requirement = new DialogRequirement(() => { return ApplicationManager.instance.gameManager.playerManager.GetCharacters()[0].characterData.Level > 1; });
		statement3.requirements.Add(requirement);
		// MapButton is shown again when the hunt-check statement completes; OnCompletedFirstZone
		// can also show it earlier.
		statement3.doOnComplete = () => { MapButton.SetActive(true); };
		
		task.AddRequirement(requirement);

		dialogChain.statements.Add(statement);
		dialogChain.statements.Add(statement2);
		dialogChain2.statements.Add(statement3);

		task.dialogs.Add(dialogChain);
		task.dialogs.Add(dialogChain2);
		
		return task;

	}
	
	public NPCTask BuildCollectWoodTask() {
		
		string taskKey = GetCollectResourceTaskName(ResourceType.Wood);

		if(CompletedTasks.Contains(taskKey)) { return null; }

		// The wood task has one chain and no requirement. It teaches map navigation through the
		// MapTutorial1 event rather than checking a wood amount.
		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.Cottage, taskKey);
		task.taskName = TaskKeysToNames[taskKey];
		
		NPCDialogChain dialogChain = new NPCDialogChain(task);

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("Where is the forest?");
		responses.Add(response);
		
		NPCStatement statement = new NPCStatement(dialogChain, () => { return $"To continue improving the village, we will need more <color={dialogHintColor}>wood</color>\r\n\r\nWood is collected from <color={dialogHintColor}>Forest</color> zones."; }, responses);
		statement.doOnComplete = () => { ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.MapTutorial1); };
		
		responses = new List<DialogChoice>();

		response = new DialogChoice("Got it.");
		responses.Add(response);
		
		NPCStatement statement2 = new NPCStatement(dialogChain, () => { return $"Trees on the map represent the forest zones.  Use the bottom menu to open your map and navigate a path to them."; }, responses);

		dialogChain.statements.Add(statement);
		dialogChain.statements.Add(statement2);

		task.dialogs.Add(dialogChain);
		
		return task;

	}
	
	public NPCTask BuildAttackCastleTask() {

		string taskKey = "Act1Castle";
		
		if(CompletedTasks.Contains(taskKey)) { return null; }
		
		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.AttackCastle, taskKey);
		task.taskName = TaskKeysToNames[taskKey];

		NPCDialogChain dialogChain = new NPCDialogChain(task);
		NPCDialogChain dialogChain2 = new NPCDialogChain(task);

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("How did that happen?");
		responses.Add(response);
		NPCStatement statement = new NPCStatement(dialogChain, () => { return $"<color={dialogHintColor}>Bandits</color> overtook our forces and are holding the Castle."; }, responses);

		responses = new List<DialogChoice>();

		response = new DialogChoice("What can I do to help?");
		responses.Add(response);
		NPCStatement statement2 = new NPCStatement(dialogChain, () => { return $"Without help from the <color={dialogHintColor}>Royal Forces</color>, we couldn't hold off their numbers."; }, responses);
			
		responses = new List<DialogChoice>();

		response = new DialogChoice("A key in each fort?");
		responses.Add(response);
		NPCStatement statement3 = new NPCStatement(dialogChain, () => { return $"There are <color={dialogHintColor}>three keys</color> in the <color={dialogHintColor}>three forts</color> north of here."; }, responses);

		responses = new List<DialogChoice>();

		response = new DialogChoice("I'll attack the forts.");
		responses.Add(response);
		NPCStatement statement4 = new NPCStatement(dialogChain, () => { return $"Yes.  Find all <color={dialogHintColor}>three keys</color> and we can open <color={dialogHintColor}>the castle</color> door."; }, responses);
		// Sends a submit event to the UI manager's map button, opening the map as if the player
		// had pressed it.
		statement4.doOnComplete = () => {
			PointerEventData pointerEvent = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(ApplicationManager.instance.gameManager.uiManager.MapButton.gameObject, pointerEvent, ExecuteEvents.submitHandler);
		};

		responses = new List<DialogChoice>();

		// The requirement and the reply both test CompletedTasks for "Act1Castle". They pass only
		// once that key is in the list this class was given, not when the castle's camp task is
		// reported by CompletedZone.
		DialogRequirement requirement = new DialogRequirement(() => { return CompletedTasks.Contains(taskKey); });
		response = new DialogChoice("Job is done.", null, () => { return CompletedTasks.Contains(taskKey); });
		task.AddRequirement(requirement);
		
		responses.Add(response);
		NPCStatement statement5 = new NPCStatement(dialogChain2, () => { return $"Have you attacked <color={dialogHintColor}>the Castle</color> yet?  You need to beat all <color={dialogHintColor}>three forts</color> first."; }, responses);
		statement5.requirements.Add(requirement);
		
		// The 200 gold is granted when the player finishes the "three keys" line.
		statement3.doOnComplete = () => {
			ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, 200); 
		};

		dialogChain.statements.Add(statement);
		dialogChain.statements.Add(statement2);
		dialogChain.statements.Add(statement3);
		dialogChain.statements.Add(statement4);

		dialogChain2.statements.Add(statement5);
		
		// The builder already returned null for a completed castle task, so at this point the
		// intro chain is always added ahead of the check-in chain.
		if(!CompletedTasks.Contains(taskKey))
			task.dialogs.Add(dialogChain);
		
		task.dialogs.Add(dialogChain2);
		
		return task;

	}
	
	public NPCTask BuildKillCreatureTask() {

		// The key comes from CreatureNames[killCreatureIndex], so the list must be filled by
		// LoadCompletedTasks and the index must be in range, or this throws.
		string taskKey = GetKillTaskName(CreatureNames[killCreatureIndex]);

		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.KillCreatureType, taskKey);
		task.taskName = TaskKeysToNames[taskKey];
		
		NPCDialogChain dialogChain = new NPCDialogChain(task);

		// Building a kill task resets the counter, so kills made before the player accepts never
		// count.
		currentCreatureKills = 0;

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("I'm on it.");
		DialogChoice response2 = new DialogChoice("I'll consider it.");
		DialogChoice response3 = new DialogChoice("Nobody tells me what to do.");
		
		responses.Add(response);
		responses.Add(response2);
		responses.Add(response3);

		NPCStatement statement = new NPCStatement(dialogChain, () => { return $"I need a favor.  Kill {creatureKillGoal} {CreatureNames[killCreatureIndex]}s and return to me."; }, responses);
		
		// The kill listener is registered only after the player answers the request. Kills before
		// that point are not counted.
		statement.doOnComplete = () => { ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledCreature, CreatureKill); };
		
		dialogChain.statements.Add(statement);

		NPCDialogChain dialogChain2 = new NPCDialogChain(task);

		responses = new List<DialogChoice>();

		response = new DialogChoice("Yes, I've killed them.", null, () => { return currentCreatureKills >= creatureKillGoal; });
		responses.Add(response);

		// The progress line caps the count at the goal; 30 kills against a goal of 25 shows "25 /
		// 25".
		NPCStatement statement2 = new NPCStatement(dialogChain2, () => { return $"Have you killed those {CreatureNames[killCreatureIndex]}s yet?\r\n\r\n{Mathf.Min(currentCreatureKills, creatureKillGoal)} / {creatureKillGoal} {CreatureNames[killCreatureIndex]}s killed."; }, responses);
		
		DialogRequirement requirement = new DialogRequirement(() => { return currentCreatureKills >= creatureKillGoal; });
		
		task.AddRequirement(requirement);

		statement2.requirements.Add(requirement);

		// Ends kill tracking before anything else. The key is reported, the target advances and
		// 100 gold is paid only while killCreatureIndex is below the list count.
		statement2.doOnComplete = () => {
			
			currentCreatureKills = 0; 
			ApplicationManager.instance.listenerManager.StopListening(ListenerName.KilledCreature, CreatureKill);
			
			if(killCreatureIndex < CreatureNames.Count) {
				
				ApplicationManager.instance.serverManager.CompleteTask(task.taskKey);
				killCreatureIndex++;
				ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, 100);
			
			}
		};

		dialogChain2.statements.Add(statement2);
		
		task.dialogs.Add(dialogChain);
		task.dialogs.Add(dialogChain2);

		return task;

	}
	
	public NPCTask BuildCollectResourcesTask() {
		
		// Returns null once every remaining resource task has been used; LoadCompletedTasks has
		// already removed completed ones from the list.
		if(resourceCollectionIndex >= ResourceCollectionTasks.Count) { return null; }

		// currentTask is captured by the lambdas below and reassigned after completion, so this
		// same task's text and checks then move on to the next resource.
		ResourceCollectionTaskData currentTask = ResourceCollectionTasks[resourceCollectionIndex];
		
		string taskKey = GetCollectResourceTaskName(currentTask.resourceType);
		
		NPCTask task = new NPCTask(NPCs[NPCType.Maester], TaskType.CollectResource, taskKey);
		task.taskName = TaskKeysToNames[taskKey];

		NPCDialogChain dialogChain = new NPCDialogChain(task);

		List<DialogChoice> responses = new List<DialogChoice>();
		DialogChoice response;

		response = new DialogChoice("I'm on it.");
		responses.Add(response);
		NPCStatement statement = new NPCStatement(dialogChain, 
		                                          () => { return $"Next thing we need is more <color={dialogHintColor}>{currentTask.resourceType.ToString()}</color>. \r\n\r\n Collect {currentTask.GoalAmount} <color={dialogHintColor}>{currentTask.resourceType.ToString()}</color> from <color={dialogHintColor}>{currentTask.WhereToFind}</color>, and return to me. \r\n\r\n{currentTask.resourceInfo}"; }, 
		                                          responses);

		dialogChain.statements.Add(statement);
		
		NPCDialogChain dialogChain2 = new NPCDialogChain(task);
		
		responses = new List<DialogChoice>();

		// The check compares current stock, not amount gathered since the task began; with
		// GoalAmount 50, a stock of 70 passes at once and shows "50 / 50".
		response = new DialogChoice("I have collected them.", null, () => { return currentTask.GoalAmount <= ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType]; });
		responses.Add(response);

		NPCStatement statement2 = new NPCStatement(dialogChain2,
		                                          () => { return $"Have you collected <color={dialogHintColor}>{currentTask.resourceType.ToString()}</color> from <color={dialogHintColor}>{currentTask.WhereToFind}</color> yet?\r\n\r\n{Mathf.Min(ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType], currentTask.GoalAmount)} / {currentTask.GoalAmount} {currentTask.resourceType.ToString()} collected.\r\n\r\n{currentTask.resourceInfo}"; }, 
		                                          responses);
		
		DialogRequirement requirement = new DialogRequirement(() => { return currentTask.GoalAmount <= ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType]; });
		statement2.requirements.Add(requirement);
		task.AddRequirement(requirement);

		dialogChain2.statements.Add(statement2);
		
		responses = new List<DialogChoice>();
		response = new DialogChoice("Thank you.");
		responses.Add(response);
		
		NPCStatement thirdStatement = new NPCStatement(dialogChain2,
		                                               () => { return $"Great Job!  Take this <color={dialogHintColor}>Gold</color> as payment!"; },
		                                               responses);
		
		// Pays 100 gold, reports the key and advances the index. When another resource remains,
		// the captured currentTask moves to it; taskKey stays the key computed at build time.
		thirdStatement.doOnComplete = () => {
			
			if(resourceCollectionIndex < ResourceCollectionTasks.Count) {
				
				ApplicationManager.instance.serverManager.CompleteTask(task.taskKey);
				ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, 100);
				resourceCollectionIndex++;

				if(resourceCollectionIndex < ResourceCollectionTasks.Count) {
					currentTask = ResourceCollectionTasks[resourceCollectionIndex];
				}
			
			}
		};
		
		dialogChain2.statements.Add(thirdStatement);
		
		// Only the first resource task in the list skips the intro chain and opens straight on the
		// check-in.
		if(resourceCollectionIndex != 0) task.dialogs.Add(dialogChain);
		
		task.dialogs.Add(dialogChain2);

		return task;

	}

	// Execute Task

	void CompletedZone(string sLocationIndex) {

		// The string argument overrides the location manager's current index. A non-numeric string
		// makes Int32.Parse throw; null keeps the current index.
		int currentLocationIndex = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;
		if(sLocationIndex != null) currentLocationIndex = Int32.Parse(sLocationIndex);
		
		Debug.Log("Completed Zone " + sLocationIndex);
		
		// Index 0 is never treated as a camp, even if a camp maps to it. Only tiles registered by
		// GenerateCampLocations go further.
		if(currentLocationIndex > 0 && LocationToCampName.ContainsKey(currentLocationIndex)) {
			
			Debug.Log("LocationToCampName.ContainsKey");
			
			if(!CompletedTasks.Contains(LocationToCampName[currentLocationIndex])) {
				
				Debug.Log("!CompletedTasks.Contains ");
				
				// Only forts hand out a key. Trade posts and castles are reported and cleared
				// without that event.
				if(LocationToCampName[currentLocationIndex].Contains("Fort")) {
					Debug.Log("Received Key");	
					ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedKey);
				}
				
				ApplicationManager.instance.serverManager.CompleteTask(LocationToCampName[currentLocationIndex]);
				// The tile's marker is removed right after the task is reported. The camp name
				// stays in CompletedTasks only if the loaded list includes it.
				ApplicationManager.instance.gameManager.locationManager.RemoveObjectAtMapTile(currentLocationIndex);
				
			}
			
		}
		
	}
		
	// Helper Functions

	string GetCollectResourceTaskName(ResourceType resourceType) {
		// Gives keys such as "Collect Wood"; LoadCompletedTasks builds the same string by hand
		// when filtering.
		return "Collect " + resourceType.ToString();
	}

	string GetKillTaskName(string creatureName) { return "Kill " + creatureName; }
	
	/// <summary>
	/// The flag makes this run only on the first zone-boss kill. The food tutorial is triggered
	/// only if "TutorialLevelUp" is not yet completed.
	/// </summary>
	void OnCompletedFirstZone() {
		if(!CompletedFirstZone) {
			
			CompletedFirstZone = true;
			MapButton.SetActive(true);

			if(!CompletedTasks.Contains("TutorialLevelUp"))
				ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UseFoodTutorial);
			
		}
	}
	
	void GiveStarterResources() {
		
		Debug.Log("Give Starter Resources");
			
		ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.TalkedToMaesterInitially);
		// The currency refresh happens in the callback, after the server script answers, not right
		// after the request.
		ApplicationManager.instance.serverManager.RunServerScript("AddStarterCurrency", OnGrantStarterResources);
		
	}
	
	void OnGrantStarterResources(LogEventResponse result) { ApplicationManager.instance.serverManager.RefreshCurrency(); }
	
	// Convenience

	public bool HasBuiltBuilding(BuildingType type) { return built.Contains(type); }
	
	public NPCTask GetTaskByNPCType(NPCType npcType) {
		// Gives the NPC the first active task if it has none. The task stays in ActiveTasks, so
		// the same task is picked again whenever the NPC's task is cleared.
		if(NPCs[npcType].currentTask == null && ActiveTasks.Count > 0) NPCs[npcType].SetTask(ActiveTasks[0]);
		return NPCs[npcType].currentTask;
	}
	
	public NPCDialogChain GetNPCCurrentDialogChain(NPCType npcType) {
		
		NPC n = NPCs[npcType];
		
		// The current task's GetDialog chooses the chain; this method only assigns a task when the
		// NPC has none.
		if(n.currentTask != null) { return n.currentTask.GetDialog(); }
		if(ActiveTasks.Count > 0) {
			n.SetTask(ActiveTasks[0]);
			return n.currentTask.GetDialog();
		}
		
		Debug.Log("No Active Tasks");
		return null;

	}

	public NPCStatement GetNPCCurrentStatement(NPCType npcType) {
		NPCDialogChain currentDialog = GetNPCCurrentDialogChain(npcType);
		if(currentDialog != null) { return currentDialog.GetStatement(); }
		Debug.Log("Current Dialog Null");
		// With no active task, a placeholder statement with no chain and no replies is returned,
		// so callers never get null.
		return new NPCStatement(null, () => { return "That's all for now."; }, null);
	}
	
	public void SetConversationWindowNPCType(NPCType type) {
		// Every conversation button is pointed at the same NPC, so they all ask that NPC for its
		// next statement.
		foreach(NextStatementButton nextStatementButton in ConversationButtons) {
			nextStatementButton.npcType = type;
		}
	}

}
