/*
 * Spends crystals to raise one ability of the character the UI manager is showing.
 * checkButtonEnabled reloads that character and shows the next upgrade cost. It enables the button
 * only when a character and an ability are set, the price is affordable and the ability is within
 * the study cap. Clicked re-runs the check, charges the price for the current level, raises the
 * level and closes the confirm window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeAbilityButton : MonoBehaviour
{
        private Button btn;
        public Character character;
        public AbilityData abilityData;
        public AbilityItemButton selectedButton;
        public ResourceValue upgradeAbilityResourceValue;
        public Transform confirmWindow;

        // Start is called before the first frame update
		private void Start()
		{
				btn = GetComponent<Button>();
				btn.onClick.AddListener(Clicked);
                checkButtonEnabled();
		}
		
        private void Clicked()
		{
                if(checkButtonEnabled() == false)
                {
                        return;
                }
                // Charged before the level rises, so the price for the current level is the one
                // paid.
                abilityData.upgradePrice.ChargePrice(character.characterData.abilityLevels[abilityData.ability]);
                character.IncreaseAbilityLevel(abilityData.ability);
				ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
				checkButtonEnabled();
				confirmWindow.gameObject.SetActive(false);
				selectedButton.Selected();
		}


		private void OnEnable()
		{
				checkButtonEnabled();
		}

		public void DoCheckEnabled()
		{
			checkButtonEnabled();
		}

		public bool checkButtonEnabled()
		{
				character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
				if (btn == null)
                {
                        btn = GetComponent<Button>();
                }
				if (character != null && abilityData != null)
				{
						Dictionary<ResourceType, int> prices = abilityData.upgradePrice.GetPrices(character.characterData.abilityLevels[abilityData.ability]);
						int amt = prices[ResourceType.Crystal];
						upgradeAbilityResourceValue.SetResource(ResourceType.Crystal, amt);
				}
				else
				{
						btn.interactable = false;
						return false;
				}

				// Checked before the study cap, so an unaffordable ability that is also at the cap
				// shows its price rather than the max state.
				if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(abilityData.upgradePrice, character.characterData.abilityLevels[abilityData.ability]) == false)
				{
						btn.interactable = false;
						return false;
				}

				// With study level 1 the cap is (1 + 1) * 3 = 6, so a level 6 ability can still be
				// raised to 7, but a level 7 ability shows the max state.
				if ((character.characterData.cottageLevels[CottageCharacterIncrementor.CottageIncrementorType.Study] + 1) * 3 < character.characterData.abilityLevels[abilityData.ability])
				{
						btn.interactable = false;
                        upgradeAbilityResourceValue.StateMax();
						return false;
				}

				btn.interactable = true;
				return true;
		}
}
