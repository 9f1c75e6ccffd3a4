/*
 * Drives one in-app purchase button. It greys out and relabels itself as purchased when its own
 * id, or any parent bundle, is already owned. Clicking hands the button to a confirm window;
 * DoPurchase then starts the purchase and closes that window. The button also notes whether it or
 * any bundled id maps to equipment.
 */
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;


public class PurchaseButton : MonoBehaviour
{
    public GameObject ConfirmWindow;
    public ConfirmPurchaseButton confirmPurchaseBtn;
    public string purchaseId;
    
    public string[] bundledIds;
    public string[] parentBundles;
    /// <summary>
    /// Once set, stays true and keeps OnEnable from re-enabling the button.
    /// </summary>
    bool purchased;
    Button btn;

    /// <summary>
    /// Guards Init, which both Start and OnEnable call. OnEnable runs first, so Start's call
    /// returns early and the listener is added only once.
    /// </summary>
    bool init = false;
    public bool containsItems;

    private void Start()
    {
        Init();
    }
    void Init()
    {
        if (init)
        {
            return;
        }
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        init = true;
        // Re-checks parent bundles whenever purchases finish loading, in addition to the immediate
        // check.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, CheckParents);
        CheckParents();
        containsItems = false;
        // True if any bundled id, or the purchase id itself, is a key in EquipmentInBundles.
        foreach (string s in bundledIds)
        {
            if (ApplicationManager.instance.gameManager.iaPurchasingManager.EquipmentInBundles.ContainsKey(s))
            {
                containsItems = true;
                break;
            }
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.EquipmentInBundles.ContainsKey(purchaseId))
        {
            containsItems = true;
        }
    }

    void CheckParents()
    {
        // Owning any one listed parent bundle marks this button as purchased.
        foreach (string s in parentBundles)
        {
            if(ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(s))
            {
                SetPurchased();
            }
        }
    }



    private void OnEnable()
    {
        Init();
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(purchaseId))
        {
            SetPurchased();
        }
        else if (!purchased)
        {
            // Re-enables on show only if nothing has marked it purchased.
            btn.interactable = true;
        }
    }
    void Clicked()
    {
        confirmPurchaseBtn.SetData(this);
        ConfirmWindow.SetActive(true);
    }

    public void DoPurchase()
    {
        ApplicationManager.instance.gameManager.iaPurchasingManager.BuyProductID(purchaseId, this);
        
        ConfirmWindow.SetActive(false);
    }

    public void SetPurchased()
    {
        btn.interactable = false;
        purchased = true;
        // Expects the label as a TextMeshProUGUI on the button's first child.
        btn.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("purchased"), false);
        
    }
}
