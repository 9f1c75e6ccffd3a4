/*
 * Speeds up game time by catchUpSpeed while activated and while catchUpTime remains, and otherwise
 * runs at normal speed; owning the unlimited-time purchase stops the budget from draining.
 */
using UnityEngine;

public class CatchUpTimeManager : MonoBehaviour
{

	[Range(0f, 100f)] public float catchUpSpeed = 100.0f;

	public float catchUpTime;
	public float totalCatchUpTime;
	public bool activated;
	private bool timeUnlimited;
	
	void Start()
	{
		// The budget is spent in scaled seconds, so 300 * speed lasts 300 real seconds at full
		// speed.
		totalCatchUpTime = 300f * catchUpSpeed;
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedPurchases, CheckPurchase);
	}
	
	public void ToggleActive()
	{
		activated = !activated;
		// It cannot switch on with an empty budget.
		if (catchUpTime <= 0)
		{
			activated = false;
		}
	}

	void CheckPurchase()
	{
		if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.time_unlimited))
		{
			timeUnlimited = true;
		}
	}

	void Update()
	{
		if (!ApplicationManager.instance.gameManager.playerManager.GameStarted)
		{
			return;
		}
		if (!activated)
		{
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;

			return;
		}

		if (catchUpTime > 0)
		{
			if (!timeUnlimited)
			{
				catchUpTime -= Time.deltaTime;
			}
			Time.timeScale = catchUpSpeed;
			// Scaling fixedDeltaTime with timeScale keeps 50 physics steps per real second.
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
		}
		else
		{
			activated = false;
		}
	}

	public void SetTime(float amt)
	{
		catchUpTime = amt;
	}

	public void FillTime()
	{
		catchUpTime = totalCatchUpTime;
	}
}
