/*
 * Spends experience on the character currently shown, pricing each level at that character's
 * experienceRequiredThisLevel. Once the game has started, Update enables the button every frame
 * while Food covers the cost and the character is below max level. At max level the label shows
 * the localized "max".
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;



public class LevelUpButton : MonoBehaviour

{

	private Character character;

	public Button btn;

	/// <summary>
	/// Filled by UpdateValues; zero until it first runs.
	/// </summary>
	private int cost;

	public AudioData sound;

	public TextMeshProUGUI PriceText;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);

	}



	void Update()

	{

		if (ApplicationManager.instance.gameManager.playerManager.GameStarted == false) return;



		if (ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food] >= cost && character.characterData.Level < character.characterData.MaxLevel)

		{

			btn.interactable = true;



		} else

		{

			if (character.characterData.Level >= character.characterData.MaxLevel)

			{

				PriceText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"),false);

			}

			btn.interactable = false;

		}

	}



	void Clicked()

	{

		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

		ApplicationManager.instance.audioManager.PlaySound(sound);

		// Adds exactly one level's requirement, then UpdateValues reprices for the new level.
		character.AddExperience(cost);

		UpdateValues();

	}



	/// <summary>
	/// Recalculates stats before reading the cost; with no character shown, the previous cost stays
	/// on the label.
	/// </summary>
	public void UpdateValues()

	{

		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

		if (character != null)

		{

            character.characterData.CalculateStats();

			cost = character.experienceRequiredThisLevel;

		}

		PriceText.text = UIManager.abbreviate(cost);

	}

}
