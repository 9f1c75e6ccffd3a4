/*
 * Sends a UI submit event to its own GameObject once, either when timeBeforeClick seconds pass
 * after the object is enabled or when the fireEvent listener fires. It can also show the seconds
 * left in a text label. Re-enabling the object restarts the countdown and allows another click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class AutoClick : MonoBehaviour
{
    bool clicked = false;
    public ListenerName fireEvent;

    public float timeBeforeClick;
    float timer;

    public TextMeshProUGUI timerDisplay;

    bool shouldCountTimer = true; 


    void Start()
    {
       
        ApplicationManager.instance.listenerManager.StartListening(fireEvent, Click); 
    }

    void OnDestroy()
    {
        ApplicationManager.instance.listenerManager.StopListening(fireEvent, Click);
    }

    public void Disable()
    {
        shouldCountTimer = false; 
    }

    void OnEnable()
    {
        timer = 0;
        shouldCountTimer = true; 
        clicked = false; 
    }

    void Update()
    {
        if(shouldCountTimer)
        {
            timer += Time.deltaTime;
            // A timeBeforeClick of zero or less turns off the timed click, leaving only the
            // fireEvent listener to trigger it.
            if (timer > timeBeforeClick && timeBeforeClick > 0)
            {
                Click();
                timer = 0;
            }
        }

        if (timerDisplay != null)
        {
            // Shows the rounded seconds left; for example, timeBeforeClick 5 and timer 1.6 display
            // "3s".
            timerDisplay.text = Mathf.RoundToInt(timeBeforeClick - timer).ToString() + "s"; 
        }

    }

    void Click()
    {
        // The clicked flag limits each enable to one submit, even if both the timer and the event
        // fire.
        if(!clicked)
        {
            Debug.Log("AUTO CLICKING " + gameObject.name); 
            clicked = true;
            // Create the event
            PointerEventData data = new PointerEventData(EventSystem.current);
            // Execute the event
            ExecuteEvents.Execute(gameObject, data, ExecuteEvents.submitHandler);
        }
    }
}
