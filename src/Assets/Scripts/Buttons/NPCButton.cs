/*
 * Marks an NPC's task state and opens its dialog on click. Update polls every frame and fetches
 * the NPC's task when none is held. It shows an exclamation when the task's dialog is at 0, a
 * question mark otherwise, and neither when there is no task or it is complete.
 */
using UnityEngine;

using UnityEngine.UI;



[RequireComponent(typeof(Button))]

public class NPCButton : MonoBehaviour

{

	public Button btn;

	public NPCType npcType;

	public GameObject ExclamationIcon;

	public GameObject QuestionMarkIcon;

	NPCTask task;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);

	}



	public void Update()

	{

		if (task == null)

		{

			task = ApplicationManager.instance.gameManager.progressManager.GetTaskByNPCType(npcType);

			ExclamationIcon.SetActive(false);

			QuestionMarkIcon.SetActive(false);

		}



		else

		{

			if (task.isComplete == true){

				// The finished task is dropped so the next frame fetches the NPC's next one.
				task = null;

				ExclamationIcon.SetActive(false);

				QuestionMarkIcon.SetActive(false);

			} else

			{

				if( task.currentDialog == 0){

					ExclamationIcon.SetActive(true);

					QuestionMarkIcon.SetActive(false);

				} else {

					ExclamationIcon.SetActive(false);

					QuestionMarkIcon.SetActive(true);

				}

			}

		}

	}



	void Clicked()

	{

		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

		ApplicationManager.instance.gameManager.uiManager.ShowNPCDialog(npcType);

		// Both the dialog UI and the progress manager are told which NPC is talking.
		ApplicationManager.instance.gameManager.progressManager.SetConversationWindowNPCType(npcType);

	}



}
