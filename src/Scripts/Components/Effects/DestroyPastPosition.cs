/*
 * Deactivates the object once its local x or y, for whichever checks are enabled, passes its
 * threshold in the direction set by isGreaterThan.
 */
using UnityEngine;

public class DestroyPastPosition : MonoBehaviour
{
    public bool isGreaterThan;
    public float yThreshold;
    public float xThreshold;
    public bool doX;
    public bool doY;

    void Update()
    {
        bool destroy = false; 
        // Both axes share isGreaterThan; with both enabled, crossing either threshold is enough.
        if(doX)
        {
            if(isGreaterThan)
            {
                if (transform.localPosition.x > xThreshold)
                    destroy = true;
            }
            else
            {
                if (transform.localPosition.x < xThreshold)
                    destroy = true;
            }
        }

        if(doY)
        {
            if (isGreaterThan)
            {
                if (transform.localPosition.y > yThreshold)
                    destroy = true;
            }
            else
            {
                if (transform.localPosition.y < yThreshold)
                    destroy = true;
            }
        }

        if (destroy)
            gameObject.SetActive(false); 
    }
}
