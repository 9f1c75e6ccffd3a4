/*
 * Confirms a pending purchase by calling DoPurchase on the PurchaseButton passed in through
 * SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPurchaseButton : MonoBehaviour
{
    public Button btn;
    private PurchaseButton purchaseButton = null;

    public TextMeshProUGUI errorText;

    string inventorySpaceStringToken = "clear_inventory_message";
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

    }

    public void SetData(PurchaseButton _purchaseButton) {
        purchaseButton = _purchaseButton;
        // Purchases that contain items show the localized "clear_inventory_message" text. Other
        // purchases leave the text empty.
        if (purchaseButton.containsItems)
        {
            errorText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(inventorySpaceStringToken);
        }
        else
        {
            errorText.text = string.Empty;
        }
    }

    void OnEnable() 
    {
    }

    void Clicked() 
    {
        // Before SetData has been called, a click does nothing.
        if (purchaseButton != null)
        {
            purchaseButton.DoPurchase();
        }
    }
}
