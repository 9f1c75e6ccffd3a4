/*
 * Once clicked, presses a list of buttons one at a time, one per clickInterval, by sending each a
 * UI submit event. After the last one it deactivates PanelToDisable, or this object when none is
 * set, if disableOnComplete is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonClicker : MonoBehaviour
{
    private Button btn;
    public List<Button> buttonsToClick;
    public GameObject PanelToDisable;

    /// <summary>
    /// Seconds between presses. The timer must exceed this value, so each press comes on the first
    /// frame after the interval passes.
    /// </summary>
    public float clickInterval = 0.1f;

    private float timer = 0;
    private bool started = false;
    private int currentButtonIndex = 0;

    public bool disableOnComplete = true;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        if (started)
        {
            timer += Time.deltaTime;
            if (timer > clickInterval)
            {
                timer = 0;
                // With 3 buttons, the presses go to indices 0, 1 and 2 on successive intervals.
                // The end check then runs in the same tick as the third press.
                if (buttonsToClick.Count > currentButtonIndex) 
                { 
                    ClickButton(buttonsToClick[currentButtonIndex].gameObject);
                    currentButtonIndex += 1;
                }
                
                // An empty list finishes on the first interval without pressing anything.
                if (buttonsToClick.Count <= currentButtonIndex)
                {
                    started = false;
                    if (disableOnComplete)
                    {
                        if (PanelToDisable != null)
                        {
                            PanelToDisable.SetActive(false);
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
            }

        }
    }

    void Clicked() 
    {
        Debug.Log("clicked");
        // Clicks during a run are ignored, so a sequence cannot restart halfway.
        if (!started) 
        {
            started = true;
            timer = 0;
            currentButtonIndex = 0;
        }

    }

    private void ClickButton(GameObject go)
    {
        // Submit goes through ISubmitHandler. On a Button this invokes onClick and respects its
        // interactable state.
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(go, ped, ExecuteEvents.submitHandler);

    }

}
