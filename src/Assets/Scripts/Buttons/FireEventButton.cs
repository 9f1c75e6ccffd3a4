/*
 * Raises an inspector-chosen listener event on click, passing eventParam only when it is non-empty
 * and null otherwise, so one script can serve many buttons.
 */
using GameSparks.Core;



using UnityEngine;

using UnityEngine.UI;



public class FireEventButton : MonoBehaviour

{

	public Button btn;

	public ListenerName eventName;

	public string eventParam = string.Empty;



	void Start()

	{

		btn = GetComponent<Button>();

		btn.onClick.AddListener(Clicked);

	}



	void Clicked()

	{

		if (eventParam.Length > 0)

		{

			ApplicationManager.instance.listenerManager.TriggerEvent(eventName, eventParam);

		} else

		{

			ApplicationManager.instance.listenerManager.TriggerEvent(eventName, null);

		}

	}

}
