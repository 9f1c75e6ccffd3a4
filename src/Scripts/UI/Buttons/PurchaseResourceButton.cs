/*
 * Sells a fixed amount of one resource for a gold price that Start builds in code, and shows that
 * price as 100 gold. The button is enabled each frame only while that price is affordable at level
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseResourceButton : MonoBehaviour
{
    public ResourceType type;
    public int amount;
    PriceData price;
    public ResourceValue resourceValue;
    Button btn;
    public AudioData purchaseSound;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Any inspector value is replaced: one gold entry with base price 100, exponent 1 and
        // per-level value 1.
        price = new PriceData();
        price.Prices.Add(100);
        price.PriceExponents.Add(1);
        price.PricesPerLevel.Add(1);
        price.Resources.Add(ResourceType.Gold);
        resourceValue.SetResource(ResourceType.Gold, 100);
    }

    void Update()
    {
        if (!ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, 0))
        {
            btn.interactable = false;
        }
        else
        {
            btn.interactable = true;
        }
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(purchaseSound);
        // The resource is granted first; the gold is charged afterward at level 0.
        ApplicationManager.instance.gameManager.resourceManager.AddResources(type, amount, false, default);
        price.ChargePrice(0);
    }
}
