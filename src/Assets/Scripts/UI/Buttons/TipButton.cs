/*
 * Steps through localized tips tip_1, tip_2 and so on, one per click. When a key has no text, it
 * flags the UI manager's TipsDisabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TipButton : MonoBehaviour
{
    public TextMeshProUGUI tipText;
    private Button btn;

    /// <summary>
    /// Starts at 1 so the first tip shown uses the key tip_1.
    /// </summary>
    private int currentTip = 1;
    
    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        SetText();
    }

    private void Clicked()
    {
        currentTip++;
        SetText();
    }

    private void SetText()
    {
        tipText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue("tip_" + currentTip);

        // The missing-text marker means the numbered tips have run out.
        if(tipText.text == ApplicationManager.instance.localizationManager.missingTextString)
        {
            ApplicationManager.instance.gameManager.uiManager.TipsDisabled = true;
        }
    }
}
