/*
 * Plays a blip and asks the building manager to update its prices when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UpdatePricesButton : MonoBehaviour
{
    private Button btn;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void Clicked()
    {       
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // No cost or cooldown is checked here before the update.
        ApplicationManager.instance.gameManager.buildingManager.UpdatePrices();
    }
}
