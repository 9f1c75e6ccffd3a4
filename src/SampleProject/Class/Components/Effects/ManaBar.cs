/*
 * Sizes a progress image to the character's mana fraction of the panel width, resizing only when
 * the fraction changes. It hides both the bar and this object's background RawImage when the
 * fraction is exactly 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaBar : MonoBehaviour
{
    public RawImage progressImage;
    public CreatureData cdata;
    public CharacterData pdata;
    public GameObject panel; 

    float amt;
    RawImage backgroundImage;
    RectTransform rt;
    float lastAmt;

    void Start()
    {
        backgroundImage = GetComponent<RawImage>();
        rt = panel.GetComponent<RectTransform>();
    }

    void Update()
    {
        if (cdata != null)
        {
            // A creature reference fixes the fraction at 0, so the bar shows empty.
            amt = 0f; 
        }
        else if (pdata != null)
        {
            amt = pdata.Mana / pdata.TotalMana;
        }

        if (lastAmt != amt)
        {
            SetBar();

            if (amt == 1)
            {
                backgroundImage.enabled = false;
                progressImage.enabled = false;
            }
            else
            {
                backgroundImage.enabled = true;
                progressImage.enabled = true;
            }
        }
        lastAmt = amt;
    }

    public void SetBar()
    {
        var rect = progressImage.rectTransform.rect;
        Rect parentRect = rt.rect;
        float width = parentRect.width;
        // Uses the same width math as the health bar; for example, 0.25 of a 160-wide panel gives
        // 40.
        progressImage.GetComponent<RectTransform>().sizeDelta = new Vector2(amt * width, rect.height);
    }
}
