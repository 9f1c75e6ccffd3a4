/*
 * Toggles the catch-up time manager and shows how much catch-up time remains as a fill bar. The
 * highlight follows the activation state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeWarpButton : MonoBehaviour
{
    private Button btn;
    public Image ProgressImage;

    private ButtonHighlight highlight;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        highlight = GetComponent<ButtonHighlight>();
    }

    private void Update()
    {
        // Checked every frame, so the highlight also clears when activation ends outside this
        // button.
        if(!ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            highlight.Disable();
        }

        // The fill is remaining over total time, e.g. 30 of 60 gives 0.5, and it is capped at 1
        // when the remainder exceeds the total.
        ProgressImage.fillAmount = ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime / ApplicationManager.instance.gameManager.catchUpTimeManager.totalCatchUpTime;
        if(ProgressImage.fillAmount > 1)
        {
            ProgressImage.fillAmount = 1;
        }

        // Disabled once no catch-up time is left.
        if(ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime <= 0)
        {
            btn.interactable = false;
        }
        else
        {
            btn.interactable = true;
        }
    }

    private void Clicked()
    {
        ApplicationManager.instance.gameManager.catchUpTimeManager.ToggleActive();

        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            highlight.Enable();
        }
        else
        {
            highlight.Disable();
        }
    }
}
