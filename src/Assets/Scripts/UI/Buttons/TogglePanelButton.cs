/*
 * Shows or hides Panel on click, based on the panel's real active state. It can reorder siblings
 * so a shown panel draws on top. It can also fire listener events on show or hide, and it points
 * an optional ExitButton at the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
public class TogglePanelButton : MonoBehaviour
{
    public Button btn;
    public Transform Panel;
    public bool enableDisable;
    public bool siblingReorder;

    public ListenerName TriggerOnEnable = ListenerName.None;
    public ListenerName TriggerOnDisable = ListenerName.None;

    public bool isShown;

    public HidePanelButton ExitButton;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(TogglePanel);
    }

    private void TogglePanel()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        
        // The branch depends on activeInHierarchy, not on isShown, so panels opened or closed
        // elsewhere still toggle correctly.
        if (Panel.gameObject.activeInHierarchy)
        {
            if (siblingReorder)
            {
                // In Unity UI the first sibling draws first, so a hidden panel goes to the back.
                Panel.SetAsFirstSibling();
            }
            
            Panel.gameObject.SetActive(false);

            if(TriggerOnDisable != ListenerName.None)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(TriggerOnDisable, null);
            }
        }
        else
        {
            if(siblingReorder)
            {
                // Last sibling draws last, putting the shown panel in front of its siblings.
                Panel.SetAsLastSibling();
            }

            Panel.gameObject.SetActive(true);

            if(TriggerOnEnable != ListenerName.None)
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(TriggerOnEnable, null);
            }

            if(ExitButton != null)
            {
                // The exit button then hides the panel that was just opened.
                ExitButton.Panel = Panel;
            }
        }

        // Flips on every click and is not read here.
        isShown = !isShown;
    }
}
