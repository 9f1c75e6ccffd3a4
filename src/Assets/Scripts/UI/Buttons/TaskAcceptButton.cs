/*
 * Plays a blip and switches the location manager to locationIndex when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskAcceptButton : MonoBehaviour
{
    public Button btn;
    /// <summary>
    /// Passed unchanged to LocationManager.SetLocation.
    /// </summary>
    public int locationIndex;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(SetLocation);
    }

    private void SetLocation()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.locationManager.SetLocation(locationIndex);
    }
}
