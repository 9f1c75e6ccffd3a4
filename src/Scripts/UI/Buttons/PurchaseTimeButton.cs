/*
 * Refills catch-up time for a gold price built in Start. The button is disabled while any catch-up
 * time remains or while the price is unaffordable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseTimeButton : MonoBehaviour
{
    Button btn;
    public PriceData price;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Replaces any inspector price with a new instance: 100 gold, exponent 1, per-level value
        // 0.
        price = ScriptableObject.CreateInstance<PriceData>();
        price.Resources.Add(ResourceType.Gold);
        price.Prices.Add(100);
        price.PriceExponents.Add(1);
        price.PricesPerLevel.Add(0);
    }

    void Update()
    {
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime > 0 || !ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, 0))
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
        ApplicationManager.instance.gameManager.catchUpTimeManager.FillTime();
        // The time is filled first, then the price is charged at level 0.
        price.ChargePrice(0);
    }
}
