/*
 * Counts elapsed time and, once past lifeTime, either deactivates the object with the timer reset
 * for pooling or destroys it.
 */
using UnityEngine;

public class TimedLife : MonoBehaviour
{
    public float lifeTime;
    float timer;
    public bool pooled; 

    void Update()
    {
        timer += Time.deltaTime;
        if(timer > lifeTime)
        {
            if(pooled)
            {
                timer = 0;
                gameObject.SetActive(false);
            }
            else
            Destroy(this.gameObject);
        }
    }
}
