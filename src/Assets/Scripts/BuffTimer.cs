/*
 * Shows a party buff's icon and a radial fill that drains from full at timer 0 to empty when timer
 * reaches totalTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffTimer : MonoBehaviour
{

    public Image timerImage;
    public Image iconImage;

    public void SetData(PartyBuffData data)
    {
        iconImage.sprite = data.sprite;
    }
    
    public void SetTimer(float timer, float totalTime) {
        timerImage.fillAmount = 1.0f - timer / totalTime;
    }

}
