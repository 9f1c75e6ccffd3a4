/*
 * Each frame, enables the button only if the potion price is affordable at level 0; a click buys a
 * potion of this button's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasePotionButton : MonoBehaviour
{
    public PotionType type;
    Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    private void Update()
    {
        if(!ApplicationManager.instance.gameManager.resourceManager.CanAfford(ApplicationManager.instance.gameManager.potionManager.potionPrice, 0))
        {
            btn.interactable = false;
        } else
        {
            btn.interactable = true;
        }
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.potionManager.PurchasePotion(type);
    }
}
