/*
 * A click adds the configured amount of one resource at no cost, through the resource manager's
 * AddResources.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceCheatButton : MonoBehaviour
{
    Button btn;
    public ResourceType type;
    public int amount;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.resourceManager.AddResources(type, amount, false, default);
    }
}
