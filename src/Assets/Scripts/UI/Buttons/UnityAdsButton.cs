/*
 * Shows a rewarded Unity Ads video and grants the reward chosen by rewardType once it finishes.
 * Players who own ad_removal skip the video and get the reward at once. CheckPurchase sets that
 * flag when purchases finish loading. Buff rewards disable the button for buffTime seconds.
 * Otherwise Update enables it only while the placement is ready and the ad manager still has ads
 * available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
public class UnityAdsButton : MonoBehaviour
{
    Button m_Button;
    /// <summary>
    /// The Unity Ads placement both checked for readiness and shown.
    /// </summary>
    public string placementId = "rewardedVideo";

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    public AdReward rewardType;
    public int rewardAmt;
    public float buffTime;
    /// <summary>
    /// Seconds elapsed in the current buff lockout; reset to 0 once it passes buffTime.
    /// </summary>
    public float timer;
    private bool buffed;
    private bool removedAds;

    private void Start()
    {
        m_Button = GetComponent<Button>();
        // Unity's bool conversion on a component is false when it is missing or destroyed; Update
        // guards on the same check.
        if (m_Button)
        {
            m_Button.onClick.AddListener(ShowAd);
        }

        // Initialization happens only on platforms Unity Ads supports; the second argument is the
        // test-mode flag.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, true);
        }

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, CheckPurchase);
    }

    private void OnDestroy()
    {
        ApplicationManager.instance.listenerManager.StopListening(ListenerName.LoadedPurchases, CheckPurchase);
    }

    private void CheckPurchase()
    {
        // removedAds is only ever set to true; no code in this class clears it.
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.ad_removal))
        {
            removedAds = true;
        }
    }

    /// <summary>
    /// Used by the owning UI to set what the next completed ad pays out.
    /// </summary>
    public void SetReward(AdReward _type, int amount)
    {
        rewardType = _type;
        rewardAmt = amount;
    }

    private void Update()
    {
        // During a buff the button stays disabled until timer passes buffTime, e.g. 300 for a
        // five-minute buff.
        if (buffed && m_Button)
        {
            m_Button.interactable = false;
            timer += Time.deltaTime;

            if(timer > buffTime)
            {
                buffed = false;
                timer = 0;
            }
        }
        else if(m_Button)
        {
            // Readiness is applied first, then overridden to disabled when no ads remain.
            m_Button.interactable = Advertisement.IsReady(placementId);

            if(ApplicationManager.instance.gameManager.adManager.AvailableAds == 0)
            {
                m_Button.interactable = false;
            }
        }
    }

    void ShowAd()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if (!removedAds)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }
        else
        {
            // Ad-removal owners go straight to the finished path, so they get the same reward and
            // the watched-ad count.
            HandleShowResult(ShowResult.Finished);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            // One watched ad is recorded for every Finished result, including the ad-removal path.
            ApplicationManager.instance.serverManager.SaveWatchedAds(1);

            if (rewardType == AdReward.IdleReward)
            {
                // Only IdleReward uses rewardAmt; potion and buff rewards ignore it.
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, rewardAmt, false);
            }
            else if (rewardType == AdReward.HealthPotion)
            {
                ApplicationManager.instance.gameManager.potionManager.GainedPotion(PotionType.Health);
            }
            else if (rewardType == AdReward.ManaPotion)
            {
                ApplicationManager.instance.gameManager.potionManager.GainedPotion(PotionType.Mana);
            }
            else if(rewardType == AdReward.DPS)
            {
                // The DPS reward adds a timed incGlobalDmg buff to each party character and a
                // timed party Damage buff, both lasting buffTime.
                CharacterModifier buff = new CharacterModifier();
                buff.type = CharacterStateModifierType.BUFF;
                buff.buffAmt = 1;
                buff.buffStat = AffixStat.incGlobalDmg;
                buff.preventsAction = false;
                buff.behaviour = new TimedState(buffTime);

                List<Character> party = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                foreach(Character character in party)
                {
                    // The same CharacterModifier object is passed to every character's
                    // AddStateModifier.
                    character.characterData.AddStateModifier(buff);
                }

                buffed = true;

                PartyModifier pbuff = new PartyModifier();
                pbuff.type = PartyModifierType.BUFF;
                pbuff.buffAmt = 1;
                pbuff.behaviour = new TimedState(buffTime);
                pbuff.buffStat = PartyBuff.Damage;
                ApplicationManager.instance.gameManager.playerManager.AddStateModifier(pbuff);
            }
            else
            {
                // The remaining reward types all become a timed party income buff with buffAmt 1,
                // differing only in buffStat.
                PartyModifier buff = new PartyModifier();
                buff.type = PartyModifierType.BUFF;
                buff.buffAmt = 1;

                if(rewardType == AdReward.FoodIncome)
                {
                    buff.buffStat = PartyBuff.FoodIncome;
                }
                else if(rewardType == AdReward.GoldIncome)
                {
                    buff.buffStat = PartyBuff.GoldIncome;
                }
                else if(rewardType == AdReward.WoodIncome)
                {
                    buff.buffStat = PartyBuff.WoodIncome;
                }
                else if(rewardType == AdReward.CrystalIncome)
                {
                    buff.buffStat = PartyBuff.CrystalIncome;
                }
                else if(rewardType == AdReward.GemIncome)
                {
                    buff.buffStat = PartyBuff.GemIncome;
                }
                buff.behaviour = new TimedState(buffTime);

                ApplicationManager.instance.gameManager.playerManager.AddStateModifier(buff);
                // Both buff branches set buffed, which starts the lockout in Update; the other
                // rewards leave the button usable.
                buffed = true;
            }
        }
        else if (result == ShowResult.Skipped)
        {
            // Skipped and failed results only log; they grant nothing and record no watched ad.
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
