/*
 * Abandons the current run. It hides the retreat screen, clears and resets the route, and resets
 * the location to the configured level. It then resumes the adventure.
 */
using UnityEngine;
using UnityEngine.UI;

public class RetreatButton : MonoBehaviour
{
    Button btn;
    public int level;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.uiManager.HideRetreatScreen();
        ApplicationManager.instance.gameManager.routeManager.ClearRoute();
        // Both resets use -1 as their second argument, and the adventure resumes only after they
        // run.
        ApplicationManager.instance.gameManager.routeManager.Reset(-1);
        ApplicationManager.instance.gameManager.locationManager.Reset(level, -1);
        ApplicationManager.instance.gameManager.playerManager.ResumeAdventure(true);
    }
}
