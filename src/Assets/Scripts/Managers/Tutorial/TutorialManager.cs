/*
 * Activates every tutorial object with its marker hidden, then raises the Tutorial1 event.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public List<GameObject> tutorials;

    void Update()
    {

    }

    public void StartTutorial()
    {
        foreach (var item in tutorials)
        {
            item.SetActive(true);
            item.GetComponent<Tutorial>().marker.SetActive(false);
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.Tutorial1, null);
    }
}
