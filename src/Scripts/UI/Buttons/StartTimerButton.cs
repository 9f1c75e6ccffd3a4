/*
 * A click starts the server timer named by timerKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartTimerButton : MonoBehaviour
{
    Button btn;
    public string timerKey;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.serverTimerManager.StartServerTimer(timerKey);
    }
}
