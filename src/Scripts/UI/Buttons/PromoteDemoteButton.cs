/*
 * Each frame, enables the button only when the player has more than one character, and disables it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoteDemoteButton : MonoBehaviour
{
    Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
    }

    void Update()
    {
        if(ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count <= 1)
        {
            btn.interactable = false;
        } else
        {
            btn.interactable = true;
        }
    }
}
