/*
 * Enables the agree button only while the checkbox is ticked, and reports agreement to the server
 * manager on click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrivacyAgreeButton : MonoBehaviour
{
    public Toggle checkbox;
    public Button MainPlayButton;
    Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    /// <summary>
    /// Public so it can be called from outside; copies the checkbox state into the button's
    /// interactable flag.
    /// </summary>
    public void Toggled()
    {
        btn.interactable = checkbox.isOn;
    }

    void Clicked()
    {
        ApplicationManager.instance.serverManager.AgreeToPrivacyPolicy();
    }
}
