/*
 * Jumps the game to a chosen waypoint level. It clears and resets the route and location managers,
 * brings the village panel to the front and opens the game menu. Then it sends a submit event to
 * the combat button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TravelButton : MonoBehaviour
{
    public Button btn;
    public int level;
    public TextMeshProUGUI levelText;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void SetLevel(int _level)
    {
        level = _level;
        // The label is built as localized "level", the number, then localized "waypoint", each
        // word capitalized.
        levelText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level")) + " " + level.ToString() + " " + UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("waypoint"));
    }

    private void Clicked()
    {
        ApplicationManager.instance.gameManager.routeManager.ClearRoute();
        ApplicationManager.instance.gameManager.routeManager.Reset(-1);
        // level is 1-based while Reset takes a 0-based index, e.g. level 5 passes 4.
        ApplicationManager.instance.gameManager.locationManager.Reset(level-1, -1);

        ApplicationManager.instance.gameManager.uiManager.VillagePanel.Find("Content/VillagePanel").transform.SetAsLastSibling();
        ApplicationManager.instance.gameManager.uiManager.GameMenu.gameObject.SetActive(true);

        PointerEventData data = new PointerEventData(EventSystem.current);
        // Sends a submit event to the combat button, as if the player had pressed it.
        ExecuteEvents.Execute(ApplicationManager.instance.gameManager.uiManager.CombatButton.gameObject, data, ExecuteEvents.submitHandler);
    }
}
