using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clears all save data, then returns to the menu.
/// </summary>
public class DeleteSaveButton : MonoBehaviour
{
    private Button btn;
    private bool clicked;

    public Transform confirmPanel;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        // The menu is loaded on the next frame after the click, not inside the click handler.
        if (clicked)
        {
            ApplicationManager.instance.LoadMenu();
            confirmPanel.gameObject.SetActive(false);
            clicked = false;
        }
    }

    void Clicked() 
    {
        ApplicationManager.instance.serverManager.ClearAllSaveData();
        clicked = true;
    }
}
