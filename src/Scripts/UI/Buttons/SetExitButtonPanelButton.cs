/*
 * A click makes this button's panel the one the building manager's exit button refers to.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetExitButtonPanelButton : MonoBehaviour
{
    Button btn;
    public Transform Panel;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.buildingManager.ExitButton.Panel = Panel;
    }
}
