/*
 * Spawns one random event for the current location as a sprite under EventParent and runs its
 * delegate when it is clicked. SpawnEvent clears any previous event, then builds fresh spawn data
 * through GetEvent; EventButtonClicked needs both that data and the adventure state set by
 * SetEventState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    GameObject _event;
    public GameObject EventPrefab;
    public Transform EventParent;
    public AdventureState_Event currentEventState;
    public EventSpawnData currentEventSpawnData;
    public bool hasEvent = false;

    public EventSpawnData GetEvent()
    {
        List<EventSpawnData> validEventSpawnData = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationEvents();
        // Random.Range with int bounds never returns Count; an empty event list fails here.
        EventSpawnData template = validEventSpawnData[UnityEngine.Random.Range(0, validEventSpawnData.Count)];

        EventSpawnData _eventSpawnData = (EventSpawnData)ScriptableObject.CreateInstance(template.GetType());

        _eventSpawnData.init(template);

        return _eventSpawnData;
    }

    public void SpawnEvent()
    {
        ClearEvent();
        _event = Instantiate(EventPrefab);
        _event.transform.SetParent(EventParent, false);

        currentEventSpawnData = GetEvent();
        _event.GetComponent<SpriteRenderer>().sprite = currentEventSpawnData.sprite;

        // Lifts the event 9 units above the prefab's local position.
        _event.transform.localPosition = new Vector3(_event.transform.localPosition.x, _event.transform.localPosition.y + 9, _event.transform.localPosition.z);

        hasEvent = true;
    }

    public void SetEventState(AdventureState_Event _current)
    {
        currentEventState = _current;
    }

    public void ClearEvent()
    {
        hasEvent = false;
        currentEventSpawnData = null;

        if (_event != null)
        {
            Destroy(_event);
        }
    }

    public void EventButtonClicked()
    {
        if (currentEventSpawnData != null)
        {
            if (currentEventState != null)
            {
                // Marking the state complete and nulling the data make a second click do nothing,
                // so the delegate runs once per event.
                if (!currentEventState.isComplete)
                {
                    currentEventState.isComplete = true;
                    currentEventSpawnData.eventDelegate.Invoke();
                    currentEventSpawnData = null;
                }
            }
        }
    }
}
