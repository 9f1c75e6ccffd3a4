/*
 * Sets a panel active or inactive when a chosen listener event fires, either only the first time
 * or, with repeat, every time.
 */
using UnityEngine;

public class EnablePanelOnTrigger : MonoBehaviour
{
    public ListenerName trigger;
    public GameObject panel;
    private bool triggered;
    public bool repeat;
    public bool enablePanel = true;
    // Start is called before the first frame update
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
        triggered = false;
    }

    private void Triggered()
    {
        // triggered is never cleared, so without repeat every later event is ignored.
        if(!triggered || repeat)
        {
            triggered = true;
            panel.SetActive(enablePanel);
        }
    }
}
