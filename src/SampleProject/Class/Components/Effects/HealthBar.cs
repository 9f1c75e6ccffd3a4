/*
 * Shows a horizontal bar whose fill width tracks a fraction of a creature's or character's health
 * or mana, chosen by barType. Each frame it reads the fraction from cdata, or from pdata if cdata
 * is null, or otherwise keeps a value pushed through SetHealth. When the fraction changes, it
 * resizes the progress image and hides the bar at exactly full.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public RawImage progressImage;
    public CreatureData cdata;
    public CharacterData pdata;
    public GameObject panel; 

    float amt;
    public RawImage backgroundImage;
    public RawImage borderImage; 
    public BarType barType;

    RectTransform rt;
    float lastAmt;

    void Start()
    {
        rt = panel.GetComponent<RectTransform>();
    }

    public void SetHealth(float _amt)
    {
        amt = _amt;
    }

    void Update()
    {
        if (cdata != null)
        {
            if (barType == BarType.Health)
                amt = cdata.Health / cdata.TotalHealth;
            else if (barType == BarType.Mana)
                amt = cdata.Mana / cdata.TotalMana;

        }
        else if (pdata != null)
        {
            if (barType == BarType.Health)
                amt = pdata.Health / pdata.TotalHealth;
            else if (barType == BarType.Mana)
                amt = pdata.Mana / pdata.TotalMana;
        }

        if (lastAmt != amt)
        {
            SetHealthBar();

            // A fraction of exactly 1 hides the background, fill and border; any other value shows
            // all three.
            if (amt == 1)
            {
                backgroundImage.enabled = false;
                progressImage.enabled = false;
                borderImage.enabled = false;
            }
            else
            {
                backgroundImage.enabled = true;
                progressImage.enabled = true;
                borderImage.enabled = true;
            }
        }
        lastAmt = amt;
    }

    public void SetHealthBar()
    {
        var rect = progressImage.rectTransform.rect;
        Rect parentRect = rt.rect;
        float width = parentRect.width;
        // The fill width is the fraction times the panel width; for example, 0.4 of a 200-wide
        // panel gives 80, and the fill keeps its current height.
        progressImage.rectTransform.sizeDelta = new Vector2(amt * width, rect.height);
    }
}
