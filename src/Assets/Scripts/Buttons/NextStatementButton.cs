/*
 * Answers one dialog choice: a click completes the NPC's current statement with choiceIndex, and
 * nothing happens when there is no current statement.
 */
using UnityEngine;

using UnityEngine.UI;



[RequireComponent(typeof(Button))]

public class NextStatementButton : MonoBehaviour

{

	public Button btn;

	public NPCType npcType;

	public int choiceIndex;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);

	}



	void Clicked()

	{

        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        NPCStatement statement = ApplicationManager.instance.gameManager.progressManager.GetNPCCurrentStatement(npcType);

		if (statement != null)

        {

            statement.Complete(choiceIndex);

        }

    }



}
