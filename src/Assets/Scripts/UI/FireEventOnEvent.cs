/*
 * Relays one listener event to another after a delay. The incoming event arms a timer, and Update
 * raises the outgoing event once more than delayTime seconds later, optionally deactivating the
 * object afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireEventOnEvent : MonoBehaviour
{
    public ListenerName trigger;
    public ListenerName thrownEvent;

    private float timer;
    private bool triggered;

    public float delayTime;
    public bool disableOnTrigger = true;

    // Start is called before the first frame update
    void Start()
    {
        triggered = false;
        timer = 0;
        ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
    }

    // Update is called once per frame
    void Update()
    {
        if(triggered)
        {
            timer += Time.deltaTime;
            if(timer > delayTime && triggered)
            {
                triggered = false;
                ApplicationManager.instance.listenerManager.TriggerEvent(thrownEvent);
                // While the object is inactive Update does not run, so a later incoming event only
                // arms the timer until the object is active again.
                if(disableOnTrigger)
                    gameObject.SetActive(false);
            }
        }
    }
    void Triggered()
    {
        // Another incoming event while armed restarts the delay, and still only one outgoing event
        // is raised.
        triggered = true;
        timer = 0;
    }
}
