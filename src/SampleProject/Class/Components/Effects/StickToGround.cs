/*
 * While walking is in progress and the player is adventuring, slides the object downward in local
 * space at 3.74 units per second for the remaining walk time. StartedWalking and StoppedWalking
 * events drive the movement. Start subscribes to both events and begins at once if walking is
 * already under way.
 */
using UnityEngine;

public class StickToGround : MonoBehaviour
{
    float speed;
    Vector3 startPos; 

    float timer;
    bool startedWalking;
    float walkTime = 5.0f;

    bool resetStartPos = true; 

    void Start()
    {
        speed = 3.74f; 

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedWalking, StartedWalking);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StoppedWalking, StoppedWalking);
    
        if(ApplicationManager.instance.gameManager.locationManager.IsWalking)
            StartedWalking(); 
    }

    public void SetStartPos(Vector3 pos)
    {
        startPos = pos;
        timer = 0; 

    }
    void OnEnable()
    {
        timer = 0;
    }

    void Update()
    {
        if (startedWalking && ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            timer += Time.deltaTime; 
            // For example, walkTime 4 and timer 1 place the object a quarter of the way to 14.96
            // units below startPos; Vector3.Lerp clamps the result at the end point.
            transform.localPosition = Vector3.Lerp(startPos, startPos + new Vector3(0, -speed * walkTime), timer / walkTime);
        }
    }

    void StartedWalking()
    {
        startedWalking = true;

        timer = 0;
        // Restarting from the current position means each walk continues from wherever the
        // previous one left the object.
        startPos = transform.localPosition;
        walkTime = ApplicationManager.instance.gameManager.locationManager.walkTimeLeft;
    }

    void StoppedWalking()
    {
        startedWalking = false;
    }
}
