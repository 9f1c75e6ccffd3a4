/*
 * Tracks rewarded-ad charges that refill over time, and the permanent rewards unlocked by the
 * total number of ads watched. Update refills one charge every cooldownTime seconds up to maxAmmo
 * and drives the count text and the refill bar. SetAdsWatched rebuilds state from the server's
 * list of seconds since each watch, setting charges only on its first call, and updates the reward
 * rows. SavedWatchedAd spends a charge and asks the server for fresh data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AdManager : MonoBehaviour 
{
    public DateTime lastAdWatched;
    public float timer;
    public int ammo;
    public List<PermanentAdBuffRow> BuffRows = new List<PermanentAdBuffRow>();
    public List<double> times;
    public bool init;

    public TextMeshProUGUI ammoText;
    public Image progressImage;

    public int maxAmmo = 3;
    public float cooldownTime = 60;

    public int totalAdsWatched;

    public Dictionary<PermanentAdRewards, bool> unlockedAdRewards = new Dictionary<PermanentAdRewards, bool>();

    public List<DateTime> AdWatchTimes = new List<DateTime>();
    public int AvailableAds { get { return this.ammo; } }

    void Update()
    {
        // ammo
        if (ammo < maxAmmo)
        {
            // The timer only runs while charges are missing. For example, at 1 of 3 charges, 60
            // seconds at the default cooldown give 2 charges and reset the timer.
            timer += Time.deltaTime;
            if (timer > cooldownTime)
            {
                ammo++;
                timer = 0;
            }
        }

        times = new List<double>();
        foreach (DateTime t in this.AdWatchTimes)
        {
            System.TimeSpan timeWatched = System.DateTime.Now - t;
            times.Add(timeWatched.TotalSeconds);
        }

        if (ammo > maxAmmo)
            ammo = maxAmmo;
            
        ammoText.text = ammo.ToString();
        if (ammo < maxAmmo)
        {
            // Fill is the refill fraction; for example, a timer of 30 with a cooldown of 60 shows
            // half.
            progressImage.fillAmount = timer / cooldownTime;
        }
        else
        {
            progressImage.fillAmount = 0;
        }
    }

    /// <summary>
    /// Each value in data is the number of seconds since one watch.
    /// </summary>
    public void SetAdsWatched(List<int> data, int totalWatched)
    {
        this.totalAdsWatched = totalWatched;

        this.AdWatchTimes = new List<DateTime>();

        // Charges are rebuilt on the first call only. Fewer entries than maxAmmo means full
        // charges; otherwise each watch older than cooldownTime adds one charge.
        if(init == false)
        {
            ammo = 0;
        }
        int counter = 0;

        if(data.Count < maxAmmo)
        {
            if (init == false)
                ammo = maxAmmo;
        }
        else
        {
            foreach (int i in data)
            {
                TimeSpan t = TimeSpan.FromSeconds(i);
                DateTime watchTime = DateTime.Now - t;
                this.AdWatchTimes.Add(watchTime);
                if (init == false)
                {
                    if (counter == 0)
                        lastAdWatched = watchTime;

                    if (t.TotalSeconds > cooldownTime)
                    {
                        ammo++;
                    }
                }

                counter++;
            }

            // The timer is set from the last entry, in list order, that is still inside the
            // cooldown, so the refill bar resumes from there.
            for (int i = 0; i < data.Count; i++)
            {
                TimeSpan t = TimeSpan.FromSeconds(data[i]);
                if (t.TotalSeconds < cooldownTime)
                {
                    timer = (float)t.TotalSeconds;
                }
            }

        }

        init = true;

        if (ammo > maxAmmo)
            ammo = maxAmmo;

        int unlockedCounter = totalWatched;

        this.unlockedAdRewards.Clear();

        // BuffRows needs an entry for every PermanentAdRewards member, since each row is indexed
        // by position.
        int rows = System.Enum.GetValues(typeof(PermanentAdRewards)).GetLength(0);

        bool reachedLockedReward = false;
        for (int i = 0; i < rows; i++)
        {
            PermanentAdRewards row = (PermanentAdRewards)i;

            // Requirements grow as 3, 5, 7 and so on, and are paid from the running total. For
            // example, 10 ads unlock row 0 (cost 3) and row 1 (cost 5), leave 2 shown against 7 on
            // row 2, and hide the rest.
            int requirement = (int)row * 2 + 3;

            if (!reachedLockedReward)
            {
                if (requirement <= unlockedCounter)
                {
                    unlockedCounter -= requirement;
                    this.unlockedAdRewards.Add(row, true);
                    this.BuffRows[i].SetData(row.ToString(), requirement, requirement);
                    this.BuffRows[i].SetVisible(true);
                    this.BuffRows[i].SetComplete(true);
                }
                else
                {
                    this.unlockedAdRewards.Add(row, false);
                    this.BuffRows[i].SetData(row.ToString(), requirement, unlockedCounter);
                    reachedLockedReward = true;
                    this.BuffRows[i].SetVisible(true);
                    this.BuffRows[i].SetComplete(false);
                }
            }
            else
            {
                this.unlockedAdRewards.Add(row, false);
                this.BuffRows[i].SetData(row.ToString(), requirement, 0);
                this.BuffRows[i].SetVisible(false);
                this.BuffRows[i].SetComplete(false);
            }
        }
    }

    public void SavedWatchedAd(int amount)
    {
        // Only a single-ad save spends a charge. The server script's reply is handled by
        // OnGetAdsWatched.
        if(amount == 1)
        {
            ammo--;
        }
        ApplicationManager.instance.serverManager.RunServerScript("GetAdsWatched", ApplicationManager.instance.serverManager.OnGetAdsWatched);
    }
}
