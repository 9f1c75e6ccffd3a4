/*
 * Asset that ties one achievement type to one listener event; init must run before anything
 * happens.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu]
public class AchievementData : ScriptableObject
{
	public AchievementEnum type;

	public ListenerName listener;

	public bool isAchieved;

	public string achievementName;

	public string description;

	/// <summary>
	/// Clears the flag and subscribes CheckCondition, so each time the event fires the condition is
	/// tested.
	/// </summary>
	public void init()
	{
		isAchieved = false;
		AddListener();
	}

	public void AddListener()
	{
		ApplicationManager.instance.listenerManager.StartListening(listener, CheckCondition);
	}

	public virtual void CheckCondition()
	{
		// The achievement manager's dictionary holds one condition delegate per type, and its
		// indexer throws if this type has no entry.
		if (ApplicationManager.instance.gameManager.achievementManager.AchievementDelegateDict[type]())
		{
			EarnAchievement();
		}
	}

	public void EarnAchievement()
	{
		ApplicationManager.instance.gameManager.achievementManager.EarnAchievement(type);
		isAchieved = true;
		// Unsubscribing here keeps the achievement from being earned again on later events.
		ApplicationManager.instance.listenerManager.StopListening(listener, CheckCondition);
	}
}
