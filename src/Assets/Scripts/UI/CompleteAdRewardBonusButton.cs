/*
 * Charges a price at level 0 and then reports an ad count to the server. The button is
 * interactable only while that price is affordable, and it is checked on enable, on SetData and
 * whenever resources are received.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CompleteAdRewardBonusButton : MonoBehaviour
{
    public PriceData price;
    public Button btn;
    int amount = 0;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // Affordability can change when resources arrive, so the check reruns on that event.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedResources, CheckPrice);
    }

    void OnEnable()
    {
        CheckPrice();
    }
   public void SetData(PriceData _price, int _amount) {
        // The button is looked up again because SetData can run before Start.
        btn = GetComponent<Button>();
        price = _price;
        amount = _amount;
        CheckPrice();
   }

    void CheckPrice()
    {

        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, 0))
        {
            btn.interactable = true;
        }
        else 
        {
            btn.interactable = false;
        }
    }

    void Clicked() 
    {
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, 0))
        {
            price.ChargePrice(0);
            // Saving runs only after the charge, and only when the price was affordable at click
            // time.
            ApplicationManager.instance.serverManager.SaveWatchedAds(amount);
        }
    }
}
