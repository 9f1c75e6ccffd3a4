/*
 * Opens a confirm window for dismissing the shown character. It disables itself for the character
 * whose fightIndex is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class DismissCharacterButton : MonoBehaviour
{
    private Button btn;

    public GameObject ConfirmWindow;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        if (ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter != null)
        {
            // With no character shown, the last interactable state is kept.
            if (ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.characterData.fightIndex == 0)
            {
                btn.interactable = false;
            }
            else 
            {
                btn.interactable = true;
            }
            
        }
    }

    void Clicked() 
    {
        // The click only opens the confirmation. The dismissal itself is not performed here.
        ConfirmWindow.SetActive(true);
    }
}
