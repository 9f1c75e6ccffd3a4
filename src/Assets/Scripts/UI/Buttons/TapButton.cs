using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Button btn;
    private bool isDown;
    private float holdDelay = 0.5f; // how long the mouse has to be down before it is considered a hold instead of a click
    private float timer;

    public void OnPointerDown(PointerEventData data)
    {
        isDown = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        isDown = false;

        // The tap registers on release, not on press.
        ApplicationManager.instance.gameManager.tapManager.Tap();
        timer = 0;
    }
}
