/*
 * Spawns tappable objects in two streams. The first is a random pick from the current zone's pool
 * every spawnFrequency seconds while the party is walking and adventuring. The second is loot
 * queued by QueueSpecificLoot and released one item at a time every lootDropFrequency seconds.
 * Both streams take the prefab from the object pool, parent it, set its data and position, and add
 * it to CurrentSpawnedObjects. EnteredZone replaces the zone pool, and modal open and close events
 * pause and resume both streams.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapObjectManager : MonoBehaviour
{
    /// <summary>
    /// Advances only while walking and adventuring and keeps its value when either stops, so
    /// spawning resumes partway through a period.
    /// </summary>
    private float timer;

    public GameObject TappableObjectPrefab;

    public Transform tappableObjectParentTransform;

    public float spawnFrequency = 10;
    /// <summary>
    /// Advances only while the queue holds items.
    /// </summary>
    private float lootDropTimer;
    public float lootDropFrequency = 0.2f;

    public List<TappableObjectData> TappableObjectDataList;

    public List<GameObject> CurrentSpawnedObjects = new List<GameObject>();
    /// <summary>
    /// Holds one entry per object to drop, so an amount of 3 adds three equal entries.
    /// </summary>
    private Queue<LootSpawnData> QueuedLoot = new Queue<LootSpawnData>();
    public TappableObjectData itemTapObjectData;
    public TappableObjectData goldTapObjectData;
    public TappableObjectData gemTapObjectData;
    public TappableObjectData crystalTapObjectData;
    public TappableObjectData woodTapObjectData;
    public TappableObjectData oreTapObjectData;

    public AudioData lootDropSound;

    private bool paused;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.EnteredZone, NewZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.OpenedModal, Pause);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClosedModal, Resume);
    }

    void Pause()
    {
        paused = true;
    }

    void Resume()
    {
        paused = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, neither timer advances, so no time builds up behind an open modal.
        if (paused)
        {
            return;
        }
        if (ApplicationManager.instance.gameManager.locationManager.IsWalking && ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            timer += Time.deltaTime;
            // With 10, one object spawns per ten seconds of walking; time beyond the threshold is
            // lost when the timer is set to zero.
            if (timer >= spawnFrequency)
            {
                timer = 0;
                SpawnTappableObject();
            }
        }

        if (QueuedLoot.Count > 0)
        {
            lootDropTimer += Time.deltaTime;
            // At most one queued item is released per frame and per period, so five items at 0.2
            // take about a second to drop.
            if (lootDropTimer >= lootDropFrequency)
            {
                lootDropTimer = 0;
                SpawnQueuedLoot();
            }
        }
    }

    private struct LootSpawnData
    {
        public TappableObjectData loot;
        public Vector2 spawnPos;
    }

    /// <summary>
    /// An amount of zero or less enqueues nothing.
    /// </summary>
    public void QueueSpecificLoot(TappableObjectData tapObj, Vector2 position, int amount = 1)
    {
        Random.InitState(Time.frameCount);
        LootSpawnData data = new LootSpawnData();
        data.loot = tapObj;
        data.spawnPos = position;
        for (int i = 0; i < amount; i++)
        {
            QueuedLoot.Enqueue(data);
        }
    }

    void SpawnQueuedLoot()
    {
        if (QueuedLoot.Count > 0)
        {
            // Seeding with the frame number makes the offset below depend only on the current
            // frame.
            Random.InitState(Time.frameCount);
            LootSpawnData LootSpawn = QueuedLoot.Dequeue();
            GameObject obj = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(TappableObjectPrefab);
            obj.transform.SetParent(tappableObjectParentTransform, false);
            TappableObject item = obj.GetComponent<TappableObject>();
            item.SetData(LootSpawn.loot);
            // Scatters each drop by up to one unit on each axis around its queued position.
            item.SetPosition(LootSpawn.spawnPos + new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
            CurrentSpawnedObjects.Add(obj);
            ApplicationManager.instance.audioManager.PlaySound(lootDropSound);
        }
    }

    public void SpawnTappableObject()
    {
        Random.InitState(Time.frameCount);
        // The integer Range excludes its upper bound, so any index from 0 to Count - 1 can be
        // picked; an empty list makes the indexing below throw.
        int itemIndex = Random.Range(0, TappableObjectDataList.Count);
        GameObject obj = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(TappableObjectPrefab);
        obj.transform.SetParent(tappableObjectParentTransform, false);
        obj.GetComponent<TappableObject>().SetData(TappableObjectDataList[itemIndex]);
        // New objects start above the view area, at x between -3 and 3 and y between 10 and 20.
        obj.GetComponent<TappableObject>().SetPosition(new Vector3(Random.Range(-3f, 3f), Random.Range(10f, 20f)));
        CurrentSpawnedObjects.Add(obj);
    }
    /// <summary>
    /// The event's string is not read; the pool comes from the location at currentLocationIndex.
    /// </summary>
    void NewZone(string zoneIndex)
    {
        var location = ApplicationManager.instance.gameManager.locationManager.Locations[ApplicationManager.instance.gameManager.locationManager.currentLocationIndex].data;
        TappableObjectDataList = location.baseLocationData.tappableObjectPool;
    }
}
