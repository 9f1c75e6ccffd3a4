/*
 * Raises a listener event once each time the object is enabled, on the first frame after more than
 * delayTime seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireEventOnEnable : MonoBehaviour
{
    public ListenerName trigger;
    private float timer;
    private bool triggered;
    public float delayTime = 0.1f;

    void OnEnable()
    {
        // Reset on every enable, so each activation fires again.
        triggered = false;
        timer = 0;
    }

    // Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;
		if (timer > delayTime && !triggered)
		{
			triggered = true;
			ApplicationManager.instance.listenerManager.TriggerEvent(trigger);
		}
	}
}
