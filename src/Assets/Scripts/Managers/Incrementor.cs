/*
 * Keeps a levelled, priced item whose level rises either straight after payment or after a
 * server-timed research. Init works on a copy of IncrementorData; for upgrades, the level comes
 * from IncrementorManager's shared UpgradeLevels. Upgrade purchases wait for the server's reply
 * before the level moves, while plain increments move it at once. Each level change goes through
 * SetLevel, which reprices the data and rebuilds the price entries under PriceContainer, and then
 * doIncrementAction runs if it is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Incrementor : MonoBehaviour
{
    public IncrementorData baseData;
    public IncrementorData data;
    public Transform PriceContainer;
    public ServerTimer serverTimer;
    public float researchDuration;
    public bool isUpgrade;
    public UpgradeType upgradeType;
    public Action doIncrementAction;

    void Awake()
    {
        if (baseData != null)
        {
            Init(baseData);
        }
        // A research timer that came back from the server at the start (ServerTimerManager made it) is this research's;
        // while it runs, the level the server counted for an upgrade when it was paid is not reached yet.
        ServerTimer restored;
        if (serverTimer != null && ApplicationManager.instance.gameManager.serverTimerManager.ServerTimers.TryGetValue(serverTimer.timerKey, out restored))
        {
            restored.timeDisplay = serverTimer.timeDisplay;
            serverTimer = restored;
            if (serverTimer.started)
            {
                serverTimer.doOnComplete.Add(FinishResearch);
                if (isUpgrade)
                {
                    // For example, a level of 4 read from UpgradeLevels shows as 3 while research
                    // runs, and FinishResearch later brings it back to 4.
                    SetLevel(data.currentLevel - 1);
                }
            }
        }
    }

    public void Init(IncrementorData incrementorData)
    {
        // Instantiate clones the asset, so level and price changes here never alter the
        // IncrementorData it came from.
        data = Instantiate(incrementorData);
        if (isUpgrade)
        {
            data.currentLevel = ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType];
        }
        data.UpdatePrice();
    }

    public virtual bool CanAfford()
    {
        // No purchase is possible without data or while research runs, so BeginResearch cannot
        // charge twice for one research.
        if (data == null || (serverTimer != null && serverTimer.started))
        {
            return false;
        }
        return ApplicationManager.instance.gameManager.resourceManager.CanAfford(data.priceData, data.currentLevel);
    }

    public virtual void IncrementLevel(bool chargePrice)
    {
        if (chargePrice)
        {
            // The price is taken at the current level, before the level rises.
            data.priceData.ChargePrice(data.currentLevel);
        }

        if (isUpgrade)
        {
            // The level stays where it is until the server's callback runs Upgraded.
            ApplicationManager.instance.serverManager.UpgradeIncrementor(upgradeType, response => Upgraded());
        }
        else
        {
            Incremented(data.currentLevel + 1);
        }
    }

    // The server counted the upgrade: the shared upgrade level goes up with it.
    void Upgraded()
    {
        Dictionary<UpgradeType, int> upgradeLevels = ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels;
        // For example, a shared count of 2 becomes 3, and this object's level is set to 3 to
        // match.
        upgradeLevels[upgradeType] += 1;
        Incremented(upgradeLevels[upgradeType]);
    }

    void Incremented(int level)
    {
        SetLevel(level);
        if (doIncrementAction != null)
        {
            doIncrementAction();
        }
    }

    public void DecrementLevel()
    {
        // The value is clamped at 0, so decrementing level 0 leaves it at 0.
        SetLevel(Mathf.Max(0, data.currentLevel - 1));
    }

    public void SetLevel(int level)
    {
        data.currentLevel = level;
        data.UpdatePrice();
        UpdatePrices();
    }

    public void BeginResearch()
    {
        if (!CanAfford())
        {
            return;
        }
        data.priceData.ChargePrice(data.currentLevel);
        if (isUpgrade)  // the server counts a paid research at once, so that a restart finds it running or done
        {
            // Only the shared count moves here; this object's own level waits for FinishResearch.
            ApplicationManager.instance.serverManager.UpgradeIncrementor(upgradeType, response => ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType] += 1);
        }
        serverTimer.totalTime = researchDuration;
        // The check keeps a reused timer from calling FinishResearch twice when it completes.
        if (!serverTimer.doOnComplete.Contains(FinishResearch))
        {
            serverTimer.doOnComplete.Add(FinishResearch);
        }
        ApplicationManager.instance.gameManager.serverTimerManager.AddServerTimer(serverTimer);
        ApplicationManager.instance.gameManager.serverTimerManager.StartServerTimer(serverTimer.timerKey);
    }

    void FinishResearch()
    {
        serverTimer.timer = 0;  // finished early: nothing left to pay for
        Incremented(data.currentLevel + 1);
    }

    public void UpdatePrices()
    {
        if (PriceContainer == null)
        {
            return;
        }
        // Every old price entry is removed before the new ones are added.
        for (int i = PriceContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(PriceContainer.GetChild(i).gameObject);
        }
        // Each resource in data.prices gets one ResourceValue entry, using the prices SetLevel has
        // just recomputed.
        foreach (KeyValuePair<ResourceType, int> price in data.prices)
        {
            GameObject priceObject = Instantiate(ApplicationManager.instance.gameManager.resourceManager.ResourceValuePrefab, PriceContainer);
            priceObject.GetComponent<ResourceValue>().SetResource(price.Key, price.Value);
        }
    }
}
