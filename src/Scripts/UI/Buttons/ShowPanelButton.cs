/*
 * Activates a panel and makes it the last sibling so it draws above earlier siblings; a Button
 * component is required.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ShowPanelButton : MonoBehaviour
{
    public Button btn;
    public Transform Panel;
    
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(ShowPanel);
    }

    void ShowPanel()
    {
        Panel.gameObject.SetActive(true);
        Panel.SetAsLastSibling();
    }
}
