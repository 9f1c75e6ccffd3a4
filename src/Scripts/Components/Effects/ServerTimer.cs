/*
 * Countdown timer backed by a server-side start time. ReadUpdateFromServer sets the remaining time
 * from the seconds elapsed since the keyed timer started, or completes the timer if totalTime has
 * already passed. While started, Update counts down each frame, updates a ready label or the
 * remaining time, sets button interactivity and a fill image, and completes at zero. Complete
 * notifies the server timer manager, runs each queued callback once and clears the queue;
 * ResetTimer restarts the full duration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ServerTimer : MonoBehaviour
{
    public float totalTime = 86400.0f; //24 hrs 
    public string timerKey = string.Empty;

    public delegate void OnComplete();
    System.DateTime finishDateTime;

    public bool started;
    public bool complete;
    public bool ready = true;
    public float timer;
    public bool invertProgress;
    public Button startTimerBtn;
    public TextMeshProUGUI timeDisplay;
    public Image progressImage;

    public List<OnComplete> doOnComplete = new List<OnComplete>();

    public void ReadUpdateFromServer()
    {
        float secondsSinceStart = ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timerKey);

        // Zero or negative elapsed time leaves the timer unchanged, and exactly totalTime matches
        // neither branch.
        if (secondsSinceStart > 0.0f && secondsSinceStart < totalTime)
        {
            timer = totalTime - secondsSinceStart;
            started = true;
            complete = false; 
        }
        else if(secondsSinceStart > totalTime)
            Complete(); 
    }

    void Update()
    {
        if (started && !complete)
        {
            if (timer > 0)
                timer -= Time.deltaTime;
            CheckTimer();

            if (timeDisplay != null)
            {
                if (!ready)
                    timeDisplay.text = GetRemainingTime();
                else
                    timeDisplay.text = "Ready";

            }
            if (startTimerBtn != null)
            {
                if (!ready)
                    startTimerBtn.interactable = false;
                else
                    startTimerBtn.interactable = true;
            }
            if (progressImage != null)
            {
                if (!invertProgress)
                    progressImage.fillAmount = (totalTime - timer) / totalTime;
                else
                    progressImage.fillAmount = timer / totalTime; 

            }
        }
    }

    public string GetRemainingTime()
    {
        // Converts the seconds to a TimeSpan and drops leading zero fields; for example, 3725
        // seconds shows 01:02:05 and 65 seconds shows 01:05.
        System.TimeSpan span = System.DateTime.Now.AddSeconds(timer) - System.DateTime.Now;
        if (span.Days > 0)
            return string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", span.Days, span.Hours, span.Minutes, span.Seconds);
        else if(span.Hours > 0)
            return string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
        else
            return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);

    }

    void CheckTimer()
    {
        if (timer > 0)
            ready = false;
        else
            Complete(); 
    }

    public void Complete()
    {
        complete = true;
        started = false;
        ready = true;

        ApplicationManager.instance.gameManager.serverTimerManager.CompleteServerTimer(timerKey);

        if (doOnComplete != null)
        {
            foreach (var f in doOnComplete)
            {
                f();
            }
            // Clearing makes callbacks one-shot, so they must be added again before the next
            // completion.
            doOnComplete.Clear();
        }
    }

    public void ResetTimer()
    {
        timer = totalTime;
        complete = false;
        finishDateTime = System.DateTime.Now.AddSeconds(totalTime);
        started = true;
        // Marks the timer not ready at once when totalTime is positive.
        CheckTimer(); 
    }
}
