/*
 * Shows or hides one panel on click, depending on the enable flag, and plays a blip.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnablePanelButton : MonoBehaviour
{

    public Button btn;

    public Transform Panel;

    /// <summary>
    /// Set to false to make this button close the panel instead of opening it.
    /// </summary>
    public bool enable = true;


    private Vector2 finalPos;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        Panel.gameObject.SetActive(enable);
    }

    float timer;
    float timeToRun = 1;
}
