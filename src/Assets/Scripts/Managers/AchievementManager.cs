/*
 * Holds the achievement definitions and the list of earned achievements, and keeps that list in
 * step with the server. Start indexes the definitions by type and registers condition checks for
 * FullyEquipped and FullParty. LoadAchievements fills the earned list from stored ids without
 * saving. EarnAchievement adds a new achievement and saves the full list through the server
 * manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class AchievementManager : MonoBehaviour
    {
        public delegate bool CheckCondition();

        public GameObject AchievementListItemPrefab;
        public List<AchievementData> AchievementList = new List<AchievementData>();
        public List<AchievementEnum> EarnedAchievements = new List<AchievementEnum>();
        public Transform TownHallPanelContent;
        public Dictionary<AchievementEnum, AchievementData> AchievementDict = new Dictionary<AchievementEnum, AchievementData>();
        public Dictionary<AchievementEnum, CheckCondition> AchievementDelegateDict = new Dictionary<AchievementEnum, CheckCondition>();

        void Awake()
        {

        }

        void Start()
        {
            foreach (var a in AchievementList)
            {
                a.init();
                // Each definition's init runs before it is indexed. Add throws ArgumentException
                // if two definitions share a type.
                AchievementDict.Add(a.type, a);
            }
            AchievementDelegateDict.Add(AchievementEnum.FullyEquipped, Check_FullyEquipped);
            AchievementDelegateDict.Add(AchievementEnum.FullParty, Check_FullParty);
        }

        public void BuildTownHall(Transform townHall)
        {
            TownHallPanelContent = townHall;
            foreach (AchievementData a in AchievementList)
            {
                GameObject achievementListItem = Instantiate(AchievementListItemPrefab, TownHallPanelContent);
                AchievementListItem achievementListItemComponent = achievementListItem.GetComponent<AchievementListItem>();
                achievementListItemComponent.SetAchievementData(a);
            }
        }

        /// <summary>
        /// Adds each id as given, without the duplicate check or save that EarnAchievement does, so
        /// loading twice repeats entries.
        /// </summary>
        public void LoadAchievements(List<int> earnedAchievements)
        {
            foreach(int i in earnedAchievements)
            {
                AddAchievement((AchievementEnum)i);
            }
        }

        public void SaveAchievements()
        {
            int[] earned = new int[this.EarnedAchievements.Count];
            int counter = 0;
            foreach (AchievementEnum achievement in this.EarnedAchievements)
            {
                earned[counter] = (int)achievement;
                counter++;
            }
            ApplicationManager.instance.serverManager.SaveAchievements(earned);
        }

        /// <summary>
        /// An already earned type is ignored. Otherwise the whole earned list is sent, not just the
        /// new entry.
        /// </summary>
        public void EarnAchievement(AchievementEnum type)
        {
            if (this.EarnedAchievements.Contains(type) == false)
            {
                AddAchievement(type);
                SaveAchievements();
            }
        }

        private void AddAchievement(AchievementEnum type)
        {
            this.EarnedAchievements.Add(type);
        }

        /// <summary>
        /// Returns true as soon as any one character has an item in every slot. Its equipped key
        /// count must equal the ItemSlot member count less one for None; for example, 7 members
        /// require 6 slots.
        /// </summary>
        private bool Check_FullyEquipped()
        {
            List<Character> chars = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
            bool hasFullyEquipped = false;
            foreach (Character c in chars)
            {
                int totalItemTypes = System.Enum.GetValues(typeof(ItemSlot)).GetLength(0);
                if (c.EquippedItems.Keys.Count == totalItemTypes - 1)  // minus the None
                {
                    hasFullyEquipped = true;
                    break;
                }
            }
            if (hasFullyEquipped)
            {
                return true;
            }
            return false;
        }

        private bool Check_FullParty()
        {
            List<Character> chars = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
            // Only a party of exactly three counts; more or fewer returns false.
            if(chars.Count == 3)
            {
                return true;
            }

            return false;
        }
    }
