/*
 * On click, plays the selection sound and moves Panel to first sibling so it draws beneath its
 * siblings; with deactivate set, the panel is also switched off.
 */
using UnityEngine;

using UnityEngine.UI;



[RequireComponent(typeof(Button))]

public class HidePanelButton : MonoBehaviour

{

	public Button btn;

	public Transform Panel;

	public bool deactivate;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(HidePanel);

	}



	void HidePanel()

	{
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if (deactivate)

		{

			Panel.gameObject.SetActive(false);

		}

		// Runs even when deactivate is false, so the panel is hidden only by being drawn behind
		// the others.
		Panel.SetAsFirstSibling();

	}

}
