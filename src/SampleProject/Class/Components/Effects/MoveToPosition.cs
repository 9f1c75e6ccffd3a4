/*
 * Moves an object toward targetLoc in local space by a fixed step of speed units per frame once
 * SetTargetLocation activates it. When it is within 2 units, a vanish effect starts: over
 * destroyTime seconds the object grows by destroySize per second while its sprite fades to zero
 * alpha. It then either resets and deactivates itself for pooling or destroys the object.
 */
using UnityEngine;
public class MoveToPosition : MonoBehaviour
{
    [Range(0f,1f)]
    public float speed = 0.1f;

    public Vector3 targetLoc;

    public Vector3 velocity = new Vector3();

    [Range(0f,2f)]
    public float destroyTime = 1.0f;
    [Range(0f,10f)]
    public float destroySize = 1.0f;


    float destroyTimer;
    bool isDestroyed;
    public bool active;
    public bool pooled;


    SpriteRenderer sr;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (!active)
            return;

        Vector3 dir = (targetLoc - transform.localPosition);
        velocity = dir.normalized * speed;

        if((targetLoc - transform.localPosition).magnitude < 2f)
            isDestroyed = true;
        else
            transform.localScale = new Vector3(1, 1, 1);

        // Steps stop once the distance is within 1.1 times the step length, so a full step is not
        // taken past the target.
        if ((targetLoc - transform.localPosition).magnitude > speed * 1.1f)
            transform.localPosition += velocity;

        if(isDestroyed)
        {
            destroyTimer += Time.deltaTime;
            // For example, destroySize 1 and 0.5 seconds elapsed give scale 1.5; with destroyTime
            // 1, the alpha is then 0.5.
            float scaleMult = 1 + (destroyTimer * destroySize);
            transform.localScale = new Vector3(scaleMult, scaleMult, scaleMult);
            Color c = sr.color;
            c.a = (destroyTime - destroyTimer) / destroyTime;
            sr.color = c;

            if(destroyTimer > destroyTime)
            {
                // Pooled objects restore full alpha and clear the vanish state before
                // deactivating; scale returns to 1 on the next Update that finds the target 2 or
                // more units away.
                if(pooled)
                {
                    c = sr.color;
                    c.a = 1;
                    sr.color = c;
                    destroyTimer = 0;
                    isDestroyed = false;
                    gameObject.SetActive(false);
                }
                else
                    Destroy(this.gameObject);
            }
        }
    }

    public void SetTargetLocation(Vector2 loc)
    {
        active = true;
        targetLoc = loc;
    }
}
