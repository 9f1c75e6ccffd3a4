/*
 * Clicking selects this button's ability as the player manager's current god hand.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayloadButton : MonoBehaviour
{
    Button btn;
    public AbilityData ability;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void Clicked()
    {
        ApplicationManager.instance.gameManager.playerManager.currentGodHand = ability;
    }
}
