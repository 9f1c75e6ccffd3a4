/*
 * Counts down once SetButtons is called. After RetreatTime seconds it sends a submit event to the
 * second button if there are at least two, or to the first otherwise, and then stops. Until
 * SetButtons is called, Update does nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RetreatAutoSelect : MonoBehaviour
{
    public int RetreatTime;
    float timer;
    List<GameObject> Buttons;
    bool activated;
    public TextMeshProUGUI TimerText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!activated) {
            return;
        }
        timer += Time.deltaTime;
        if (timer > RetreatTime) {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            if (Buttons.Count >= 2) {
                ExecuteEvents.Execute(Buttons[1], pointer, ExecuteEvents.submitHandler);
            }
            else {
                ExecuteEvents.Execute(Buttons[0], pointer, ExecuteEvents.submitHandler);
            }
            activated = false;
        }
        // Shows the remaining whole seconds: RetreatTime 10 with timer 3.7 shows "7s". This line
        // also runs on the frame the submit fires, so the display ends at "0s".
        TimerText.text = (RetreatTime - (int)timer).ToString() + "s";
    }

    public void SetButtons(List<GameObject> _Buttons) {
        Buttons = _Buttons;
        timer = 0;
        activated = true;
    }
}
