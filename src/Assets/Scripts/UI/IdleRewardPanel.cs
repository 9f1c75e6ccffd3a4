/*
 * Offers a food reward for time spent away, measured by a server timer. Once a cottage is built,
 * ShowIdleTime reads the seconds since the timer started; past minimumIdleTime it shows the capped
 * reward, a doubled ad offer and the elapsed duration. GrantReward pays the reward once.
 * Separately, every saveInterval seconds Update marks the reward claimed and Reset restarts the
 * local and server timers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IdleRewardPanel : MonoBehaviour
{
    public Transform panel;
    public float idleCollectionRate;
    public ResourceValue resourceValue;
    public UnityAdsButton watchAdButton;
    public TMPro.TextMeshProUGUI descriptionText;
    public ServerTimer timer;
    public float minimumIdleTime = 10;
    private float saveTimer;
    private float saveInterval = 10f;

    int currentReward;

    bool rewardClaimed;

    void Start()
    {
        
    }

    public void GrantReward()
    {
        // rewardClaimed blocks a second payout until Reset clears it.
        if (!rewardClaimed)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, currentReward);
            currentReward = 0;
            rewardClaimed = true;
        }
    }

    void Update()
    {
        saveTimer += Time.deltaTime;
        if (saveTimer > saveInterval)
        {
            // Forces Reset's condition, so the timers restart every interval whether or not the
            // reward was taken.
            rewardClaimed = true;
            saveTimer = 0;
            Reset();
        }
    }

    void Reset()
    {
        if (rewardClaimed)
        {
            timer.ResetTimer();
            ApplicationManager.instance.serverManager.StartServerTimer(timer.timerKey, (int) timer.totalTime);
            rewardClaimed = false;
        }

    }

    public void ShowIdleTime()
    {
        if (ApplicationManager.instance.gameManager.progressManager.HasBuiltBuilding(BuildingType.Cottage))
        {
            float IdleTime = ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timer.timerKey);
            Debug.Log("Seconds Since Idle: " + IdleTime);
            // A result of -1 from the server timer manager is treated as no timer, and the panel
            // is hidden.
            if (IdleTime == -1)
            {
                HidePanel();
                return;
            }
            TimeSpan t = TimeSpan.FromSeconds(IdleTime);
            if (IdleTime > minimumIdleTime && !rewardClaimed)
            {
                // Capped at 500; e.g. a rate of 0.5 and 3600 idle seconds gives 1800, capped to
                // 500, and the ad then offers 1000.
                currentReward = Mathf.Min((int)(IdleTime * idleCollectionRate), 500);
                resourceValue.SetResource(ResourceType.Food, currentReward);
                watchAdButton.SetReward(AdReward.IdleReward, currentReward * 2);
                // Cutting at the first dot drops the fractional seconds; e.g. 3725.4 seconds shows
                // as 01:02:05.
                descriptionText.text = string.Format("{0}: {1}",
                    UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("duration"), false),
                    t.ToString().Split('.')[0]);
                ShowPanel();
            }
            else
            {
                resourceValue.SetResource(ResourceType.Gold, 0);
                HidePanel();
            }

        }
    }

    public void ShowPanel()
    {
        panel.gameObject.SetActive(true);
    }

    public void HidePanel()
    {
        panel.gameObject.SetActive(false);
    }
}
