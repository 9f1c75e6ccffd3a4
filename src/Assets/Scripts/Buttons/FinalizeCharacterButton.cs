/*
 * Confirms character creation by playing a click sound, asking the server to build a Cottage in
 * the building slot chosen for purchase, and creating a character from the chosen class and
 * ability.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using GameSparks.Api.Messages;

using GameSparks.Api.Requests;

using GameSparks.Core;

using GameSparks.Api.Responses;



public class FinalizeCharacterButton : MonoBehaviour

{

    public TextMeshProUGUI CharacterName;

    public ClassCharacter classData;

    public AbilityData selectedAbility;

    private Button btn;



    void Start()

    {

        btn = GetComponent<Button>();

        btn.onClick.AddListener(Clicked);

    }



    void Clicked()

    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
		// The Cottage request goes out on every confirmation, and the building manager's
		// OnConstructedBuilding handles the reply.
		ApplicationManager.instance.serverManager.ConstructBuilding(new ConstructBuildingRequest(){Name = BuildingType.Cottage.ToString(), BuildingType = (int)BuildingType.Cottage, SlotIndex = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex}, ApplicationManager.instance.gameManager.buildingManager.OnConstructedBuilding);



        // With no characters yet this is the first one, so the tutorial cottage task is completed
        // and a new game starts; otherwise the character joins the existing roster.
        if (ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count == 0)

        {

            ApplicationManager.instance.serverManager.CompleteTask("TutorialBuildCottage");

            ApplicationManager.instance.gameManager.playerManager.NewGame(classData, selectedAbility);

        }

        else

        {

            ApplicationManager.instance.gameManager.playerManager.AddNewCharacter(classData, selectedAbility);

        }

    }

}
