/*
 * A button that plays a blip and passes the tier and slot dropdowns and the message text to the
 * item manager's CraftItem.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftItemButton : MonoBehaviour
{
    private Button btn;

    public TMP_Dropdown CraftTier;
    public TMP_Dropdown CraftSlot;

    public TextMeshProUGUI CraftMessage;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked() 
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // The dropdowns and the text object themselves are passed, not their values, so the item
        // manager reads the current choices and can write its own message.
        ApplicationManager.instance.gameManager.itemManager.CraftItem(CraftTier, CraftSlot, CraftMessage);
        
    }
}
