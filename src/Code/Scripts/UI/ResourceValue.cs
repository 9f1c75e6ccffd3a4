/*
 * Shows an amount next to the sprite that the resource manager maps to a resource type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResourceValue : MonoBehaviour {
    public TextMeshProUGUI valueText;
    public Image resourceImage;
    public ResourceType DefaultType;
    public int DefaultAmt;
    public bool SetDefault;
    bool isInit;
   
    void Update()
    {
        // Waits until the resource manager exists before applying the default, and isInit makes
        // sure this happens at most once.
        if (SetDefault && !isInit && ApplicationManager.instance.gameManager.resourceManager != null) {
            isInit = true;
            SetResource(DefaultType, DefaultAmt);
        }
    }

    public void StateMax() {
        // Replaces only the number with the localized "max" label; the sprite stays as last set.
        valueText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"), false);
    }

    public void SetAmount(int _amount) {
        SetResource(DefaultType, _amount);
    }

    public void SetResource(ResourceType type, int amount) {
        resourceImage.sprite = ApplicationManager.instance.gameManager.resourceManager.ResourceSprites[type];
        valueText.text = amount.ToString();
    }
}
