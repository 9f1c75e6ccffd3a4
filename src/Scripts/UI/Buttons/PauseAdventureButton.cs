/*
 * Turns a button click into pausing or resuming the adventure; the `pauseAdventure` flag, read
 * once in Start, picks which handler is wired. Resuming passes true to the player manager and then
 * raises the HasLeftVillage event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseAdventureButton : MonoBehaviour
{
    public Button btn;
    public bool pauseAdventure;

    private void Start()
    {
        btn = GetComponent<Button>();

        if (pauseAdventure)
        {
            btn.onClick.AddListener(PauseAdventure);
        }
        else
        {
            btn.onClick.AddListener(ResumeAdventure);
        }
    }

    void PauseAdventure()
    {
        ApplicationManager.instance.gameManager.playerManager.PauseAdventure();
    }

    void ResumeAdventure()
    {
        ApplicationManager.instance.gameManager.playerManager.ResumeAdventure(true);
        // Raised only after the resume call, so listeners see an adventure already running.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.HasLeftVillage, null);
    }
}
