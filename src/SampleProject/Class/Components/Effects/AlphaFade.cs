/*
 * Drives the alpha of a UI Image or RawImage on this object from an animation curve. After waiting
 * startDelay seconds, each frame it advances a timer and sets alpha to fadeCurve evaluated at
 * timer divided by lifeTime. Once the timer passes lifeTime it either stops or restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaFade : MonoBehaviour
{
    public float startDelay;

    float startTimer;
    public float lifeTime;
    float timer;

    Image image;
    RawImage rawImage;
    public bool loop;

    bool isRaw;

    public AnimationCurve fadeCurve;

    void Awake()
    {
        image = GetComponent<Image>();
        if (image != null)
            isRaw = false;
        else
        {
            rawImage = GetComponent<RawImage>();
            isRaw = true;
        }
    }

    void Update()
    {
        if (startTimer < startDelay)
        {
            startTimer += Time.deltaTime;
            return; 
        }

        if (timer > lifeTime && !loop)
        {
            return; 
        }
        // With loop set, the timer wraps to 0 once past lifeTime, so the curve replays from its
        // start.
        if (loop && timer > lifeTime)
            timer = 0;

        timer += Time.deltaTime;
        Color color = Color.black;

        if (!isRaw)
        {
            color = image.color;
        }
        else
        {
            color = rawImage.color;
        }

        // The curve input runs from 0 to 1 over lifeTime; for example, lifeTime 2 and timer 0.5
        // evaluate the curve at 0.25.
        color.a = fadeCurve.Evaluate(timer/ lifeTime);

        if(!isRaw)
        {
            image.color = color;
        }
        else
        {
            rawImage.color = color;
        }
    }
}
